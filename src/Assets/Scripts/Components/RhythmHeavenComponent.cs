/*
 * Runs a rhythm puzzle module. A RhythmMaker cycles a value across each beat, and sounds and
 * callbacks are registered at fractions of that cycle. Awake builds the cycle: filler and tick
 * sounds, a switch event just before the cycle wraps that dequeues the next sub-component, and an
 * input window around 4/6 that sets isValidTime. Pressing the start button fills actionQueue and
 * starts the rhythm. Each later press is counted and checked against the rule set: a wrong press
 * gives a strike, and a wrong or mistimed press resets to the start button. LateUpdate must run
 * each frame to advance the rhythm and scroll the indicator.
 */
using UnityEngine;
using System;
using System.Collections;
using Assets.Scripts.Records;
using Assets.Scripts.Stats;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

namespace Assets.Scripts.Components
{
    public class RhythmHeavenComponent : BombComponent
    {
        public SubComponentMachine SubComponents;
        public ScrollingIndicator Indicator;
        public Animator ActionFeedback;
        public VertexColor ActionFeedbackGlow;
        public Animator LightGlowAnimator;

        public double TimePerCycle;
        public AudioClip TickClip;
        public double TickLeadInTime;
        public AudioClip QuarterTickClip;
        public double QuarterTickLeadInTime;
        public AudioClip HitClip;
        public double HitLeadInTime;
        public AudioClip FillerClip;
        public double FillerLeadInTime;

        public double HitValue;
        /// <summary>
        /// Width of the input window in cycle-value units, centred on the hit sound at 4/6; Awake
        /// also uses it to size the indicator marker.
        /// </summary>
        public double ValidRegion;
        /// <summary>
        /// Set by the front-edge event and cleared by the back-edge event; OnSubComponentInteract
        /// passes a press only while it is true.
        /// </summary>
        protected bool isValidTime;

        protected RhythmMaker rhythmMaker;
        /// <summary>
        /// Holds Action objects in play order: WarmUpButton2, the shuffled tasks, then a None entry
        /// that marks the end; the switch event dequeues from it and the back-edge event peeks at
        /// it.
        /// </summary>
        protected Queue actionQueue;

        /// <summary>
        /// Per-attempt press counts, reset on each start press and passed to the rule set in
        /// CountInteraction; warm-up presses do not change them.
        /// </summary>
        protected int wireCount;
        protected int fuseCount;
        protected int switchCount;
        protected int knobCount;
        protected int totalCount;

        protected class Action
        {
            public RhythmSubComponent.SubComponentType NextComponent;

