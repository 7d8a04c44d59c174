/*
 * Static notification that carries the new SceneManager.State when the game state changes.
 */
namespace Events
{
    public class GameEvents
    {
        public delegate void GameStateChangedEvent(SceneManager.State state);
        public static GameStateChangedEvent OnGameStateChange;
    }
}
