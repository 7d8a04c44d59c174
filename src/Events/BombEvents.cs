/*
 * Static notifications for a bomb being solved or detonated; the callbacks take no arguments.
 */
namespace Events
{
    public class BombEvents
    {
        public delegate void BombSolvedEvent();
        public static BombSolvedEvent OnBombSolved;

        public delegate void BombDetonatedEvent();
        public static BombDetonatedEvent OnBombDetonated;
    }
}
