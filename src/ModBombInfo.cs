/*
 * Answers KMBombInfo queries about the current bomb and relays bomb detonation and solve events
 * back to it. Awake registers handlers on the KMBombInfo on the same object and subscribes to the
 * global bomb events. OnDestroy removes those subscriptions so a destroyed component is not
 * called. Every query goes through GetBomb and returns zero, an empty string, an empty list or
 * false when no bomb is active.
 */
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;
using Assets.Scripts.Records;
using UnityEngine;

public class ModBombInfo : MonoBehaviour
{
	void Awake()
	{
		KMBombInfo info = this.GetComponent<KMBombInfo> ();
		info.TimeHandler += new KMBombInfo.GetTimeHandler (this.GetTime);
		info.FormattedTimeHandler += new KMBombInfo.GetFormattedTimeHandler (this.GetFormattedTime);
		info.StrikesHandler += new KMBombInfo.GetStrikesHandler (this.GetStrikes);
		info.ModuleNamesHandler += new KMBombInfo.GetModuleNamesHandler (this.GetModuleNames);
		info.SolvableModuleNamesHandler += new KMBombInfo.GetSolvableModuleNamesHandler (this.GetSolvableModuleNames);
		info.SolvedModuleNamesHandler += new KMBombInfo.GetSolvedModuleNamesHandler (this.GetSolvedModuleNames);
		info.WidgetQueryResponsesHandler += new KMBombInfo.GetWidgetQueryResponsesHandler (this.GetWidgetQueryResponses);
		info.IsBombPresentHandler += IsBombPresent;
		Events.BombEvents.OnBombDetonated += this.OnBombDetonated;
		Events.BombEvents.OnBombSolved += this.OnBombSolved;
	}

	public float GetTime()
	{
		Bomb bomb = this.GetBomb ();
		if (bomb == null) {
			return 0;
		}
		return bomb.GetTimer().TimeRemaining;
	}

	public string GetFormattedTime()
	{
		Bomb bomb = this.GetBomb ();
		if (bomb == null) {
			return string.Empty;
		}
		return TimerComponent.GetFormattedTime (bomb.GetTimer().TimeRemaining, true);
	}

	public int GetStrikes()
	{
		Bomb bomb = this.GetBomb ();
		if (bomb == null) {
			return 0;
		}
		return bomb.NumStrikes;
	}

	protected Bomb GetBomb()
	{
		// Each link of the chain is checked so that scenes with no gameplay state or no bomb yield
		// null instead of throwing.
		if (SceneManager.Instance == null || SceneManager.Instance.GameplayState == null || SceneManager.Instance.GameplayState.Bomb == null) {
			return null;
		}
		return SceneManager.Instance.GameplayState.Bomb; 
	}

	protected List<BombComponent> GetBombComponents()
	{
		Bomb bomb = this.GetBomb ();
		if (bomb != null) {
			return bomb.BombComponents;
		}
		return new List<BombComponent> ();
	}

	protected List<Widget> GetWidgets()
	{
		Bomb bomb = this.GetBomb ();
		if (bomb != null) {
			return bomb.WidgetManager.GetWidgets ();
		}
		return new List<Widget> ();
	}

	protected string GetBombComponentName(BombComponent comp)
	{
		return comp.GetModuleDisplayName();
	}

	public List<string> GetModuleNames()
	{
		List<string> names = new List<string> ();
		foreach (BombComponent comp in this.GetBombComponents()) {
			// Empty slots and the timer are left out, so this list can also hold components whose
			// IsSolvable is false.
			if (comp.ComponentType != ComponentTypeEnum.Empty && comp.ComponentType != ComponentTypeEnum.Timer) {
				names.Add (this.GetBombComponentName (comp));
			}
		}
		return names;
	}

	public List<string> GetSolvableModuleNames()
	{
		List<string> names = new List<string> ();
		foreach (BombComponent comp in this.GetBombComponents()) {
			if (comp.IsSolvable) {
				names.Add (this.GetBombComponentName (comp));
			}
		}
		return names;
	}

	public List<string> GetSolvedModuleNames()
	{
		List<string> names = new List<string> ();
		foreach (BombComponent comp in this.GetBombComponents()) {
			// A component counts as solved only if it is also solvable, so for the same bomb state
			// this list is a subset of GetSolvableModuleNames.
			if (comp.IsSolvable && comp.IsSolved) {
				names.Add (this.GetBombComponentName (comp));
			}
		}
		return names;
	}

	public List<string> GetWidgetQueryResponses(string queryKey, string queryInfo)
	{
		List<string> responses = new List<string> ();
		foreach (Widget widget in this.GetWidgets()) {
			string response = widget.GetQueryResponse (queryKey, queryInfo);
			// Widgets with no answer return null or an empty string (ModWidget returns empty when
			// it has no handler), and both are dropped, so the list holds one entry per widget
			// that answered.
			if (response != null && response != string.Empty) {
				responses.Add (response);
			}
		}
		return responses;
	}

	protected void OnBombDetonated()
	{
		// The callback is null-checked because invoking an unset delegate would throw
		// NullReferenceException.
		if (this.GetComponent<KMBombInfo> ().OnBombExploded != null) {
			this.GetComponent<KMBombInfo> ().OnBombExploded ();
		}
	}

	protected void OnBombSolved()
	{
		if (this.GetComponent<KMBombInfo> ().OnBombSolved != null) {
			this.GetComponent<KMBombInfo> ().OnBombSolved ();
		}
	}

	protected bool IsBombPresent()
	{
		Bomb bomb = this.GetBomb ();
		return bomb != null;
	}

	void OnDestroy()
	{
		Events.BombEvents.OnBombDetonated -= this.OnBombDetonated;
		Events.BombEvents.OnBombSolved -= this.OnBombSolved;
	}

}
