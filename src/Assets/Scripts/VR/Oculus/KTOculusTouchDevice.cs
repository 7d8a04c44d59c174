using UnityEngine;

namespace Assets.Scripts.VR.Oculus
{
    /// <summary>
    /// Sits on each Touch controller object of the Oculus camera rig, beside its KTTrackedController.
    /// </summary>
    public class KTOculusTouchDevice : MonoBehaviour
    {
    }
}
