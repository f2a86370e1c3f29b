/*
 * A prompt for the player being proposed to. Start registers it with the game controller and hides
 * it. OpenPopup shows it with the proposer's name and remembers both players. The accept and
 * reject buttons send the answer through the local player networking and hide it again.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class WeddingRingPopupBehavior : MonoBehaviour 
{
	public Text myText;

	private GameObject playerProposing;
	private GameObject playerBeingProposedTo;

	private void Start()
	{
		
		GameControllerBehavior.weddingRingPopup = this;
		gameObject.SetActive(false);
	}

	public void OpenPopup(GameObject playerProposing, GameObject playerBeingProposedTo)
	{
		gameObject.SetActive(true);
		this.playerBeingProposedTo = playerBeingProposedTo;
		this.playerProposing = playerProposing;

		// Used as is when the proposer has no PlayerIdentification.
		string proposerName = "Will you marry this player?";
		PlayerIdentification pi = playerProposing.GetComponent<PlayerIdentification>();
		if(pi != null)
		{
			string pName = pi.playerName;
			proposerName = "Will you marry " + pName;
		}

		if(myText != null)
		{
			myText.text = proposerName;
		}
	}

	public void AcceptProposal()
	{
		RespondProposal(true);
	}

	public void RejectProposal()
	{
		RespondProposal(false);
	}

	public void RespondProposal(bool accept)
	{
		NetworkManagerBehavior.myPlayerNetworking.CallCmdRespondProposePlayer(playerProposing, playerBeingProposedTo, accept);
		gameObject.SetActive(false);
	}
}
