using System.Collections;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;
using Assets.Scripts.Services;

/// <summary>
/// Plays a growing prefix of a random colour sequence. The player answers each step with the button
/// the rules map it to.
/// </summary>
public class SimonComponent : BombComponent, IButtonParent
{
    protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SimonComponent));

    public ToneGenerator toneGenerator;

    public SimonButton[] buttons;

    public float NoteTime = 0.6f;
    public float PlaySequenceDelay = 5f;
    public float PassSequenceDelay = 2f;

    protected Color[] colors = new Color[4]
    {
  Color.red,
  Color.blue,
  Color.green,
  Color.yellow,
    };

    /// <summary>
    /// The tones are indexed by button index, in the same order as colors.
    /// </summary>
    protected static readonly float C = 554.37f;
    protected static readonly float E = 659.25f;
    protected static readonly float G = 783.99f;
    protected static readonly float B = 987.77f;

    protected float[] tones = new float[4]
    {
        C,
        E,
        G,
        B
    };

    /// <summary>
    /// lastIndex is the last sequence step shown and required this round. solveProgress counts the
    /// steps answered so far in the round.
    /// </summary>
    protected int lastIndex;
    protected int[] currentSequence;

    protected int solveProgress;

    protected override void Awake()    // Use Awake() instead of Start() so bomb can initialize the first mod
    {
        base.Awake();

        ComponentType = ComponentTypeEnum.Simon;
    }

    protected override void Start()
    {
        base.Start();

        InitSequence();

        // Setup the buttons
        int tempi = 0;
        foreach (SimonButton button in buttons)
        {
            button.ParentComponent = this;
            button.ButtonIndex = tempi;
            tempi++;
        }

        // Reset progress
        solveProgress = 0;

        // Reset last index to be safe. That way whenever the bomb is activate, the first sequence to be played will always be the same
        lastIndex = 0;
    }

    public override void Activate()
    {
        base.Activate();

        // Activate all the buttons so they can play the animation
        foreach (SimonButton simonButton in buttons)
        {
            simonButton.Active = true;
        }

        // Play sequence after x seconds
        StartCoroutine(PlaySequence(PassSequenceDelay));
    }

    protected void InitSequence()
    {
        // Generate a random sequence of three to five buttons
        int sequenceLength = UnityEngine.Random.Range(3, 6);
        currentSequence = new int[sequenceLength];

        for (int i = 0; i < currentSequence.Length; i++)
        {
            // Values 0 to 3 index buttons, tones and colors alike.
            currentSequence[i] = UnityEngine.Random.Range(0, 4);
        }
    }

    /// <summary>
    /// The replay loops by starting itself again. StopAllCoroutines in ButtonDown breaks the chain.
    /// </summary>
    protected IEnumerator PlaySequence(float delay)
    {
        if (IsSolved)
        {
            yield break;
        }

        yield return new WaitForSeconds(delay);

        solveProgress = 0;

        // Only play the notes while the bomb is active
        if (IsActive)
        {
            // Play all notes from start to last position
            for (int i = 0; i <= lastIndex && i < currentSequence.Length; i++)
            {
                buttons[currentSequence[i]].Glow();

                // The first round flashes silently. Tones join from the second round on.
                if (lastIndex > 0)
                {
                    toneGenerator.PlayTune(new float[] { tones[currentSequence[i]] });
                }

                yield return new WaitForSeconds(NoteTime);
            }
        }

        // This restarts even while inactive, so playback resumes once the bomb is active.
        StartCoroutine(PlaySequence(PlaySequenceDelay));
    }

    public int MapToSolution(int index)
    {
        // The map is fetched on every press with the current strike count, so a strike takes
        // effect at the next press.
        SerialNumber sn = Bomb.WidgetManager.GetBehavior<SerialNumber>();

        int[] solutionMap = Assets.Scripts.Rules.RuleManager.Instance.SimonRuleSet.GetSolutionMap(sn, Bomb.NumStrikes);

        return solutionMap[index];
    }

    #region IButtonParent Implementation
    public bool ButtonDown(int index)
    {
        // Pressing before activation is a strike.
        if (!IsActive)
        {
            HandleStrike(InteractionTypeEnum.PushButton);

            return false;
        }

        if (IsSolved)
        {
            return false;
        }

        // Stop any current playing sequence, and reset the timer
        StopAllCoroutines();
        StartCoroutine(PlaySequence(PlaySequenceDelay));

        // Play a tone
        toneGenerator.PlayTune(new float[] { tones[index] });

        Logger.Info("Button Pressed: " + index);

        // Handle the input
        if (MapToSolution(currentSequence[solveProgress]) == index)
        {
            Logger.Info("Solve Progress: " + solveProgress);
            solveProgress++;

            // A finished round extends the sequence by one step. A 4-step sequence passes when
            // lastIndex reaches 4.
            if (solveProgress > lastIndex)
            {
                lastIndex++;
                solveProgress = 0;
                StopAllCoroutines();
                StartCoroutine(PlaySequence(PassSequenceDelay));
                if (lastIndex >= currentSequence.Length)
                {
                    HandlePass();
                    // Cancels the replay started just above, once the module is solved.
                    StopAllCoroutines();
                }
            }
        }
        else
        {
            solveProgress = 0;
            HandleStrike(InteractionTypeEnum.PushButton);
        }

        // Always false, so Simon buttons never latch down.
        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    public bool IsLocked()
    {
        return Bomb.HasDetonated;
    }
    #endregion
}
