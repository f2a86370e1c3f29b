/*
 * A button for one player that sends that player to the brig and shows how long they have left
 * there. Each frame it searches the brig's list for myPlayer. While the player is listed, it shows
 * the rounded seconds left and disables the button. It also disables the button when the player is
 * dead. Pressing it on the server sends a 30-second brig request.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BrigButtonBehavior : MonoBehaviour
{
	public Text countdownText;
	public float countDown;
	public GameObject myPlayer;
	Button myButton;
	int numTimesBrigged = 0;
    
    // INIT
    void Start()
    {
        myButton = GetComponent<Button>();
    }


    // UPDATE
    void Update()
    {
		bool foundPlayer = false;
		if (GameControllerBehavior.brig.playersInBrig.Count > 0)
		{
			foreach (BrigBehavior.BriggedPlayer bp in GameControllerBehavior.brig.playersInBrig)
			{
				if (bp.playerObj == myPlayer)
				{
					// The loop does not stop at a match, so if myPlayer appears twice the last
					// entry sets the countdown.
					countDown = Mathf.RoundToInt(bp.timer);
					foundPlayer = true;
				}
			}
		}

		if (foundPlayer)
		{
			countdownText.text = Mathf.RoundToInt(countDown).ToString();
			myButton.interactable = false;
		}
		else
		{
			countdownText.text = string.Empty;
			myButton.interactable = true;
		}

		// Can't bring yourself if you're dead
		if (myPlayer.GetComponent<PlayerIdentification>().health <= 0 || myPlayer.GetComponent<HealthController>().dead)
		{
			// This runs after the brig check, so a dead player's button stays disabled even when
			// they are not brigged.
			myButton.interactable = false;
			return;
		}
    }
    
    
    public void BrigMyPlayer()
	{
		// Only the server acts on a press; on a client the press does nothing.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			numTimesBrigged++;
			bool exterior = false;
			NetworkManagerBehavior.myPlayerNetworking.CallRpcRequestPlayerToBrig(myPlayer, 30f, exterior, "Brigged!");
			countDown = 30f;
		}
	}
}
