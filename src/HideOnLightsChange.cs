using log4net;
using UnityEngine;

//A simple component that disables a renderer when the environment lights are turned off. Useful for HUD info that would be unreadable unless the HMD has a light of its own.
public class HideOnLightsChange : MonoBehaviour
{
    /// <summary>
    /// Shows or hides this object's renderer according to the room lights, applying the current
    /// state on enable as well as on later events.
    /// </summary>
    protected static ILog logger = LogManager.GetLogger(typeof(HideOnLightsChange));

    [Tooltip("If true, disables renderer when the lights turn off, otherwise disables renderer when the lights turn on.")]
    public bool ShowOnLightsOn = true;

    //Subscribe to events when this object is enabled.
    protected virtual void OnEnable()
    {
        Events.EnvironmentEvents.OnLightsOff += LightsOff;
        Events.EnvironmentEvents.OnLightsOn += LightsOn;
        // Without a scene manager, room or LightmapRoom the renderer keeps its state until the
        // next lights event.
        if (SceneManager.Instance != null)
        {
            Room room = SceneManager.Instance.CurrentRoom;
            if (room != null)
            {
                LightmapRoom lightmapRoom = room.GetComponent<LightmapRoom>();
                if (lightmapRoom != null)
                {
                    if (lightmapRoom.LightsOn)
                    {
                        LightsOn(true);
                    }
                    else
                    {
                        LightsOff(true);
                    }
                }
            }
        }
    }

    //Unsubscribe from events when this object is disabled.
    protected virtual void OnDisable()
    {
        // Unsubscribing here keeps the static events from calling into a disabled or destroyed
        // component.
        Events.EnvironmentEvents.OnLightsOff -= LightsOff;
        Events.EnvironmentEvents.OnLightsOn -= LightsOn;
    }

    //Called when the room lights are turned off.
    private void LightsOff(bool initialState)
    {
        if (this.GetComponent<Renderer>() != null)
        {
            // With ShowOnLightsOn false the logic inverts: the renderer shows only while the
            // lights are off.
            this.GetComponent<Renderer>().enabled = !ShowOnLightsOn;
        }
        else
        {
            logger.Error("No renderer found for HideOnLightsOff script. A renderer is required.");
        }
    }

    //Called when the room lights are turned on.
    private void LightsOn(bool initialState)
    {
        if (this.GetComponent<Renderer>() != null)
        {
            this.GetComponent<Renderer>().enabled = ShowOnLightsOn;
        }
        else
        {
            logger.Error("No renderer found for HideOnLightsOff script. A renderer is required.");
        }
    }
}
