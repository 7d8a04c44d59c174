/*
 * A component that holds one text string, preset to a placeholder prompt.
 */
using UnityEngine;

public class Note : MonoBehaviour
{
	public string text = "Type your note here";
}
