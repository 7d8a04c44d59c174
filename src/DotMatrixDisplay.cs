using UnityEngine;
using Assets.Scripts;
using System.Collections;
using Assets.Scripts.DossierMenu;

/// <summary>
/// Marquee display that steps a TextMesh leftwards between ScrollRegionMin and ScrollRegionMax.
/// </summary>
public class DotMatrixDisplay : MonoBehaviour
{
    public TextMesh DisplayTextMesh;
    public float ScrollPauseSeconds = 0.1f;
    public float ScrollStepSize = 0.0152089f;
    public float ScrollRegionMin;
    public float ScrollRegionMax;

    protected bool scroll = true;
    protected bool on = false;

    protected Bounds localTextBounds;

    public bool On
    {
        get
        {
            return on;
        }
        set
        {
            if (on != value)
            {
                on = value;
                DisplayTextMesh.gameObject.SetActive(on);

                // Every on/off change moves the text back to the right edge before scrolling or
                // centering.
                ResetTextOffset();

                if (on == true)
                {
                    // Start routine if we're currently scrolling
                    if (scroll == true)
                    {
                        StartCoroutine(ScrollText());
                    }
                    // Text won't be updated after it was already scrolling so put it in the middle
                    else
                    {
                        CenterText();
                    }
                }
                else
                {
                    // This stops every coroutine on this behaviour, including the scroll routine.
                    StopAllCoroutines();
                }
            }
        }
    }

    public bool Scroll
    {
        get
        {
            return scroll;
        }
        set
        {
            if (scroll != value)
            {
                scroll = value;

                if (scroll == true)
                {
                    if (on == true)
                    {
                        // The routine only starts on a change to true while on, so two scroll
                        // routines never run at once.
                        StartCoroutine(ScrollText());
                    }
                }
                else
                {
                    StopAllCoroutines();
                }
            }
        }
    }

    public string Text
    {
        get
        {
            return DisplayTextMesh.text;
        }
        set
        {
            DisplayTextMesh.text = value;
            // Bounds are measured again for each new string so the centering and wrap limits match
            // it.
            MeasureTextBounds();
            ResetTextOffset();
            if (on == true && scroll == false)
            {
                CenterText();
            }
        }
    }

    protected virtual void Awake()
    {
        MeasureTextBounds();
        On = true;		// Go through the property so some things are always set regardless of how we turn something on/off
    }

    protected virtual void MeasureTextBounds()
    {
        // Make an instant copy so I can destroy it afterwards
        TextMesh testText = Instantiate(DisplayTextMesh);

        testText.transform.localRotation = Quaternion.identity;
        testText.transform.localPosition = Vector3.zero;

        localTextBounds = testText.GetComponent<Renderer>().bounds;
        Destroy(testText.gameObject);
    }

    public virtual void ResetTextOffset()
    {
        // Start at far right
        Vector3 localPosition = DisplayTextMesh.transform.localPosition;
        localPosition.x = ScrollRegionMax;
        DisplayTextMesh.transform.localPosition = localPosition;
    }

    public virtual void CenterText()
    {
        Vector3 localPosition = DisplayTextMesh.transform.localPosition;
        // Centre of the region minus half the text width, e.g. region 0 to 1 with a width of 0.4
        // gives x = 0.3.
        localPosition.x = (ScrollRegionMin + ScrollRegionMax) / 2f - localTextBounds.extents.x;
        DisplayTextMesh.transform.localPosition = localPosition;
    }

    protected virtual IEnumerator ScrollText()
    {
        while (true)
        {
            yield return new WaitForSeconds(ScrollPauseSeconds);

            Vector3 newPosition = DisplayTextMesh.transform.localPosition;
            // Marquee text for each /pair of/ bulb indicator(s) on
            newPosition.x = newPosition.x - ScrollStepSize;
            // Wait until the entire string has gone off-screen to reset it to the right edge again
            if (newPosition.x < ScrollRegionMin - localTextBounds.extents.x * 2f)
            {
                ResetTextOffset();
            }
            else
            {
                DisplayTextMesh.transform.localPosition = newPosition;
            }
        }
    }

    protected virtual void OnDrawGizmosSelected()
    {
        // Drawing positive z doesn't seem to work and results in a line the same x coords
        Gizmos.DrawLine(transform.position - (Vector3.right * -1f * ScrollRegionMin + Vector3.forward * .025f), transform.position - (Vector3.right * -1f * ScrollRegionMin - Vector3.forward * .025f));
        Gizmos.DrawLine(transform.position - (Vector3.right * -1f * ScrollRegionMax + Vector3.forward * .025f), transform.position - (Vector3.right * -1f * ScrollRegionMax - Vector3.forward * .025f));
    }

    public string debugText;
    [ContextMenu("Debug text")]
    protected virtual void DebugText()
    {
        Text = debugText;
    }
    [ContextMenu("Debug Toggle")]
    protected virtual void DebugToggleOnOff()
    {
        On = !on;
    }

    [ContextMenu("Debug Toggle Scroll")]
    protected virtual void DebugToggleScroll()
    {
        Scroll = !scroll;
    }
}
