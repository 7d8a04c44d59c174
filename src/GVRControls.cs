/*
 * Inherits all of TouchpadControls' tap, swipe and back-button handling unchanged and adds no
 * members.
 */
using UnityEngine;
using InControl;

public class GVRControls : TouchpadControls
{
}
