/*
 * Exposes a persistent Highlight prefab through the static Instance, assigned in Awake.
 */
using UnityEngine;
using Assets.Scripts.UI;

public class GlobalPrefabs : MonoBehaviour {
	
	public static GlobalPrefabs Instance { get; protected set; }

	public GameObject Highlight;

    void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
