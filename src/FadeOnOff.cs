using System;
using UnityEngine;

[RequireComponent(typeof(ChildTransparency))]
public class FadeOnOff : MonoBehaviour {

    // Boolean to indicate current visibility
    [HideInInspector]
    public bool Visible = true;

    // The speed at which this object fades in and out
    public float FadeSpeed = 10.0f;

    // Component handling the transparency
    protected ChildTransparency childTransparency;

    // State of this Gameobject
    protected bool paused = false;

    protected void Awake() {
        childTransparency = GetComponent<ChildTransparency>();
    }

    protected void Update() {
        if(!paused) {
            // Moves toward 1 when visible and toward 0 otherwise; at FadeSpeed 10 a full fade
            // takes about 0.1 seconds.
            float newTransparency = childTransparency.Transparency + (!Visible ? -1.0f : 1.0f) * FadeSpeed * Time.deltaTime;
            newTransparency = Mathf.Clamp(newTransparency, 0, 1);
            childTransparency.Transparency = newTransparency;
        }
    }

    public void UpdateImmediate() {
        // Skips the fade and snaps straight to fully shown or hidden.
        childTransparency.Transparency = !Visible ? 0.0f : 1.0f;
    }

    public void Pause() {
        paused = true;
    }

    public void Resume() {
        paused = false;
    }
}
