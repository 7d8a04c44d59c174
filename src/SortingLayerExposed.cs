/*
 * Declares a MonoBehaviour with no members, so it only marks the GameObject it sits on.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SortingLayerExposed : MonoBehaviour
{
}
