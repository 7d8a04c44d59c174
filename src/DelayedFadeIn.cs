/*
 * Fades a VertexColor, or a TextMeshPro if there is no VertexColor, on the same object each frame,
 * following the Visible flag. Fading in first waits Delay seconds, then takes about 0.67 seconds
 * at 1.5 per second. Fading out starts at once and takes 0.25 seconds at 4 per second. At zero
 * alpha the renderer is disabled rather than drawn transparent.
 */
using UnityEngine;

public class DelayedFadeIn : MonoBehaviour
{
    public float Delay;

    [HideInInspector]
    public bool Visible;
    
    protected float value;
    protected float delayValue;
    protected VertexColor fadeableVertexColor;
    protected TMPro.TextMeshPro fadeableTextMesh;

    protected float fadeInSpeed = 1.5f;
    protected float fadeOutSpeed = 4.0f;

	private void Start()
    {
        value = 0;
        delayValue = 0;
        fadeableVertexColor = GetComponent<VertexColor>();
        if(fadeableVertexColor == null)
        {
            fadeableTextMesh = GetComponent<TMPro.TextMeshPro>();
        }
    }

	private void Update()
    {
        if(Visible)
        {
            if(value < 1)
            {
                if(delayValue < Delay)
                {
                    delayValue += Time.deltaTime;
                }
                else
                {
                    value += fadeInSpeed * Time.deltaTime;

                    if(value > 1)
                    {
                        value = 1;
                    }
                }
            }
        }
        else
        {
            if(value > 0)
            {
                value -= fadeOutSpeed * Time.deltaTime;

                if(value < 0)
                {
                    value = 0;
                }
            }
        }

        // The delay is reset only after a complete fade-out, so showing the object again
        // mid-fade-out skips the delay already served.
        if(!Visible && value == 0)
        {
            delayValue = 0;
        }
        SetFade(value);
	}

    private void SetFade(float value)
    {
        if(value > 0)
        {
            if(fadeableVertexColor != null)
            {
                fadeableVertexColor.GetComponent<Renderer>().enabled = true;
                // The VertexColor path forces the colour to white and clamps alpha. The text path
                // keeps the text's colour and changes only its alpha.
                fadeableVertexColor.VertColor = new Color(1f, 1f, 1f, Mathf.Clamp(value, 0f, 1f));
            }
            else
            {
                fadeableTextMesh.GetComponent<Renderer>().enabled = true;
                Color newColor = fadeableTextMesh.color;
                newColor.a = value;
                fadeableTextMesh.color = newColor;
            }
        }
        else
        {
            if(fadeableVertexColor != null)
            {
                fadeableVertexColor.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                fadeableTextMesh.GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
