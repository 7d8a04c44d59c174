/*
 * Runs the projector slideshow: turning on, stepping through slides and turning off. Each of these
 * runs as a coroutine that plays a sound, swaps the screen's slide, sets the room light
 * configuration and updates the controls overlay. A busy flag blocks Next and Previous while a
 * transition is underway. Reaching the last slide tells the remote to show the change-selection
 * hint and unlocks input selection.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

// Logic for the slide projector object.
public class SlideProjector : MonoBehaviour
{
    public ProjectorScreen Screen;
    public ProjectorRemote Remote;

    public ProjectorControlsOverlay ControlsOverlay;
    
    public GameObject[] LockedGameplaySlides;
    public GameObject[] UnlockedGameplaySlides;
    
    private int currentSlide = 0;
    private bool isOn = false;
    
    // Whether to allow advancing slides.
    // False when in the middle of animating.
    private bool changingSlides = false;
    
    /// <summary>
    /// This always returns the unlocked set; LockedGameplaySlides is not read here.
    /// </summary>
    protected GameObject[] currentSlides
    {
        get
        {
            return UnlockedGameplaySlides;
        }
    }
    
    /// <summary>
    /// Stopping coroutines first cancels any shutdown still running, so the lights and overlay end
    /// in the new show's state.
    /// </summary>
    public void TurnOn()
    {
        if(!isOn)
        {
            StopAllCoroutines();
            isOn = true;
            StartCoroutine(BeginShow());
        }
    }
    
    public void TurnOff()
    {
        if(isOn)
        {
            StopAllCoroutines();
            isOn = false;
            StartCoroutine(EndShow());
        }
    }
    
    /// <summary>
    /// ShowSlide runs synchronously up to its first wait, so changingSlides is already true when
    /// Next returns. With 5 slides at index 3, the index becomes 4, the last slide is shown and the
    /// show is marked ended. Calling Next again at 4 only repeats that end step.
    /// </summary>
    public void Next()
    {
        if(!changingSlides)
        {
            if(currentSlide < currentSlides.Length - 1) 
            {
                currentSlide++;
                StartCoroutine(ShowSlide(currentSlide));
            }
            
            if (currentSlide >= currentSlides.Length - 1)
            {
                SlideShowEnded();
            }
        }
    }
    
    [ContextMenu("Skip To Last Slide!")]
    public void SkipToLastSlide()
    {
        currentSlide = currentSlides.Length - 2;
        StartCoroutine(ShowSlide(currentSlide));
    }
    
    public void Previous()
    {
        if(!changingSlides && currentSlide > 0)
        {
            currentSlide--;
            StartCoroutine(ShowSlide(currentSlide));
        }
    }
    
    protected IEnumerator BeginShow()
    {
        // The flag stays true through the 1 s start-up and the slide transition that follows, so
        // input is ignored for about 1.9 s in all.
        changingSlides = true;
        
        currentSlide = 0;
        SetLightConfig(1);
        ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.None;
        
        
        MasterAudio.PlaySound3DFollowTransformAndForget("switch", transform);
        
        // Wait a bit for the arms to go down.
        yield return new WaitForSeconds(0.5f);
        
        Screen.ShowSlide(null);
        
        yield return new WaitForSeconds(0.5f);
        
        StartCoroutine(ShowSlide(0));
    }
    
    protected IEnumerator EndShow()
    {
        // The flag is cleared here because StopAllCoroutines may have interrupted a transition,
        // which would otherwise leave Next and Previous blocked.
        changingSlides = false;
        currentSlide = 0;
        
        ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.None;
        
        Screen.ShowSlide(null);
        SetLightConfig(1);
        yield return new WaitForSeconds(0.5f);

        MasterAudio.PlaySound3DFollowTransformAndForget("switch", transform);
        
        SetLightConfig(0);
    }

    protected IEnumerator ShowSlide(int slide)
    {
        if(slide < currentSlides.Length)
        {
            
            changingSlides = true;
            ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.None;
            
            MasterAudio.PlaySound3DFollowTransformAndForget("SlideProjector", transform);

            // Wait a bit before switching.
            yield return new WaitForSeconds(0.2f);
            
            // Turn off projector while changing slides.
            Screen.ShowSlide(null);
            // Light configuration 1 is used during transitions and 2 once a slide is up; EndShow
            // finishes on 0.
            SetLightConfig(1);
            
            yield return new WaitForSeconds(0.7f);
            
            // If at end of slideshow, allow deselecting.
            if (slide == currentSlides.Length - 1)
            {
                ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.DeselectToEnd;
            }
            else
            {
                ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.NextSlide;
            }

            Screen.ShowSlide(currentSlides[slide]);
            SetLightConfig(2);
            changingSlides = false;
        }
    }
    
    protected void SlideShowEnded()
    {
		Remote.ShowChangeSelectionNext = true;
        KTInputManager.Instance.UnlockSelection();
    }
    
    protected void SetLightConfig(int id)
    {
        // Get the current room.
       // Get the LightmapRoom component of that object.
       Room currentRoom = SceneManager.Instance.CurrentRoom;
       // Without a current room or a lightmap component, the lighting change is skipped.
       if (currentRoom != null)
       {
           LightmapRoom lightmapRoom = currentRoom.GetComponent<LightmapRoom>();
           if (lightmapRoom != null)
           {
               // Call SetConfig on the lightmap light config component.
               lightmapRoom.SetConfig(id);
           }
       }
    }
}
