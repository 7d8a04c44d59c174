using System.Text;

/// <summary>
/// A square grid of cells with walls, two of them marked as identifiers.
/// </summary>
public class Maze
{
    protected static readonly int CELL_SIZE = 40;
    protected static readonly int MARGIN = 10;

    protected int size;
    protected MazeCell[,] cells;

    public Maze(int size)
    {
        this.size = size;
        cells = new MazeCell[size, size];
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                cells[x, y] = new MazeCell(x, y);
            }
        }
    }

    public MazeCell GetCell(int x, int y)
    {
        return cells[x, y];
    }

    /// <summary>
    /// Marks the two identifier cells.
    /// </summary>
    public void SetIndicators(int startX, int startY, int endX, int endY)
    {
        cells[startX, startY].IsIdentifier = true;
        cells[endX, endY].IsIdentifier = true;
    }

    /// <summary>
    /// One line per maze: a row of cells per "/"-separated part, each cell a hex digit of its walls
    /// (1 up, 2 right, 4 down, 8 left), followed by "*" when it is an identifier.
    /// </summary>
    public override string ToString()
    {
        StringBuilder str = new StringBuilder();
        for (int y = 0; y < size; y++)
        {
            if (y > 0)
            {
                str.Append('/');
            }
            for (int x = 0; x < size; x++)
            {
                MazeCell cell = cells[x, y];
                int walls = (cell.WallUp ? 1 : 0) | (cell.WallRight ? 2 : 0) | (cell.WallDown ? 4 : 0) | (cell.WallLeft ? 8 : 0);
                str.Append(walls.ToString("x"));
                if (cell.IsIdentifier)
                {
                    str.Append('*');
                }
            }
        }

        return str.ToString();
    }

    /// <summary>
    /// The maze as the manual shows it: walls as lines, a dot in each cell, a ring round each
    /// identifier.
    /// </summary>
    public string ToSVG()
    {
        int side = size * CELL_SIZE + 2 * MARGIN;
        StringBuilder svg = new StringBuilder();
        svg.AppendFormat("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{0}\" viewBox=\"0 0 {0} {0}\">\n", side);
        svg.Append("<g stroke=\"black\" stroke-width=\"3\" stroke-linecap=\"round\">\n");
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                MazeCell cell = cells[x, y];
                int left = MARGIN + x * CELL_SIZE;
                int top = MARGIN + y * CELL_SIZE;
                if (cell.WallUp)
                {
                    AppendLine(svg, left, top, left + CELL_SIZE, top);
                }
                if (cell.WallLeft)
                {
                    AppendLine(svg, left, top, left, top + CELL_SIZE);
                }
                if (cell.WallDown && y == size - 1)
                {
                    AppendLine(svg, left, top + CELL_SIZE, left + CELL_SIZE, top + CELL_SIZE);
                }
                if (cell.WallRight && x == size - 1)
                {
                    AppendLine(svg, left + CELL_SIZE, top, left + CELL_SIZE, top + CELL_SIZE);
                }
            }
        }
        svg.Append("</g>\n");

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                int centerX = MARGIN + x * CELL_SIZE + CELL_SIZE / 2;
                int centerY = MARGIN + y * CELL_SIZE + CELL_SIZE / 2;
                svg.AppendFormat("<circle cx=\"{0}\" cy=\"{1}\" r=\"3\" fill=\"gray\"/>\n", centerX, centerY);
                if (cells[x, y].IsIdentifier)
                {
                    svg.AppendFormat("<circle cx=\"{0}\" cy=\"{1}\" r=\"{2}\" fill=\"none\" stroke=\"green\" stroke-width=\"3\"/>\n", centerX, centerY, CELL_SIZE / 3);
                }
            }
        }
        svg.Append("</svg>\n");

        return svg.ToString();
    }

    protected static void AppendLine(StringBuilder svg, int x1, int y1, int x2, int y2)
    {
        svg.AppendFormat("<line x1=\"{0}\" y1=\"{1}\" x2=\"{2}\" y2=\"{3}\"/>\n", x1, y1, x2, y2);
    }
}
