/*
 * Serializable pair of a shader and a free-text note, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class IgnoredShader
{
    public Shader Shader;
    public string Note;
}
