/*
 * Copies the bomb timer's displayed text onto a TextMeshPro overlay each frame while three things
 * hold: a bomb is active, IsMirrorDisplay is true, and the demo settings do not hide the timer. In
 * any other case it hides ParentGO.
 */
using Assets.Scripts;
using Assets.Scripts.VR;
using UnityEngine;

using TMPro;

public class MirrorOverlayBombTimer : MonoBehaviour
{
    public TextMeshPro Text;
    public GameObject ParentGO;
    
	void LateUpdate ()
    {
        if (SceneManager.Instance != null && SceneManager.Instance.GameplayState != null &&
            SceneManager.Instance.GameplayState.Bomb != null && SceneManager.Instance.GameplayState.Bomb.GetTimer() != null &&
            SceneManager.Instance.GameplayState.Bomb.GetTimer().text != null && SceneManager.Instance.GameplayState.Bomb.GetTimer().text.text != null &&
            SceneManager.Instance.GameplayState.Bomb.gameObject != null && SceneManager.Instance.GameplayState.Bomb.gameObject.activeInHierarchy &&
            AbstractVRDevice.Instance != null && AbstractVRDevice.Instance.IsMirrorDisplay() &&
            DemoManager.Instance != null && DemoManager.Instance.Settings != null && !DemoManager.Instance.Settings.HideTimerInMirrorOverlay)
        {
            // ParentGO must not be this object or one of its ancestors, since deactivating it
            // would stop LateUpdate and the overlay could never reappear.
            ParentGO.SetActive(true);
            Text.text = SceneManager.Instance.GameplayState.Bomb.GetTimer().text.text;
        }
        else
        {
            ParentGO.SetActive(false);
        }
    }
}
