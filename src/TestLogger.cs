/*
 * Loads the logging configuration from logConfig.xml when this component wakes.
 */
using UnityEngine;
using Assets.Scripts.Logging;

public class TestLogger : MonoBehaviour
{
    private void Awake()
    {
        LogMan.SetupLoggingFromExternalFile("logConfig.xml");
    }
}
