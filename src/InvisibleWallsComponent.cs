/*
 * Runs a 6-by-6 maze puzzle. Awake takes a maze from the rule set, picks a start and a goal cell,
 * and builds one InvisibleMazeCell for each grid square under Background. Four buttons feed
 * ButtonDown, which turns a button index into a direction; HandleDirection converts that into a
 * target cell, and MoveToCell checks bounds and walls. Hitting a wall reveals that wall on the
 * current cell and counts a strike. A clear move shifts the player marker, and reaching goalCell
 * solves the module. currentCell and goalCell are shared by setup and movement.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvisibleWallsComponent : BombComponent, IButtonParent
{
    /// <summary>
    /// Side length of the grid; it is also the exclusive upper bound for random coordinates and for
    /// the bounds check in MoveToCell.
    /// </summary>
    const int MAX_CELLS = 6;
    const float MARGIN = .1f;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger("InvisibleWallsComponent");
    public GameObject Background;
    public InvisibleMazeCell CellProto;
    public GameObject ScreenOn;
    public GameObject ScreenOff;
    /// <summary>
    /// The outer list is the column (x) and the inner list the row (y), matching maze.GetCell(x,
    /// y).
    /// </summary>
    public List<List<InvisibleMazeCell>> Cells;

    bool useHidden;

    Maze maze;
    MazeCell currentCell;
    MazeCell previousCell;
    MazeCell goalCell;

    public Stack<InvisibleMazeCell> cellPath;
    /// <summary>
    /// Order matters: ButtonDown reads index 0 as Up, 1 as Left, 2 as Right and 3 as Down.
    /// </summary>
    public List<KeypadButton> Buttons;

    /// <summary>
    /// Steps run in order. Buttons are wired first, InitState needs maze to pick the start and
    /// goal, and InitCells needs goalCell to mark the goal. CellProto is only a template, so it is
    /// destroyed once all 36 copies exist. The board stays hidden until Activate.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Maze;
        this.cellPath = new Stack<InvisibleMazeCell>();

        if (SceneManager.Instance != null)
        {
            this.maze = Assets.Scripts.Rules.RuleManager.Instance.MazeRuleSet.GetRandomMaze();
        }

        InitButtons();
        InitState();
        InitCells();

        Destroy(CellProto.gameObject);
        Background.SetActive(false);
        ScreenOn.SetActive(false);
        ScreenOff.SetActive(true);
    }

    private void InitButtons()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            Buttons[i].ParentComponent = this;
            Buttons[i].ButtonIndex = i;
        }
    }

    private void InitState()
    {
        this.currentCell = GetRandomCell();
        this.goalCell = GetRandomCell();
        // Rerolls while the goal lies in the 3-by-3 block around the start. Example: a start at
        // (2,3) rejects a goal at (3,4), since both differences are 1, but accepts (4,3), since dx
        // is 2.
        while (Mathf.Abs(goalCell.X - currentCell.X) <= 1 && Mathf.Abs(goalCell.Y - currentCell.Y) <= 1)
        {
            this.goalCell = GetRandomCell();
        }
    }

    private MazeCell GetRandomCell()
    {
        // Range with int arguments excludes the maximum, so both coordinates fall in 0..5.
        return this.maze.GetCell(UnityEngine.Random.Range(0, MAX_CELLS), UnityEngine.Random.Range(0, MAX_CELLS));
    }

    void InitCells()
    {
        float width = this.Background.GetComponent<BoxCollider>().size.x;
        float height = this.Background.GetComponent<BoxCollider>().size.y;
        float depth = this.Background.GetComponent<BoxCollider>().size.z;
        // The cells fill 90% of the background width, leaving the 5% margin on each side that
        // initialPosition uses.
        float cellSize = .9f * width / MAX_CELLS;
        float margin = .05f;

        Vector3 intialPosition = new Vector3((-.5f + margin) * width, 0 * height, (-.5f + margin) * depth);
        int prevIndicatorCount = 0;
        Cells = new List<List<InvisibleMazeCell>>();

        for (int x = 0; x < MAX_CELLS; x++)
        {
            List<InvisibleMazeCell> currentCellRow = new List<InvisibleMazeCell>();
            Cells.Add(currentCellRow);
            for (var y = 0; y < MAX_CELLS; y++)
            {
                // x runs left to right, while y is flipped so row 0 sits at the far +z edge.
                // Example with width and depth 1: cellSize is 0.15, and cell (0,0) sits at x =
                // -0.45 + 0.075 = -0.375 and z = -0.45 + 0.75 + 0.075 = 0.375.
                Vector3 cellPosition = new Vector3(intialPosition.x + x * cellSize + cellSize / 2, intialPosition.y, intialPosition.z + (MAX_CELLS - y - 1) * cellSize + cellSize / 2);
                InvisibleMazeCell iMazeCell = Instantiate(CellProto, Vector3.zero, Quaternion.identity) as InvisibleMazeCell;

                iMazeCell.transform.parent = Background.transform;
                iMazeCell.transform.localPosition = cellPosition;
                iMazeCell.transform.localRotation = Quaternion.identity;
                iMazeCell.gameObject.SetActive(true);
                MazeCell currentCell = maze.GetCell (x, y);
                // prevIndicatorCount is read before this cell increments it, so it counts the
                // identifier cells built earlier in x-then-y order.
                iMazeCell.Init(currentCell, prevIndicatorCount, useHidden);
                iMazeCell.SetGoal(x == goalCell.X && y == goalCell.Y);
                
                if (currentCell.IsIdentifier)
                {
                    prevIndicatorCount += 1;
                }

                currentCellRow.Add(iMazeCell);
            }
        }
    }

    /// <summary>
    /// Shows the board and selects the starting cell; Cells must already exist, which Awake
    /// ensures.
    /// </summary>
    [ContextMenu("Test Activate")]
	public override void Activate()
    {
        base.Activate();
        Background.SetActive(true);
        ScreenOn.SetActive(true); 
        ScreenOff.SetActive(false);
        Cells[currentCell.X][currentCell.Y].Select();
    }

    /// <summary>
    /// Up lowers y and Down raises y, matching InitCells putting row 0 at the top. None and any
    /// other value do nothing.
    /// </summary>
    public void HandleDirection(BombGame.Direction direction)
    {
        switch (direction)
        {
            case BombGame.Direction.Up:
                MoveToCell(currentCell.X, currentCell.Y - 1, direction);
                break;
            case BombGame.Direction.Down:
                MoveToCell(currentCell.X, currentCell.Y + 1, direction);
                break;
            case BombGame.Direction.Left:
                MoveToCell(currentCell.X - 1, currentCell.Y, direction);
                break;
            case BombGame.Direction.Right:
                MoveToCell(currentCell.X + 1, currentCell.Y, direction);
                break;
        }
    }

    /// <summary>
    /// A target outside the grid is ignored without a strike. If MazeCell.WallBetween reports a
    /// wall between the current and target cells, that wall is shown permanently and a strike
    /// follows; otherwise the marker moves. On the goal, HandlePass runs instead of Select, so the
    /// goal cell keeps its goal marker.
    /// </summary>
    void MoveToCell (int x, int y, BombGame.Direction direction) {
        if (IsSolved)
        {
            return;
        }
        logger.DebugFormat("Attempted move {0},{1} to {2},{3}", currentCell.X, currentCell.Y, x, y);
        if (x < 0 || x >= MAX_CELLS)
        {
            return;
        }
        if (y < 0 || y >= MAX_CELLS)
        {
            return;
        }
        if (MazeCell.WallBetween(currentCell, maze.GetCell(x, y), useHidden))
        {
            Cells[currentCell.X][currentCell.Y].ShowWalls(-1, direction);
            logger.Debug("Hit wall");
            HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
        }
        else
        {
            Cells[currentCell.X][currentCell.Y].Deselect();
            this.currentCell = maze.GetCell(x, y);
            if (this.currentCell == goalCell)
            {
                HandlePass();
            }
            else
            {
                Cells[x][y].Select();
            }
        }
    }

    /// <summary>
    /// Returning false stops KeypadButton from latching, so each press springs back and goes
    /// through its wrong-LED flash.
    /// </summary>
    public bool ButtonDown(int index)
    {
        BombGame.Direction direction = BombGame.Direction.None;
        switch (index)
        {
            case 0:
                direction = BombGame.Direction.Up;
                break;
            case 1:
                direction = BombGame.Direction.Left;
                break;
            case 2:
                direction = BombGame.Direction.Right;
                break;
            case 3:
                direction = BombGame.Direction.Down;
                break;
        }
        this.HandleDirection(direction);

        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    /// <summary>
    /// Once the bomb has detonated, buttons ignore presses and releases.
    /// </summary>
    public bool IsLocked()
    {
        return Bomb.HasDetonated;
    }
}
