using UnityEngine;

public class LightmapTestManager : MonoBehaviour {
    // The Gameplay prefab to use
    public LightmapRoom GameplayRoomPrefab;
    // The Gameplay instance
    protected LightmapRoom gameplayRoom;

    /// <summary>
    /// Instantiating in Awake means the room exists before this object's Start runs.
    /// </summary>
    void Awake()
    {
        // Create the Gameplay Room
        gameplayRoom = Instantiate<LightmapRoom>(GameplayRoomPrefab);
    }
}
