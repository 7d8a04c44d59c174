using System.Collections.Generic;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// The bomb case and its state: the faces and the components placed on them, strikes, the total
/// time, and whether the bomb has been solved or has detonated.
/// </summary>
public class Bomb : MonoBehaviour
{
	public List<BombFace> Faces;

	public List<GameObject> WidgetAreas;

	public Transform visualTransform;

	public float Scale = 1f;

	public int NumStrikesToLose = 3;

	[HideInInspector]
	public int Seed;

	[HideInInspector]
	public List<BombComponent> BombComponents = new List<BombComponent>();

	[HideInInspector]
	public StrikeIndicator StrikeIndicator;

	public WidgetManager WidgetManager;

	protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Bomb));

	protected TimerComponent timer;

	protected bool hasBeenSolved;

	public int NumStrikes { get; protected set; }

	public float TotalTime { get; protected set; }

	public bool HasDetonated { get; protected set; }

	public TimerComponent GetTimer()
	{
		if (timer == null)
		{
			foreach (BombComponent component in BombComponents)
			{
				if (component is TimerComponent)
				{
					timer = (TimerComponent)component;
					break;
				}
			}
		}
		return timer;
	}

	public void SetTotalTime(float seconds)
	{
		TotalTime = seconds;
		if (GetTimer() != null)
		{
			GetTimer().TimeRemaining = seconds;
		}
	}

	/// <summary>
	/// Counts a strike (source is null for strikes that come from no component) and returns whether
	/// it was the final one, which detonates the bomb.
	/// </summary>
	public bool OnStrike(BombComponent source)
	{
		if (HasDetonated || hasBeenSolved)
		{
			return false;
		}
		NumStrikes++;
		logger.InfoFormat("Strike {0} of {1} from {2}", NumStrikes, NumStrikesToLose, source);
		if (StrikeIndicator != null)
		{
			StrikeIndicator.StrikeCount = NumStrikes;
		}
		if (NumStrikes >= NumStrikesToLose)
		{
			Detonate(GameResultEnum.ExplodedDueToStrikes);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns whether this pass solved the bomb. Needy components pass too, but only solvable
	/// components count in the round's record and decide when the bomb is solved.
	/// </summary>
	public bool OnPass(BombComponent source)
	{
		if (!HasDetonated && !hasBeenSolved && source != null && source.IsSolvable)
		{
			RecordManager.Instance.RecordModulePass();
		}
		if (HasDetonated || hasBeenSolved || !IsSolved())
		{
			return false;
		}
		hasBeenSolved = true;
		logger.Info("Bomb solved");
		GetTimer().StopTimer();
		if (Events.BombEvents.OnBombSolved != null)
		{
			Events.BombEvents.OnBombSolved();
		}
		if (SceneManager.Instance != null)
		{
			SceneManager.Instance.GameplayState.OnWin();
		}
		return true;
	}

	/// <summary>
	/// Called by the timer when it reaches zero, and by the final strike.
	/// </summary>
	public void Detonate(GameResultEnum result)
	{
		if (HasDetonated || hasBeenSolved)
		{
			return;
		}
		HasDetonated = true;
		logger.InfoFormat("Bomb detonated: {0}", result);
		GetTimer().StopTimer();
		if (Events.BombEvents.OnBombDetonated != null)
		{
			Events.BombEvents.OnBombDetonated();
		}
		if (SceneManager.Instance != null)
		{
			SceneManager.Instance.GameplayState.OnDetonate();
			// Recorded after OnDetonate has ended the round, as OnWin records a defusal.
			RecordManager.Instance.SetResult(result, GetTimer().TimeElapsed, SceneManager.Instance.GameplayState.GetElapsedRealTime());
		}
	}

	public bool IsSolved()
	{
		return GetSolvedComponentCount() == GetSolvableComponentCount();
	}

	public int GetSolvableComponentCount()
	{
		int count = 0;
		foreach (BombComponent component in BombComponents)
		{
			if (component.IsSolvable)
			{
				count++;
			}
		}
		return count;
	}

	public int GetSolvedComponentCount()
	{
		int count = 0;
		foreach (BombComponent component in BombComponents)
		{
			if (component.IsSolvable && component.IsSolved)
			{
				count++;
			}
		}
		return count;
	}

	public void ActivateComponents()
	{
		foreach (BombComponent component in BombComponents)
		{
			component.Activate();
		}
	}

	/// <summary>
	/// Works on a prefab too, where the faces have not built their spawn points: every face anchor
	/// holds a module except the one the timer takes.
	/// </summary>
	public int GetMaxModules()
	{
		int anchors = 0;
		foreach (BombFace face in Faces)
		{
			anchors += face.Anchors.Count;
		}
		return anchors - 1;
	}
}
