/*
 * Component that holds one TextMesh and one TextMeshPro reference, both set in the Inspector.
 */
using UnityEngine;
using TMPro;

public class TextMeshLostReference : MonoBehaviour
{
	public TextMesh LostReference;

	public TextMeshPro NewReference;
}
