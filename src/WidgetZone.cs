using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A free rectangle of a widget area. An area is a unit square in its local x and z, scaled to its
/// size in widget units; X and Z are the zone's corner in widget units from the area's corner.
/// </summary>
public class WidgetZone
{
	public GameObject Parent;

	public int X;

	public int Z;

	public int SizeX;

	public int SizeZ;

	public Quaternion WorldRotation
	{
		get { return Parent.transform.rotation; }
	}

	/// <summary>
	/// The zone's centre in the area's local space.
	/// </summary>
	public Vector3 LocalPosition
	{
		get
		{
			Vector3 areaSize = Parent.transform.localScale;
			return new Vector3((X + SizeX / 2f) / areaSize.x - 0.5f, 0f, (Z + SizeZ / 2f) / areaSize.z - 0.5f);
		}
	}

	public static WidgetZone CreateZone(GameObject area)
	{
		WidgetZone zone = new WidgetZone();
		zone.Parent = area;
		zone.SizeX = Mathf.RoundToInt(area.transform.localScale.x);
		zone.SizeZ = Mathf.RoundToInt(area.transform.localScale.z);
		return zone;
	}

	/// <summary>
	/// The first zone the widget fits in, or null.
	/// </summary>
	public static WidgetZone GetZone(List<WidgetZone> zones, Widget widget)
	{
		foreach (WidgetZone zone in zones)
		{
			if (zone.SizeX >= widget.SizeX && zone.SizeZ >= widget.SizeZ)
			{
				return zone;
			}
		}
		return null;
	}

	/// <summary>
	/// Null when the widget fills the zone; otherwise the widget's piece first, then what is left
	/// beside it and beyond it.
	/// </summary>
	public static List<WidgetZone> SubdivideZoneForWidget(WidgetZone zone, Widget widget)
	{
		if (zone.SizeX == widget.SizeX && zone.SizeZ == widget.SizeZ)
		{
			return null;
		}
		List<WidgetZone> zones = new List<WidgetZone>();
		zones.Add(Piece(zone, zone.X, zone.Z, widget.SizeX, widget.SizeZ));
		if (zone.SizeX > widget.SizeX)
		{
			zones.Add(Piece(zone, zone.X + widget.SizeX, zone.Z, zone.SizeX - widget.SizeX, widget.SizeZ));
		}
		if (zone.SizeZ > widget.SizeZ)
		{
			zones.Add(Piece(zone, zone.X, zone.Z + widget.SizeZ, zone.SizeX, zone.SizeZ - widget.SizeZ));
		}
		return zones;
	}

	protected static WidgetZone Piece(WidgetZone zone, int x, int z, int sizeX, int sizeZ)
	{
		WidgetZone piece = new WidgetZone();
		piece.Parent = zone.Parent;
		piece.X = x;
		piece.Z = z;
		piece.SizeX = sizeX;
		piece.SizeZ = sizeZ;
		return piece;
	}
}
