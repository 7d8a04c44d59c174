/*
 * Turns the mesh blue while highlighted and restores a random colour chosen at Start when
 * unhighlighted.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class TestToyCube : MonoBehaviour
{
    protected Color color;
    protected MeshRenderer meshRenderer;
    // Use this for initialization
    public void Start()
    {
        // The random colour is not applied here; it is first shown after the first unhighlight.
        color = Random.ColorHSV();

        // Start must run before either handler, because meshRenderer is only assigned here.
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void OnHighlighted()
    {
        meshRenderer.material.color = Color.blue;
    }

    public void OnUnhighlighted()
    {
        meshRenderer.material.color = color;
    }
}
