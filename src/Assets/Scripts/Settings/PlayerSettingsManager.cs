using System;

using UnityEngine;

using Assets.Scripts.Platform;
using Assets.Scripts.Settings;

using log4net;

namespace Assets.Scripts.Settings {
	/// <summary>
	/// Singleton created on first access to Instance; settings are unavailable until Initialize has
	/// completed a load.
	/// </summary>
	public class PlayerSettingsManager {
		protected static PlayerSettingsManager instance;
		public static readonly string PLAYER_SETTINGS_PATH = "playerSettings.xml";

		public static PlayerSettingsManager Instance {
			get {
				if (instance == null) {
					instance = new PlayerSettingsManager();
				}

				return instance;
			}
		}

		/// <summary>
		/// Returns null until the load callback has run, so callers must check Initialized before
		/// reading.
		/// </summary>
		public PlayerSettings PlayerSettings {
			get { return this.initialized ? this.playerSettings : null; }
		}

		public bool Initialized {
			get { return this.initialized; }
		}

		protected static ILog logger = LogManager.GetLogger(typeof(PlayerSettingsManager));
		protected PlayerSettings playerSettings;
		protected bool initialized = false;

		/// <summary>
		/// Protected constructor to prevent outside instance creation
		/// </summary>
		protected PlayerSettingsManager() {
		}

		/// <summary>
		/// Asynchronously loads the current player's persistent settings from the appropriate save file. If no file is found, a default
		/// file is generated to store the settings.
		/// </summary>
		public void Initialize() {
			// initialized is set only inside the completion callback, so PlayerSettings stays null
			// until loading, or writing the default file, has finished.
			if (!this.initialized) {
				this.LoadPlayerSettings(delegate {
					this.initialized = true;
					logger.Debug(this.PlayerSettings.ToString());
				});
			}
		}

		/// <summary>
		/// Loads and sets the player's selected settings from their settings file. If the file can't be loaded, a default file is generated.
		/// Both cases result in the onComplete action being invoked after processing.
		/// </summary>
		protected void LoadPlayerSettings(Action onComplete) {
			AbstractFileUtility.Instance.LoadFile<PlayerSettings>(PlayerSettingsManager.PLAYER_SETTINGS_PATH, true, delegate(PlayerSettings tempSettings, bool loadedSettings) {
				if (loadedSettings) { //use the settings if they successfully loaded
					this.playerSettings = tempSettings;
					if (onComplete != null) {
						onComplete();
					}
				}
				else { //generate a default if loading failed
					// On a failed load, defaults are created and written out. onComplete runs from
					// the save callback whether or not the save succeeded, so the manager still
					// becomes initialized with in-memory defaults.
					this.playerSettings = new PlayerSettings();
					AbstractFileUtility.Instance.Save<PlayerSettings>(PlayerSettingsManager.PLAYER_SETTINGS_PATH, this.playerSettings, true, delegate(bool success) {
						if (onComplete != null) {
							onComplete();
						}
					});
				}
			});
		}

		public void SavePlayerSettings() {
			logger.Info("Saving player settings.");
			// Writes the current object as it stands, with no completion callback.
			AbstractFileUtility.Instance.Save<PlayerSettings>(PlayerSettingsManager.PLAYER_SETTINGS_PATH, this.playerSettings, true, null);
		}
	}
}
