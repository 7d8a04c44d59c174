// Stand-in for Steamworks.NET's SteamManager behaviour: creating it starts the platform client
// stand-in (Initialized is true while it lives); it survives scene loads and runs the client's
// callbacks each frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    public static bool Initialized
    {
        get { return instance != null; }
    }

    protected void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    protected void Update()
    {
        SteamAPI.RunCallbacks();
    }
}
