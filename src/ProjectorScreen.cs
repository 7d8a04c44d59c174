using UnityEngine;

public class ProjectorScreen : MonoBehaviour
{
    // The slide texture currently being shown, if any.
    private Texture texture;

    // Reference to the current slide object.
    private GameObject currentSlide = null;
 
    // Show a specific slide.
    // Hide the old slide and show the new one.
    // null means no slide shown.
    public void ShowSlide(GameObject slide)
    {
        // At most one slide is active. Passing the current slide again deactivates it and then
        // reactivates it.
        if (currentSlide != null)
        {
            currentSlide.SetActive( false );
        }
        
        currentSlide = slide;
        
        if (currentSlide != null)
        {
            currentSlide.SetActive( true );
        }
     }
}
