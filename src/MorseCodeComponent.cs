/*
 * Flashes a randomly chosen word in Morse code on an LED and lets the player step through the rule
 * set's valid frequencies, passing the module when the transmitted frequency is the one paired
 * with the word. Start wires the three buttons, builds the shared letter table once and picks the
 * word. Activate then starts LoopRoutine, which repeats PlayWord, which runs PlaySequence for each
 * letter, all switching the LED through SetLED. The selected frequency is only an index into
 * ValidFrequencies, read by CurrentFrequency, the display and the transmit check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using log4net;
using TMPro;

public class MorseCodeComponent : BombComponent, IButtonParent
{
  protected enum LEDStateEnum
  {
    On, Off, CharSpace
  }

  protected enum SignalEnum
  {
    Dot, Dash
  }

  /// <summary>
  /// Shared by every instance and filled once; keys are lowercase letters and digits only, so a
  /// chosen word with any other character throws when played.
  /// </summary>
  protected static Dictionary<char, List<SignalEnum>> signalDict;

  #region Member Variables
  public bool         UseCharacterSpaceMaterial;
  public Color        LEDColor;
  public GameObject   LEDLit;
  public GameObject   LEDUnlit;
  public Material     LEDCharSpaceMat;

  [Tooltip("The duration of a dot in seconds, which is the unit length upon which all other durations are based")]
  public float DotLength = 0.45f;

  [Tooltip("The duration of the silence between letters, in dot units. Standard is 3. Can be increased for Farnsworth timing.")]
  [UnityEngine.Range(3, 6)]
  public int LetterSpaceDurationInUnits = 3;

  [UnityEngine.Range(7, 14)]
  [Tooltip("The duration of the silence between words, in dot units. Standard is 7. Can be increased for Farnsworth timing.")]
  public int WordSpaceDurationInUnits = 7;

  public TextMeshPro DisplayText;

  public KeypadButton TransmitButton;
  public KeypadButton UpButton;
  public KeypadButton DownButton;

  protected int chosenFrequency;
  protected string chosenWord;
  protected int currentFrequencyIndex;
  #endregion

  #region Properties
  /// <summary>
  /// Polled each frame by the frequency marker; it is the value at the selected index, not
  /// chosenFrequency.
  /// </summary>
  public int CurrentFrequency
  {
    get { return RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[currentFrequencyIndex]; }
  }
  #endregion

  #region Unity Lifecycle
  protected override void Awake()
  {
    base.Awake();
    ComponentType = ComponentTypeEnum.Morse;
  }

  protected override void Start()
  {
    base.Start();
    UpButton.OnPush += OnButtonUpPushed;
    DownButton.OnPush += OnButtonDownPushed;
    TransmitButton.OnPush += OnButtonTransmitPushed;

    // The table is static, so only the first module to start builds it.
    if (signalDict == null)
    {
      CreateSignalDictionary();
    }

    // The text stays hidden until Activate turns the renderer on.
    DisplayText.GetComponent<Renderer>().enabled = false;

    SetLED(LEDStateEnum.Off);
    currentFrequencyIndex = 0;
    PickRandomWord();
    RefreshDisplay();
  }
  #endregion

  #region Private
  protected static ILog Logger = LogManager.GetLogger(typeof(MorseCodeComponent));

  public override void Activate()
  {
    base.Activate();
    DisplayText.GetComponent<Renderer>().enabled = true;

    if (!Bomb.HasDetonated)
    {
      StartCoroutine(LoopRoutine());
    }
  }

  protected void PickRandomWord()
  {
    MorseCodeRuleSet ruleSet = RuleManager.Instance.MorseCodeRuleSet;
    // The frequency is picked first and the word looked up by it, so the word is the one WordDict
    // pairs with a valid frequency.
    chosenFrequency = ruleSet.ValidFrequencies[UnityEngine.Random.Range(0, ruleSet.ValidFrequencies.Count)];
    chosenWord = ruleSet.WordDict[chosenFrequency];
    Logger.DebugFormat("Chosen word is: {0} (freq={1}).", chosenWord, chosenFrequency);
  }

  protected static void CreateSignalDictionary()
  {
    signalDict = new Dictionary<char, List<SignalEnum>>();

    AddCharacterSignal('a', ".-");
    AddCharacterSignal('b', "-...");
    AddCharacterSignal('c', "-.-.");
    AddCharacterSignal('d', "-..");
    AddCharacterSignal('e', ".");
    AddCharacterSignal('f', "..-.");
    AddCharacterSignal('g', "--.");
    AddCharacterSignal('h', "....");
    AddCharacterSignal('i', "..");
    AddCharacterSignal('j', ".---");
    AddCharacterSignal('k', "-.-");
    AddCharacterSignal('l', ".-..");
    AddCharacterSignal('m', "--");
    AddCharacterSignal('n', "-.");
    AddCharacterSignal('o', "---");
    AddCharacterSignal('p', ".--.");
    AddCharacterSignal('q', "--.-");
    AddCharacterSignal('r', ".-.");
    AddCharacterSignal('s', "...");
    AddCharacterSignal('t', "-");
    AddCharacterSignal('u', "..-");
    AddCharacterSignal('v', "...-");
    AddCharacterSignal('w', ".--");
    AddCharacterSignal('x', "-..-");
    AddCharacterSignal('y', "-.--");
    AddCharacterSignal('z', "--..");
    AddCharacterSignal('1', ".----");
    AddCharacterSignal('2', "..---");
    AddCharacterSignal('3', "...--");
    AddCharacterSignal('4', "....-");
    AddCharacterSignal('5', ".....");
    AddCharacterSignal('6', "-....");
    AddCharacterSignal('7', "--...");
    AddCharacterSignal('8', "---..");
    AddCharacterSignal('9', "----.");
    AddCharacterSignal('0', "-----");
  }

  protected static void AddCharacterSignal(char c, string code)
  {
    List<SignalEnum> signalList = new List<SignalEnum>();
    // Characters other than '.' and '-' are skipped.
    foreach (char x in code)
    {
      switch (x)
      {
        case '.': signalList.Add(SignalEnum.Dot); break;
        case '-': signalList.Add(SignalEnum.Dash); break;
      }
    }
    // Dictionary.Add throws on a repeated character, which is why CreateSignalDictionary only runs
    // while the table is null.
    signalDict.Add(c, signalList);
  }
  #endregion

  #region Callbacks
  protected void OnButtonUpPushed()
  {
    // Clamped to the list bounds: presses at either end are ignored and leave the display
    // unchanged.
    if (currentFrequencyIndex < RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies.Count - 1)
    {
      currentFrequencyIndex++;
      RefreshDisplay();
    }
  }

  protected void OnButtonDownPushed()
  {
    if (currentFrequencyIndex > 0)
    {
      currentFrequencyIndex--;
      RefreshDisplay();
    }
  }

  protected void RefreshDisplay()
  {
    // Shows the raw list value after "3.", so a frequency of 505 reads "3.505 MHz".
    DisplayText.text = string.Format("3.{0} MHz", RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[currentFrequencyIndex]);
  }

  protected IEnumerator LoopRoutine()
  {
    // Replays the word until the module is solved or the bomb detonates; the check happens only
    // between full words.
    while (!IsSolved && !Bomb.HasDetonated)
    {
      yield return StartCoroutine(PlayWord(chosenWord));
    }
  }

  protected IEnumerator PlayWord(string word)
  {
    Logger.DebugFormat("PlayWord: {0}", word);
    for (int i = 0; i < word.Length; i++)
    {
      yield return StartCoroutine(PlaySequence(signalDict[word[i]]));
      // No letter gap after the last letter, since the word gap below follows it.
      if (i < word.Length - 1)
      {
        SetLED(LEDStateEnum.CharSpace);
        yield return new WaitForSeconds(DotLength * LetterSpaceDurationInUnits);
      }
    }

    SetLED(LEDStateEnum.CharSpace);
    // With the defaults, letter gaps last 0.45 × 3 = 1.35 s and the word gap 0.45 × 7 = 3.15 s.
    yield return new WaitForSeconds(DotLength * WordSpaceDurationInUnits);
  }

  protected IEnumerator PlaySequence(List<SignalEnum> signals)
  {
    for (int i = 0; i < signals.Count; i++)
    {
      // Dots light for one unit and dashes for three, with a one-unit dark gap between signals but
      // not after the last; 'a' (".-") takes 0.45 + 0.45 + 1.35 = 2.25 s.
      switch (signals[i])
      {
        case SignalEnum.Dot:
          SetLED(LEDStateEnum.On);
          yield return new WaitForSeconds(DotLength);
          break;
        case SignalEnum.Dash:
          SetLED(LEDStateEnum.On);
          yield return new WaitForSeconds(DotLength * 3.0f);
          break;
      }
      if (i < signals.Count - 1)
      {
        SetLED(LEDStateEnum.Off);
        yield return new WaitForSeconds(DotLength);
      }
    }
  }

  protected void SetLED(LEDStateEnum state)
  {
    // Without the character-space material, gaps between letters look like any other dark period.
    if (!UseCharacterSpaceMaterial && state == LEDStateEnum.CharSpace)
    {
      state = LEDStateEnum.Off;
    }

    switch (state)
    {
      case LEDStateEnum.On:
        LEDLit.SetActive(true);
        LEDUnlit.SetActive(false);
        break;
      case LEDStateEnum.Off:
        LEDLit.SetActive(false);
        LEDUnlit.SetActive(true);
        break;
      case LEDStateEnum.CharSpace:
        LEDLit.SetActive(false);
        LEDUnlit.SetActive(true);
        break;
    }
  }

  public void OnButtonTransmitPushed()
  {
    MorseCodeRuleSet ruleSet = RuleManager.Instance.MorseCodeRuleSet;
    // Compares the selected list value with the stored chosen frequency.
    if (ruleSet.ValidFrequencies[currentFrequencyIndex] != chosenFrequency)
    {
      Logger.DebugFormat("Transmit button pressed when selected frequency is {0} (Correct freq is {1})", ruleSet.ValidFrequencies[currentFrequencyIndex], chosenFrequency);
      HandleStrike(InteractionTypeEnum.PushButton);
    }
    else if (!IsSolved)
    {
      Logger.DebugFormat("Transmit button pressed when selected frequency is {0}. Correct!", chosenFrequency);
      HandlePass();
      // Stops the flashing loop and leaves the LED dark once solved.
      StopAllCoroutines();
      SetLED(LEDStateEnum.Off);
    }
  }

  public bool ButtonDown(int index)
  {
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
