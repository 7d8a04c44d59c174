/*
 * Switches a module slot between normal and deep backing geometry by activating one of two child
 * objects and hiding the other.
 */
using UnityEngine;

public class BombComponentBacking : MonoBehaviour
{
	public enum BackingType
	{
		Normal,
		Deep
	}

	public GameObject BackingNormal;

	public GameObject BackingDeep;

	protected bool wasSet;

	protected BackingType currentBacking;

	public BackingType CurrentBacking
	{
		get
		{
			return currentBacking;
		}
		set
		{
			// Records an explicit choice so that Start does not overwrite a backing set earlier.
			wasSet = true;
			currentBacking = value;
			if (value == BackingType.Deep)
			{
				BackingDeep.SetActive(true);
				BackingNormal.SetActive(false);
			}
			else
			{
				BackingDeep.SetActive(false);
				BackingNormal.SetActive(true);
			}
		}
	}

	private void Start()
	{
		// Falls back to the normal backing only if nothing set CurrentBacking before Start ran.
		if (!wasSet)
		{
			CurrentBacking = BackingType.Normal;
		}
	}
}
