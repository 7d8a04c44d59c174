/*
 * Shows which controls are bound to a list of named actions from an InControl PlayerActionSet,
 * using the ButtonCallout field as a template. Refresh runs from Start and from
 * SetPlayerActionSet. Before Start, SetPlayerActionSet only stores the set. Actions that map to a
 * controller icon become one callout per distinct icon, laid out in a row. Actions without a
 * controller control become comma-joined key text on the template. If nothing resolves, the
 * template shows "<unbound>".
 */
using Assets.Scripts.Utility;
using InControl;
using log4net;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BindingDisplay : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(BindingDisplay));

    /// <summary>
    /// Template callout that stays in the scene: it shows the first icon or the text, and copies
    /// are made from it for extra icons.
    /// </summary>
    public ButtonCallout ButtonCallout;

    protected bool isInitialized;

    public string[] PlayerActions;
    public PlayerActionSet actionSet;

    /// <summary>
    /// Rebuilt on every Refresh. Each holds distinct values, so two actions bound to the same icon
    /// or key text give one entry.
    /// </summary>
    protected List<ButtonCallout.IconEnum> combinedIcons = new List<ButtonCallout.IconEnum>();
    protected List<string> combinedText = new List<string>();

    /// <summary>
    /// Callouts shown by the last Refresh. The template is included when icons were shown.
    /// </summary>
    protected List<ButtonCallout> buttonCallouts = new List<ButtonCallout>();

    protected float HorzSpacing = 0.1f;

    /// <summary>
    /// Sets the flag before refreshing, because Refresh returns early until it is set.
    /// </summary>
    void Start()
    {
        isInitialized = true;

        if (actionSet != null)
        {
            Refresh();
        }
    }

    public void SetPlayerActionSet(PlayerActionSet actionSet)
    {
        this.actionSet = actionSet;
        Refresh();
    }

    [ContextMenu("Refresh")]
    void Refresh()
    {
        if (!isInitialized)
        {
            return;
        }

        combinedIcons.Clear();
        combinedText.Clear();

        // Removes the copies made by the previous Refresh but keeps the template, which is reused
        // below.
        foreach (ButtonCallout buttonCallout in buttonCallouts)
        {
            if (buttonCallout != ButtonCallout)
            {
                Destroy(buttonCallout.gameObject);
            }
        }

        buttonCallouts.Clear();

        // With no action set or no action names, nothing is rebuilt and the template keeps
        // whatever it last showed.
        if (actionSet != null && PlayerActions != null && PlayerActions.Length > 0)
        {
            foreach (string action in PlayerActions)
            {
                PlayerAction playerAction = BindingUtil.GetPlayerActionFromSet(action, actionSet);

                if (playerAction.Bindings != null && playerAction.Bindings.Count > 0)
                {
                    InputControlType inputControlType = BindingUtil.GetInputControlType(playerAction, actionSet);

                    if (inputControlType != InputControlType.None)
                    {
                        ButtonCallout.IconEnum icon = ButtonCallout.GetIconForControl(inputControlType);

                        // The enum's default value is treated as "no icon", so that control is
                        // only logged and adds nothing.
                        if (icon != default(ButtonCallout.IconEnum))
                        {
                            if (!combinedIcons.Contains(icon))
                            {
                                combinedIcons.Add(icon);
                            }
                        }

                        else
                        {
                            logger.WarnFormat("No icon found for InputControlType {0}", inputControlType);
                        }
                    }

                    else
                    {
                        KeyCombo keyCombo = BindingUtil.GetKeyCombo(playerAction, actionSet);
                        string keyComboValue = keyCombo.ToString();
                        // Strips " Arrow" from key names, so "Up Arrow" and "Down Arrow" end up as
                        // "Up, Down".
                        keyComboValue = keyComboValue.Replace(" Arrow", String.Empty);

                        if (!combinedText.Contains(keyComboValue))
                        {
                            combinedText.Add(keyComboValue);
                        }
                    }
                }
            }

            // Icons take precedence: if any action produced an icon, the key text gathered for the
            // other actions is not shown.
            if (combinedIcons.Count > 0)
            {
                buttonCallouts.Add(ButtonCallout);

                ButtonCallout.Set(combinedIcons[0]);

                for (int i = 1; i < combinedIcons.Count; i++)
                {
                    ButtonCallout buttonCalloutInstance = Instantiate(ButtonCallout);
                    buttonCalloutInstance.transform.parent = transform;
                    // Each copy is offset from the original by its index times one callout width
                    // plus HorzSpacing, so the icons run left to right.
                    buttonCalloutInstance.transform.localPosition = ButtonCallout.transform.localPosition + new Vector3((ButtonCallout.GetSize().x + HorzSpacing) * i, 0f, 0f);
                    buttonCalloutInstance.Set(combinedIcons[i]);

                    buttonCallouts.Add(buttonCalloutInstance);
                }
            }

                // text display
            else if (combinedText.Count > 0)
            {
                ButtonCallout.SetAsText(string.Join(", ", combinedText.ToArray()));
            }

                // failed to locate controls
            else
            {
                ButtonCallout.SetAsText("<unbound>");
            }
        }
    }
}
