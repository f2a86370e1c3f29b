/*
 * Runs the two ending cutscenes in the final interior. The Send methods set the static running
 * flag, record which ending was reached and, on the server only, broadcast an RPC; the Start
 * methods run the local cutscene timeline of fades, waits, credits and a server-only game-over
 * command. The bad ending moves up to eight crew into zero gravity and then pins them to space
 * spots every frame through holdPlayers. The good ending plays a video and seats up to eight crew
 * at the chairs. Both index playerSpots or chairs by crew position, so those arrays need at least
 * min(crew count, 8) entries.
 */
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AncientOneInteriorBehavior : MonoBehaviour
{
	public Transform[] chairs;
	public GameObject caveUpperLeft;
	public GameObject caveLowerRight;
	private Animator spacePortalAnimator;
	private bool holdPlayers;
	private BadEndingSpaceBehavior badEnding;
	/// <summary>
	/// Static so other code can see that an ending is underway; it is cleared in OnDestroy and at
	/// the end of the good ending.
	/// </summary>
	public static bool runningAncientOneInteriorScene;

	private void Start()
	{
		GameControllerBehavior.ancientOneInterior = this;
	}

	private void Update()
	{
		// Set by MoveCharactersToSpace; each frame puts the local player, and on the server every
		// NPC, back on its space spot.
		if (holdPlayers)
		{
			for (int i = 0; i < NetworkManagerBehavior.crewMembers.Count && i < 8; i++)
			{
				GameObject player = NetworkManagerBehavior.crewMembers[i];
				// Looked up once and cached for later frames.
				if (badEnding == null)
				{
					badEnding = FindObjectOfType<BadEndingSpaceBehavior>();
				}
				NPC_Module_Pathfinding playerNPC = player.GetComponent<NPC_Module_Pathfinding>();
				if (player == NetworkManagerBehavior.myLocalPlayer ||
					(playerNPC != null && NetworkManagerBehavior.myPlayerNetworking.isServer))
				{
					player.transform.position = badEnding.playerSpots[i].position;
				}
			}
		}
	}

	private void OnDestroy()
	{
		runningAncientOneInteriorScene = false;
		CancelInvoke();
		StopAllCoroutines();
	}

	public void SendAncientInteriorSceneRpc_Good()
	{
		runningAncientOneInteriorScene = true;
		StartCoroutine(_SendAncientInteriorSceneRpc_Good());
		GameControllerBehavior.goodEnding = true;
	}

	public void SendAncientInteriorSceneRpc_Bad()
	{
		runningAncientOneInteriorScene = true;
		StartCoroutine(_SendAncientInteriorSceneRpc_Bad());
		GameControllerBehavior.badEnding = true;
	}

	private IEnumerator _SendAncientInteriorSceneRpc_Good()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallRpcStartGoodEnding();
			yield return null;
		}
	}

	private IEnumerator _SendAncientInteriorSceneRpc_Bad()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallRpcStartBadEnding();
			yield return null;
		}
	}

	public void StartBadScene()
	{
		StartCoroutine(_PerformScene_Bad());
	}

	private IEnumerator _PerformScene_Bad()
	{
		Debug.Log("Starting the bad ending...");
		MoveCharacter.viewingSub = false;

		yield return new WaitForSeconds(4f);

		AltarBehavior altar = FindObjectOfType<AltarBehavior>();
		spacePortalAnimator = altar.gameObject.GetComponent<Animator>();
		// If the altar has no Animator, the portal trigger is skipped and the timeline carries on.
		if (spacePortalAnimator != null)
		{
			spacePortalAnimator.SetTrigger("OpenPortal");
		}

		yield return new WaitForSeconds(2f);

		InteriorCameraBehavior.FadeOut();

		yield return new WaitForSeconds(1f);

		// Runs one second after FadeOut, so the characters move and the caves swap while the
		// screen is dark.
		MoveCharactersToSpace();

		caveUpperLeft.SetActive(false);
		caveLowerRight.SetActive(false);
		BadEndingSpaceBehavior bees = FindObjectOfType<BadEndingSpaceBehavior>();
		bees.caveUpperLeft.SetActive(true);
		bees.caveLowerRight.SetActive(true);

		GameControllerBehavior.interiorCameraFollower.caveUL = null;
		GameControllerBehavior.interiorCameraFollower.caveLR = null;

		InteriorCameraBehavior.FadeIn();

		yield return new WaitForSeconds(5f);

		GameControllerBehavior.credits.RunCreditsAnimation();
		yield return new WaitForSeconds(70f);
		InteriorCameraBehavior.FadeOut();
		yield return new WaitForSeconds(1f);
		// Only the server sends the game-over command, but every machine fades back in a second
		// later.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdSendGameOver();
		}
		yield return new WaitForSeconds(1f);
		InteriorCameraBehavior.FadeIn();

		Debug.Log("Bad ending complete");
	}

	public void StartGoodScene()
	{
		StartCoroutine(_PerformScene_Good());
	}

	private IEnumerator _PerformScene_Good()
	{
		Debug.Log("Starting the good ending...");
		MoveCharacter.viewingSub = false;
		GoodEndingSetter goodEndingSetter = GameControllerBehavior.goodEndingVideoPlayer;
		// Preparing here gives the video the 4-second wait and the fade to load before Play is
		// called.
		goodEndingSetter.videoPlayer.Prepare();
		yield return new WaitForSeconds(4f);
		InteriorCameraBehavior.FadeOut();
		MoveCharacter moveCharacter = NetworkManagerBehavior.myPlayerNetworking.gameObject.GetComponent<MoveCharacter>();
		if (moveCharacter != null)
		{
			moveCharacter.zoomedOut = false;
		}
		ExteriorCameraVariables.ZoomIn(false);
		yield return new WaitForSeconds(1f);
		GameControllerBehavior.goodEndingVideoPlayer.videoPlayer.Play();
		InteriorCameraBehavior.FadeIn();
		// Polls once per frame until playback stops.
		while (goodEndingSetter.videoPlayer.isPlaying)
		{
			yield return null;
		}
		InteriorCameraBehavior.FadeOut();
		yield return new WaitForSeconds(0.7f);
		// Zero alpha hides the video's camera output so the sepia scene underneath shows.
		goodEndingSetter.videoPlayer.targetCameraAlpha = 0f;
		InteriorCameraBehavior.TurnOnSepiaFilter();
		// Animators are turned off on every crew member here, not only on the first eight that get
		// seated.
		foreach (GameObject playerObj in NetworkManagerBehavior.crewMembers)
		{
			Animator anim = playerObj.GetComponentInChildren<Animator>();
			if (anim != null)
			{
				anim.enabled = false;
			}
		}
		MoveCharactersToTable();
		goodEndingSetter.gameObject.SetActive(false);
		FadeBackIn();
		yield return new WaitForSeconds(5f);

		GameControllerBehavior.credits.RunCreditsAnimation();
		yield return new WaitForSeconds(70f);
		InteriorCameraBehavior.FadeOut();
		yield return new WaitForSeconds(1f);
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdSendGameOver();
		}
		yield return new WaitForSeconds(1f);
		InteriorCameraBehavior.FadeIn();		// In case we don't quit the game when the server quits, fade back in for clients.

		Debug.Log("Good ending complete");
		runningAncientOneInteriorScene = false;
	}

	private void MoveCharactersToSpace()
	{
		BadEndingSpaceBehavior spaceHelper = FindObjectOfType<BadEndingSpaceBehavior>();
		holdPlayers = true;
		// The eight-member cap means spots past index 7 are never read; crew beyond eight stay
		// where they are.
		for (int i = 0; i < NetworkManagerBehavior.crewMembers.Count && i < 8; i++)
		{
			GameObject player = NetworkManagerBehavior.crewMembers[i];

			// Handle zero gravity
			Rigidbody2D playerRB = player.GetComponent<Rigidbody2D>();
			if (playerRB != null)
			{
				playerRB.gravityScale = 0;
				playerRB.velocity = new Vector2(0, 0);
			}

			// Don't animate floating player
			Animator[] playerAnimators = player.GetComponentsInChildren<Animator>();
			foreach (Animator playerAnim in playerAnimators)
			{
				playerAnim.enabled = false;
			}

			// zero-G
			player.AddComponent<SpaceBehavior>();

			// Every machine sets the physics, animators and SpaceBehavior, but only the server
			// moves characters: NPCs directly, with pathfinding disabled, and players through an
			// RPC.
			if (NetworkManagerBehavior.myPlayerNetworking.isServer)
			{
				NPC_Module_Pathfinding playerNPC = player.GetComponent<NPC_Module_Pathfinding>();
				if (playerNPC != null)
				{
					player.transform.position = spaceHelper.playerSpots[i].position;
					playerNPC.atDinner = true;
					playerNPC.enabled = false;
				}
				else
				{
					NetworkManagerBehavior.myPlayerNetworking.CallRpcMoveToAncientOneInteriorTable(player, spaceHelper.playerSpots[i].position, transform.position);
				}
			}
		}
	}

	private void MoveCharactersToTable()
	{
		// Server only; NPCs are placed at chair i and flagged atDinner, while players are moved by
		// RPC with this object's position as the last argument.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			for (int i = 0; i < NetworkManagerBehavior.crewMembers.Count && i < 8; i++)
			{
				GameObject player = NetworkManagerBehavior.crewMembers[i];

				NPC_Module_Pathfinding playerNPC = player.GetComponent<NPC_Module_Pathfinding>();
				if (playerNPC != null)
				{
					player.transform.position = chairs[i].position;
					playerNPC.atDinner = true;
				}
				else
				{
					NetworkManagerBehavior.myPlayerNetworking.CallRpcMoveToAncientOneInteriorTable(player, chairs[i].position, transform.position);
				}
			}
		}
	}

	private void FadeBackIn()
	{
		InteriorCameraBehavior.FadeIn();
		// Restores the interior camera only if viewingSub was switched back on during the scene,
		// because both scene coroutines clear it when they start.
		if (MoveCharacter.viewingSub)
		{
			MoveCharacter moveCharacter = NetworkManagerBehavior.myPlayerNetworking.gameObject.GetComponent<MoveCharacter>();
			moveCharacter.zoomedOut = false;
			MoveCharacter.viewingSub = false;
			ExteriorCameraVariables.ZoomIn(true);
		}
	}

	/// <summary>
	/// Undoes the table seating on the server: NPCs drop atDinner, and players get the move-back
	/// RPC.
	/// </summary>
	private void ReturnCharacters()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			for (int i = 0; i < NetworkManagerBehavior.crewMembers.Count && i < 8; i++)
			{
				GameObject player = NetworkManagerBehavior.crewMembers[i];
				NPC_Module_Pathfinding playerNPC = player.GetComponent<NPC_Module_Pathfinding>();
				if (playerNPC != null)
				{
					playerNPC.atDinner = false;
				}
				else
				{
					NetworkManagerBehavior.myPlayerNetworking.CallRpcMoveBackFromAncientInteriorScene(player);
				}
			}
		}
	}
}
