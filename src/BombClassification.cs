/*
 * Copies the manual's bomb classification text onto this object's TextMeshPro on Awake.
 */
using Assets.Scripts.Manual;
using TMPro;
using UnityEngine;

public class BombClassification : MonoBehaviour
{
	private void Awake()
	{
		base.GetComponent<TextMeshPro>().text = ManualMetaData.BOMB_CLASSIFICATION;
	}
}
