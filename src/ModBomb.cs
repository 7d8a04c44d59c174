/*
 * Turns a mod bomb prefab into a working Bomb when it wakes. It copies settings from the KMBomb on
 * the same object and makes each KMSelectable's ModSelectable copy its proxy settings. It then
 * adds a BombFace with backings for each KMBombFace, a FloatingHoldable when the bomb is holdable,
 * and finally a TexturePacker configured from a resource prefab.
 */
using System.Collections.Generic;
using Assets.Scripts.Input;
using UnityEngine;

/// <summary>
/// Proxy class for Bomb
/// </summary>
public class ModBomb : Bomb
{
    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        //Copy field data that can't be instantiated through the prefab
        WidgetAreas = GetComponent<KMBomb>().WidgetAreas;
        visualTransform = GetComponent<KMBomb>().visualTransform;

        //Copy and create proxies
        foreach (KMSelectable selectable in GetComponentsInChildren<KMSelectable>())
        {
            // Expects every KMSelectable child to also carry a ModSelectable.
            selectable.GetComponent<ModSelectable>().CopySettingsFromProxy();
        }

        //Create faces
        Faces = new List<BombFace>();
        foreach (KMBombFace f in GetComponentsInChildren<KMBombFace>())
        {
            BombFace proxyFace = f.gameObject.AddComponent<BombFace>();
            Faces.Add(proxyFace);

            proxyFace.Anchors = f.Anchors;
            proxyFace.TimerAnchors = f.TimerAnchors;

            proxyFace.Backings = new List<BombComponentBacking>();
            foreach (KMModuleBacking backing in f.Backings)
            {
                BombComponentBacking proxyBacking = backing.gameObject.AddComponent<BombComponentBacking>();
                proxyBacking.BackingDeep = backing.BackingDeep;
                proxyBacking.BackingNormal = backing.BackingNormal;

                proxyFace.Backings.Add(proxyBacking);
            }

            // Runs once Anchors, TimerAnchors and Backings are all assigned on this face.
            proxyFace.CreateComponentSpawnPoints();
        }

        if (GetComponent<KMBomb>().IsHoldable)
        {
            FloatingHoldable h = gameObject.AddComponent<FloatingHoldable>();
            // Expects at least two faces. The first one found in GetComponentsInChildren order
            // becomes the front, the second the rear.
            h.Faces = new FaceSelectable[2];
            h.Faces[0] = new FaceSelectable();
            h.Faces[0].Face = FaceEnum.Front;
            h.Faces[0].Selectable = Faces[0].GetComponent<Selectable>();
            h.Faces[1] = new FaceSelectable();
            h.Faces[1].Face = FaceEnum.Rear;
            h.Faces[1].Selectable = Faces[1].GetComponent<Selectable>();
        }

        Scale = GetComponent<KMBomb>().Scale;

        //Copy TexturePacker
        AddTexturePacker();
    }

    private void AddTexturePacker()
    {
        // Only three settings are copied from the prefab's TexturePacker onto a new component on
        // this bomb. The prefab must be loadable from Resources at this path.
        GameObject prefab = Resources.Load("All/Prefabs/ModBombTexturePacker") as GameObject;
        TexturePacker proxyTex = prefab.GetComponent<TexturePacker>();
        TexturePacker tex = this.gameObject.AddComponent<TexturePacker>();
        tex.ShaderSettings = proxyTex.ShaderSettings;
        tex.IgnoredTextures = proxyTex.IgnoredTextures;
        tex.IgnoredShaders = proxyTex.IgnoredShaders;
    }


	
}
