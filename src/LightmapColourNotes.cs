/*
 * Inspector entry that pairs a name with a colour.
 */
using System;
using UnityEngine;

[Serializable]
public class LightmapColourNotes
{
    public string Name;
    public Color Color;
}
