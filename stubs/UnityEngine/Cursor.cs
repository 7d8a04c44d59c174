// Stand-in for UnityEngine.Cursor and UnityEngine.CursorMode: holds the cursor's visibility; there is
// no pointer to draw, so SetCursor changes nothing.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public enum CursorMode
    {
        Auto,
    }
}
