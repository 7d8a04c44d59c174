/*
 * Shows the time left until a fixed local moment on the TextMeshPro of the same object, recomputed
 * every frame.
 */
using log4net;
using System;
using TMPro;
using UnityEngine;


public class ReleaseDateCountdown : MonoBehaviour
{
    protected TextMeshPro text;

    // Use this for initialization
    protected void Start()
    {
        text = GetComponent<TextMeshPro>();
    }
    private void Update()
    {
        DateTime releaseDate = new DateTime(2015, 10, 8, 10, 0, 0);
        // After that moment the span is negative, so each part shown is zero or negative.
        TimeSpan timeLeft = releaseDate - DateTime.Now;
        text.text = String.Format("{0} days {1} hrs {2} min {3} sec", timeLeft.Days, timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
    }
}
