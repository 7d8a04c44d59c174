/*
 * Carves a maze by depth-first backtracking: from a random start it steps from the top of the
 * stack to a random unvisited neighbour, opening the wall between them, and pops a cell with none
 * left; when the stack empties every cell has been reached.
 */
using System.Collections.Generic;

/// <summary>
/// Builds perfect mazes (exactly one path between any two cells) by a randomised depth-first walk.
/// </summary>
public class MazeBuilder
{
    public static Maze BuildMaze(int size, System.Random rand)
    {
        Maze maze = new Maze(size);
        bool[,] visited = new bool[size, size];
        Stack<MazeCell> path = new Stack<MazeCell>();

        MazeCell start = maze.GetCell(rand.Next(size), rand.Next(size));
        visited[start.X, start.Y] = true;
        path.Push(start);

        while (path.Count > 0)
        {
            MazeCell cell = path.Peek();
            List<MazeCell> unvisited = new List<MazeCell>();
            // Offsets for up, right, down and left, since y grows downwards.
            foreach (int[] step in new int[][] { new[] { 0, -1 }, new[] { 1, 0 }, new[] { 0, 1 }, new[] { -1, 0 } })
            {
                int x = cell.X + step[0];
                int y = cell.Y + step[1];
                if (x >= 0 && x < size && y >= 0 && y < size && !visited[x, y])
                {
                    unvisited.Add(maze.GetCell(x, y));
                }
            }

            if (unvisited.Count == 0)
            {
                path.Pop();
                continue;
            }

            MazeCell next = unvisited[rand.Next(unvisited.Count)];
            RemoveWall(cell, next);
            // Marking on push lets each cell be entered once, so passages form a tree.
            visited[next.X, next.Y] = true;
            path.Push(next);
        }

        return maze;
    }

    protected static void RemoveWall(MazeCell a, MazeCell b)
    {
        // Both cells hold their own wall flags, so each side is cleared.
        if (b.X > a.X)
        {
            a.WallRight = b.WallLeft = false;
        }
        else if (b.X < a.X)
        {
            a.WallLeft = b.WallRight = false;
        }
        else if (b.Y > a.Y)
        {
            a.WallDown = b.WallUp = false;
        }
        else
        {
            a.WallUp = b.WallDown = false;
        }
    }
}
