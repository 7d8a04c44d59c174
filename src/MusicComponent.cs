/*
 * Plays one of eleven fixed tunes through a tone generator and passes when the player stops it on
 * the right note. Start picks the tune and its expected note index and tags each button with its
 * array position. ButtonDown then plays the tune on button 0 or stops it on button 1, and Solve
 * compares the note the generator is on with the expected one.
 */
using UnityEngine;

using log4net;

using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using System;

public class MusicComponent : BombComponent, IButtonParent
{
  public KeypadButton[] buttons;
  public ToneGenerator toneGenerator;

  protected static ILog Logger = LogManager.GetLogger(typeof(MusicComponent));

  static float C = 554.37f;
  static float D = 587.33f;
  static float E = 659.25f;
  static float F = 698.46f;
  static float G = 783.99f;
  static float A = 880.00f;
  static float B = 987.77f;

  static float[] tune4A = { F, E, E, D };
  static float[] tune4B = { A, B, A, B };
  static float[] tune4C = { C, A, D, G };
  static float[] tune4D = { A, G, C, B };
  static float[] tune5A = { A, A, A, D, D };
  static float[] tune5B = { G, A, G, A, G };
  static float[] tune5C = { A, B, B, A, C };
  static float[] tune5D = { G, F, E, E, G };
  static float[] tune6A = { A, A, B, B, C, C };
  static float[] tune6B = { D, C, A, B, D, C };
  static float[] tune6C = { G, G, G, G, G, G };

  /// <summary>
  /// Read in parallel with tunes: entry i is the note position that counts as correct for tune i.
  /// </summary>
  static int[] correctIndex = { 2, 1, 3, 3, 4, 2, 1, 3, 5, 3, 3, 1};

  static float[][] tunes = {
    tune4A, tune4B, tune4C, tune4D,
    tune5A, tune5B, tune5C, tune5D,
    tune6A, tune6B, tune6C,
  };

  private float[] currentTune;
  private int correctNote;
  private int tuneIndex;

  protected override void Start()
  {
    base.Start();

    // Integer Random.Range excludes its upper bound, so the index always falls inside tunes.
    tuneIndex = UnityEngine.Random.Range(0, tunes.Length);

    currentTune = tunes[tuneIndex];
    correctNote = correctIndex[tuneIndex];

    Logger.Info("Music created currentTune " + tuneIndex);

    for (int i = 0; i < buttons.Length; i++)
    {
      buttons[i].ParentComponent = this;
      buttons[i].ButtonIndex = i;
    }
  }

  void Update()
  {

  }

  void PlayTune()
  {
    toneGenerator.PlayTune(currentTune);
  }

  void StopTune()
  {
    toneGenerator.StopTune();
  }

  public bool ButtonDown(int index)
  {
    switch (index)
    {
      case 0: PlayTune(); break;
      case 1:
        {
          // Solve runs before StopTune so it reads the note while the tune is still playing.
          bool pass = Solve();
          StopTune();
          return pass;
        }
    }
    return false;
  }

  public bool ButtonUp(int index)
  {
    return false;
  }

  protected bool Solve()
  {
    // Pressing stop with nothing playing is ignored: no strike and no pass.
    if (!toneGenerator.IsPlaying()) {
      Logger.Info("Stop pressed when not playing");
      return false;
    }
    int currentNote = toneGenerator.GetTuneIndex();
    if (currentNote == correctNote) {
      Logger.Info("Music pass stopped at: " + currentNote + " Correct: " + correctNote + " Index: " + tuneIndex);
      HandlePass();
      return true;
    }
    Logger.Info("Music fail stopped at: " + currentNote + " Correct: " + correctNote + " Index: " + tuneIndex);
    HandleStrike(InteractionTypeEnum.PushButton);
    return false;
  }

  public bool IsLocked()
  {
    return Bomb.HasDetonated;
  }

}
