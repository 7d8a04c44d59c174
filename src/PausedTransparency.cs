/*
 * Alpha recorded by MenuScreen.Pause, scaled by MoveToDepth, removed by Resume.
 */
using UnityEngine;

public class PausedTransparency : MonoBehaviour
{
	public float Transparency;
}
