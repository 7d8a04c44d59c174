/*
 * At start, registers the Daydream controls' tutorial controller with the player controller. It
 * reports itself as visible and ignores visibility changes.
 */
using UnityEngine;
using Assets.Scripts.Menu.ControlsTutorial;
using Assets.Scripts.Platform;

public class DaydreamTutorialController : TutorialController
{
    void Start()
    {
        AbstractPlatformUtil.Instance.PlayerController.TutorialController = KTInputManager.Instance.DaydreamControls.GetComponent<DaydreamTutorialController>();
    }

    public override bool GetVisible()
    {
        return true;
    }

    public override void SetVisible(bool value)
    {
    }
}
