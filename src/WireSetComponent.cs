/*
 * A wires module that trims its wire set at random on Start and then judges each cut against a
 * rule set. Start removes and destroys random wires until three to six remain. It then gives each
 * survivor its index, this component as parent and a random colour, and rebuilds the selectable
 * children to match. WireSnipped asks the rule set for the solution index, passing this component,
 * and either passes or strikes. The colour queries scan wires in index order.
 */
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Rules;
using Assets.Scripts.Missions;
using System.Linq;
using BombGame;
using log4net;

using Assets.Scripts.Records;

public class WireSetComponent : BombComponent, IWireParent
{
    protected static ILog logger = LogManager.GetLogger(typeof (WireSetComponent));

    public List<SnippableWire> wires;
    private Selectable selectable;

    public static readonly int MIN_WIRES = 3;
    public static readonly int MAX_WIRES = 6;

    public int WireCount
    {
        get
        {
            return wires.Count;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        ComponentType = ComponentTypeEnum.Wires;
    }

    protected override void Start()
    {
        Selectable selectable = GetComponent<Selectable>();

        // Random.value lies in 0 to 1 inclusive, so this gives 3 to 9; for example, 0.5 gives 3 +
        // 3 = 6. The clamp folds 7 to 9 down to MAX_WIRES, so six wires comes up more often than
        // any other count.
        int requestedWires = (int)(Random.value * MAX_WIRES) + MIN_WIRES;

        // Enforce wire count constraints
        int numWires = Mathf.Clamp(requestedWires, MIN_WIRES, MAX_WIRES);

        // If wires starts with fewer than numWires entries, toRemove is negative and the loop
        // removes nothing.
        int toRemove = wires.Count - numWires;
        logger.DebugFormat("Num wires: {0} Removing {1} wires...", numWires, toRemove);

        // Remove the appropriate amount of wires
        for(int i = 0; i < toRemove; i++)
        {
            RemoveRandomWire();
        }

        logger.DebugFormat("Wires.Count is now {0}", wires.Count);

        // Refresh selectable children of the bomb device for S&R
        for(int i = 0; i < selectable.Children.Length; ++i)
        {
            // Indices are assigned after removal, so WireIndex matches the wire's position in
            // wires and the indices the colour queries return.
            if(i < wires.Count)
            {         
                wires[i].WireIndex = i;
                wires[i].ParentComponent = this;
                wires[i].SetRandomColor();

                selectable.Children[i] = wires[i].GetComponent<Selectable>();
                wires[i].GetComponent<Selectable>().Parent = selectable;
                continue;
            }

            // There are no wires left to set; make sure the selectables don't point to dead space.
            selectable.Children[i] = null;
        }
    }

    /// <summary>
    /// Removes one random wire from the list
    /// </summary>
    protected void RemoveRandomWire()
    {
        if(wires.Count > 0)
        {
            int wireToRemove = Random.Range(0, wires.Count);
            logger.DebugFormat("Removing wire {0} at index {1}", wires[wireToRemove], wireToRemove);

            SnippableWire temp = wires[wireToRemove];
            // RemoveAt shifts later wires down one place; Start renumbers them afterwards.
            wires.RemoveAt(wireToRemove);

            Destroy(temp.gameObject);
        }
    }

    public void WireSnipped(int indexOfCutWire)
    {
        int solutionIndex = GetSolutionIndex();

        if(indexOfCutWire == solutionIndex)
        {
            // A correct cut after the module is solved does nothing, but a wrong cut always
            // strikes, even then.
            if(!IsSolved)
            {
                logger.Debug(string.Format("Correct wire snipped: {0}!", indexOfCutWire));
                HandlePass();
            }
        }
        else
        {
            logger.DebugFormat("Wrong wire snipped: {0} but solution is {1}!", indexOfCutWire, solutionIndex);
            HandleStrike(InteractionTypeEnum.CutWire);
        }
    }

    protected int GetSolutionIndex()
    {
        return RuleManager.Instance.WireRuleSet.GetSolutionIndex(this);
    }

    public int GetColorCount(WireColor color)
    {
        int count = 0;
        foreach(var w in wires)
        {
            if(w.GetColor() == color)
            {
                count++;
            }
        }

        logger.DebugFormat("There are {0} {1} wires.", count, color);

        return count;
    }

    // Given a color, return the index of the first wire that matches it, or -1 if not found.
    public int GetFirstIndexOfColor(WireColor color)
    {
        for(int i=0; i<wires.Count; i++)
        {
            if(wires[i].GetColor() == color)
            {
                return i;
            }
        }

        logger.DebugFormat("Tried to get index of Color {0} wire, but none exists.", color);
        return -1;
    }

    /// <summary>
    /// Returns -1 when no wire has the colour, matching GetFirstIndexOfColor.
    /// </summary>
    public int GetLastIndexOfColor(WireColor color)
    {
        int last = -1;

        for(int i=0; i<wires.Count; i++)
        {
            if(wires[i].GetColor() == color)
            {
                last = i;
            }
        }

        return last;
    }

    public WireColor GetColorOfWireIndex(int index)
    {
        return wires[index].GetColor();
    }
}
