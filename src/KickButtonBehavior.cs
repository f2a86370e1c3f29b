/*
 * Row button that opens the shared kick popup aimed at this row's player; the local player's own
 * button is disabled every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class KickButtonBehavior : MonoBehaviour
{
    public GameObject myPlayer;
    public TabCanvasBehavior tabCanvasBehavior;
    public Button myButton;
    void Update()
    {
        myButton.interactable = (myPlayer != NetworkManagerBehavior.myLocalPlayer);
    }
    public void KickPlayer()
    {
        tabCanvasBehavior.kickPopup.SetActive(true);
        tabCanvasBehavior.kickPopupBehav.player = myPlayer;
    }
}
