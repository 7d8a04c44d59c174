using UnityEngine;

namespace Assets.Scripts.Init
{
    /// <summary>
    /// Sits in the loading scene and starts the game.
    /// </summary>
    public class Bootstrap : MonoBehaviour
    {
    }
}
