/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace BombGame
{
    public delegate void VoidDelegate();
}
