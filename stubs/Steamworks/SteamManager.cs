// Stand-in for the SteamManager helper MonoBehaviour that starts the Steam client library and
// pumps its callbacks. Steam is always "initialized" here; the one SteamManager survives scene
// loads and its Update delivers the queued Steam callbacks (SteamAPI.RunCallbacks).
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    /// <summary>
    /// Always true: the stand-in Steam needs no start.
    /// </summary>
    public static bool Initialized
    {
        get
        {
            return true;
        }
    }

    private void Awake()
    {
        // A later scene that brings its own SteamManager keeps the first one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        if (instance == this)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
