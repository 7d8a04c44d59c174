/// <summary>
/// One cell of a maze; x grows to the right and y grows downwards, so Up is y - 1.
/// </summary>
public class MazeCell
{
    public int X;
    public int Y;

    /// <summary>
    /// Marked in the manual so the player can tell the mazes apart
    /// </summary>
    public bool IsIdentifier;

    public bool WallUp = true;
    public bool WallDown = true;
    public bool WallLeft = true;
    public bool WallRight = true;

    public MazeCell(int x, int y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Whether a wall stands between two neighbouring cells; cells that are not neighbours are
    /// always apart. The mazes have no hidden walls, so useHidden changes nothing.
    /// </summary>
    public static bool WallBetween(MazeCell a, MazeCell b, bool useHidden)
    {
        if (b.Y == a.Y && b.X == a.X + 1)
        {
            return a.WallRight;
        }
        if (b.Y == a.Y && b.X == a.X - 1)
        {
            return a.WallLeft;
        }
        if (b.X == a.X && b.Y == a.Y + 1)
        {
            return a.WallDown;
        }
        if (b.X == a.X && b.Y == a.Y - 1)
        {
            return a.WallUp;
        }

        return true;
    }
}
