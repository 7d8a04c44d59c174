/*
 * Picks a random object from a list, first adding, once, the mod-supplied bombs or rooms whose
 * kind matches the Default object. Default is returned when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
	public GameObject Default;
	public List<GameObject> Objects;
	private bool modsAdded = false;

	void Awake()
	{
		this.AddMods ();
	}

	protected void AddMods()
	{
		// AddMods runs from both Awake and GetRandomObject, and this flag stops the mod objects
		// from being appended twice.
		if (this.modsAdded) {
			return;
		}

		if (this.Default.GetComponent<Bomb>() != null) {
			foreach (Bomb bomb in ModManager.Instance.GetBombs()) {
				this.Objects.Add (bomb.gameObject);
			}
		}

		if (this.Default.GetComponent<GameplayRoom> () != null) {
			foreach (GameplayRoom room in ModManager.Instance.GetGameplayRooms()) {
				this.Objects.Add (room.gameObject);
			}
		}

		if (this.Default.GetComponent<SetupRoom> () != null) {
			foreach (SetupRoom room in ModManager.Instance.GetSetupRooms()) {
				this.Objects.Add (room.gameObject);
			}
		}


		this.modsAdded = true;
	}

	public GameObject GetRandomObject()
	{
		this.AddMods ();
		if (this.Objects.Count > 0) {
			// The integer upper bound is exclusive, so with three objects the index is 0, 1 or 2.
			int index = Random.Range(0, this.Objects.Count);
			return this.Objects[index];
		} else {
			return this.Default;
		}
	}

	public T GetRandomObject<T>()
	{
		return this.GetRandomObject().GetComponent<T>();
	}
}
