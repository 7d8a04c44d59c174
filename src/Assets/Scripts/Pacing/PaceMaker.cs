/*
 * Runs pacing actions during a bomb round. StartRound records the mission, reduces the room's
 * pacing actions to the event types that the tournament settings or the mission allow, and
 * subscribes to the bomb timer and to component strike and pass events. A OneMinuteLeft action
 * fires once, on the first tick with 60 or fewer seconds left. FixedUpdate counts down a random
 * interval and then tries an Idle_DoingWell action, which only runs when the player success rating
 * is above 0.5. Strikes and passes recompute that rating. StartRound must come first, because the
 * mission and the action list are set up there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Events;
using Assets.Scripts.Tournaments;
using InControl;
using UnityEngine;
using Assets.Scripts.Missions;
using log4net;

namespace Assets.Scripts.Pacing {
    public class PaceMaker : MonoBehaviour {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(PaceMaker));
        
        /// <summary>
        /// Only FixedUpdate's idle countdown checks this flag. Timer ticks and rating updates
        /// ignore it.
        /// </summary>
        protected bool isActive;
        protected float roundStartTime;
        protected float lastActionTime;

        protected PacingAction lastAction;

        /// <summary>
        /// Candidate actions for the current round. PopulatePacingActions rebuilds the list, and
        /// ExecuteAction removes each entry it runs.
        /// </summary>
        protected List<PacingAction> actions = new List<PacingAction>();

        /// <summary>
        /// Bounds, in seconds, of the random idle interval drawn with Random.Range(float, float).
        /// With these defaults each gap is 20 to 60 seconds.
        /// </summary>
        protected float MIN_SECONDS_BETWEEN_IDLE_ACTIONS = 20.0f;
        protected float MAX_SECONDS_BETWEEN_IDLE_ACTIONS = 60.0f;
        protected float secondsUntilNextIdleAction;
        /// <summary>
        /// Latch that lets OnTimerTick fire OneMinuteLeft only once. StartRound resets it.
        /// </summary>
        protected bool hasTickedLastMinute = false;

        /// <summary>
        /// Rating from 0 to 1. It is recomputed on every pass, every strike and before each idle
        /// attempt.
        /// </summary>
        protected float playerSuccessRating = 0;

        /// <summary>
        /// Reused scratch list, cleared on each ExecuteRandomAction call, for collecting the
        /// matching actions.
        /// </summary>
        protected List<PacingAction> tempActionList = new List<PacingAction>();

        protected Mission mission;

        public void StartRound(Mission mission) {
            logger.DebugFormat("Round start! Mission: {0} Pacing Enabled: {1}", mission.DisplayName, mission.PacingEventsEnabled);
            this.mission = mission;
            isActive = true;
            roundStartTime = Time.time;
            lastActionTime = roundStartTime;

            hasTickedLastMinute = false;
            secondsUntilNextIdleAction = UnityEngine.Random.Range(MIN_SECONDS_BETWEEN_IDLE_ACTIONS, MAX_SECONDS_BETWEEN_IDLE_ACTIONS);
            logger.DebugFormat("Next idle action in {0} seconds.", secondsUntilNextIdleAction);
            // GetValidPacingEventTypes reads this.mission, so the assignment above must happen
            // before this call.
            PopulatePacingActions();

            // Handlers are removed before being added, so starting a second round on the same
            // instance subscribes them only once.
            SceneManager.Instance.GameplayState.Bomb.GetTimer().TimerTick -= OnTimerTick;
            SceneManager.Instance.GameplayState.Bomb.GetTimer().TimerTick += OnTimerTick;

            BombComponentEvents.OnComponentStrike -= OnComponentStrike;
            BombComponentEvents.OnComponentPass -= OnComponentPass;
            BombComponentEvents.OnComponentStrike += OnComponentStrike;
            BombComponentEvents.OnComponentPass += OnComponentPass;
        }

        /// <summary>
        /// The component events are static, so they would keep calling this destroyed instance
        /// unless detached here.
        /// </summary>
        private void OnDestroy() {
            BombComponentEvents.OnComponentStrike -= OnComponentStrike;
            BombComponentEvents.OnComponentPass -= OnComponentPass;
            actions.Clear();
            tempActionList.Clear();
            lastAction = null;
        }

        /// <summary>
        /// A tournament setting takes precedence over the mission. ForceOneMinuteLeftOnly allows
        /// only OneMinuteLeft, and ForceAll allows both types, even when the mission disables
        /// pacing. Default, or any other value, defers to mission.PacingEventsEnabled, the same as
        /// outside a tournament. An empty result removes every action.
        /// </summary>
        protected List<PaceEvent> GetValidPacingEventTypes() {
            List<PaceEvent> allowedTypes = new List<PaceEvent>();
            
            if (TournamentManager.Instance.IsRunningTournament() && TournamentManager.Instance.CurrentTournament != null) {
                switch (TournamentManager.Instance.CurrentTournament.Settings.PacingEvents) {
                    case TournamentSettings.PacingEventsEnum.ForceOneMinuteLeftOnly:
                        allowedTypes.Add(PaceEvent.OneMinuteLeft);
                        break;
                    case TournamentSettings.PacingEventsEnum.ForceAll:
                        allowedTypes.Add(PaceEvent.Idle_DoingWell);
                        allowedTypes.Add(PaceEvent.OneMinuteLeft);
                        break;
                    case TournamentSettings.PacingEventsEnum.Default:
                    default:
                        if (mission.PacingEventsEnabled) {
                            allowedTypes.Add(PaceEvent.Idle_DoingWell);
                            allowedTypes.Add(PaceEvent.OneMinuteLeft);
                        }
                        break;
                }
            }
            else if (mission.PacingEventsEnabled) {
                allowedTypes.Add(PaceEvent.Idle_DoingWell);
                allowedTypes.Add(PaceEvent.OneMinuteLeft);
            }

            return allowedTypes;
        }

        private void PopulatePacingActions() {
            actions.Clear();
            actions.AddRange(SceneManager.Instance.GameplayState.Room.PacingActions);
            List<PaceEvent> allowedTypes = GetValidPacingEventTypes();
            logger.DebugFormat("Valid pacing events: {0}", string.Join(",", allowedTypes.Select(t => t.ToString()).ToArray()));
            // Example: the room has 3 idle actions and 2 one-minute actions, and the tournament
            // forces one-minute-only. Then 3 are removed and 2 remain.
            var numRemoved = actions.RemoveAll((e) => !allowedTypes.Contains(e.EventType));
            logger.DebugFormat("Removed {0} pacing events.", numRemoved);
        }

        /// <summary>
        /// Only stops the idle countdown. The event subscriptions stay, so a later timer tick can
        /// still fire OneMinuteLeft.
        /// </summary>
        public void EndRound() {
            logger.Debug("Round over.");
            isActive = false;
        }

        public void OnTimerTick(int elapsed, int secondsRemaining) {
            // Ticks at 60, 59 and so on all satisfy <= 60, so the latch keeps it to the first one.
            // A round that starts with 60 seconds or less fires on its first tick.
            if (secondsRemaining <= 60 && !hasTickedLastMinute) {
                hasTickedLastMinute = true;
                ExecuteRandomAction(PaceEvent.OneMinuteLeft);
            }
        }

        public void OnComponentPass(BombComponent component, bool finalPass) {
            playerSuccessRating = CalculatePlayerSuccessRating();
        }

        /// <summary>
        /// Weighted sum of three parts: progress on solving (up to 0.5), strikes still left (up to
        /// 0.3) and time still left (up to 0.2).
        /// </summary>
        protected float CalculatePlayerSuccessRating() {
            int numSolvableComponents = SceneManager.Instance.GameplayState.Bomb.GetSolvableComponentCount();
            int numSolvedComponents = SceneManager.Instance.GameplayState.Bomb.GetSolvedComponentCount();
            int numStrikes = SceneManager.Instance.GameplayState.Bomb.NumStrikes;
            int numStrikesToLose = SceneManager.Instance.GameplayState.Bomb.NumStrikesToLose;
            float totalTime = SceneManager.Instance.GameplayState.Bomb.TotalTime;
            float time = SceneManager.Instance.GameplayState.Bomb.GetTimer().TimeRemaining;

            float maxSolveFactor = 0.5f;
            float maxStrikesFactor = 0.3f;
            float maxTimeFactor = 0.2f;

            // Defaults for the degenerate cases. solveFactor is a full 1.0 when everything is
            // solved or there are 1 or fewer solvable components. Strikes give 0 once the limit is
            // reached or when the limit is 1 or less. Time gives 0 for bombs of 60 seconds or
            // less.
            float solveFactor = 1.0f;
            float strikesFactor = 0.0f;
            float timeFactor = 0.0f;

            if (numSolvedComponents < numSolvableComponents && numSolvableComponents > 1) {
                // Dividing by count minus one means that solving all but one gives the full 0.5.
                // Example: 4 solved of 11 gives 4/10 = 0.4, times 0.5 = 0.2.
                solveFactor = (float)numSolvedComponents / (float)(numSolvableComponents - 1);
                solveFactor = Mathf.Clamp(solveFactor, 0, 1) * maxSolveFactor;
            }

            if (numStrikes < numStrikesToLose && numStrikesToLose > 1) {
                // Example: 1 strike of 3 allowed gives 1 - 1/2 = 0.5, times 0.3 = 0.15. Zero
                // strikes gives the full 0.3.
                strikesFactor = 1.0f - (float)numStrikes / (float) (numStrikesToLose - 1);
                strikesFactor = Mathf.Clamp(strikesFactor, 0, 1) * maxStrikesFactor;
            }

            if (totalTime > 60.0f) {
                // Lerp(0, 1, t) equals t clamped to 0..1. Example: 150 s left of 300 gives 0.5,
                // times 0.2 = 0.1. Together with the examples above that is 0.45, below the idle
                // threshold.
                timeFactor = Mathf.Lerp(0, 1, time / totalTime);
                timeFactor = Mathf.Clamp(timeFactor, 0, 1) * maxTimeFactor;
            }

            // This clamp matters because the all-solved solveFactor of 1.0 plus the other parts
            // can exceed 1.
            float playerSuccessRating = Mathf.Clamp(solveFactor + strikesFactor + timeFactor, 0, 1);
            
            logger.DebugFormat("PlayerSuccessRating: {0} (Factors: solved: {1}, strikes: {2}, time: {3})", playerSuccessRating, solveFactor, strikesFactor, timeFactor);

            return playerSuccessRating;
        }

        public void OnComponentStrike(BombComponent component, bool finalStrike) {
            playerSuccessRating = CalculatePlayerSuccessRating();
        }

        public void FixedUpdate() {
            if (!isActive) {
                return;
            }

            // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so the
            // countdown tracks game time.
            secondsUntilNextIdleAction -= Time.deltaTime;
            if (secondsUntilNextIdleAction <= 0) {
                ExecuteRandomIdleAction();

                secondsUntilNextIdleAction = UnityEngine.Random.Range(MIN_SECONDS_BETWEEN_IDLE_ACTIONS, MAX_SECONDS_BETWEEN_IDLE_ACTIONS);
                logger.DebugFormat("Next idle action in {0} seconds.", secondsUntilNextIdleAction);
            }
        }

        /// <summary>
        /// Chooses uniformly among the remaining actions of this type. Random.Range(int, int)
        /// excludes its maximum, so the index is always valid. If no action matches, it only logs.
        /// </summary>
        public void ExecuteRandomAction(PaceEvent eventType) {
            logger.DebugFormat("Executing random action of type {0}", eventType);

            tempActionList.Clear();
            foreach (PacingAction e in actions) {
                if (e.EventType == eventType) {
                    tempActionList.Add(e);
                }
            }

            if (tempActionList.Count > 0) {
                PacingAction action = tempActionList[UnityEngine.Random.Range(0, tempActionList.Count)];
                ExecuteAction(action);
            }
            else {
                logger.DebugFormat("No pacing actions of type {0} found.", eventType);
            }
        }

        /// <summary>
        /// When the rating is 0.5 or below, or when the roll skips, nothing runs. FixedUpdate still
        /// draws a new interval either way.
        /// </summary>
        protected void ExecuteRandomIdleAction() {
            playerSuccessRating = CalculatePlayerSuccessRating();

            // do a one in ten "whatever"
            if (UnityEngine.Random.value < 0.1f) {
                logger.Debug("Skipping random idle action for variety's sake.");
                return;
            }
            if (playerSuccessRating > 0.5f) {
                ExecuteRandomAction(PaceEvent.Idle_DoingWell);
            }
        }

        /// <summary>
        /// The timestamp and the last action are recorded before the call. The action is removed by
        /// reference even when its delegate is null, so a broken entry is not drawn again.
        /// </summary>
        protected void ExecuteAction(PacingAction pacingAction) {
            lastActionTime = Time.time;
            lastAction = pacingAction;
            if (pacingAction.Action != null) {
                pacingAction.Action();
                logger.DebugFormat("Executing {0} at {1}", pacingAction.Name, lastActionTime);
            } else {
                logger.ErrorFormat("Tried to execute pacing action {0}, but action was null!", pacingAction.Name);
            }
            // remove the action after executing it.
            actions.Remove(lastAction);
        }
    }
}
