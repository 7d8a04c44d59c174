using UnityEngine;

namespace Host
{
    /// <summary>
    /// Registers the scenes and the prefabs the game loads, and turns typed words into input.
    /// Tests drive the game through the same calls with a fixed frame time.
    /// </summary>
    public static class GameHost
    {
        public static void Start()
        {
            EngineLoop.Reset();
            Application.LoadLevel("loadingScene");
        }

        public static void Press(string word)
        {
        }
    }
}
