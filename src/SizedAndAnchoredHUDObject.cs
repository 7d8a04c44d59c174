using UnityEngine;

/// <summary>
/// An anchored HUD object that is also resized to the screen whenever it is placed.
/// </summary>
public abstract class SizedAndAnchoredHUDObject : AnchoredHUDObject
{
    protected abstract void Scale(int screenWidth, int screenHeight);

    protected override void Position(int screenWidth, int screenHeight)
    {
        Scale(screenWidth, screenHeight);
        base.Position(screenWidth, screenHeight);
    }
}
