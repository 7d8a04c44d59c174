/*
 * Writes the number of frames in each elapsed second to this object's TextMesh. The windows stay
 * anchored to the start time: starting at 10.0, a count shows once past 11.0, then once past 12.0,
 * and so on.
 */
using UnityEngine;

public class Fps : MonoBehaviour {
    private int frameCount = 0;
    private float startTime = 0;
    private int secondsPassed = 0;

    private void Start()
    {
        startTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        frameCount++;

        var currentTime = Time.realtimeSinceStartup;
        var diffFromStart = currentTime - startTime - secondsPassed;
        if (diffFromStart > 1f)
        {
            GetComponent<TextMesh>().text = frameCount.ToString();
            secondsPassed++;
            frameCount = 0;
        }
    }
}
