/*
 * Builds a row of NumStages paired off/on LEDs along a bar of fixed length in Awake, and SetStage
 * then lights the first stages. Each slot holds both prefabs at the same spot, with exactly one of
 * them active.
 */
using UnityEngine;

public class StageIndicatorBar : MonoBehaviour {
    public int NumStages;

    protected GameObject[] LED_Off;

    protected GameObject[] LED_On;

    public void Awake()
    {
        const float BAR_LENGTH = 0.105f;

        // Splits the bar into NumStages + 1 gaps so both ends get equal margins. With 4 stages the
        // spacing is 0.021 and the LEDs sit at z = -0.0315, -0.0105, 0.0105 and 0.0315.
        var spacing = BAR_LENGTH / (NumStages + 1);
        var positionalOffset = BAR_LENGTH / -2f + spacing;

        var y = 0f;

        LED_Off = new GameObject[NumStages];
        LED_On = new GameObject[NumStages];

        for (var i = 0; i < NumStages; i++)
        {
            var led = GameObject.Instantiate(Prefabs.Instance.StageIndicatorLED_Off);
            led.name = string.Format("LED_Off_{0}", i);
            led.transform.parent = transform;
            led.transform.localRotation = Quaternion.identity;
            led.transform.localPosition = new Vector3(0f, y, positionalOffset);
            LED_Off[i] = led;

            led = GameObject.Instantiate(Prefabs.Instance.StageIndicatorLED_On);
            led.name = string.Format("LED_On_{0}", i);
            led.transform.parent = transform;
            led.transform.localRotation = Quaternion.identity;
            led.transform.localPosition = new Vector3(0f, y, positionalOffset);
            LED_On[i] = led;

            positionalOffset += spacing;
        }

        SetStage(0);
    }

    public void SetStage(int stageNum)
    {
        // Lights the indices below stageNum, so 0 or less leaves all LEDs off and NumStages or
        // more lights them all.
        for (var i = 0; i < LED_Off.Length; i++)
        {
            if (i < stageNum)
            {
                LED_Off[i].SetActive(false);
                LED_On[i].SetActive(true);
            }
            else
            {
                LED_Off[i].SetActive(true);
                LED_On[i].SetActive(false);
            }
        }
    }
}
