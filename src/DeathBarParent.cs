/*
 * On Awake, creates a DeathBar from the shared prefab and parents it here with identity local
 * position and rotation and unit scale, so it lines up with this object.
 */
using UnityEngine;

using Assets.Scripts.Records;

public class DeathBarParent : MonoBehaviour
{
    public DeathBar DeathBar { get; protected set; }

    protected virtual void Awake()
    {
        DeathBar = Instantiate(Prefabs.Instance.DeathBarPrefab);

        DeathBar.transform.parent = transform;
        DeathBar.transform.localScale = Vector3.one;
        DeathBar.transform.localPosition = Vector3.zero;
        DeathBar.transform.localRotation = Quaternion.identity;
    }
}
