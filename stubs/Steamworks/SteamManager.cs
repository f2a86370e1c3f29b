// Stands in for the SteamManager script that Steamworks.NET ships for games to copy: starts Steam when it wakes, runs Steam's callbacks every frame, shuts Steam down when destroyed.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    private bool initialized;

    public static bool Initialized
    {
        get { return instance != null && instance.initialized; }
    }

    internal static void ForgetInstance()
    {
        instance = null;
    }

    // One SteamManager runs Steam for the whole game; a second one removes itself.
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        initialized = SteamAPI.Init();
    }

    private void Update()
    {
        if (initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    private void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }
        instance = null;
        if (initialized)
        {
            SteamAPI.Shutdown();
            initialized = false;
        }
    }
}
