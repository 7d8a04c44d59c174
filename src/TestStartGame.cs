/*
 * Loads the scene named loadingScene as soon as this component starts.
 */
using UnityEngine;

public class TestStartGame : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevel("loadingScene");
    }
}
