/*
 * Scene marker that pairs a spawn transform with the HoldableTarget a spawned holdable should use.
 */
using UnityEngine;

public class HoldableSpawnPoint : MonoBehaviour {
	public HoldableTarget HoldableTarget;
}
