/*
 * Plays music tracks chosen by how much round time is left, picking again each time a clip ends.
 */
using UnityEngine;

public class Radio : MonoBehaviour 
{
    public AudioSource[] music;

	void Start () 
    {
    
    }
	
	void Update () 
    {
    
    }

    public void PlayMusic()
    {
        AudioSource currentPlayingSource = GetNextSource();

        Invoke("PlayMusic", currentPlayingSource.clip.length);
        currentPlayingSource.enabled = true;
        currentPlayingSource.Play();
    }

    public void StopMusic()
    {
        foreach (AudioSource source in music)
        {
            source.Stop();
        }

        CancelInvoke();
    }

    AudioSource GetNextSource()
    {
        float currentTime = SceneManager.Instance.GameplayState.GetTimeRemaining();
        float totalTime = SceneManager.Instance.GameplayState.GetTotalRoundTime();

        // Later tracks play as time runs out. With 4 sources and 30 of 120 s left, the index is 4
        // - 0.25 × 4 = 3. A full clock gives 0, and 0 s left gives 4, which is clamped to 3.
        int index = (int)(music.Length - (currentTime / totalTime) * music.Length);
        index = Mathf.Clamp(index, 0, music.Length - 1);


        return music[index];
    }
}
