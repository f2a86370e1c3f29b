/*
 * Logs the Steam persona name at start, or that Steam is not initialized, and logs each opening
 * and closing of the Steam overlay through a callback registered on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SteamCallerScript : MonoBehaviour {

    protected Callback<GameOverlayActivated_t> overlayActivated;
    // Use this for initialization
    void Start () {
        if (SteamManager.Initialized)
        {

            string name = SteamFriends.GetPersonaName();
            Debug.LogWarning("name: " + name);
        }
        else
        {
            Debug.LogWarning("Not initialized");
        }
    }
	
    private void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            overlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t overlayCallback)
    {
        // m_bActive is nonzero when the overlay opens and zero when it closes.
        if (overlayCallback.m_bActive != 0)
        {
            Debug.LogWarning("Steam overlay now active");
        }
        else
        {
            Debug.LogWarning("Steam overaly now closed");
        }
    }
}
