/*
 * Keeps the registered widgets twice: as one list in insertion order and as lists grouped by each
 * widget's exact runtime type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetManager
{
    /// <summary>
    /// Keys come from GetType, so a lookup by a base type finds no derived instances.
    /// </summary>
    private Dictionary<Type, List<Widget>> widgetMap; // Some kinda map between Type and List<Widget>
    private List<Widget> widgets;
    protected readonly static log4net.ILog logger = log4net.LogManager.GetLogger( typeof(WidgetManager) );
    public WidgetManager()
    {
        widgetMap = new Dictionary<Type, List<Widget>>();
        widgets = new List<Widget>();
    }

    public void AddWidget(Widget widget)
    {
        List<Widget> widgetType;
        if (widgetMap.ContainsKey(widget.GetType()))
        {
            widgetType = widgetMap[widget.GetType()];
        }
        else
        {
            widgetType = new List<Widget>();
            widgetMap.Add(widget.GetType(), widgetType);
        }

        widgetType.Add(widget);
        widgets.Add(widget);
    }

    /// <summary>
    /// Gives the first widget added with exactly type T, or null if there is none.
    /// </summary>
    public T GetBehavior<T>() where T : Widget
    {
        if (!widgetMap.ContainsKey(typeof(T)))
        {
            return null;
        }

        List<Widget> behaviors = widgetMap[typeof(T)];
        if (behaviors == null || behaviors.Count == 0)
        {
            return null;
        }

        return (T)behaviors[0]; // Return first widget.
    }

    /// <summary>
    /// Builds a new list each call, empty when there is no widget of exactly type T; changing it
    /// does not affect the manager.
    /// </summary>
    public List<T> GetBehaviors<T>() where T : Widget
    {
        List<T> ret = new List<T>();

        if (!widgetMap.ContainsKey(typeof(T)))
        {
            return ret;
        }

        List<Widget> behaviors = widgetMap[typeof(T)];
        if (behaviors != null)
        {
            foreach (Widget b in behaviors)
            {
                ret.Add((T)b);
            }
        }

        return ret;
    }

    public void ActivateAllWidgets()
    {
        foreach (Widget widget in widgets)
        {
            widget.Activate();
        }
    }

    /// <summary>
    /// Gives the manager's own list, not a copy, so a caller's changes alter what
    /// ActivateAllWidgets visits.
    /// </summary>
    public List<Widget> GetWidgets()
    {
        return widgets;
    }
}
