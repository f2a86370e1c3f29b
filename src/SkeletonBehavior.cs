using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

public partial class SkeletonBehavior : NetworkBehaviour {
    //Fields
    public bool canRevive;                 //can this skeleton be revived?
    [SyncVar] public bool beingRevived;  //is this skeleton currently in revive time?
    public PlayerNetworking myPlayerNetworkBehavior;
    public float timeToRevive = 5f;
    public float reviveTimer = 5f;
    public bool waitedBeforeCanRevive;
    [SyncVar] public bool isBot;
    public GameObject myPlayer;
    public GameObject playerId;
    public GameObject myId;
    public GameObject revivingPlayer;
    public GameObject upperLeft;
    public GameObject lowerRight;
    public GameObject ReviveWheel;
    GameObject instantiatedReviveWheel;

    public bool NetworkbeingRevived {
        get { return beingRevived; }
        set { SetSyncVar(value, ref beingRevived, 1u); }
    }
    public bool NetworkisBot {
        get { return isBot; }
        set { SetSyncVar(value, ref isBot, 2u); }
    }
    bool isServerOriginal;

    public bool parametersSet = false;
    float allowedDisconnectedTimeBeforeServerCancelsRevive = 3f;

    bool detectedMyPlayerColliding;
    public bool sentStoppedReviving = false;

    Collider2D[] collisions;
    protected HashSet<string> interactableTags;

    float currentDisconnectedTime = 0f;

    //MONOBEHAVIOUR METHODS
    //AWAKE & START METHODS
    void Awake()
    {
        // Paired with the decrement and Remove in OnDisable. Changing one without the other skews
        // the dead count.
        NetworkManagerBehavior.numPlayersDead += 1;
        NetworkManagerBehavior.deadBodies.Add(this);
        Debug.Log("numPlayers dead according to net manager: " + NetworkManagerBehavior.numPlayersDead + "; numPlayers according to net manager: " + NetworkManagerBehavior.crewMembers.Count);
    }

    void Start()
    {
        interactableTags = new HashSet<string>();
        interactableTags.Add("Player");

        isServerOriginal = isServer;
        // The alert is sent only by the client owning this body's player, or by the server for NPC
        // bodies.
        if (playerId != null && (playerId == NetworkManagerBehavior.myLocalPlayer || (playerId.GetComponent<NPC_Module>() != null && isServer)))
        {   
            //createAlert automatically destroys itself on a countdown, so send this message every so often to make sure an alert is always on screen
            NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateAlert(gameObject, 30f);
            Invoke("RestartAlert", 30f);
        }

        StartCoroutine(WaitThenAllowReviving());

        //In awakened mode, put the local player's camera into spectator mode after 3 seconds
        if (GameSessionOptions.awakenedModeStatic) StartCoroutine(SwitchToSpectatorMode());

    }

    void RestartAlert()
    {
        NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateAlert(gameObject, 30f);
    }

    IEnumerator WaitThenAllowReviving() {
        yield return new WaitForSeconds(1f);
        waitedBeforeCanRevive = true;
    }

    IEnumerator SwitchToSpectatorMode() {
        yield return new WaitForSeconds(3f);
        if (myPlayer != null && myPlayer == NetworkManagerBehavior.myLocalPlayer) {
            GameControllerBehavior.interiorCameraFollower.spectatorMode = true;
        }
    }

    void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();

        //So that getting revived does not count as a kill
        //Do the same as reduceDeadPlayer in GameControllerBehavior, but bc the order in which scripts are loaded is 
        //different depending on how we revive people, this needs to be the thing to decrement this
        //If we haven't initialized the GameSessionOptions yet, then that means the game hasn't started yet
        if (GameControllerBehavior.gameSessionOptions != null && !GameControllerBehavior.gameSessionOptions.awakenedMode) NetworkManagerBehavior.numPlayersDead -= 1;
        NetworkManagerBehavior.deadBodies.Remove(this);
        Debug.Log("numPlayers dead according to net manager: " + NetworkManagerBehavior.numPlayersDead + "; numPlayers according to net manager: " + NetworkManagerBehavior.crewMembers.Count);
        
