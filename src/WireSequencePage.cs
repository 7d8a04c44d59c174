using Assets.Scripts.Rules;

using UnityEngine;
using System.Collections.Generic;

using BombGame;

using log4net;

public class WireSequencePage : MonoBehaviour
{
    protected static ILog Logger = LogManager.GetLogger(typeof(WireSequencePage));

    public WireSequenceComponent ParentComponent;

    public List<WireSequenceWire> Wires;
    public TMPro.TextMeshPro OneText;
    public TMPro.TextMeshPro TwoText;
    public TMPro.TextMeshPro ThreeText;

    /// <summary>
    /// Reference to the container providing the wire sequence. 
    /// 
    /// The page will modify the struct in this list upon cutting a wire.
    /// </summary>
    private List<WireSequenceComponent.WireConfiguration> wireSequence;
    private int startIndex;

    public void InitPage(int index, int numPerPage, List<WireSequenceComponent.WireConfiguration> ws)
    {
        wireSequence = ws;
        startIndex = index * numPerPage;

        // The labels number wires across the whole sequence. Page 2 with 3 per page has startIndex
        // 6 and shows 7, 8 and 9.
        OneText.text = "" + (startIndex + 1);
        TwoText.text = "" + (startIndex + 2);
        ThreeText.text = "" + (startIndex + 3);

        // Iterate over our chunk of wire 
        for(int i = startIndex; i < startIndex + numPerPage; ++i)
        {
            WireSequenceComponent.WireConfiguration config = wireSequence[i];

            // Wires is a grid with one row per slot and numPerPage targets per row. Slot 1 going
            // to target 2 with 3 per page is index 5.
            WireSequenceWire wire = Wires[((i - startIndex) * numPerPage) + config.To];
            
            if(!config.NoWire)
            {
                wire.OnSnippedEvent += OnWireSnipped;
                config.Wire = wire; 
                wireSequence[i] = config;

                wire.gameObject.SetActive(true);

                wire.SetColor(config.Color);
            }
        }
        
        // Every wire not switched on above is destroyed. Its entry stays in Wires and compares
        // equal to null under Unity's ==, which the null checks on Wires rely on.
        for(int i = Wires.Count - 1; i >= 0; i--)
        {
            if(!Wires[i].gameObject.activeSelf)
            {
                Destroy(Wires[i].gameObject);
            }
        }
    }

    public void InitFinishedPage()
    {
        for(int i = Wires.Count - 1; i >= 0; i--)
        {
            if(!Wires[i].gameObject.activeSelf)
            {
                Destroy(Wires[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Called when a wire on this page has been snipped
    /// (or confirmed as being snipped upon restart).
    /// </summary>
    /// <param name="wire">interface object for the wire on this page which has just been snipped</param>
    protected void OnWireSnipped(WireSequenceWire wire)
    {
        // What this does is find the WireColor struct corresponding
        // to the given wire, and then modifies that struct to indicate
        // that it's been snipped.
        WireSequenceComponent.WireConfiguration target = new WireSequenceComponent.WireConfiguration { NoWire = true };

        for(int i = 0; i < wireSequence.Count; i++)
        {
            WireSequenceComponent.WireConfiguration temp = wireSequence[i];
            
            if(temp.Wire == wire)
            {
                target = wireSequence[i];
                target.IsSnipped = true;

                wireSequence[i] = target;

                break;
            }
        }
        
        if(target.NoWire)
        {
            Logger.Error("A wire was snipped that is not a part of this page of the sequence. This is bad, 'cause I don't know what to do!");
            return;
        }

        // Notify the parent component that the player has done something interesting.
        ParentComponent.PlayerStarted();
           
        Logger.Info("Snipped wire of color " + target.Color + " of number " + target.Number + " to index " + target.To);

        // A correct cut only updates the entry. The pass comes later, when the player pages down
        // past a valid page.
        if(!RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(target.Color, target.Number, target.To))
        {
            ParentComponent.HandleWrongWireCut();
        }
    }

    public bool IsValid()
    {
        bool valid = true;

        for(int i = startIndex; i < startIndex + WireSequenceRuleSetGenerator.NUM_PER_PAGE; ++i)
        {
            // Blank slots never affect validity.
            if(!wireSequence[i].NoWire)
            {
                if(RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(wireSequence[i].Color, wireSequence[i].Number, wireSequence[i].To))
                {
                    if(!wireSequence[i].Wire.Snipped)
                    {
                        valid = false;
                    }
                }
            }
        }

        return valid;
    }
}
