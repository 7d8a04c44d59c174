/*
 * Builds the module spawn points for one bomb face from its anchors. Each point is paired with a
 * backing by index, and the method marks which points may also hold the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombFace : MonoBehaviour
{
	public struct ComponentSpawnPoint
	{
		public Transform Transform;

		public int SelectableIndex;

		public bool IsUsed;

		public BombComponentBacking Backing;
	}

	public List<Transform> Anchors;

	public List<Transform> TimerAnchors;

	public List<ComponentSpawnPoint> ComponentSpawnPoints;

	public List<ComponentSpawnPoint> TimerSpawnPoints;

	public List<BombComponentBacking> Backings;

	private void Awake()
	{
		CreateComponentSpawnPoints();
	}

	public void CreateComponentSpawnPoints()
	{
		// With no anchors or no backings, the spawn point lists are left as they were.
		if (Anchors == null || Backings == null)
		{
			return;
		}
		ComponentSpawnPoints = new List<ComponentSpawnPoint>();
		TimerSpawnPoints = new List<ComponentSpawnPoint>();
		for (int i = 0; i < Anchors.Count; i++)
		{
			// The struct is copied into both lists, so setting IsUsed in one list does not change
			// the other.
			ComponentSpawnPoint spawnPoint = default(ComponentSpawnPoint);
			spawnPoint.Transform = Anchors[i];
			spawnPoint.SelectableIndex = i;
			spawnPoint.IsUsed = false;
			// Anchors past the end of the backings list get a null backing; for example, four
			// anchors and two backings leave indices 2 and 3 without one.
			spawnPoint.Backing = ((Backings.Count <= i) ? null : Backings[i]);
			// An empty TimerAnchors list makes every anchor a timer candidate.
			if (TimerAnchors.Count == 0 || TimerAnchors.Contains(Anchors[i]))
			{
				TimerSpawnPoints.Add(spawnPoint);
			}
			ComponentSpawnPoints.Add(spawnPoint);
		}
	}
}
