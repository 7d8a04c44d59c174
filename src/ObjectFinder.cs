/*
 * Collects the GameObject of every active Transform that has no parent. This gives each active
 * root object once, because each object has one Transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectFinder
{
    public static List<GameObject> GetActiveRootGameObjectsInScene()
    {
        List<GameObject> activeGameObjects = new List<GameObject>();

        var transforms = Object.FindObjectsOfType<Transform>();
        foreach (var curTransform in transforms)
        {
            if (curTransform.parent == null)
            {
                activeGameObjects.Add(curTransform.gameObject);
            }
        }

        return activeGameObjects;
    }
}
