/*
 * Shows a bomb's strikes as rows of inactive and active indicator meshes. NumIndicators sets how
 * many slots exist and which housing mesh shows. StrikeCount, bounded by NumIndicators, lights
 * that many slots in red and starts a blinking coroutine once every slot is struck. Blinking stops
 * when the count drops, when BombEvents reports the bomb solved, or when OnBomDetonated runs,
 * which also clears the lights.
 */
using Events;
using log4net;
using System.Collections;
using UnityEngine;

public class StrikeIndicator : MonoBehaviour
{
    protected static ILog Logger = LogManager.GetLogger(typeof(StrikeIndicator));

    public GameObject WithStrikesMesh;

    public GameObject WithoutStrikesMesh;

    public GameObject[] InactiveStrikeIndicators;

    public VertexColor[] ActiveStrikeIndicators;

    public Color RedColour;

    public Color GreenColour;

    /// <summary>
    /// Seconds that each blink phase lasts, so a full on/off cycle takes twice this.
    /// </summary>
    public float PanicBlinkRate;

    private int numIndicators;

    private int strikeCount;

    public int NumIndicators {
        get { return numIndicators; }
        set {
            // Capped at the number of active indicators, so 5 with 3 indicators gives 3.
            numIndicators = Mathf.Clamp(value, 0, ActiveStrikeIndicators.Length);
            WithStrikesMesh.SetActive(numIndicators > 0);
            WithoutStrikesMesh.SetActive(numIndicators == 0);

            for (var i = 0; i < ActiveStrikeIndicators.Length; i++) {
                // Slots at or beyond numIndicators have both of their meshes deactivated.
                InactiveStrikeIndicators[i].gameObject.SetActive(i < numIndicators);
            }
            for (var i = 0; i < ActiveStrikeIndicators.Length; i++) {
                ActiveStrikeIndicators[i].gameObject.SetActive(i < numIndicators);
            }
        }
    }

    public int StrikeCount {
        get { return strikeCount; }
        set {
            // Clamped to the visible slots, so with 3 slots a count of 4 stays 3.
            strikeCount = Mathf.Clamp(value, 0, numIndicators);
            
            for (var i = 0; i < InactiveStrikeIndicators.Length; i++) {
                if (i < strikeCount) {
                    InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
                    ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
                    ActiveStrikeIndicators[i].VertColor = RedColour;
                } else {
                    InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
                    ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
                }
            }

            // Reaching the last slot starts blinking. With zero slots, any count clamps to 0 and
            // also starts it.
            if (strikeCount == numIndicators) {
                StartPanic();
            } else {
                StopPanic();
            }
        }
    }

    protected void Awake()
    {
        // The loops below index both arrays in step, so their lengths must match.
        if (InactiveStrikeIndicators.Length != ActiveStrikeIndicators.Length)
        {
            Logger.Error("InactiveStrikeIndicators is not the same length as ActiveStrikeIndicators!");
        }

        SetAllIndicatorsOff();
    }

    protected void OnEnable()
    {
        BombEvents.OnBombSolved += OnBombSolved;
    }

    protected void OnDisable()
    {
        BombEvents.OnBombSolved -= OnBombSolved;
    }

    protected void StartPanic()
    {
        StartCoroutine(BlinkRoutine());
    }

    protected void StopPanic()
    {
        // Stops every coroutine on this behaviour, not just one blink routine.
        StopAllCoroutines();
    }

    protected IEnumerator BlinkRoutine()
    {
        // Loops until stopped: red on for PanicBlinkRate seconds, then off for the same time.
        while (true)
        {
            SetAllIndicatorsOn(RedColour);
            yield return new WaitForSeconds(PanicBlinkRate);
            SetAllIndicatorsOff();
            yield return new WaitForSeconds(PanicBlinkRate);
        }
    }

    protected void OnBombSolved()
    {
        // Halts blinking but leaves whatever on/off state the last blink step set.
        StopPanic();
    }

    protected void OnBomDetonated()
    {
        StopPanic();
        SetAllIndicatorsOff();
    }

    protected void SetAllIndicatorsOn(Color newColour)
    {
        for (var i = 0; i < InactiveStrikeIndicators.Length; i++)
        {
            InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
            ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
            // Also enables renderers in slots that NumIndicators deactivated, but those stay
            // unseen while their objects are inactive.
            ActiveStrikeIndicators[i].VertColor = newColour;
        }
    }

    protected void SetAllIndicatorsOff()
    {
        for (var i = 0; i < InactiveStrikeIndicators.Length; i++)
        {
            InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
            ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
        }
    }
}
