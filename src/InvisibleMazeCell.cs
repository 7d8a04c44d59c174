/*
 * Displays one square of the maze grid. It tracks the MazeCell it stands for, shows or hides the
 * player marker, keeps a goal or identifier marker only where one applies, and builds a wall
 * against one edge on request. Init has to run first, because it stores the cell, the hidden-walls
 * flag and the wall scale that CreateWall, Select and ShowWalls read later. The owning component
 * calls Init and SetGoal once for each cell while it builds the board. It then calls Select,
 * Deselect and ShowWalls as the player moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvisibleMazeCell : MonoBehaviour
{
    public GameObject WallPrefab;
    /// <summary>
    /// Select moves this marker onto the cell's world position and shows it; Deselect hides it
    /// again.
    /// </summary>
    public GameObject PlayerIndicator;
    /// <summary>
    /// Identifier1 is kept for the first identifier cell built and Identifier2 for any later one;
    /// Init destroys whichever marker does not apply.
    /// </summary>
    public GameObject Identifier1;
    public GameObject Identifier2;
    /// <summary>
    /// Init hides this. SetGoal then either shows it or destroys it, so afterwards it exists only
    /// on the goal cell.
    /// </summary>
    public GameObject Goal;

    protected enum WallPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }

    GameObject manualWalls;
    GameObject hiddenWalls;
    GameObject topWall;
    GameObject leftWall;
    GameObject bottomWall;
    GameObject rightWall;
    MazeCell cell;
    /// <summary>
    /// Copied in Init; when it is true, Select also activates hiddenWalls.
    /// </summary>
    bool useHidden;

    float wallsDim;
    /// <summary>
    /// Set once ShowWalls gets a duration of -1 or lower; HideWalls then skips its wait.
    /// </summary>
    bool alwaysShowing;

    void Start()
    {

    }

    /// <summary>
    /// previousIndicatorCount is the number of identifier cells the caller built before this one.
    /// For example, the first identifier cell gets Identifier1 and the second gets Identifier2,
    /// while a cell that is not an identifier loses both markers.
    /// </summary>
    public void Init(MazeCell mazeCell, int previousIndicatorCount, bool useHidden)
    {
        Goal.SetActive(false);
        cell = mazeCell;
        this.useHidden = useHidden;


        manualWalls = new GameObject("Walls");
        manualWalls.transform.parent = transform;
        manualWalls.transform.localPosition = Vector3.zero;
        // Wall geometry is built in units of 1/60 of the cell; CreateWall scales each wall along
        // its length by this same factor.
        wallsDim = 1f / 60f;
        manualWalls.transform.localScale = new Vector3(wallsDim, wallsDim, wallsDim);
        manualWalls.transform.localRotation = Quaternion.identity;

        // hiddenWalls stays in the hierarchy, and Select activates it only when useHidden is true.
        hiddenWalls = new GameObject("HiddenWalls");
        hiddenWalls.transform.parent = transform;
        hiddenWalls.transform.localPosition = Vector3.zero;
        hiddenWalls.transform.localScale = new Vector3(wallsDim, wallsDim, wallsDim);
        hiddenWalls.transform.localRotation = Quaternion.identity;

        // An identifier cell keeps exactly one of the two markers, chosen by whether an earlier
        // identifier cell exists; the other marker is destroyed so nothing can activate it later.
        if (cell.IsIdentifier && previousIndicatorCount < 1)
        {
            Identifier1.SetActive(true);
        }
        else
        {
            Destroy(Identifier1);
        }

        if (cell.IsIdentifier && previousIndicatorCount > 0)
        {
            Identifier2.SetActive(true);
        }
        else
        {
            Destroy(Identifier2);
        }

        Destroy(manualWalls);
    }
    /// <summary>
    /// Spawns a wall from WallPrefab under this cell and places it against one edge. Up and Down
    /// walls get an X scale of wallsDim and sit at z = ±0.5, moved inward by half their depth. Left
    /// and Right walls get a Z scale of wallsDim and sit at x = ±0.5, moved inward by half their
    /// width. Example: for Up, a prefab with Z scale 0.1 lands at z = 0.5 - 0.05 = 0.45.
    /// </summary>
    protected GameObject CreateWall(BombGame.Direction wallPosition)
    {
        GameObject wall = Instantiate(WallPrefab);
        wall.transform.parent = transform;

        // Any other direction, such as None, leaves the prefab's scale as instantiated.
        switch (wallPosition)
        {
            case BombGame.Direction.Up:
                wall.transform.localScale = new Vector3(wallsDim, wall.transform.localScale.y, wall.transform.localScale.z);
                wall.transform.localPosition = new Vector3(0, 0, 0.5f - wall.transform.localScale.z / 2f);
                break;
            case BombGame.Direction.Down:
                wall.transform.localScale = new Vector3(wallsDim, wall.transform.localScale.y, wall.transform.localScale.z);
                wall.transform.localPosition = new Vector3(0, 0, -0.5f + wall.transform.localScale.z / 2f);
                break;
            case BombGame.Direction.Left:
                wall.transform.localScale = new Vector3(wall.transform.localScale.x, wall.transform.localScale.y, wallsDim);
                wall.transform.localPosition = new Vector3(wall.transform.localScale.x / 2 - .5f, 0, 0);
                break;
            case BombGame.Direction.Right:
                wall.transform.localScale = new Vector3(wall.transform.localScale.x, wall.transform.localScale.y, wallsDim);
                wall.transform.localPosition = new Vector3(.5f - wall.transform.localScale.x / 2, 0, 0);
                break;
        }

        wall.transform.localRotation = Quaternion.identity;
        wall.SetActive(true);

        // WallPrefab must have at least one child. That child is moved up to this cell so that it
        // survives the Destroy below, which would otherwise remove it along with the wall.
        GameObject quad = wall.transform.GetChild(0).gameObject;
        quad.transform.parent = wall.transform.parent;

        Destroy(wall);
        return wall;
    }

    /// <summary>
    /// Swaps the cell's own renderer for the player marker. Deselect reverses those two visibility
    /// changes but leaves hiddenWalls as it is.
    /// </summary>
    public void Select()
    {
        PlayerIndicator.SetActive(true);
        GetComponent<Renderer>().enabled = false;
        PlayerIndicator.transform.position = transform.position;
        if (useHidden)
        {
            hiddenWalls.SetActive(true);
        }
    }

    public void Deselect()
    {
        PlayerIndicator.SetActive(false);
        GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Called once per cell at build time. A cell that is not the goal loses its Goal object, and
    /// the goal cell hides its own renderer so only the marker shows.
    /// </summary>
    public void SetGoal(bool isGoal)
    {
        if (isGoal)
        {
            GetComponent<Renderer>().enabled = false;
            Goal.SetActive(true);
        }
        else
        {
            Destroy(Goal);
        }
    }

    /// <summary>
    /// Draws the wall on the given side. A duration of -1 or lower marks the cell as always
    /// showing, and any larger value starts the HideWalls timer.
    /// </summary>
    public void ShowWalls(float duration, BombGame.Direction direction)
    {
        CreateWall(direction);
        if (duration > -1)
        {
            StartCoroutine(HideWalls(duration));
        }
        else
        {
            alwaysShowing = true;
        }
    }

    System.Collections.IEnumerator HideWalls(float duration)
    {
        if (!alwaysShowing)
        {
            yield return new WaitForSeconds(duration);
            if (gameObject.activeSelf)
            {
            }
        }
    }
}
