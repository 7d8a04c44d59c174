/*
 * Shows a random set of ports on a port plate when the widget is initialized, and answers port
 * queries from that result. Awake gathers the Port components under each entry of PortGroups, and
 * InitWidget then runs SetRandomState. SetRandomState shows some ports of one group and records
 * their types in the presentPorts bit set, which IsPortPresent and GetQueryResponse read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using UnityEngine;

public class PortWidget : Widget
{
    /// <summary>
    /// Each value is a separate bit, so several port types can be combined in presentPorts.
    /// </summary>
    [Flags]
    public enum PortType
    {
        DVI = 1,
        Parallel = 2,
        PS2 = 4,
        RJ45 = 8,
        Serial = 16,
        StereoRCA = 32,
    }

    public List<GameObject> PortGroups;
    /// <summary>
    /// Built in Awake, so InitWidget relies on Awake having run first.
    /// </summary>
    protected List<List<Port>> portsByGroup;
    protected PortType presentPorts;

    protected new static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PortWidget));

    public virtual void Awake()
    {
        CreateValidPortCombinations();
    }

    protected void CreateValidPortCombinations()
    {
        portsByGroup = new List<List<Port>>();
        foreach (GameObject group in PortGroups)
        {
            List<Port> ports = new List<Port>();
            foreach (Port port in group.GetComponentsInChildren<Port>())
            {
                ports.Add(port);
            }
            portsByGroup.Add(ports);
        }
    }

    public override void InitWidget(WidgetManager widgetManager)
    {
        base.InitWidget(widgetManager);
        SetRandomState();
    }

    [ContextMenu("Randomize Ports!")]
    private void SetRandomState()
    {
        // Ports in every group are hidden first, so only the chosen group can add visible ports.
        foreach (List<Port> group in portsByGroup)
        {
            foreach (Port port in group)
            {
                port.gameObject.SetActive(false);
            }
        }

        List<Port> ports = portsByGroup[UnityEngine.Random.Range(0, portsByGroup.Count)];

        presentPorts = (PortType)0;
        foreach (Port port in ports)
        {
            // Each port of the chosen group is shown at roughly even odds, so the plate can end up
            // empty with presentPorts at zero.
            if (UnityEngine.Random.value > 0.5f)
            {
                port.gameObject.SetActive(true);
                presentPorts |= port.PortType;
            }
        }

       logger.DebugFormat("Randomizing Port Widget: {0}", presentPorts);
    }

    public bool IsPortPresent(PortType port)
    {
        // True only when every bit of the argument is set. With presentPorts = DVI|Serial (17),
        // DVI gives true but DVI|PS2 gives false.
        return (presentPorts & port) == port;
    }

    public override string GetQueryResponse(string queryKey, string queryInfo)
    {

        if (queryKey == KMBombInfo.QUERYKEY_GET_PORTS)
        {

            Dictionary<string, List<string>> responseData = new Dictionary<string, List<string>>();

            // Names are added in enum order, so 17 serializes as
            // {"presentPorts":["DVI","Serial"]}.
            List<string> presentPortsStrings = new List<string>();
            if (IsPortPresent(PortType.DVI)) { presentPortsStrings.Add("DVI"); }
            if (IsPortPresent(PortType.Parallel)) { presentPortsStrings.Add("Parallel"); }
            if (IsPortPresent(PortType.PS2)) { presentPortsStrings.Add("PS2"); }
            if (IsPortPresent(PortType.RJ45)) { presentPortsStrings.Add("RJ45"); }
            if (IsPortPresent(PortType.Serial)) { presentPortsStrings.Add("Serial"); }
            if (IsPortPresent(PortType.StereoRCA)) { presentPortsStrings.Add("StereoRCA"); }

            responseData.Add("presentPorts", presentPortsStrings);

            string response = JsonConvert.SerializeObject(responseData);
            

            return response;

        } 

        // Other query keys yield null.
        return null;
    }
}
