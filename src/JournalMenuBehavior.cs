/*
 * Pause-journal menu that mirrors and writes the shared tooltip option, flips fullscreen and the
 * static timer flag, hides itself on continue, and ends the game to the play menu through the
 * network manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class JournalMenuBehavior : MonoBehaviour
{
    public Toggle tipToggle;
    public Toggle timerToggle;

    void Start()
    {
        tipToggle.isOn = OptionsData.toolTips;
    }

    public void Continue()
    {
        gameObject.SetActive(false);
    }

    public void AskForConfirmQuit()
    {
    }

    void Update()
    {
        // Rechecked every frame because the local networking player can appear or vanish, and only
        // the server may change the timer.
        timerToggle.interactable = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
    }
	public void QuitGame() {
		NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
	}

    public void FullScreenToggle()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void TipsToggle (bool state)
    {
        OptionsData.toolTips = state;
    }

    public void TimerToggle(bool state) 
    {
        TimerCanvasBehavior.showTimer = !TimerCanvasBehavior.showTimer;
    }
}
