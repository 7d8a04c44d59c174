using UnityEngine;

/// <summary>
/// This script lights an object up to match a specific emissive value specified in the editor,
/// then lerps the emissive colour down to zero.
/// It can either be set to pulse once (e.g. when a button is pressed), or continue pulsing until
/// Pulsing is set to false.
/// </summary>
public class PulsingEmissive : MonoBehaviour
{
    public float InTime = 0.5f;
    public float EmissivePause = 0.5f;
    public float OutTime = 0.5f;
    public float NoEmissivePause = 1.0f;
    public float QuickOutTime = 0.25f;
    [Tooltip("This script will only work for materials that have an non-black emissive colour at the time that the game is built!")]
    public Color EmissiveColour = Color.white;
 
    protected bool pulsing = false;
    public bool Pulsing
    {
        get { return pulsing; }
        set
        {
            // Turning pulsing on restarts the cycle from zero. Setting the same value again does
            // not restart it.
            if (pulsing != value)
            {
                pulsing = value;
                if (pulsing)
                {
                    timePassed = 0;
                }
            }
        }
    }
 
    protected float timePassed = 0.0f;
    protected float value = 0.0f;
    protected Material[] mats;
    protected float TotalDuration
    {
        // With the defaults, 0.5 + 0.5 + 0.5 + 1.0 gives a 2.5 s cycle.
        get { return InTime + EmissivePause + OutTime + NoEmissivePause; }
    }
 
    protected void Start()
    {
       // Renderer.materials returns per-object instances, which is why OnDestroy destroys them.
       mats = GetComponent<Renderer>().materials;
       SetEmissive(0.0f);
    }
 
    protected void OnDestroy()
    {
       // Cleanup any material instances here.
       if (mats != null)
       {
            for (int i = 0; i < mats.Length; ++i)
            {
                Destroy(mats[i]);
            }
       }
    }
 
    public void Sync()
    {
       // The timePassed will now be 0.0
       timePassed = 0.0f;
    }
 
    protected void OnDisable()
    {
       SetEmissive(0.0f);
       timePassed = 0.0f;
       value = 0.0f;
    }
 
    protected void Update()
    {
        if (pulsing)
        {
            timePassed += Time.deltaTime;
     
            float totalTime = TotalDuration;
     
            // Keep timePassed as a value that stays between 0 and TotalDuration
            while (timePassed >= totalTime)
            {
                timePassed -= totalTime;
            }
            value = GetValue(timePassed);
        }
        else // !pulsing
        {
            // When off, the glow fades from its current level at 1 per QuickOutTime rather than
            // snapping off. From full it takes 0.25 s with the defaults.
            value -= Time.deltaTime / QuickOutTime;
    
            if (value < 0f)
            {
                value = 0f;
            }
        }
        SetEmissive(value);
    }
 
    /// <summary>
    /// With the defaults, t=0.25 gives 0.5, t=0.75 gives 1, t=1.25 gives 0.5, and t=2.0 gives 0.
    /// </summary>
    protected float GetValue(float time)
    {
        float value = 0.0f;
        if (time < InTime)
        {
            value = Mathf.Lerp(0.0f, 1.0f, time / InTime);
        }
        else if (time < InTime + EmissivePause)
        {
            value = 1.0f;
        }
        else if (time < (InTime + EmissivePause + OutTime))
        {
            value = Mathf.Lerp(1.0f, 0.0f, (time - InTime - EmissivePause) / OutTime);
        }
        else if (time < (InTime + EmissivePause + OutTime + NoEmissivePause))
        {
            value = 0.0f;
        }
 
        return value;
    }
 
    protected void SetEmissive(float emissive)
    {
        if (mats != null)
        {
            for (int i = 0; i < mats.Length; ++i)
            {
                // The colour is scaled by the level, so 0 gives black emission.
                mats[i].SetColor("_EmissionColor", emissive * EmissiveColour);
            }
        }
    }
    
    // For Unity Events
    [ContextMenu("Set Pulsing On")]
    public void SetPulsingOn()
    {
        Pulsing = true;
    }
    
    [ContextMenu("Set Pulsing Off")]
    public void SetPulsingOff()
    {
        Pulsing = false;
    }
    
}
