/*
 * Base MonoBehaviour for platform-specific behavior, reached through a lazily created singleton on
 * a GameObject that survives scene loads. It owns the PlayerController, forwards resolution and
 * title-safe-area changes to subscribers, and exposes capability queries whose defaults subclasses
 * may override. Initialize creates the controller and LateInitialize marks the object ready. The
 * quality level in effect when the singleton is first created is recorded for later use.
 */
using Assets.Scripts.Platform;
using Assets.Scripts.Platform.OSX;
using Assets.Scripts.Input;
using UnityEngine;

namespace Assets.Scripts.Platform {
    public abstract class AbstractPlatformUtil : MonoBehaviour {
        
        public delegate void ResolutionChangedEvent(int newScreenWidth, int newScreenHeight, bool fullScreen);
        /// <summary>
        /// Multicast subscribers. ResolutionChanged invokes them only when at least one is
        /// attached.
        /// </summary>
        public ResolutionChangedEvent OnResolutionChange;

        public System.Action OnTitleSafePercentageChange;

        /// <summary>
        /// Title-safe area as fractions of the screen on each axis. The default (1, 1) means the
        /// whole screen.
        /// </summary>
        protected Vector2 TitleSafePercentage = new Vector2(1.0f, 1.0f);

        public static AbstractPlatformUtil Instance {
            get {
                if (instance == null) {
                    instance = CreatePlatformUtil();
                    // Captured only once, at first access, so later quality changes do not alter
                    // it.
                    instance.OriginalQualityLevel = QualitySettings.GetQualityLevel();
                }
                return instance;
            }
        }

        protected static AbstractPlatformUtil instance;

        public PlayerController PlayerController;
        public bool IsInitialized { get; protected set; }

        public int OriginalQualityLevel;

        protected AbstractPlatformUtil() {
        }

        /// <summary>
        /// Always creates OSXPlatformUtil, whatever platform is running. DontDestroyOnLoad keeps
        /// the host object alive across scene changes.
        /// </summary>
        protected static AbstractPlatformUtil CreatePlatformUtil() {
            GameObject gameObject = new GameObject(string.Empty);
            gameObject.name = "OSXPlatformUtil";
            DontDestroyOnLoad(gameObject);

            return gameObject.AddComponent<OSXPlatformUtil>();
        }

        /// <summary>
        /// A second call only logs a warning and keeps the existing controller. The controller's
        /// GameObject is also kept across scene loads.
        /// </summary>
        public virtual void Initialize() {
            if (PlayerController != null) {
                Debug.LogWarning("Tried to create a second PlayerController!");
                return;
            }

            PlayerController = CreatePlayerController();
            DontDestroyOnLoad(PlayerController.gameObject);
        }

        /// <summary>
        /// IsInitialized becomes true only here, not in Initialize, so overrides need to call this
        /// base method to set it.
        /// </summary>
        public virtual void LateInitialize() {
            IsInitialized = true;
        }

        public virtual void Update() {
        }

        public virtual void QuitApplication() {
        }

        public abstract bool IsVRMode();

        public virtual void SetHardwareLevelsSetup() {
        }

        public virtual void SetHardwareLevelsGameplay() {
        }

        public virtual void SetHardwareLevelsLoading() {
        }

        public virtual void ResolutionChanged(int newScreenWidth, int newScreenHeight, bool fullScreen) {
            if (OnResolutionChange != null) {
                OnResolutionChange(newScreenWidth, newScreenHeight, fullScreen);
            }
        }

        public abstract void SetAntiAliasing(int amount);

        public abstract string GetResourcesPath();

        public Vector2 GetTitleSafePercentage() {
            return this.TitleSafePercentage;
        }

        /// <summary>
        /// Stores the value and then notifies, even when the value did not change.
        /// </summary>
        public void SetTitleSafePercentage(Vector2 newTitleSafePercentage) {
            this.TitleSafePercentage = newTitleSafePercentage;
            
            if (this.OnTitleSafePercentageChange != null) {
                this.OnTitleSafePercentageChange();
            }
        }

        public abstract bool IsControlTypeSupported(ControlType controlType);

        public abstract bool IsInspectRotationSupported();

        /// <summary>
        /// The capability methods from here down return these defaults unless a subclass overrides
        /// them. For example, a verification screen is required, controllers are not assigned
        /// automatically, and Gamepad is the default control type.
        /// </summary>
        public virtual bool RequiresVerificationScreen() {
            return true;
        }

        public virtual bool RequiresBombManualWebsiteInVR() {
            return true;
        }

        public virtual bool AllowTitleScreenFollow() {
            return true;
        }

        public virtual bool AllowAchievementsFromSaveData() {
            return true;
        }

        public virtual bool IsPlatformMusicPlaying() {
            return false;
        }

        public virtual bool DelayInitialVRFadeIn() {
            return false;
        }

        public virtual float GetDelayVRFadeInTime() {
            return 0f;
        }

        public abstract bool IsKeyboardInteractiveManualSupported();

        public virtual bool AutomaticallyAssignControllers() {
            return false;
        }

        public virtual ControlType DefaultControlType() {
            return ControlType.Gamepad;
        }

        /// <summary>
        /// Called by Initialize. The returned controller is passed to DontDestroyOnLoad through its
        /// gameObject, so it must have one.
        /// </summary>
        protected abstract PlayerController CreatePlayerController();
    }
}
