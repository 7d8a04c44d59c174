/*
 * Base behaviour for a bomb module. It tracks the active and solved state and turns strikes and
 * passes into several notifications: one to the owning bomb, a global event, records, stats,
 * progression and analytics. Subclasses call HandleStrike or HandlePass from their own interaction
 * logic. The OnStrike and OnPass handlers report whether the event was the final one. The
 * analytics tracker is created on first use and is named after the concrete subclass.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Assets.Scripts.Stats;
using UnityEngine;

public class BombComponent : MonoBehaviour
{
	public bool IsSolvable = true;

	public Bomb Bomb;

	public ComponentTypeEnum ComponentType;

	public StrikeEvent OnStrike;

	public PassEvent OnPass;

	public StatusLightParent StatusLightParent;

	public bool IsActive;

	public bool IsSolved;

	public bool RequiresTimerVisibility;

	public bool RequiresDeepBackingGeometry;

	private AnalyticsTracker _analyticsTracker;

	protected static log4net.ILog BombComponentLogger = log4net.LogManager.GetLogger(typeof(BombComponent));

	public AnalyticsTracker AnalyticsTracker
	{
		get
		{
			if (_analyticsTracker == null)
			{
				// Created once per component, keyed by the runtime subclass name and not by
				// BombComponent.
				_analyticsTracker = SceneManager.Instance.AnalyticsManager.CreateTracker(GetType().Name);
			}
			return _analyticsTracker;
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		Selectable component = GetComponent<Selectable>();
		if (component != null)
		{
			component.FocusOnInteraction = true;
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
		// Because coroutines stop on disable, subclass coroutines do not resume when the object is
		// enabled again.
		StopAllCoroutines();
	}

	public virtual void Activate()
	{
		if (!IsActive)
		{
			IsActive = true;
		}
	}

	protected void HandleStrike(InteractionTypeEnum interactionType)
	{
		StrikeSource strikeSource = new StrikeSource();
		strikeSource.ComponentType = ComponentType;
		strikeSource.InteractionType = interactionType;
		strikeSource.Time = Bomb.GetTimer().TimeElapsed;
		// A display name is recorded only for mod and needy mod types; every other type leaves it
		// null.
		strikeSource.ComponentName = ((ComponentType == ComponentTypeEnum.Mod || ComponentType == ComponentTypeEnum.NeedyMod) ? GetModuleDisplayName() : null);
		RecordManager.Instance.RecordStrike(strikeSource);
		bool finalStrike = false;
		if (OnStrike != null)
		{
			// The handler's return value marks the strike as final; with no handler attached the
			// strike counts as not final.
			finalStrike = OnStrike(this);
			if (StatusLightParent != null)
			{
				StatusLightParent.StatusLight.FlashStrike();
			}
		}
		if (Events.BombComponentEvents.OnComponentStrike != null)
		{
			Events.BombComponentEvents.OnComponentStrike(this, finalStrike);
		}
		StatsManager.Instance.RecordStatChange(StatsIDs.STAT_STRIKES, 1);
		AnalyticsTracker.StrikeOccurred();
	}

	[ContextMenu("HandlePass")]
	protected void HandlePass()
	{
		// Passes after solving are ignored. An unsolvable component never sets IsSolved, so each
		// call on it fires the pass notifications again.
		if (!IsSolved)
		{
			if (IsSolvable)
			{
				IsSolved = true;
			}
			BombComponentLogger.Info("Pass");
			bool finalPass = false;
			if (OnPass != null)
			{
				if (StatusLightParent != null)
				{
					// The status light switches to pass before the owner's handler runs.
					StatusLightParent.StatusLight.SetPass();
				}
				finalPass = OnPass(this);
			}
			if (Events.BombComponentEvents.OnComponentPass != null)
			{
				Events.BombComponentEvents.OnComponentPass(this, finalPass);
			}
			if (IsSolvable)
			{
				ProgressionManager.Instance.RecordDisarmedComponent(ComponentType);
				StatsManager.Instance.RecordStatChange(StatsIDs.STAT_MODULES_DISARMED, 1);
				// The module type progress stat is replaced with the count of distinct disarmed
				// types, not incremented.
				StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS, ProgressionManager.Instance.GetDisarmedComponentTypes().Length);
			}
			AnalyticsTracker.PassOccurred();
		}
	}

	public void Focused()
	{
		AnalyticsTracker.ObjectFocused();
	}

	public void Defocused()
	{
		AnalyticsTracker.ObjectDefocused();
	}

	public virtual void PrepareForBatch()
	{
	}

	public virtual void BatchComplete()
	{
	}

	public virtual string GetModuleDisplayName()
	{
		// Virtual so that mod components can supply their own names.
		return MissionUtil.ModuleNameMapping[ComponentType];
	}
}
