using System.Collections.Generic;
using Assets.Scripts.Mods.Mission;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

/// <summary>
/// Loads the mods in the platform's mod folders when it wakes, if the player's settings allow mods,
/// and answers for what they hold: bombs, modules, widgets, rooms, missions and tables of contents.
/// Kept across scene loads; the boot creates it after the player settings and the services.
/// </summary>
public class ModManager : MonoBehaviour
{
	/// <summary>
	/// The quality level for rooms lit in real time (mod rooms asking for it, the elevator), the one
	/// after the platforms' levels.
	/// </summary>
	public const int MOD_QUALITY_INDEX = 6;

	protected static readonly ILog logger = LogManager.GetLogger(typeof(ModManager));

	public static ModManager Instance { get; protected set; }

	public ModDefaultPrefabs ModDefaultPrefabs;

	public bool ModsEnabled { get; protected set; }
	public List<ModMission> ModMissions { get; protected set; }
	public List<ModTableOfContentsMetaData> ModMissionToCs { get; protected set; }

	protected List<Mod> loadedMods = new List<Mod>();

	protected void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		ModMissions = new List<ModMission>();
		ModMissionToCs = new List<ModTableOfContentsMetaData>();

		// Mods run code of their own, so they load only when the player has chosen to use them.
		PlayerSettings settings = PlayerSettingsManager.Instance.PlayerSettings;
		ModsEnabled = settings != null && settings.UseModsAlways;
		if (!ModsEnabled)
		{
			logger.Info("Mods are disabled.");
			return;
		}

		foreach (string folder in AbstractServices.Instance.GetModFolders())
		{
			loadedMods.Add(Mod.LoadMod(folder));
		}
		logger.InfoFormat("Loaded {0} mods.", loadedMods.Count);

		// The rooms take their spawn points and default prefabs once, on the prefab every copy is
		// made from.
		foreach (ModGameplayRoom room in GetGameplayRooms())
		{
			room.CopySettingsFromProxy();
		}
		foreach (ModSetupRoom room in GetSetupRooms())
		{
			room.CopySettingsFromProxy();
		}
	}

	/// <summary>
	/// The most modules a mod bomb takes: its anchors on all faces, less the one the timer takes; 0
	/// without mod bombs.
	/// </summary>
	public int GetMaximumModules()
	{
		int max = 0;
		foreach (ModBomb bomb in GetBombs())
		{
			int anchors = 0;
			foreach (KMBombFace face in bomb.GetComponent<KMBomb>().Faces)
			{
				anchors += face.Anchors.Count;
			}
			max = Mathf.Max(max, anchors - 1);
		}
		return max;
	}

	public bool HasBombComponent(string type)
	{
		return GetSolvableBombModules().Exists(module => module.GetModComponentType() == type)
			|| GetNeedyModules().Exists(needy => needy.GetModComponentType() == type);
	}

	public List<ModBombComponent> GetSolvableBombModules()
	{
		return GetModObjects<ModBombComponent>();
	}

	public List<ModNeedyComponent> GetNeedyModules()
	{
		return GetModObjects<ModNeedyComponent>();
	}

	public List<ModWidget> GetWidgets()
	{
		return GetModObjects<ModWidget>();
	}

	public List<ModBomb> GetBombs()
	{
		return GetModObjects<ModBomb>();
	}

	public List<ModGameplayRoom> GetGameplayRooms()
	{
		return GetModObjects<ModGameplayRoom>();
	}

	public List<ModSetupRoom> GetSetupRooms()
	{
		return GetModObjects<ModSetupRoom>();
	}

	/// <summary>
	/// The given proxy on the root objects of every loaded mod's bundles, in load order.
	/// </summary>
	protected List<T> GetModObjects<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (Mod mod in loadedMods)
		{
			foreach (GameObject modObject in mod.ModObjects)
			{
				T component = modObject.GetComponent<T>();
				if (component != null)
				{
					found.Add(component);
				}
			}
		}
		return found;
	}
}
