/*
 * Gives a civilization NPC a name, a scripted chat sequence and an interaction highlight, and
 * keeps them in step across the network. On the host, Start picks a random chat sequence and name,
 * and a coroutine then polls for players in range every few seconds. That poll records whether the
 * local player is nearby, which Update uses to fade the highlight in and to accept the Interact
 * key. Interact sends a command through the local player's networking object, while
 * ServerSendNextDialoguePiece advances the sequence and broadcasts each line to clients. If the
 * NPC is aggroed, the highlight is destroyed and the host says one aggro line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class CivilizationDialog : NetworkBehaviour
{
    /// <summary>
    /// When true, pressing Interact also cures the local player's afflictions, and
    /// ServerSendNextDialoguePiece never sets noMoreChat, so the prompt stays available after the
    /// sequence ends.
    /// </summary>
    public bool doctor;
    [Header("Adjustable Settings")]
    public PlayerNetworking.ChatMessageType myMessageType = PlayerNetworking.ChatMessageType.ATLANTEAN;
    [Range(0.1f, 30f)]
    public float avgTimeBeforeTalking = 3f;

    [Range(0.0001f, 30f)]
    public float chatCheckRange = 2.5f;
    /// <summary>
    /// Used as the per-frame Lerp fraction (times deltaTime) for the highlight fades.
    /// </summary>
    public float highlightFadeSpeed = 2f;

    [Header("Rig one of the two")]
    public InteriorEnemyWalkerBehavior myWalkerBehavior;
    public InteriorEnemySwimBehavior mySwimmerBehavior;

    [Header("Rig these babies up")]
    public CivilizationNameTextBehavior nameText;
    public Transform centerOfChatCheckPoint;
    public SpriteRenderer highlightSpriteTop;
    public SpriteRenderer highlightSpriteBottom;
    public AudioSource dialogueSound;

    [Header("Dialog")]
    public List<ChatSequence> possibleChatSequences;
    public string[] possibleNames;
    public string[] possibleAggroMessages;

    [Header("Properties to watch for debugging")]
    [SyncVar]
    public string myName;
    [SerializeField]
    private ChatSequence myChatSequence;

    [SerializeField]
    private bool saidAggroMessage;
    /// <summary>
    /// Whether the local player's networking object is the server, taken in Awake; this gates the
    /// random picks and aggro messages, not this object's own isServer.
    /// </summary>
    private bool isServerOrig;

    [SyncVar]
    public bool noMoreChat;
    [SerializeField]
    private bool foundMyPlayer;
    private List<GameObject> foundPlayers;

	private Color highlightSpriteTopColor;
	private Color highlightSpriteBottomColor;

	void Awake()
	{
		// False when no local player networking object exists yet.
		isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
	}

	// Use this for initialization
	void Start ()
	{
		// Stores the authored colors as the fade-in targets before any fade changes the sprites.
		highlightSpriteTopColor = highlightSpriteTop.color;
		highlightSpriteBottomColor = highlightSpriteBottom.color;

		if (isServerOrig && possibleChatSequences.Count > 0)
		{
			// The integer Random.Range excludes the upper bound, so any index of the list can be
			// picked.
			int myRand = Random.Range(0, possibleChatSequences.Count);
			myChatSequence = possibleChatSequences[myRand];

			if (possibleNames.Length > 0)
			{
				int myRandName = Random.Range(0, possibleNames.Length);
				myName = possibleNames[myRandName];
			}
		}

		// Polling starts on every instance, host or client, because foundMyPlayer is only computed
		// locally.
		StartCoroutine(ChatWhenPlayersAreClose());
	}

	// Update is called once per frame
	void Update ()
	{
		// && binds tighter than ||, so each behavior's null check pairs only with its own aggroed
		// flag.
		bool aggro = myWalkerBehavior != null && myWalkerBehavior.aggroed || mySwimmerBehavior != null && mySwimmerBehavior.aggroed;

		if (highlightSpriteTop != null)
		{
			if (foundMyPlayer && !aggro && !noMoreChat)
			{
                if (hardInput.GetKeyDown("Interact"))
                {
                    // Clearing this stops a held or repeated key from sending more commands before
                    // the next poll.
                    foundMyPlayer = false;
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdContinueCivChat(gameObject);

                    if (doctor)
                    {
                        CureMyPlayer();
                    }
                }

                // Each frame moves a fraction of the remaining distance toward the stored color;
                // at speed 2 and 60 fps that is about 3.3% per frame.
                highlightSpriteTop.color = Color.Lerp(highlightSpriteTop.color, highlightSpriteTopColor, Time.deltaTime * highlightFadeSpeed);
                highlightSpriteBottom.color = Color.Lerp(highlightSpriteBottom.color, highlightSpriteBottomColor, Time.deltaTime * highlightFadeSpeed);
            }
			else if (!aggro)
			{
				// White with zero alpha, so the sprites fade out without a visible color shift.
				Color invisColor = new Color(1f, 1f, 1f, 0f);
				highlightSpriteTop.color = Color.Lerp(highlightSpriteTop.color, invisColor, Time.deltaTime * highlightFadeSpeed);
				highlightSpriteBottom.color = Color.Lerp(highlightSpriteBottom.color, invisColor, Time.deltaTime * highlightFadeSpeed);
            }
			else if (highlightSpriteTop != null)
			{
				// Once the top sprite's object is destroyed, the reference compares equal to null,
				// so later frames skip this whole block.
				Destroy(highlightSpriteTop.gameObject);
			}
        }
    }
	
	IEnumerator ChatWhenPlayersAreClose()
	{
		while (true)
		{
			if (foundPlayers == null)
			{
				// Created lazily and then reused, so each poll clears it instead of allocating a
				// new list.
				foundPlayers = new List<GameObject>();
			}

			foundPlayers.Clear();
			foundMyPlayer = false;

			// Turns the layer index into a single-bit mask, so only colliders on that layer are
			// returned.
			int layerMask = 1 << LayerMask.NameToLayer("Player");

			Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, chatCheckRange, layerMask);

			if (hitColliders != null && hitColliders.Length > 0)
			{
				foreach (Collider2D collider in hitColliders)
				{
					// Colliders on the Player layer are also checked for the Player tag before
					// they count.
					if (collider.gameObject.tag == "Player")
					{
						foundPlayers.Add(collider.gameObject);

						if (NetworkManagerBehavior.myLocalPlayer != null && collider.gameObject == NetworkManagerBehavior.myLocalPlayer)
						{
							foundMyPlayer = true;
						}
					}
				}
			}

			bool aggro = myWalkerBehavior != null && myWalkerBehavior.aggroed || mySwimmerBehavior != null && mySwimmerBehavior.aggroed;

			// The aggro line is sent at most once per NPC, only by the host, and only when a
			// player is in range.
			if (isServerOrig && aggro && !saidAggroMessage && foundPlayers.Count > 0 && possibleAggroMessages.Length > 0)
			{
				int msgIndex = Random.Range(0, possibleAggroMessages.Length);
				SendChatMessage(possibleAggroMessages[msgIndex]);
				saidAggroMessage = true;
			}

			float randTime = Random.Range(avgTimeBeforeTalking * 0.9f, avgTimeBeforeTalking * 1.1f);

			yield return new WaitForSeconds(randTime);
		}
    }

    private void SendChatMessage(string input)
    {
		// A '|' splits one entry into separate messages, each prefixed with the name, so "Hi|Bye"
		// from an NPC named X sends "X: Hi" and then "X: Bye".
		string[] splitMessages = input.Split('|');

		for (int p = 0; p < splitMessages.Length; p++)
		{
			string individualMsg = splitMessages[p];
			string fullMessage = myName + ": " + individualMsg;
            // The instance ID is passed with the text and message type.
            NetworkManagerBehavior.myPlayerNetworking.CallRpcSetMessageParameters(fullMessage, (int)myMessageType, gameObject.GetInstanceID());
        }
    }

    public void ServerSendNextDialoguePiece()
    {
        // add to the current index
        if (myChatSequence != null && myChatSequence.currentIndex < myChatSequence.orderedDialog.Count)
        {
            // The sound plays only for the first piece, with one random pitch picked here so every
            // client gets the same value.
            if (myChatSequence.currentIndex == 0)
            {
                float playPitch = Random.Range(0.9f, 1.1f);
                RpcPlayDialogueSound(playPitch);
            }

            SendChatMessage(myChatSequence.orderedDialog[myChatSequence.currentIndex]);
            myChatSequence.currentIndex++;

            // When a doctor's sequence runs out, later calls fail the index check and send
            // nothing, while noMoreChat stays false.
            if (myChatSequence.currentIndex >= myChatSequence.orderedDialog.Count && !doctor)
            {
                noMoreChat = true;
            }
        }
    }

    [ClientRpc]
    void RpcPlayDialogueSound(float pitchMultiplier)
    {
        // Runs on each client via ClientRpc and logs an error when the AudioSource is not
        // assigned.
        if (dialogueSound != null)
        {
            dialogueSound.pitch *= pitchMultiplier;
            dialogueSound.Play();
        }
        else
        {
            Debug.LogError("AudioSource dialogueSound was null when running CivilizationDialog.RpcPlayerDialogueSound()");
        }
    }

    private void CureMyPlayer()
    {
        // Both components are looked up among the local player's children on each cure.
        DrownBehavior drownBehavior = NetworkManagerBehavior.myLocalPlayer.GetComponentInChildren<DrownBehavior>();
        MouthBehavior mouthBehavior = NetworkManagerBehavior.myLocalPlayer.GetComponentInChildren<MouthBehavior>();

        // The mouth affliction and its heart icon are cleared only when afflicted, but
        // CureAllAfflictions runs either way.
        if (mouthBehavior.afflicted)
        {
            mouthBehavior.afflicted = false;
            GameControllerBehavior.activityLog.AddLog("Afflictions Cured!", Color.yellow, 10f);
            mouthBehavior.afflictedHeart.GetComponent<Image>().enabled = false;

            foreach (GameObject face in drownBehavior.afflictionFaces)
            {
                face.SetActive(false);
            }
        }

        drownBehavior.CureAllAfflictions(true);
    }

    [System.Serializable]
    public class ChatSequence
    {
        /// <summary>
        /// Index of the next line in orderedDialog to send; it is advanced by
        /// ServerSendNextDialoguePiece.
        /// </summary>
        public int currentIndex;
        public List<string> orderedDialog = new List<string>();
    }
}
