/*
 * Builds the module's buttons at start. One button is instantiated from the prefab for each
 * anchor, parented to this component, moved to the anchor's position and named with its 1-based
 * index.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Stats;
using UnityEngine;
using Assets.Scripts.Rules;
using Rand = UnityEngine.Random;

public class TicTacToeComponent : BombComponent
{
    public UnityEngine.GameObject[] ButtonAnchors;
    public KeypadButton ButtonPrefab;
    public float ButtonScale;

    private List<KeypadButton> buttons;

    protected override void Start()
      {
        base.Start();

        for (int i = 0; i < ButtonAnchors.Length; i++)
        {
            var anchor = ButtonAnchors[i];
            var button = Instantiate(ButtonPrefab);
            button.transform.parent = transform;
            button.transform.position = anchor.transform.position;
            // Names run from "Button 1" to "Button N", where N is the number of anchors.
            button.name = string.Format("Button {0}", i + 1);
        }
    }
}