        //Make sure you can walk again
        if (revivingPlayer != null && revivingPlayer == NetworkManagerBehavior.myLocalPlayer) NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>().revivingTeamMate = false;        
    }

    //UPDATE & FIXEDUPDATE METHODS
    void Update()
    {
        TestOutOfBounds();

        // Recomputed every frame from the overlaps that FixedUpdate captured.
        canRevive = false;
        detectedMyPlayerColliding = false;
        if (collisions != null)
        {
            foreach (Collider2D collider in collisions)
            {
                if (collider != null)
                {
                    if (interactableTags.Contains(collider.gameObject.tag) && collider.gameObject != null)
                    {
                        // A body counts as touched by the local player or by whoever is already
                        // reviving it.
                        if (collider.gameObject == NetworkManagerBehavior.myLocalPlayer || collider.gameObject == revivingPlayer)
                        {
                            detectedMyPlayerColliding = true;
                            break;
                        }
                    }
                }
            }
        }

        if (!beingRevived) {
            // Do not revive if in awakenedMode
            if (waitedBeforeCanRevive) { //Skeletons wait one second to be revivable so that we detect players near it otherwise they dont move since they're CanRevive
                // Reset every frame while not being revived, so interrupted progress never carries
                // over.
                reviveTimer = timeToRevive;
                sentStoppedReviving = false;
                if (detectedMyPlayerColliding && GameControllerBehavior.gameSessionOptions != null && !GameControllerBehavior.gameSessionOptions.awakenedMode) {
                    canRevive = true;
                }
            }
        } else { //beingRevived = true
            // The timer keeps running below zero. The server's own revive fires at -3, which is 8
            // s after the start with the default 5 s.
            reviveTimer -= Time.deltaTime;
            if (isServer) {
                //If the reviving player has disconnected, the skeleton will still go into this logic when the timer runs out
                //To fix this, if the revivingPlayer disconnects, then reset the revivingPlayer flag and dont spawn the player
                if (revivingPlayer == null) {
                    //Disconnected players keep SetBeingRevived true, so this logic will never reset
                    //To fix this, we need to make sure that we allow some time between the player disconnected and resetting
                    if (currentDisconnectedTime < allowedDisconnectedTimeBeforeServerCancelsRevive) {
                        currentDisconnectedTime += Time.deltaTime;
                    } else {
                        NetworkManagerBehavior.myPlayerNetworking.CallCmdSetBeingRevived(gameObject, NetworkManagerBehavior.myLocalPlayer, false);
                        currentDisconnectedTime = 0f;
                    }
                //This means the revivingPlayer did not disconnect and we can revive the skeleton
                } else if (reviveTimer < -3f) {
                        //Only spawn player once this RPC goes through
                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRevivePlayer(NetworkManagerBehavior.myLocalPlayer, gameObject, new Vector3(transform.position.x, transform.position.y + .5f, 0));
                } else {
                    //Timer still has time but player has not disconnected yet, just ensure that the current disconnected time is reset in case it somehow went up
                    currentDisconnectedTime = 0f;
                }   
            }
        }

        // A revive can't start while the local player is already reviving someone else.
        if (hardInput.GetKeyDown("Duck") && canRevive && !NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>().revivingTeamMate) {
            reviveTimer = timeToRevive;
            sentStoppedReviving = false;
            NetworkManagerBehavior.myPlayerNetworking.CallCmdSetBeingRevived(gameObject, NetworkManagerBehavior.myLocalPlayer, true);
        }

        if (revivingPlayer == NetworkManagerBehavior.myLocalPlayer) {
            if (detectedMyPlayerColliding) {
                // Holding Duck until the timer runs out performs the revive.
                if (hardInput.GetKey("Duck") && reviveTimer <= 0) {
                    PlayerStats.IncrementRevivals(NetworkManagerBehavior.myLocalPlayer); //do this first so that PlayerShouldBeDead works correctly
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRevivePlayer(playerId, myId, new Vector3(transform.position.x, transform.position.y + .5f, 0));

                    reviveTimer = 5f;

                    //Allows you to walk again
                    NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>().revivingTeamMate = false;

                    if (NetworkManagerBehavior.myLocalPlayer.GetComponent<HealthController>().playerHealth <= 2) GameControllerBehavior.achievementManager.UnlockAchievement("Selfless"); //check to see if you are at 1/4 health when you do the revive -> completes earn: Selfless achievement
                }
                if (hardInput.GetKeyUp("Duck")) {
                    reviveTimer = timeToRevive;
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdSetBeingRevived(gameObject, NetworkManagerBehavior.myLocalPlayer, false);
                    sentStoppedReviving = true;

                    //Allows you to walk again
                    NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>().revivingTeamMate = false;
                }
            } else {
                reviveTimer = timeToRevive;
                // Sent only once after stepping away, not every frame.
                if (!sentStoppedReviving) {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdSetBeingRevived(gameObject, NetworkManagerBehavior.myLocalPlayer, false);
                    sentStoppedReviving = true;

                    //Allows you to walk again
                    NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>().revivingTeamMate = false;
                }
            }
        }

        if (isServer) {
            CheckForDisconnect();
        }
    }

    void CheckForDisconnect() {
        // Before parameters are set, a null myPlayer is expected and must not destroy the body.
        if (parametersSet && myPlayer == null) {
            NetworkServer.Destroy(gameObject);
        }
    }

    void TestOutOfBounds()
    {
        // y between 15 and 80, or below -30, counts as out of bounds.
        if ((transform.position.y > 15 && transform.position.y < 80) || transform.position.y < -30)
        {
            transform.position = GameControllerBehavior.hatchBehavior.transform.position;
            Debug.LogError("Skeleton out of bounds. Moving to sub hatch.");
        }
    }

    void FixedUpdate()
    {
        // No layer mask here; Update filters the results by tag.
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }

    //CLASS METHODS
    public void CreateReviveWheel() {
        // Server only, and at most one wheel per skeleton.
        if (instantiatedReviveWheel == null && isServer) { //create the wheel only if you are the server
            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z); //create it above the corpse
            instantiatedReviveWheel = (GameObject)Instantiate(ReviveWheel, pos, Quaternion.identity);
            NetworkServer.Spawn(instantiatedReviveWheel);

            //make sure that the wheel's "mySkeleton" is this
            instantiatedReviveWheel.GetComponent<ReviveWheelBehavior>().mySkeleton = this;

        }
    }


    public void DestroyReviveWheel() {
        // Only the server can destroy the networked wheel.
        if (isServer && instantiatedReviveWheel != null) {
            NetworkServer.Destroy(instantiatedReviveWheel);
        }
    }
}
