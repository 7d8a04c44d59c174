/*
 * Holds an editor-assigned array of GameObjects, with no behaviour of its own.
 */
using UnityEngine;

public class RedactedStrip : MonoBehaviour
{
	public GameObject[] Strips;
}
