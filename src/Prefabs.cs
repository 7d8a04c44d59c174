using UnityEngine;

/// <summary>
/// Holder of the prefabs a round builds from. Kept across scene loads; the most recently awakened
/// instance is the one Instance points to.
/// </summary>
public class Prefabs : MonoBehaviour
{
	public static Prefabs Instance { get; protected set; }

	public BombGenerator BombGenerator;
	public DeathBar DeathBarPrefab;
	public NeedyTimer NeedyTimerPrefab;
	public GameObject StageIndicatorLED_On;
	public GameObject StageIndicatorLED_Off;

	protected void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
