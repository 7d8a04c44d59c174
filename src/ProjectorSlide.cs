using UnityEngine;
 
// Simple script to hold a texture (initialized in prefab) and
// show it on a plane.
public class ProjectorSlide : MonoBehaviour
{
    public Texture SlideTexture;
   
    private void Awake()
    {
        // Renderer.material gives this object its own material instance, so the texture is not set
        // on a shared material.
        GetComponent<Renderer>().material.mainTexture = SlideTexture;
    }
}
