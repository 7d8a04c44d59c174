/*
 * A debug helper that survives scene loads. On pad input it lists loaded textures, unloads unused
 * assets or forces a managed garbage collection. The listing methods fetch every loaded object of
 * one type through Resources.FindObjectsOfTypeAll, which also returns assets and inactive objects.
 * PrintObjectList then logs flagged names one by one and all names in one block.
 */
using System.Collections.Generic;
using System.Text;
using InControl;
using UnityEngine;

public class DetectLeaks : MonoBehaviour {
    /// <summary>
    /// A name to report on its own when it is found among the listed objects; it must match
    /// exactly.
    /// </summary>
    public string NameToLookFor;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {
        if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action4.WasPressed)
        {
            ListLoadedTextures();
        }

        if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action3.WasPressed)
        {
            UnloadAssets();
        }

		// WasPressed fires once per press, so holding the button collects only once.
		if (InputManager.ActiveDevice != null) {
            if (InputManager.ActiveDevice.RightBumper.WasPressed || InputManager.ActiveDevice.RightTrigger.WasPressed)
			{
				MonoGC();
			}
        }
    }

    [ContextMenu("Unload Unused Assets")]
    public void UnloadAssets()
    {
        Debug.Log("Calling Resources.UnloadUnusedAssets()");
        Resources.UnloadUnusedAssets();
    }

	[ContextMenu("Mono Garbage Collect")]
	public void MonoGC()
	{
		Debug.Log("Calling System.GC.Collect()");
		System.GC.Collect();
	}

    [ContextMenu("List Loaded Texture2Ds")]
    public void ListLoadedTextures()
    {
        Debug.Log("Texture2D currently loaded in Resources:");
        PrintObjectList(Resources.FindObjectsOfTypeAll(typeof(Texture2D)));
    }

    [ContextMenu("List Loaded Sounds")]
    public void ListLoadedAudio()
    {
        Debug.Log("AudioClip currently loaded in Resources:");
        PrintObjectList(Resources.FindObjectsOfTypeAll(typeof(AudioClip)));
    }

    [ContextMenu("List Loaded GameObjects")]
    public void ListLoadedGameObjects()
    {
        Debug.Log("GameObject currently loaded in Resources:");
        PrintObjectList(Resources.FindObjectsOfTypeAll(typeof(GameObject)));
    }

    protected void PrintObjectList(Object[] objs)
    {
        StringBuilder log = new StringBuilder();

        // Unnamed objects are skipped entirely, including from the final block.
        for (var i = 0; i < objs.Length; i++)
        {
            var name = objs[i].name;
            if (string.IsNullOrEmpty(name))
            {
                continue;
            }

            if (name == NameToLookFor)
            {
                Debug.Log("Object " + NameToLookFor + " is loaded!");
            }

            // Tags objects by name fragment: 'Gameplay-' or 'GameplayRoom-' counts as gameplay,
            // otherwise 'Setup-' or 'UnlockState-' counts as setup. A name that matches both kinds
            // is reported as gameplay only.
            if (name.Contains("Gameplay-") || name.Contains("GameplayRoom-"))
            {
                Debug.Log(string.Format("GAMEPLAY object {0} is loaded.", name));
            }
            else if (name.Contains("Setup-") || name.Contains("UnlockState-"))
            {
                Debug.Log(string.Format("SETUP object {0} is loaded.", name));
            }

            log.AppendFormat("{0}\n", name);
        }

        // All named objects go out as one log entry, one per line, after the individual notices.
        Debug.Log(log.ToString());
    }
}
