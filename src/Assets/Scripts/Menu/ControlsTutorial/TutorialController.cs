/*
 * Base component whose visibility is read and set by subclasses.
 */
using UnityEngine;

namespace Assets.Scripts.Menu.ControlsTutorial
{
  public abstract class TutorialController : MonoBehaviour
  {
    public abstract bool GetVisible();
    public abstract void SetVisible(bool value);
  }
}
