/*
 * Initializes the build info manager on Awake and logs the build version together with the manual
 * classification and verification code.
 */
using Assets.Scripts;
using Assets.Scripts.Manual;
using UnityEngine;

public class BuildVersionLogger : MonoBehaviour
{
	private void Awake()
	{
		Debug.Log("Initializing BuildInfoManager...");
		// Must run before the log line below, or BuildInfo would still be null.
		BuildInfoManager.Instance.Initialize();
		Debug.Log($"Bundle Version: {BuildInfoManager.Instance.BuildInfo.Version} Manual Version: {ManualMetaData.BOMB_CLASSIFICATION} Verification Code: {ManualMetaData.LOCK_CODE}");
	}
}
