/*
 * A component with no behavior beyond a protected static log4net logger.
 */
using log4net;
using UnityEngine;

public class BatchTester : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(MemoryComponent));
}