            public override string ToString()
            {
                return NextComponent.ToString();
            }
        }

        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RhythmHeavenComponent));

        protected override void Awake()
        {
            base.Awake();

            actionQueue = new Queue();

            // Configure indicator scale
            Vector3 tempScale = Indicator.IndicatorMarker.localScale;
            // The marker height is the indicator height scaled by ValidRegion relative to one
            // third, so a ValidRegion of 1/6 gives a marker half the indicator's height.
            tempScale.y = Indicator.transform.localScale.y * ((float)ValidRegion / (1.0f / 3.0f));
            Indicator.IndicatorMarker.localScale = tempScale;

            rhythmMaker = new RhythmMaker(TimePerCycle, RhythmMaker.SchedulingType.None);
            Indicator.Init(rhythmMaker);

            // Filler Clips (the sound effect when moving the bar that isn't a tick sound)
            SetupAndRegisterClip(0, FillerClip, FillerLeadInTime);
            SetupAndRegisterClip(1.0 / 6.0, FillerClip, FillerLeadInTime);
            SetupAndRegisterClip(2.0 / 6.0, FillerClip, FillerLeadInTime);
            SetupAndRegisterClip(3.0 / 6.0, FillerClip, FillerLeadInTime);
            SetupAndRegisterClip(4.0 / 6.0, FillerClip, FillerLeadInTime);
            SetupAndRegisterClip(5.0 / 6.0, FillerClip, FillerLeadInTime);

            SetupAndRegisterClip(0, TickClip, TickLeadInTime);

            // Places the switch event at 1 minus the tick lead-in converted by TimeToValue; if
            // that conversion gives 0.1, the event fires at 0.9, ahead of the tick at the cycle
            // start.
            double tickDSPTime = 0 - rhythmMaker.TimeToValue(TickLeadInTime) + 1;
            // Register a rhythm event on zero for when we switch to the next component
            rhythmMaker.AddRhythmEvent(tickDSPTime, (double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime) =>
            {
                // Dequeues, so each cycle consumes exactly one queue entry; reaching the trailing
                // None passes the module and stops the rhythm.
                RhythmSubComponent.SubComponentType nextComponent = GetNextSubCompoent();

                SubComponents.SwitchToComponent(
                    nextComponent,
                    true,
                    (float)TickLeadInTime
                );

                if (nextComponent == RhythmSubComponent.SubComponentType.None)
                {
                    HandlePass();
                    rhythmMaker.StopRhythm(0);
                }
            });

            SetupAndRegisterClip(2.0 / 6.0, QuarterTickClip, QuarterTickLeadInTime);
            SetupAndRegisterClip(3.0 / 6.0, QuarterTickClip, QuarterTickLeadInTime);

            SetupAndRegisterClip(4.0 / 6.0, HitClip, HitLeadInTime);

            // With a ValidRegion of 0.1, the window opens at about 0.617 and closes at about 0.717
            // of the cycle.
            double frontEdge = (4.0 / 6.0 - (ValidRegion / 2.0));
            rhythmMaker.AddRhythmEvent(frontEdge, (double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime) =>
            {
                isValidTime = true;
            });

            double backEdge = 4.0 / 6.0 + (ValidRegion / 2.0);
            // At the end of the interaction window, check if we are still waiting for an interaction.
            // If so, we missed it, so fail.
            rhythmMaker.AddRhythmEvent(backEdge, (double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime) =>
            {
                // A press made during the window sets Interacted on the current sub-component, so
                // this branch only runs when the window closed with no press.
                if (!SubComponents.CurrentSubComponent.Interacted)
                {
                    // The queue head is the entry that comes after the current one; when it is
                    // None, the current sub-component is the last, and letting the window pass
                    // without a press does not reset.
                    RhythmSubComponent.SubComponentType nextComponent = ((Action)actionQueue.Peek()).NextComponent;

                    if (nextComponent != RhythmSubComponent.SubComponentType.None)
                    {
                        logger.Info("Failed to interact. Stopping.");
                        StopAndReset();
                    }
                }
                isValidTime = false;
            });

            // The back edge must come before the switch event, or the sub-component would change
            // before a missed press can be detected.
            if (backEdge >= tickDSPTime)
            {
                logger.ErrorFormat("Switching components will occur before we know if the user has made " +
                    "an incorrect interaction because the end of valid input is {0} and the components will " +
                    "be scheduled to switch at {1}", backEdge, tickDSPTime);
            }
        }

        /// <summary>
        /// Adds a new AudioSource for every call, so Awake leaves ten sources on this GameObject
        /// (six filler, one tick, two quarter tick, one hit).
        /// </summary>
        private void SetupAndRegisterClip(double value, AudioClip clip, double leadInTime)
        {
            AudioSource tickSource = this.gameObject.AddComponent<AudioSource>();
            tickSource.clip = clip;
            tickSource.playOnAwake = false;
            tickSource.dopplerLevel = 0;

            rhythmMaker.RegisterSound(value, new RhythmMaker.Sound() { Source = tickSource, LeadInTime = leadInTime });
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed here and removed in OnDisable, so a disabled module receives no presses
            // and the handler is not attached twice.
            SubComponents.OnInteract += OnSubComponentInteract;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            SubComponents.OnInteract -= OnSubComponentInteract;
        }

        protected override void Start()
        {
            base.Start();

            // Shows the start button at once, with no transition and no delay.
            SubComponents.SwitchToComponent(RhythmSubComponent.SubComponentType.StartButton, false, 0, 0);
        }

        protected virtual void LateUpdate()
        {
            // The rhythm is advanced before the indicator reads Value, so the scroll position
            // matches this frame's events.
            rhythmMaker.UpdateRhythm();
            Indicator.UpdateScroll((float)rhythmMaker.Value);
        }

        [ContextMenu("Start")]
        protected virtual void OnStartButtonPress()
        {
            totalCount = 0;
            wireCount = 0;
            fuseCount = 0;
            switchCount = 0;
            knobCount = 0;

            // The delay is the rhythm's DSP start time minus the current DSP time minus the tick
            // lead-in, so the warm-up transition ends as the rhythm begins; a start 0.5 s ahead
            // with a 0.1 s lead-in gives a 0.4 s delay.
            double startDSPTime = rhythmMaker.StartRhythm();
            double currentDSPTime = AudioSettings.dspTime;

            SubComponents.SwitchToComponent(
                RhythmSubComponent.SubComponentType.WarmUpButton1, 
                true,
                (float)TickLeadInTime, 
                (float)(startDSPTime - currentDSPTime - TickLeadInTime)
            );

            // Entries are added to the queue without clearing it first.
            PopulateQueue();
        }

        protected virtual void PopulateQueue()
        {
            // First two are always warmup buttons
            actionQueue.Enqueue(new Action() { NextComponent = RhythmSubComponent.SubComponentType.WarmUpButton2 });

            RhythmSubComponent.SubComponentType subComponent;
            int needed;
            int dontNeedAtLeast;
            var rules = Rules.RuleManager.Instance.RhythmHeavenRuleSet;

            // The integer overload of UnityEngine.Random.Range excludes its maximum, so this picks
            // one of the four target types with values 0 to 3.
            int random = UnityEngine.Random.Range(0, 4);
            switch (random)
            {
                case 0:
                    subComponent = RhythmSubComponent.SubComponentType.Wire;
                    dontNeedAtLeast = rules.WireDontCutNumber;
                    needed = rules.WireThreshold;
                    break;
                case 1:
                    subComponent = RhythmSubComponent.SubComponentType.Fuse;
                    dontNeedAtLeast = rules.FuseDontCutNumber;
                    needed = rules.FuseThreshold;
                    break;
                case 2:
                    subComponent = RhythmSubComponent.SubComponentType.Switch;
                    dontNeedAtLeast = rules.SwitchDontCutNumber;
                    needed = rules.SwitchThreshold;
                    break;
                case 3:
                default:
                    subComponent = RhythmSubComponent.SubComponentType.Knob;
                    dontNeedAtLeast = rules.KnobDontCutNumber;
                    needed = rules.KnobThreshold;
                    break;
            }

            int totalComponents = dontNeedAtLeast; // Public facing number
            // For example, a target type with a don't-cut number of 7 and a threshold of 3 gives 4
            // excess entries, and the final list holds 7 tasks.
            int excessComponents = totalComponents - needed; // Part that are not needed

            List<Action> tempTaskList = new List<Action>();

            // Create all excess tasks
            for (int i = 0; i < 4; i++)
            {
                RhythmSubComponent.SubComponentType tempRhythmComponent;
                int threshold;

                switch (i)
                {
                    case 0:
                        tempRhythmComponent = RhythmSubComponent.SubComponentType.Wire;
                        // Each non-target type gets at most threshold minus 1 entries, so only the
                        // target type can reach its threshold.
                        threshold = rules.WireThreshold - 1;
                        break;
                    case 1:
                        tempRhythmComponent = RhythmSubComponent.SubComponentType.Fuse;
                        threshold = rules.FuseThreshold - 1;
                        break;
                    case 2:
                        tempRhythmComponent = RhythmSubComponent.SubComponentType.Switch;
                        threshold = rules.SwitchThreshold - 1;
                        break;
                    case 3:
                    default:
                        tempRhythmComponent = RhythmSubComponent.SubComponentType.Knob;
                        threshold = rules.KnobThreshold - 1;
                        break;
                }

                if (tempRhythmComponent != subComponent)
                {
                    for (int j = 0; j < threshold; j++)
                    {
                        tempTaskList.Add(new Action() { NextComponent = tempRhythmComponent });
                    }
                }
            }

            tempTaskList.Shuffle();
            // Trims the shuffled pool of non-target entries to the excess count; RemoveRange
            // throws if the excess is negative or larger than the pool.
            tempTaskList.RemoveRange(excessComponents, tempTaskList.Count - excessComponents);

            // Add the needed tasks
            for (int i = 0; i < needed; i++)
            {
                tempTaskList.Add(new Action() { NextComponent = subComponent });
            }

            // Shuffle everything so the last button isn't always needed
            tempTaskList.Shuffle();

            // Check how the last button ended up. If it's not needed, then no problem.
            // Otherwise, swap it around with another button
            if (tempTaskList[tempTaskList.Count - 1].NextComponent == subComponent)
            {
                // Swaps the last entry with the first non-target entry found; if every entry is
                // the target type (zero excess), nothing changes.
                for (int i = 0; i < tempTaskList.Count; i++)
                {
                    if (tempTaskList[i].NextComponent != subComponent)
                    {
                        Action tempAction = tempTaskList[i];
                        tempTaskList[i] = tempTaskList[tempTaskList.Count - 1];
                        tempTaskList[tempTaskList.Count - 1] = tempAction;
                        break;
                    }
                }
            }

            // Finally add up the tasks
            for (int i = 0; i < tempTaskList.Count; i++)
            {
                actionQueue.Enqueue(tempTaskList[i]);
            }

            // The None sentinel makes the switch event call HandlePass once every task has been
            // shown.
            actionQueue.Enqueue(new Action() { NextComponent = RhythmSubComponent.SubComponentType.None });

            var str = new System.Text.StringBuilder();
            foreach (var action in actionQueue)
            {
                str.Append("\n");
                str.Append(((Action)action).NextComponent);
            }

            logger.InfoFormat("Populated queue for threshold of subcomponent {0}: Queue contents: {1}", subComponent, str.ToString());
        }

        protected virtual void StopAndReset()
        {
            rhythmMaker.StopRhythm(0);

            // Reset everything
            actionQueue.Clear();
            actionQueue.Enqueue(new Action() { NextComponent = RhythmSubComponent.SubComponentType.StartButton });
        }

        protected virtual void OnSubComponentInteract(RhythmSubComponent.SubComponentType subComponent)
        {
            switch (subComponent)
            {
                case RhythmSubComponent.SubComponentType.None:
                    break;
                case RhythmSubComponent.SubComponentType.StartButton:
                    OnStartButtonPress();
                    break;
                case RhythmSubComponent.SubComponentType.WarmUpButton1:
                case RhythmSubComponent.SubComponentType.WarmUpButton2:
                case RhythmSubComponent.SubComponentType.Wire:
                case RhythmSubComponent.SubComponentType.Fuse:
                case RhythmSubComponent.SubComponentType.Switch:
                case RhythmSubComponent.SubComponentType.Knob:

                    // Every non-start press freezes the indicator, whether it passes or fails.
                    Indicator.Freeze();

                    bool shouldInteract = CountInteraction(subComponent);

                    // Wrong button
                    if (!shouldInteract)
                    {
                        logger.Info("Should not have interacted!");
                        // A wrong press gives a strike and then also falls through to the else
                        // branch below, which resets the module and flashes red.
                        HandleStrike(InteractionTypeEnum.Rhythm);
                    }

                    // Passed
                    if (isValidTime && shouldInteract)
                    {
                        ActionFeedback.Play("FlashGreen");
                        ActionFeedbackGlow.VertColor = Color.green;
                        LightGlowAnimator.Play("GlowScale");
                    }
                    // Too Late/Too Early/Wrong button
                    else
                    {
                        // A correct press outside the window resets the module without a strike.
                        StopAndReset();
                        ActionFeedback.Play("FlashRed");
                        ActionFeedbackGlow.VertColor = Color.red;
                        LightGlowAnimator.Play("GlowScale");
                    }
                    break;
            }
        }

        protected virtual RhythmSubComponent.SubComponentType GetNextSubCompoent()
        {
            // Dequeue throws InvalidOperationException if the queue is empty.
            return (actionQueue.Dequeue() as Action).NextComponent;
        }

        protected virtual bool CountInteraction(RhythmSubComponent.SubComponentType type)
        {
            switch (type)
            {
                case RhythmSubComponent.SubComponentType.Wire:
                    totalCount++;
                    wireCount++;
                    break;
                case RhythmSubComponent.SubComponentType.Fuse:
                    totalCount++;
                    fuseCount++;
                    break;
                case RhythmSubComponent.SubComponentType.Switch:
                    totalCount++;
                    switchCount++;
                    break;
                case RhythmSubComponent.SubComponentType.Knob:
                    totalCount++;
                    knobCount++;
                    break;
            }

            // Warm-up presses change no count but still query the rule set with the current
            // totals.
            return Rules.RuleManager.Instance.RhythmHeavenRuleSet.ShouldInteract(totalCount, wireCount, fuseCount, switchCount, knobCount);
        }
    }
}
