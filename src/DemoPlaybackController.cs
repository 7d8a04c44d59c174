/*
 * Replays a recorded pose track on its GameObject. StartPlayback is called with the manager, whose
 * CurrentTick drives the playback. For HMD data, it also swaps the live VR camera setup for a demo
 * camera. FixedUpdate looks up the recorded tick for the manager's current tick. Without
 * smoothing, that pose is applied directly. With smoothing, it only becomes the target, and Update
 * eases the transform toward it each frame.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class DemoPlaybackController : MonoBehaviour
{
	public enum PlaybackStateEnum
	{
		Stopped,
		Playing,
	}
	
	public PlaybackStateEnum State { get; protected set; }

	public Assets.Scripts.DemoRecorder.DemoRecorderData Data;

	protected DemoRecorderManager manager;

	public Assets.Scripts.DemoRecorder.SmoothingSettings SmoothingSettings;
	protected Vector3 targetPosition;
	protected Vector3 velocity;
	protected Quaternion targetRotation;

	void Awake()
	{

	}

	public void StartPlayback( DemoRecorderManager manager )
	{
		this.manager = manager;
		// The targets start at the current pose, so smoothing holds still until the first valid
		// tick arrives instead of pulling toward the origin.
		targetPosition = transform.position;
		targetRotation = transform.rotation;
		switch (Data.DataType)
		{
			case Assets.Scripts.DemoRecorder.DemoRecorderData.DataTypeEnum.HMD:
				RemoveExistingCameraControls();
				break;
		}
		ChangeState(PlaybackStateEnum.Playing);
	}

	/// <summary>
	/// Destroys the Oculus rig and manager components found on this object or its parents, the
	/// first GUILayer in the scene, and this object's Camera and AudioListener. A DemoCamera prefab
	/// instance is then parented here with its local pose kept, so it follows the replayed pose. A
	/// FixedCameraRig, if one exists, renders through it with glancing off.
	/// </summary>
	private void RemoveExistingCameraControls()
	{
		if (Data.DataType == Assets.Scripts.DemoRecorder.DemoRecorderData.DataTypeEnum.HMD)
		{
			var oculusRig = GetComponentInParent<OVRCameraRig>();
			if (oculusRig != null)
			{
				Destroy(oculusRig);
			}

			var oculusMgr = GetComponentInParent<OVRManager>();
			if (oculusMgr != null)
			{
				Destroy(oculusMgr);
			}

			var guiLayer = UnityEngine.Object.FindObjectOfType<GUILayer>();
			if (guiLayer != null)
			{
				Destroy(guiLayer);
			}

			var camera = GetComponent<Camera>();
			if (camera != null)
			{
				Destroy(camera);
			}

			var audioListener = GetComponent<AudioListener>();
			if (audioListener != null)
			{
				Destroy(audioListener);
			}

			var camPrefab = Resources.Load<GameObject>("All/Prefabs/DemoCamera");
			var camDummy = (GameObject)Instantiate(camPrefab, Vector3.zero, Quaternion.identity);
			camDummy.name = "DemoCamera";

			camDummy.transform.SetParent(transform, false);

			var centerCam = FindObjectOfType<FixedCameraRig>();
			if (centerCam != null)
			{
				centerCam.CenterCamera = camDummy.GetComponent<Camera>();
				centerCam.AllowGlance = false;
			}
		}
	}

	public void Stop()
	{
		ChangeState(PlaybackStateEnum.Stopped);
	}

	protected void ChangeState(PlaybackStateEnum newState)
	{
		if (State != newState)
		{
			State = newState;

			switch (State)
			{
				case PlaybackStateEnum.Stopped:
					break;

				case PlaybackStateEnum.Playing:
					break;
			}
		}
	}

	public void FixedUpdate()
	{
		switch (State)
		{
			case PlaybackStateEnum.Stopped:
				break;

			case PlaybackStateEnum.Playing:
				UpdatePlayback();
				break;
		}
	}

	public void Update()
	{
		if (State == PlaybackStateEnum.Playing && SmoothingSettings.SmoothingEnabled)
		{
			// SmoothDamp caps the speed at 10 units per second. The Slerp factor SlerpAmount *
			// deltaTime makes the rotation close a share of the remaining gap each frame.
			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, SmoothingSettings.SmoothingTime, 10f, Time.deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, SmoothingSettings.SlerpAmount * Time.deltaTime);
		}
	}

	void OnDrawGizmosSelected()
	{
		Color before = Gizmos.color;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 100f);
		Gizmos.color = Color.red;
		// The blue line shows the current facing and the red line the smoothing target, which
		// shows how far smoothing lags behind.
		Gizmos.DrawLine(targetPosition, targetPosition + targetRotation * Vector3.forward * 100f);
		Gizmos.color = before;
	}


	#region State methods

	private void UpdatePlayback()
	{
		// The tick is relative to when recording began: CurrentTick 105 with InitialTick 100 reads
		// Ticks[5]. Ticks before the start or past the end are skipped, so the last applied pose
		// stays in place.
		int t = manager.CurrentTick - Data.InitialTick;
		if (t >= 0 && Data.Ticks.Count > t)
		{
			if (SmoothingSettings.SmoothingEnabled)
			{
				targetPosition = Data.Ticks[t].Position;
				targetRotation = Data.Ticks[t].Rotation;
			}
			else
			{
				transform.position = Data.Ticks[t].Position;
				transform.rotation = Data.Ticks[t].Rotation;
			}
		}
	}

	#endregion

	public override string ToString()
	{
		return string.Format("{0} [{1}]", name, State);
	}
}
