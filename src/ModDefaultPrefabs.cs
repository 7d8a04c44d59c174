/*
 * Holds prefab references as public fields, which Unity serializes for Inspector assignment.
 */
using UnityEngine;

public class ModDefaultPrefabs : MonoBehaviour
{
    public GameObject AlarmClockPrefab;
    public MainMenu DossierPrefab;
    public BombBinder BombBinderPrefab;
    public FreeplayDevice FreeplayDevicePrefab;
}
