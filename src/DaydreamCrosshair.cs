/*
 * Runs the base crosshair placement first, then passes this frame's position and hit state to the
 * Daydream laser pointer.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class DaydreamCrosshair : Crosshair
{
    public GvrLaserGazePointer LaserPointer;

    protected override void LateUpdate()
    {
        base.LateUpdate();

        LaserPointer.OnIntersectionUpdated(this.transform.position, currentRenderMode == CrosshairModeEnum.Hit);
    }
}
