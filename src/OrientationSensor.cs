/*
 * Tracks which of six world axes the object's rotation is nearest to and logs through log4net each
 * time that nearest axis changes. Update runs the check every frame, and orientation holds the
 * last reported index into the parallel orientations and orientationStrings arrays.
 */
using UnityEngine;
using log4net;
using log4net.Util;

public class OrientationSensor : MonoBehaviour {

	public GameObject ParentObject;
	
	private Vector3[] orientations = new Vector3[] {
		Vector3.up,
		Vector3.down,
		Vector3.left,
		Vector3.right,
		Vector3.forward,
		Vector3.back
	};
	
	private string[] orientationStrings = new string[] {
		"Up",
		"Down",
		"Left",
		"Right",
		"Forward",
		"Back"
	};
	private int orientation;

	protected static ILog Logger = LogManager.GetLogger(typeof(OrientationSensor));

	void Start() {
		this.orientation = 0;
	}

	// Update is called once per frame
	void Update ()
	{	
		this.CheckOrientation ();
	}
	
	
	private void CheckOrientation() {
		float lowestAngle = 180f;
		int lowestAngleIndex = -1;
		for (int i = 0; i < this.orientations.Length; i++) {
			Quaternion orientation = Quaternion.LookRotation (this.orientations [i]);
			// The full rotation, roll included, is compared with the rotation that looks along
			// each axis, and the smallest angle is kept; the strict comparison means the earlier
			// axis wins a tie.
			float angle = Mathf.Abs (Quaternion.Angle (this.transform.rotation, orientation));
			if (angle < lowestAngle) {
				lowestAngleIndex = i;
				lowestAngle = angle;
			}
		}
		if (lowestAngleIndex != this.orientation) {
			this.OrientationChanged (lowestAngleIndex);
		}
	}

	private void OrientationChanged(int index) {
		this.orientation = index;
		if (index < 0) {
			Logger.InfoFormat ("Unknown orientation: {0}", index);
		} else {
			Logger.InfoFormat("Orientation changed: {0}", this.orientationStrings[this.orientation]);
		}
	}
}
