/*
 * Drives the scholars' cave encounter across the network. The server picks one intro, obelisk,
 * fact and outro sequence at random. RunScholarsEncounter then holds each crew member, or their
 * skeleton, with spawned hold objects and sends every line as chat RPCs. It spells out the obelisk
 * solution, adds the fact only if someone carries a translation book, then returns everyone to the
 * hatch and destroys the object. Each client locks crew movement on start and keeps its camera on
 * its own character; OnDestroy unlocks movement and moves the local character to the hatch.
 */
using RedBlueGames.Tools.TextTyper;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class AncientScholarsBehavior : NetworkBehaviour
{
	[Header("Rig in inspector")]
	public Animator leftScholar;
	public Animator middleScholar;
	public Animator rightScholar;
	public Transform[] playerSpawnPoints;
	public GameObject holdPlayerObjPrefab;

	[Header("Dialogue")]
	public CivilizationDialog.ChatSequence[] introChatSequences;
	public CivilizationDialog.ChatSequence[] obeliskChatSequences;
	public CivilizationDialog.ChatSequence[] randomlyPickedFacts;
	public CivilizationDialog.ChatSequence[] outroChatSequences;
	CivilizationDialog.ChatSequence chosenIntro;
	CivilizationDialog.ChatSequence chosenObeliskDialogue;
	CivilizationDialog.ChatSequence chosenFact;
	CivilizationDialog.ChatSequence chosenOutro;
	AncientOneBossBehavior bossBehavior;

	[Header("Watch for debugging")]
	PlayerNetworking.ChatMessageType myMessageType = PlayerNetworking.ChatMessageType.SCHOLAR;

	private void Start()
	{
		// Each animator gets its own speed between 0.5 and 1.2, so the three scholars don't
		// animate in step.
		leftScholar.speed = Random.Range(.5f, 1.2f);
		middleScholar.speed = Random.Range(.5f, 1.2f);
		rightScholar.speed = Random.Range(.5f, 1.2f);
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	private void OnDestroy()
	{
		if (GameControllerBehavior.interiorCameraFollower != null && NetworkManagerBehavior.myLocalPlayer != null)
		{
			// The Vector2 cast sets the camera's z to 0.
			GameControllerBehavior.interiorCameraFollower.transform.position = (Vector2)NetworkManagerBehavior.myLocalPlayer.transform.position;
			MoveLockAllCrew(false);
			if (NetworkManagerBehavior.myLocalPlayer != null)
			{
				GameObject moveMe = ObjRepresentationOfMe();
				MoveObjToHatch(moveMe);
			}
		}
	}

	public override void OnStartServer()
    {
        base.OnStartServer();
		bossBehavior = FindObjectOfType<AncientOneBossBehavior>();

		// Integer Random.Range excludes the upper bound, so each index is in range; every array
		// must hold at least one sequence or the lookup below throws.
		int introIndex = Random.Range(0, introChatSequences.Length);
		int obeliskIndex = Random.Range(0, obeliskChatSequences.Length);
		int factIndex = Random.Range(0, randomlyPickedFacts.Length);
		int outroIndex = Random.Range(0, outroChatSequences.Length);

		chosenIntro = introChatSequences[introIndex];
		chosenObeliskDialogue = obeliskChatSequences[obeliskIndex];
		chosenFact = randomlyPickedFacts[factIndex];
		chosenOutro = outroChatSequences[outroIndex];

		StartCoroutine(RunScholarsEncounter());
    }

	public override void OnStartClient()
	{
		base.OnStartClient();
		// OnStartClient also runs on a host, so the host locks its crew as well.
		MoveLockAllCrew(true);
		StartCoroutine(KeepCameraOnMyPlayer());
	}

	private IEnumerator KeepCameraOnMyPlayer()
	{
		// Follows the local player each frame, or their skeleton once one for them is in
		// deadBodies.
		while (gameObject.activeSelf)
		{
			if (GameControllerBehavior.interiorCameraFollower != null &&
				NetworkManagerBehavior.myLocalPlayer != null)
			{
				GameObject moveMe = ObjRepresentationOfMe();
				if (moveMe != null)
				{
					GameControllerBehavior.interiorCameraFollower.transform.position = (Vector2)moveMe.transform.position;
				}
			}
			yield return null;
		}
		if (NetworkManagerBehavior.myLocalPlayer != null)
		{
			GameObject moveMe = ObjRepresentationOfMe();
			MoveObjToHatch(moveMe);
		}
	}

	private IEnumerator RunScholarsEncounter()
    {
		yield return new WaitForSeconds(5f);

		SetupAllHoldPlayerPoints();
		
		CivilizationDialog.ChatSequence currChatSequence = chosenIntro;
		// currentIndex is kept on the sequence, so it is reset before each playthrough; each entry
		// is sent, then the loop waits 4 seconds.
		currChatSequence.currentIndex = 0;

		while (currChatSequence.currentIndex < currChatSequence.orderedDialog.Count)
		{
			SendChatMessage(currChatSequence.orderedDialog[currChatSequence.currentIndex]);
			currChatSequence.currentIndex++;
			yield return new WaitForSeconds(4f);
		}

		currChatSequence = chosenObeliskDialogue;
		currChatSequence.currentIndex = 0;

		while (currChatSequence.currentIndex < currChatSequence.orderedDialog.Count)
		{
			SendChatMessage(currChatSequence.orderedDialog[currChatSequence.currentIndex]);
			currChatSequence.currentIndex++;
			yield return new WaitForSeconds(4f);
		}
		// The '|' separators make SendChatMessage send the three solution entries as separate
		// messages one second apart, e.g. entries A, B, C become "Scholars: A...", "Scholars:
		// B...", "Scholars: C.".
		string orderedAnswer = bossBehavior.obeliskOrderForSolution[0].ToString() + "..." +
			"|" + bossBehavior.obeliskOrderForSolution[1].ToString() + "..." +
			"|" + bossBehavior.obeliskOrderForSolution[2].ToString() + ".";
		SendChatMessage(orderedAnswer);
		yield return new WaitForSeconds(7f);

		// Only the fact depends on the translation book; the intro, obelisk and outro always play.
		if (AnyPlayerHasTranslationBook())
		{
			currChatSequence = chosenFact;
			currChatSequence.currentIndex = 0;

			while (currChatSequence.currentIndex < currChatSequence.orderedDialog.Count)
			{
				SendChatMessage(currChatSequence.orderedDialog[currChatSequence.currentIndex]);
				currChatSequence.currentIndex++;
				yield return new WaitForSeconds(4f);
			}
		}

		currChatSequence = chosenOutro;
		currChatSequence.currentIndex = 0;

		while (currChatSequence.currentIndex < currChatSequence.orderedDialog.Count)
		{
			SendChatMessage(currChatSequence.orderedDialog[currChatSequence.currentIndex]);
			currChatSequence.currentIndex++;
			yield return new WaitForSeconds(4f);
		}

		DestroyAllHoldPlayerPoints();

		// Repeats LeaveScholarsCave every frame until AIDMBehavior.inCave clears, so crew still in
		// the cave keep being moved out before the object is destroyed.
		while (AIDMBehavior.inCave)		// Don't wait, but we have to make sure the whole crew gets back to the ship
		{
			LeaveScholarsCave();
			yield return null;
		}
		NetworkServer.Destroy(gameObject);
	}

	/// <summary>
	/// The parts go out on their own coroutine, so they overlap the caller's 4-second wait; a line
	/// with five or more parts is still sending when the next line starts.
	/// </summary>
	void SendChatMessage(string input)
	{
		string[] splitInput = input.Split('|');
		StartCoroutine(SendSplitChatMessages(splitInput));
	}

	IEnumerator SendSplitChatMessages(string[] subStrings)
	{
		for (int i = 0; i < subStrings.Length; i++)
		{
			string outboundMsg = "Scholars: " + subStrings[i];
			NetworkManagerBehavior.myPlayerNetworking.CallRpcSetMessageParameters(outboundMsg, (int)myMessageType, gameObject.GetInstanceID());
			yield return new WaitForSeconds(1f);
		}
	}

	private void MoveObjToHatch(GameObject moveMe)
	{
		// Shared destination for live crew and skeletons.
		moveMe.transform.position = new Vector2(GameControllerBehavior.hatchBehavior.transform.position.x, GameControllerBehavior.hatchBehavior.transform.position.y - 1.5f);
		moveMe.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Returns the local player's object, or that player's skeleton if one is in deadBodies (the
	/// last match wins); returns null when there is no local player.
	/// </summary>
	private GameObject ObjRepresentationOfMe()
	{
		GameObject returnObj = null;
		if (NetworkManagerBehavior.myLocalPlayer != null)
		{
			returnObj = NetworkManagerBehavior.myLocalPlayer;
			foreach (SkeletonBehavior skeleton in NetworkManagerBehavior.deadBodies)
			{
				if (skeleton.myPlayer == NetworkManagerBehavior.myLocalPlayer)
				{
					returnObj = skeleton.gameObject;
				}
			}
		}
		return returnObj;
	}

	/// <summary>
	/// The same lookup for any crew member; with no skeleton match, the crew object itself is
	/// returned.
	/// </summary>
	private GameObject ObjRepresentationOfCrewMember(GameObject crewMemberObj)
	{
		GameObject returnObj = crewMemberObj;
		foreach (SkeletonBehavior skeleton in NetworkManagerBehavior.deadBodies)
		{
			if (skeleton.myPlayer == crewMemberObj)
			{
				returnObj = skeleton.gameObject;
			}
		}
		return returnObj;
	}

	private bool AnyPlayerHasTranslationBook()
	{
		foreach (GameObject player in NetworkManagerBehavior.crewMembers)
		{
			if (player != null)
			{
				PlayerIdentification identification = player.GetComponent<PlayerIdentification>();
				NPC_Module_Weapons crewMemberModule = player.GetComponent<NPC_Module_Weapons>();
				// PlayerIdentification is checked first, with both item slots read; only an object
				// without it falls back to the NPC weapons module's first item.
				if (identification != null) {
					if (identification.item1 == ItemType.translationBook || identification.item2 == ItemType.translationBook)
					{
						return true;
					}
				} else if (crewMemberModule != null)
				{
					if (crewMemberModule.item1.myItemType == ItemType.translationBook)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private void LeaveScholarsCave()
	{
		foreach (GameObject player in NetworkManagerBehavior.crewMembers)
		{
			MoveObjToHatch(player);
		}
		foreach (var skeletonScript in NetworkManagerBehavior.deadBodies)
		{
			MoveObjToHatch(skeletonScript.gameObject);
		}
		// Restores ship power on the way out through an RPC on the switch and a power-change
		// command with the flag true.
		MainPowerConsoleSwitchBehavior powerSwitch = FindObjectOfType<MainPowerConsoleSwitchBehavior>();
		powerSwitch.CallRpcEnablePower();
		NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChange(3, true);
	}

	void MoveLockAllCrew(bool lockVal)
	{
		foreach (GameObject playerObj in NetworkManagerBehavior.crewMembers)
		{
			MoveCharacter crewMemberMover = playerObj.GetComponent<MoveCharacter>();
			NPC_Module_Pathfinding crewMemberMover_NPC = playerObj.GetComponent<NPC_Module_Pathfinding>();
			// Players use MoveCharacter and NPCs use NPC_Module_Pathfinding; an object with
			// neither is left alone.
			if (crewMemberMover != null) {
				crewMemberMover.inScholarEncounter = lockVal;
			}
			else if (crewMemberMover_NPC != null)
			{
				crewMemberMover_NPC.inScholarEncounter = lockVal;
			}
		}
	}

	void SetupAllHoldPlayerPoints()
	{
		// Crew are paired with spawn points by index; crew beyond the number of spawn points get
		// no hold object, and extra spawn points stay unused.
		for (int i = 0; i < playerSpawnPoints.Length; i++)
		{
			if (i < NetworkManagerBehavior.crewMembers.Count)
			{
				GameObject characterObj = ObjRepresentationOfCrewMember(NetworkManagerBehavior.crewMembers[i]);
				GameObject holdObjMake = Instantiate(holdPlayerObjPrefab, playerSpawnPoints[i].transform.position, Quaternion.identity);
				HoldPlayerNetworkedBehavior holdScript = holdObjMake.GetComponent<HoldPlayerNetworkedBehavior>();
				// The held object is set before NetworkServer.Spawn is called.
				holdScript.NetworkobjToHold = characterObj;
				NetworkServer.Spawn(holdObjMake);
			}
		}
	}

	void DestroyAllHoldPlayerPoints()
	{
		// Destroys every HoldPlayerNetworkedBehavior in the scene, not just the ones
		// SetupAllHoldPlayerPoints spawned.
		HoldPlayerNetworkedBehavior[] holdNetScripts = FindObjectsOfType<HoldPlayerNetworkedBehavior>();
		foreach (HoldPlayerNetworkedBehavior holdNetScript in holdNetScripts)
		{
			NetworkServer.Destroy(holdNetScript.gameObject);
		}
	}
}
