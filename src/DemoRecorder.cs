/*
 * Records this object's world pose once per fixed step into a fresh DemoRecorderData created in
 * Awake.
 */
using Assets.Scripts.DemoRecorder;
using UnityEngine;

public class DemoRecorder : MonoBehaviour
{
	public enum RecordingStateEnum
	{
		Stopped,
		Recording,
	}

	public RecordingStateEnum State;

	public DemoRecorderData Data;

	void Awake()
	{
		Data = ScriptableObject.CreateInstance<DemoRecorderData>();
	}

	/// <summary>
	/// StartRecording stores the manager tick at which sampling begins, so playback can line the
	/// track up later.
	/// </summary>
	public void StartRecording( int initialTick )
	{
		Data.InitialTick = initialTick;
		ChangeState(RecordingStateEnum.Recording);
	}

	/// <summary>
	/// Stop only halts sampling; the ticks gathered so far stay in Data.
	/// </summary>
	public void Stop()
	{
		ChangeState(RecordingStateEnum.Stopped);
	}

	protected void ChangeState(RecordingStateEnum newState)
	{
		if (State != newState)
		{
			Debug.LogFormat("Changing state to {0}", newState);

			State = newState;
		}
	}

	public void FixedUpdate()
	{
		switch (State)
		{
			case RecordingStateEnum.Stopped:
				break;

			case RecordingStateEnum.Recording:
				UpdateRecord();
				break;
		}
	}

	#region State methods

	private void UpdateRecord()
	{
		Data.Ticks.Add(new TransformTick
		{
			Position = transform.position,
			Rotation = transform.rotation
		});
	}

	#endregion

	public override string ToString()
	{
		return string.Format("{0} [{1}]", name, State);
	}

}
