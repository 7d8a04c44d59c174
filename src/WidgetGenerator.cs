/*
 * Places widget instances into zones cut from the area objects and registers them with a
 * WidgetManager. Init adds mod widget prefabs to Widgets and builds one zone per area, so it has
 * to run before GenerateWidgets, which reads those zones. GenerateWidgets places every required
 * widget first. It then picks NumberToGenerate prefabs at random, with repeats. Each placement
 * uses up zone space, and a widget that finds no room is destroyed and skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Timers;
using log4net;

public class WidgetGenerator : MonoBehaviour
{
    public List<Widget> RequiredWidgets;
    public List<Widget> Widgets;
    private List<WidgetZone> zones;

    public List<GameObject> Areas;
    public int NumberToGenerate = 5;

    protected static readonly ILog logger = LogManager.GetLogger( typeof(WidgetGenerator) );

    public void Start()
    {
        if (Areas.Count > 0)
        {
            Init(Areas);
            GenerateWidgets(new WidgetManager());
        }
    }

    public void Init(List<GameObject> areas)
    {
        foreach (ModWidget prefab in ModManager.Instance.GetWidgets())
        {
            Widgets.Add(prefab);
        }

        AddZones(areas);
    }

    public void GenerateWidgets(WidgetManager widgetManager)
    {
        foreach (Widget widget in RequiredWidgets)
        {
            var w = CreateWidget(widget);
            if(w != null)
            { 
            widgetManager.AddWidget(w);
            w.InitWidget(widgetManager);
            }
        }

        // A widget that finds no zone still uses up one attempt, so fewer widgets than requested
        // may appear.
        for (int i = 0; i < NumberToGenerate; i++)
        {
            if (Widgets.Count == 0)
            {
                break;
            }

            var w=CreateWidget(Widgets[UnityEngine.Random.Range(0, Widgets.Count)]);
            if(w != null)
            {
                widgetManager.AddWidget(w);
                w.InitWidget(widgetManager);
            }
        }
    }

    private WidgetZone GetZone(Widget widget)
    {
        var zone = WidgetZone.GetZone(zones, widget);
        if (zone == null)
        {
            return null;
        }

        // The chosen zone leaves the pool so it is never handed out twice. If it splits, the other
        // pieces go back into the pool and the first piece is returned.
        zones.Remove(zone);
        var splitZones = WidgetZone.SubdivideZoneForWidget(zone, widget);

        if (splitZones != null)
        {
            zones.AddRange(splitZones);
            zones.Remove(splitZones[0]);
            return splitZones[0];
        }

        return zone;
    }

    private Widget CreateWidget(Widget prefab)
    {
        Widget widget = Instantiate(prefab);
        WidgetZone zone = GetZone(widget);
        if(zone == null)
        {
            Destroy(widget.gameObject);
            return null;
        }
        widget.transform.rotation = zone.WorldRotation;
        // Parenting to the zone's parent applies LocalPosition in that object's space. Setting the
        // parent again, to its parent, keeps the resulting world position.
        widget.transform.parent = zone.Parent.transform;
        widget.transform.localPosition = zone.LocalPosition;
        widget.transform.parent = zone.Parent.transform.parent;

        logger.DebugFormat("Added widget: {0} at {1}, {2}", widget.GetType().Name, zone.X, zone.Z);

        return widget;
    }

    private void AddZones(List<GameObject> areas)
    {
        zones = new List<WidgetZone>();
        foreach (var area in areas)
        {
            zones.Add(WidgetZone.CreateZone(area));
        }
    }
}
