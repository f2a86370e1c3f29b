/*
 * Server-side commands and client RPCs that carry a player's crew actions over the network: taking
 * or releasing authority over the submarine and its weapons, moving torpedoes between dispensers,
 * players and tubes, spawning alert arrows, speech bubbles and chat messages, and handling death
 * and revival through spawned skeleton objects. Most actions follow one pattern: a Command runs on
 * the server, checks its GameObject arguments, changes server state or spawns or destroys
 * networked objects, and then calls the matching CallRpc method. The matching ClientRpc then
 * updates each client's local components. Death and revival form a longer chain: CmdCreateSkeleton
 * spawns the body and an alert for it, CmdSetBeingRevived and CmdCreateReviveWheel manage the
 * revive wheel, and CmdRevivePlayer destroys the body and restores the player through
 * RpcRevivePlayerParameters. The fields myAlertArrow and myBubble are shared between a Command and
 * its spawn, and only the most recent object is kept in each.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class PlayerNetworking : NetworkBehaviour
{
    /// <summary>
    /// Prefab that CmdGrabTorpedo instantiates and spawns as the torpedo a player or bot carries
    /// inside the submarine.
    /// </summary>
    public GameObject interiorTorpedoPrefab;
    /// <summary>
    /// Prefab spawned by CmdCreateAlert; its AlertArrowFollowBehavior is set up later by
    /// RpcSetAlertParameters.
    /// </summary>
    public GameObject alertArrow;
    /// <summary>
    /// Prefab spawned by CmdCreateSpeechBubble; it is set up through the same
    /// AlertArrowFollowBehavior fields that the alert arrow uses.
    /// </summary>
    public GameObject speechBubble;
    /// <summary>
    /// Prefab instantiated on each client by RpcSetMessageParameters; it is never network-spawned,
    /// so each client owns its own copy.
    /// </summary>
    public GameObject messagePrefab;
    /// <summary>
    /// Prefab for the skeleton body spawned by CmdCreateSkeleton and later destroyed by
    /// CmdRevivePlayer.
    /// </summary>
    public GameObject deadBody;
    /// <summary>
    /// Holds only the last arrow spawned by this instance; each CmdCreateAlert call overwrites it
    /// without touching earlier arrows.
    /// </summary>
    private GameObject myAlertArrow;
    /// <summary>
    /// Holds only the last speech bubble spawned by this instance; each CmdCreateSpeechBubble call
    /// overwrites it.
    /// </summary>
    private GameObject myBubble;

    /// <summary>
    /// Gives the requesting client authority over the submarine's NetworkIdentity when entering and
    /// removes it when leaving, so that client can drive the submarine. The lock on navigationLock
    /// makes concurrent requests that use the same lock object run one at a time. A null player, a
    /// player with no client connection, or a submarine with no NetworkIdentity only logs a message
    /// and leaves authority unchanged.
    /// </summary>
    [Command]
    public void CmdRequestSubmarineControl(GameObject playerID, bool entering)
    {
        lock(navigationLock)
        {
            if (playerID != null)
            {
            GameObject requestingPlayer = playerID;

                if (requestingPlayer != null)
            {
                // connectionToClient is read from the player's own NetworkIdentity; a null value
                // means there is no client connection to grant authority to, so the request ends
                // in the log branch below.
                NetworkConnection identity = requestingPlayer.GetComponent<NetworkIdentity>().connectionToClient;

                if (identity != null)
                {
                    if (entering)
                    {
                            // The submarine is reached through the static
                            // GameControllerBehavior.submarine rather than through an argument, so
                            // this command always targets that single shared object.
                            NetworkIdentity subNetworkID = GameControllerBehavior.submarine.GetComponent<NetworkIdentity>();

                        if (subNetworkID != null)
                        {
                            subNetworkID.AssignClientAuthority(identity);
                            Debug.Log("Assigning sub authority to a client");
                        }
                            else
                            {
                                Debug.LogError("Failed to find submarine network identity when assigning authority");
                            }
                    }
                    else
                    {
                            NetworkIdentity subNetworkID = GameControllerBehavior.submarine.GetComponent<NetworkIdentity>();

                        if (subNetworkID != null)
                        {
                            // Leaving passes the same connection that entered; authority goes back
                            // to the server only when it is removed from that client.
                            subNetworkID.RemoveClientAuthority(identity);
                            Debug.Log("Assigning sub authority back to server");
                        }
                            else
                            {
                                Debug.LogError("Failed to find submarine network identity when assigning authority");
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Returned no connection for request on submarine control");
                    }
                }
                else
                {
                    Debug.Log("Could not find requesting player from ID");
                }
        }
        else
        {
            Debug.LogError("GameObject playerID was null when running PlayerNetworking.CmdRequestSubmarineControl()");
            }
        }
    }


    /// <summary>
    /// Works like CmdRequestSubmarineControl, but the target is the weapon GameObject the client
    /// passes in, and calls are serialized on weaponsLock instead of navigationLock. Both the
    /// player and the weapon must be non-null; otherwise nothing changes and a message is logged.
    /// </summary>
    [Command]
    public void CmdRequestWeaponsControl(GameObject playerID, GameObject weapon, bool entering)
    {
        lock(weaponsLock)
        {
        GameObject requestingPlayer = playerID;

        if (requestingPlayer != null && weapon != null)
        {
            NetworkConnection identity = requestingPlayer.GetComponent<NetworkIdentity>().connectionToClient;

            if (identity != null)
            {
                if (entering)
                {
                    NetworkIdentity weaponNetworkId = weapon.GetComponent<NetworkIdentity>();

                    if (weaponNetworkId != null)
                    {
                        weaponNetworkId.AssignClientAuthority(identity);
                        Debug.Log("Assigning cannon authority to a client");
                    }
                        else
                        {
                            Debug.LogError("Failed to find cannon network identity when assigning authority");
                        }
                }
                else
                {
                    NetworkIdentity weaponNetworkId = weapon.GetComponent<NetworkIdentity>();

                    if (weaponNetworkId != null)
                    {
                        weaponNetworkId.RemoveClientAuthority(identity);
                        Debug.Log("Assigning cannon authority back to server");
                    }
                        else
                        {
                            Debug.LogError("Failed to find cannon network identity when assigning authority");
                        }
                    }
                }
                else
                {
                    Debug.Log("Returned no connection for request on cannon control");
                }
            }
            else
            {
                Debug.Log("Could not find requesting player or weapon when running CmdRequestWeaponsControl");
            }
        }
    }

    /// <summary>
    /// Server step for putting a carried torpedo into a tube. It calls TorpedoTubeController.Load()
    /// and acts only when that returns true: the carried torpedo object is destroyed on the server,
    /// clients clear the carrier's holding state, and the XP handler counts one munition loaded. If
    /// Load() returns false, the torpedo stays in the player's hands and only a log line is
    /// written. tubeController must carry a TorpedoTubeController, since its result is used without
    /// a null check.
    /// </summary>
    [Command]
    public void CmdLoadTorpedo(GameObject playerID, GameObject tubeController, GameObject torpedoId)
    {
        if (tubeController.GetComponent<TorpedoTubeController>().Load())
        {
            GameObject torpId = torpedoId;

            // The torpedo is destroyed before the RPC is sent, so the holder's references cleared
            // by the RPC already point at a destroyed object.
            NetworkServer.Destroy(torpId);

            CallRpcReleaseTorpedoFromClient(playerID);

            // The XP handler is optional; when GameControllerBehavior.xpHandler is null, the load
            // succeeds with no XP recorded.
            if(GameControllerBehavior.xpHandler != null) {
                GameControllerBehavior.xpHandler.AddMunitionLoaded();
            }
        }
        else
        {
            Debug.Log("Client could not load torpedo over network.");
        }
    }

    /// <summary>
    /// Runs on every client to clear the carrier's torpedo state after a successful load. A human
    /// player (HandleWeapons) is checked first; the bot module is touched only when there is no
    /// HandleWeapons, so an object with both components only has its HandleWeapons fields cleared.
    /// </summary>
    [ClientRpc]
    public void RpcReleaseTorpedoFromClient(GameObject playerID)
    {
        GameObject requestingPlayer = playerID;

        if (requestingPlayer != null)
        {
            NPC_Module_AI botNetworkComponent = requestingPlayer.GetComponent<NPC_Module_AI>();
            HandleWeapons playerWeaponScript = requestingPlayer.GetComponent<HandleWeapons>();

            if (playerWeaponScript != null)
            {
                playerWeaponScript.torpedo = null;
                playerWeaponScript.holdingTorpedo = false;
            }
            else if (botNetworkComponent != null)
            {
                botNetworkComponent.holdingTorpedo = false;
                botNetworkComponent.currentTorp = null;
            }
        }
        else
        {
            Debug.LogError("RpcReleaseTorpedoFromClient could not find player");
        }
    }

    /// <summary>
    /// Returns a carried torpedo to a dispenser: the dispenser count goes up by one, the player's
    /// torpedo object is destroyed on the server, and the RPC clears the holding state on every
    /// client. For example, a dispenser at 2 goes to 3. The count is raised even if the player
    /// holds no torpedo, and the RPC is sent whether or not the dispenser was found.
    /// </summary>
    [Command]
    public void CmdReleaseTorpedoAndDstroyFromClient(GameObject playerID, GameObject dispenserNetworkId)
    {
        GameObject requestingPlayer = playerID;
        GameObject torpedoDispenser = dispenserNetworkId;

        if (requestingPlayer != null)
        {
            if (torpedoDispenser != null)
            {
                TorpedoDispenserBehavior dispenserScript = torpedoDispenser.GetComponent<TorpedoDispenserBehavior>();

                // The new count is written through NetworknumTorpedoes, using numTorpedoes + 1 as
                // the value; the component is used without a null check, so the dispenser must
                // carry TorpedoDispenserBehavior.
                dispenserScript.NetworknumTorpedoes = dispenserScript.numTorpedoes + 1;
            }
            else
            {
                Debug.LogError("Could not find GameObject dispenser when running PlayerNetworking.CmdReleaseTorpedoAndDstroyFromClient()");
            }
            HandleWeapons playerWeaponScript = requestingPlayer.GetComponent<HandleWeapons>();

            // Only human players are handled here, through HandleWeapons; a requester with no
            // HandleWeapons or no torpedo gets an error log, but the RPC below still runs.
            if (playerWeaponScript != null && playerWeaponScript.torpedo != null)
            {
                NetworkServer.Destroy(playerWeaponScript.torpedo);
            }
            else
            {
                Debug.LogError("playerWeaponScipt.torpedo was null when running PlayerNetworking.CmdReleaseTorpedoAndDstroyFromClient()");
            }

            CallRpcReleaseTorpedoAndDestroyFromClient(playerID);
        }
        else
        {
            Debug.LogError("requestingPlayer was null when running PlayerNetworking.CmdReleaseTorpedoAndDstroyFromClient()");
        }
    }

    /// <summary>
    /// Client side of returning a torpedo: it clears the HandleWeapons torpedo reference and the
    /// holding flag. Unlike RpcReleaseTorpedoFromClient, it has no bot branch, so a requester
    /// without HandleWeapons only produces an error log.
    /// </summary>
    [ClientRpc]
    public void RpcReleaseTorpedoAndDestroyFromClient(GameObject playerID)
    {
        GameObject requestingPlayer = playerID;

        if (requestingPlayer != null)
        {
            HandleWeapons playerWeaponsScript = requestingPlayer.GetComponent<HandleWeapons>();

            if (playerWeaponsScript != null)
            {
                playerWeaponsScript.torpedo = null;
                playerWeaponsScript.holdingTorpedo = false;
            }
            else
            {
                Debug.LogError("playerWeaponsScript was null when running PlayerNetworking.RpcReleaseTorpedoAndDestroyFromClient()");
            }
        }
        else
        {
            Debug.LogError("RpcReleaseTorpedoFromClient could not find player");
        }
    }

    /// <summary>
    /// Takes one torpedo out of a dispenser and spawns a carried torpedo at the player's position.
    /// It acts only when numTorpedoes is above zero: with 1 left the count drops to 0 and a torpedo
    /// spawns, and with 0 nothing happens and no log is written. The requester may be a human
    /// (HandleWeapons) or a bot (NPC_Module_TorpedoLoading).
    /// </summary>
    [Command]
    public void CmdGrabTorpedo(GameObject playerID, GameObject dispenserNetworkId)
    {
        GameObject requestingPlayer = playerID;
        GameObject torpedoDispenser = dispenserNetworkId;

        if (requestingPlayer != null && torpedoDispenser != null)
        {
            TorpedoDispenserBehavior dispenserScript = torpedoDispenser.GetComponent<TorpedoDispenserBehavior>();

            if (dispenserScript.numTorpedoes > 0)
            {
                // The count is lowered before the component check below, so a requester that has
                // neither component still uses up one torpedo without receiving it.
                dispenserScript.NetworknumTorpedoes = dispenserScript.numTorpedoes - 1;
                
                    HandleWeapons playerWeaponScript = requestingPlayer.GetComponent<HandleWeapons>();
                    NPC_Module_TorpedoLoading botTorLoading = requestingPlayer.GetComponent<NPC_Module_TorpedoLoading>();

                    if (playerWeaponScript != null || botTorLoading != null)
                    {
                        GameObject instantiatedTorpedo = Instantiate(interiorTorpedoPrefab, requestingPlayer.transform.position, new Quaternion());

                        InteriorTorpedoBehavior torpedoScript = instantiatedTorpedo.GetComponent<InteriorTorpedoBehavior>();

                        // grabbingPlayer is set before NetworkServer.Spawn, so the value is
                        // already on the object when the spawn is sent to clients.
                        torpedoScript.NetworkgrabbingPlayer = requestingPlayer;

                        NetworkServer.Spawn(instantiatedTorpedo);
                    }
                    else
                    {
                        Debug.LogError("Tried running CmdGrabTorpedo but there was no HandleWeapons or Bot torpedo loading component on requesting player.");
                    }
                }
            }
        }

    /// <summary>
    /// Spawns an alert arrow at this object's position and then tells clients which object it
    /// follows and when it removes itself. The arrow starts at the position of the object running
    /// the command, not at playerRequesting; RpcSetAlertParameters then makes it follow
    /// playerRequesting. CmdCreateSkeleton also calls this command, passing the skeleton as the
    /// object to follow.
    /// </summary>
    [Command]
    public void CmdCreateAlert(GameObject playerRequesting, float lifeTime)
    {
        if (playerRequesting != null)
        {
            myAlertArrow = Instantiate(alertArrow, gameObject.transform.position, Quaternion.identity);

            NetworkServer.Spawn(myAlertArrow);
            
            CallRpcSetAlertParameters(playerRequesting, myAlertArrow, lifeTime);
        }
    }

    /// <summary>
    /// Runs on every client to set up a spawned arrow: it schedules
    /// AlertArrowFollowBehavior.DeleteAlert after lifeTime seconds through Invoke, then sets
    /// myTarget to the object to follow. The deletion is scheduled before the target check, so an
    /// arrow whose target is null still removes itself after lifeTime.
    /// </summary>
    [ClientRpc]
    public void RpcSetAlertParameters(GameObject playerToFollow, GameObject alertArrowID, float lifeTime)
    {
        GameObject alertArrow = alertArrowID;

        if (alertArrow != null)
        {
            AlertArrowFollowBehavior arrowScript = alertArrow.GetComponent<AlertArrowFollowBehavior>();

            if (arrowScript != null)
            {
                Debug.Log("AlertArrowScript Got.");
                // Invoke takes its delay in seconds, so lifeTime 5 removes the arrow about five
                // seconds after this RPC runs on that client, and the 9999 passed from
                // CmdCreateSkeleton keeps a skeleton's arrow for 9999 seconds.
                arrowScript.Invoke("DeleteAlert", lifeTime);

                if (playerToFollow != null)
                {
                    GameObject thePlayer = playerToFollow;

                    arrowScript.myTarget = thePlayer;
                    Debug.Log("Player Follow Got.");
                }
                else
                {
                    Debug.LogError("GameObject playerToFollow was null when running PlayerNetworking.RpcSetAlertParameters()");
                }
            }
            else
            {
                Debug.LogError("Failed to get AlertArrowFollowBehavior arrowScript when running PlayerNetworking.RpcSetAlertParameters()");
            }
        }
        else
        {
            Debug.LogError("Could not find alert arrow object when running RpcSetAlertParameters");
        }
    }


    /// <summary>
    /// Same flow as CmdCreateAlert, using the speechBubble prefab and storing the result in
    /// myBubble; the bubble also spawns at this object's position.
    /// </summary>
    [Command]
    public void CmdCreateSpeechBubble(GameObject playerRequesting, float lifeTime)
    {
        if (playerRequesting != null)
        {
            myBubble = Instantiate(speechBubble, gameObject.transform.position, Quaternion.identity);

            NetworkServer.Spawn(myBubble);

            CallRpcSetSpeechBubbleParameters(playerRequesting, myBubble, lifeTime);
        }
    }


    /// <summary>
    /// Sets up a speech bubble the same way RpcSetAlertParameters sets up an arrow: the bubble
    /// prefab must carry AlertArrowFollowBehavior, DeleteAlert runs after lifeTime seconds, and the
    /// bubble follows playerToFollow.
    /// </summary>
    [ClientRpc]
    public void RpcSetSpeechBubbleParameters(GameObject playerToFollow, GameObject alertArrowID, float lifeTime)
    {
        GameObject alertArrow = alertArrowID;

        if (alertArrow != null)
        {
            AlertArrowFollowBehavior arrowScript = alertArrow.GetComponent<AlertArrowFollowBehavior>();

            if (arrowScript != null)
            {
                Debug.Log("AlertArrowScript Got.");
                arrowScript.Invoke("DeleteAlert", lifeTime);

                if (playerToFollow != null)
                {
                    GameObject thePlayer = playerToFollow;

                    arrowScript.myTarget = thePlayer;
                    Debug.Log("Player Follow Got.");
                }
                else
                {
                    Debug.LogError("GameObject playerToFollow was null when running PlayerNetworking.RpcSetAlertParameters()");
                }
            }
            else
            {
                Debug.LogError("Failed to get AlertArrowFollowBehavior arrowScript when running PlayerNetworking.RpcSetAlertParameters()");
            }
        }
        else
        {
            Debug.LogError("Could not find alert arrow object when running RpcSetAlertParameters");
        }
    }


    /// <summary>
    /// The server only relays the message; censoring, filtering and display all happen in the RPC
    /// on each client. messageType travels as an int and objId picks the text colour.
    /// </summary>
    [Command]
    public void CmdCreateMessage(string messageText, int messageType, int objId)
    {
        CallRpcSetMessageParameters(messageText, messageType, objId);
    }

    /// <summary>
    /// Builds a chat message locally on each client. The text passes through Censor.CensorString
    /// before use, so the displayed text and the logged text are the censored version.
    /// </summary>
    [ClientRpc]
    public void RpcSetMessageParameters(string messageText, int messageType, int objId)
    {
        // The int is cast straight to ChatMessageType; a value with no matching enum member still
        // casts, and it is then compared only against the default value below.
        ChatMessageType theMessageType = (ChatMessageType)messageType;

        messageText = Censor.CensorString(messageText);

        // The message is skipped only when muteAllText is on and the type is the enum's default
        // value, which is the value 0. For example, with muteAllText on, messageType 0 shows
        // nothing, while a type whose value is not 0 is still shown.
        if (!OptionsData.muteAllText || theMessageType != default(ChatMessageType))
        {
            if (messagePrefab != null)
            {
                // The message object is created at this object's position on each client, with no
                // network spawn.
                GameObject instantiatedMessage = Instantiate(messagePrefab, gameObject.transform.position, Quaternion.identity);

                Text messageTextComponent = instantiatedMessage.GetComponentInChildren<Text>();

                if (messageTextComponent != null)
                {
                    messageTextComponent.text = messageText;
                    ChatMessageDelete deleteScript = instantiatedMessage.GetComponent<ChatMessageDelete>();

                    if (deleteScript != null)
                    {
                        // The delete script receives the message type; the message is still shown
                        // if the prefab has no ChatMessageDelete.
                        deleteScript.myMessageType = theMessageType;
                    }

                    ChatTextColorPicker colorPicker = instantiatedMessage.GetComponentInChildren<ChatTextColorPicker>();

                    if (colorPicker != null)
                    {
                        // objId goes straight to ChatTextColorPicker.SetColor, so the sender's id
                        // decides the text colour on every client.
                        colorPicker.SetColor(objId);
                    }

                    Debug.Log("New chat message: " + messageText);
                }
                else
                {
                    Debug.LogError("Text messageTextComponent was null when running PlayerNetworking.RpcSetMessageParameters()");
                }
            }
            else
            {
                Debug.LogError("GameObject messagePrefab was null when running PlayerNetworking.RpcSetMessageParameters()");
            }
        }
    }

    /// <summary>
    /// Server side of a death: it spawns a skeleton at skeletonPos, spawns a permanent-looking
    /// alert arrow that follows it, and then tells clients to link the skeleton to the dead player.
    /// A bot (NPC_Module_Health) additionally has its skeleton stored, its skeleton marked as a
    /// bot, and its body moved to GameControllerBehavior.naughtyBox.
    /// </summary>
    [Command]
    public void CmdCreateSkeleton(GameObject playerRequesting, Vector2 skeletonPos)
    {
        if (playerRequesting != null)
        {
            Debug.Log("CmdCreateSkeleton Player ID:" + playerRequesting);

            GameObject player = playerRequesting;

            GameObject skeleton = Instantiate(deadBody, skeletonPos, Quaternion.identity);

            if (playerRequesting.GetComponent<NPC_Module_Health>() != null)
            {
                // The bot flag is set before NetworkServer.Spawn, so it is already on the skeleton
                // when the spawn reaches clients.
                skeleton.GetComponent<SkeletonBehavior>().NetworkisBot = true;
                playerRequesting.GetComponent<NPC_Module_Health>().skeletonInstance = skeleton;
                playerRequesting.transform.position = GameControllerBehavior.naughtyBox.transform.position;
            }

            NetworkServer.Spawn(skeleton);

            // The skeleton is passed as the object to follow, so the arrow tracks the body rather
            // than a player, and 9999 is its lifeTime in seconds.
            CallCmdCreateAlert(skeleton, 9999);

            CallRpcSetSkeletonParameters(playerRequesting, skeleton);

            SkeletonBehavior skeletonScript = skeleton.GetComponent<SkeletonBehavior>();

            // playerId is set here only on the server and after the spawn; clients get the same
            // value from RpcSetSkeletonParameters.
            skeletonScript.playerId = player;
        }
        else
        {
            Debug.LogError("GameObject playerRequesting was null when running PlayerNetworking.CmdCreateSkeleton()");
        }
    }

    /// <summary>
    /// Runs on every client to link a skeleton to its dead player and hide that player. For a human
    /// player (MoveCharacter), it calls HealthController.OnDie, sets dead, moves the player onto
    /// the skeleton and hides the Renderers child. When the dead player is this client's local
    /// player, the camera switches to following the skeleton.
    /// </summary>
    [ClientRpc]
    public void RpcSetSkeletonParameters(GameObject deadPlayerID, GameObject ragdollID)
    {
        if (deadPlayerID != null && ragdollID != null)
        {
            Debug.Log("RpcSetSkeletonParameters Player ID:" + deadPlayerID);
            Debug.Log("RpcSetSkeletonParameters Skeleton ID:" + ragdollID);

            GameObject deadPlayer = deadPlayerID;
            GameObject rag = ragdollID;

            Debug.Log(deadPlayerID);

            if (deadPlayer != null && rag != null)
            {
                SkeletonBehavior skeletonBehavior = rag.GetComponent<SkeletonBehavior>();

                if (skeletonBehavior != null)
                {
                    skeletonBehavior.myPlayer = deadPlayer;
                    skeletonBehavior.myPlayerNetworkBehavior = deadPlayer.GetComponent<PlayerNetworking>();
                    skeletonBehavior.playerId = deadPlayer;
                    skeletonBehavior.myId = ragdollID;
                    // parametersSet is set last, after myPlayer, myPlayerNetworkBehavior, playerId
                    // and myId are all assigned.
                    skeletonBehavior.parametersSet = true;
                }
                else
                {
                    Debug.LogError("SkeletonBehavior mySkeletonBehavior was null when running PlayerNetworking.RpcSetSkeletonParameters()");
                }


                if (deadPlayer.gameObject.GetComponent<MoveCharacter>() != null)
                {
                    MoveCharacter otherMovement = deadPlayer.gameObject.GetComponent<MoveCharacter>();

                    // The player must have a child named exactly "Renderers"; Find returning null
                    // makes .gameObject throw before the null check below can run.
                    GameObject renderers = deadPlayer.transform.Find("Renderers").gameObject;
                    HealthController deadPlayerHealth = deadPlayer.GetComponentInChildren<HealthController>();

                    if (deadPlayerHealth != null)
                    {
                        deadPlayerHealth.OnDie();
                        deadPlayerHealth.dead = true;
                    }

                    // The hidden player is moved onto the skeleton's position, so the invisible
                    // player object sits where the body lies.
                    deadPlayer.transform.position = rag.transform.position;

                    if (renderers != null)
                    {
                        renderers.SetActive(false);
                    }
                    else
                    {
                        Debug.LogError("GameObject renderers was null when running PlayerNetworking.RpcSetSkeletonParameters()");
                    }
                }

                // The camera is taken from this object's MoveCharacter, not from the dead
                // player's, so only this object's camera changes; here that happens only when the
                // dead player is also the local player.
                if (NetworkManagerBehavior.myLocalPlayer != null && deadPlayer == NetworkManagerBehavior.myLocalPlayer)
                {
                    MoveCharacter findCameraScript = GetComponent<MoveCharacter>();

                    if (findCameraScript != null)
                    {
                        FollowPlayer cameraScript = findCameraScript.cameraBehavior;

                        if (cameraScript != null)
                        {
                            cameraScript.skeleton = ragdollID;
                            cameraScript.objectFollowing = ragdollID;
                        }
                        else
                        {
                            Debug.LogError("cameraScript was null when running PlayerNetworking.RpcSetSkeletonParameters()");
                        }
                    }
                    else
                    {
                        Debug.LogError("findCameraScript was null when running PlayerNetworking.RpcSetSkeletonParameters()");
                    }
                }
            }
            else
            {
                Debug.LogError("Could not get dead player or ragdoll objects when running RpcSetSkeletonParameters");
            }
        }
        else
        {
            Debug.LogError("deadPlayerID or ragDollID were null when running PlayerNetworking.RpcSetSkeletonParameters()");
        }
    }

    /// <summary>
    /// Server side of a revive: it adds a revive to the XP handler, removes the revive wheel, sends
    /// the revive RPC for the skeleton's linked player, then destroys the skeleton and stops the
    /// requesting player's Rigidbody2D. The skeleton's myPlayer has to be read before
    /// NetworkServer.Destroy, because after that the skeleton script can no longer be used.
    /// </summary>
    [Command]
    public void CmdRevivePlayer(GameObject playerRequesting, GameObject skeleton, Vector3 skeletonPosition)
    {
        if (playerRequesting != null && skeleton != null)
        {
            //pump up the xp
            if(GameControllerBehavior.xpHandler != null) {
                GameControllerBehavior.xpHandler.AddRevive();
            }

            Debug.Log("CmdRevivePlayer Player ID:" + playerRequesting);
            Debug.Log("CmdRevivePlayer Skeleton ID:" + skeleton);

            GameObject player = playerRequesting;
            GameObject ragDoll = skeleton;

            SkeletonBehavior skeletonScript = ragDoll.GetComponent<SkeletonBehavior>();

            if (skeletonScript != null)
            {
                skeletonScript.DestroyReviveWheel();

                // The RPC uses skeletonScript.myPlayer, the player linked by
                // RpcSetSkeletonParameters, not playerRequesting; skeletonPosition becomes the
                // revived player's position.
                CallRpcRevivePlayerParameters(skeletonScript.myPlayer, skeletonPosition);
            }
            else
            {
                Debug.LogError("SkeletonBehavior skeletonScript was null when running PlayerNetworking.CmdRevivePlayer()");
            }

            // The skeleton is destroyed even when it has no SkeletonBehavior, in which case no
            // revive RPC is sent.
            NetworkServer.Destroy(ragDoll);

            Rigidbody2D otherRb = player.GetComponent<Rigidbody2D>();

            if (otherRb != null)
            {
                otherRb.velocity = new Vector2();
            }
        }
        else
        {
            Debug.LogError("GameObjects playerRequesting or skeleton were null when running PlayerNetworking.CmdRevivePlayer()");
        }
    }

    /// <summary>
    /// Runs on every client to bring a dead player back at skeletonPosition. A human player has
    /// Renderers shown again, health refilled to maxHealth and dead cleared, and loses one max
    /// health unless either item slot holds roseWeapon. For example, maxHealth 5 becomes 4 and
    /// health is set to 4; with a roseWeapon in either slot it stays 5 and health becomes 5. A bot
    /// has its NPC_Module_Health reset instead.
    /// </summary>
    [ClientRpc]
    public void RpcRevivePlayerParameters(GameObject player, Vector3 skeletonPosition)
    {
        if (player != null)
        {
            Debug.Log("RpcRevivePlayerParameters Player ID:" + player);

            GameObject theDeadPlayer = player;

            Rigidbody2D otherRb = theDeadPlayer.GetComponent<Rigidbody2D>();

            if (otherRb != null)
            {
                otherRb.velocity = Vector2.zero;
            }
            else
            {
                Debug.LogError("RigidBody2D rb was null when running PlayerNetworking.RpcRevivePlayerParameters()");
            }


            if (theDeadPlayer.gameObject.GetComponent<MoveCharacter>() != null)
            {
                MoveCharacter theirMovement = theDeadPlayer.gameObject.GetComponent<MoveCharacter>();
                HealthController deadPlayerHealth = theDeadPlayer.GetComponentInChildren<HealthController>();
                GameObject renderers = theDeadPlayer.transform.Find("Renderers").gameObject;
                HandleWeapons deadPlayerWeapons = theDeadPlayer.GetComponent<HandleWeapons>();
                // Both item slots are read from HandleWeapons with no null check, so a
                // MoveCharacter player must also carry HandleWeapons.
                ItemType deadItem1 = deadPlayerWeapons.GetItem(ItemSlot.item1);
                ItemType deadItem2 = deadPlayerWeapons.GetItem(ItemSlot.item2);

                if (renderers != null)
                {
                    renderers.SetActive(true);
                }
                else
                {
                    Debug.LogError("GameObject renderers was null when running PlayerNetworking.RpcRevivePlayerParameters()");
                }

                if (deadPlayerHealth != null && deadItem1 != ItemType.roseWeapon && deadItem2 != ItemType.roseWeapon)
                {
                    // maxHealth is lowered before playerHealth is set from it, so the refill uses
                    // the reduced value.
                    deadPlayerHealth.maxHealth--;
                }

                if (deadPlayerHealth != null)
                {
                    deadPlayerHealth.playerHealth = deadPlayerHealth.maxHealth;
                    deadPlayerHealth.dead = false;
                    // The same OnDie used when dying is called here too, after dead has been set
                    // back to false.
                    deadPlayerHealth.OnDie();
                }
                else
                {
                    Debug.LogError("healthScript was null when running PlayerNetworking.RpcRevivePlayerParameters()");
                }

                // The local-player steps run only on the client that owns the revived player: the
                // dead state is sent through FireCommandToSetDead, the camera returns from the
                // skeleton to cameraScript.player, and the activity log shows the max-health loss
                // for 10.
                if (theDeadPlayer == NetworkManagerBehavior.myLocalPlayer)
                {
                    deadPlayerHealth.FireCommandToSetDead(theDeadPlayer);

                    MoveCharacter findCameraScript = GetComponent<MoveCharacter>();

                    if (findCameraScript != null)
                    {
                        FollowPlayer cameraScript = findCameraScript.cameraBehavior;

                        if (cameraScript != null)
                        {
                            cameraScript.objectFollowing = cameraScript.player;
                        }
                        else
                        {
                            Debug.LogError("cameraScript was null when running PlayerNetworking.RpcRevivePlayerParameters()");
                        }
                    }
                    else
                    {
                        Debug.LogError("findCameraScript was null when running PlayerNetworking.RpcRevivePlayerParameters()");
                    }

                    GameControllerBehavior.activityLog.AddLog("Revived: -Max Health", Color.white, 10);
                }
            }
            else if (theDeadPlayer.gameObject.GetComponent<NPC_Module_Health>() != null)
            {
                theDeadPlayer.gameObject.GetComponent<NPC_Module_Health>().ResetModule();
            }

            // The position is set for humans and bots alike, after the health changes.
            theDeadPlayer.transform.position = skeletonPosition;
        }
        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.RpcRevivePlayerParameters()");
        }
    }

    /// <summary>
    /// Creates a revive wheel on a skeleton through SkeletonBehavior.CreateReviveWheel on the
    /// server; a null skeleton or script only logs an error.
    /// </summary>
    [Command]
    public void CmdCreateReviveWheel(GameObject skeletonID)
    {
        GameObject skeleton = skeletonID;

        if (skeleton != null)
        {
            SkeletonBehavior skeletonScript = skeleton.GetComponent<SkeletonBehavior>();

            if (skeletonScript != null)
            {
                skeletonScript.CreateReviveWheel();
            }
            else
            {
                Debug.LogError("skeletonScript was null when running PlayerNetworking.CmdCreateReviveWheel()");
            }
        }
        else
        {
            Debug.LogError("GameObject skeleton was null when running PlayerNetworking.CmdCreateReviveWheel()");
        }
    }

    /// <summary>
    /// Server side of starting or stopping a revive; in awakened mode
    /// (GameSessionOptions.awakenedModeStatic) it returns early with only a warning. The
    /// beingRevived flag is set, any existing wheel is destroyed, a new wheel is created only when
    /// a revive starts, and then clients get the reviving player. Destroying before creating means
    /// repeated start calls do not stack wheels from this path.
    /// </summary>
    [Command]
    public void CmdSetBeingRevived(GameObject skeletonID, GameObject revivingPlayerID, bool newBeingRevived)
    {
        if (!GameSessionOptions.awakenedModeStatic)
        {
            GameObject skeleton = skeletonID;

            if (skeleton != null)
            {
                SkeletonBehavior skeletonScript = skeleton.GetComponent<SkeletonBehavior>();

                if (skeletonScript != null)
                {
                    skeletonScript.NetworkbeingRevived = newBeingRevived;
                    skeletonScript.DestroyReviveWheel();

                    if (newBeingRevived)
                    {
                        skeletonScript.CreateReviveWheel();
                        // Both branches send the same RPC; the RPC itself uses newBeingRevived to
                        // decide whether to store or clear the reviving player.
                        CallRpcSetRevivingPlayer(skeletonID, revivingPlayerID, newBeingRevived);
                    }
                    else
                    {
                        CallRpcSetRevivingPlayer(skeletonID, revivingPlayerID, newBeingRevived);
                    }
                }
                else
                {
                    Debug.LogError("skeletonScript was null when running PlayerNetworking.CmdSetBeingRevived()");
                }
            }
            else
            {
                Debug.LogError("GameObject skeleton was null when running PlayerNetworking.CmdSetBeingRevived()");
            }
        }
        else
        {
            Debug.LogWarning("Attempted to run PlayerNetworking.CmdSetBeingRevived() in awakened mode. Exiting early.");
        }
    }

    /// <summary>
    /// Stores revivingPlayer on every client when a revive starts and clears it to null when it
    /// stops. Both the skeleton and the player must be non-null, even when clearing.
    /// </summary>
    [ClientRpc]
    public void RpcSetRevivingPlayer(GameObject skeletonID, GameObject revivingPlayerID, bool beingRevived)
    {
        GameObject skeleton = skeletonID;
        GameObject player = revivingPlayerID;

        if (skeleton != null && player != null)
        {
            SkeletonBehavior skeletonScript = skeleton.GetComponent<SkeletonBehavior>();

            if (skeletonScript != null)
            {
                if (beingRevived)
                {
                    skeletonScript.revivingPlayer = player;
                }
                else
                {
                    skeletonScript.revivingPlayer = null;
                }
            }
            else
            {
                Debug.LogError("skeletonScript was null when running PlayerNetworking.RpcSetRevivingPlayer()");
            }
        }
        else
        {
            Debug.LogError("GameObjects skeleton or revivingPlayer were null when running PlayerNetworking.RpcSetRevivingPlayer()");
        }
    }

    
    /// <summary>
    /// Relays a new horizontal scale to all clients so other players see this character's facing.
    /// </summary>
    [Command]
    public void CmdUpdatePlayerScale(float newXScale)
    {
        CallRpcUpdatePlayerScale(newXScale);
    }

    /// <summary>
    /// Sets only the x component of myRenderer's local scale and keeps y and z. For example, a
    /// scale of (1, 2, 1) with newXScale -1 becomes (-1, 2, 1). The owning client is skipped
    /// through isLocalPlayer and keeps the scale it set itself.
    /// </summary>
    [ClientRpc]
    public void RpcUpdatePlayerScale(float newXScale)
    {
        if (!isLocalPlayer)
        {
            if (myRenderer != null)
            {
                myRenderer.transform.localScale = new Vector3(newXScale, myRenderer.transform.localScale.y, myRenderer.transform.localScale.z);
            }
            else
            {
                Debug.LogError("GameObject myRenderer was null when running PlayerNetworking.RpcUpdatePlayerScale()");
            }
        }
    }

    /// <summary>
    /// Relays a heavy swing so that each client plays it through PointArm.NetworkedHeavySwing.
    /// </summary>
    [Command]
    public void CmdHeavySwing()
    {
        CallRpcHeavySwing();
    }

    /// <summary>
    /// Unlike RpcChangeSwinging, this has no isLocalPlayer check, so the swing also runs on the
    /// owning client.
    /// </summary>
    [ClientRpc]
    public void RpcHeavySwing()
    {
        PointArm armScript = GetComponentInChildren<PointArm>();

        if (armScript != null)
        {
            armScript.NetworkedHeavySwing();
        }
        else
        {
            Debug.LogError("armScript was null when running PlayerNetworking.RpcChangeSwinging()");
        }
    }

    /// <summary>
    /// Relays a quick swing so that each client plays it through PointArm.NetworkedQuickSwing.
    /// </summary>
    [Command]
    public void CmdQuickSwing()
    {
        CallRpcQuickSwing();
    }

    /// <summary>
    /// Also runs on the owning client, since there is no isLocalPlayer check; the error text names
    /// RpcChangeSwinging.
    /// </summary>
    [ClientRpc]
    public void RpcQuickSwing()
    {
        PointArm armScript = GetComponentInChildren<PointArm>();

        if (armScript != null)
        {
            armScript.NetworkedQuickSwing();
        }
        else
        {
            Debug.LogError("armScript was null when running PlayerNetworking.RpcChangeSwinging()");
        }
    }

    /// <summary>
    /// Relays a swing state; playerID is passed on, but the RPC acts on this object's own PointArm.
    /// </summary>
    [Command]
    public void CmdChangeSwinging(NetworkInstanceId playerID, bool swingState)
    {
        CallRpcChangeSwinging(playerID, swingState);
    }

    /// <summary>
    /// Sets the networked swing state on this object's PointArm for every client except the owner,
    /// which keeps the state it set itself.
    /// </summary>
    [ClientRpc]
    public void RpcChangeSwinging(NetworkInstanceId playerNetID, bool newSwingState)
    {
        if (!isLocalPlayer)
        {
            PointArm armScript = GetComponentInChildren<PointArm>();

            if (armScript != null)
            {
                armScript.SetNetworkedSwingState(newSwingState);
            }
            else
            {
                Debug.LogError("armScript was null when running PlayerNetworking.RpcChangeSwinging()");
            }
        }
    }

    /// <summary>
    /// Relays the crouch flag so that the other clients copy it.
    /// </summary>
    [Command]
    public void CmdSetCrouch(bool newCrouching)
    {
        CallRpcSetCrouch(newCrouching);
    }

    /// <summary>
    /// Copies the crouch flag into this object's MoveCharacter on clients other than the owner; the
    /// owner's own crouching value is left as set locally.
    /// </summary>
    [ClientRpc]
    public void RpcSetCrouch(bool crouchingValue)
    {
        if (!isLocalPlayer)
        {
            MoveCharacter movementScript = GetComponent<MoveCharacter>();

            if(movementScript != null)
            {
                movementScript.crouching = crouchingValue;
            }
            else
            {
                Debug.LogError("movementScript was null when running PlayerNetworking.RpcSetCrouch()");
            }
        }
    }

    /// <summary>
    /// Relays the chosen item number to all clients through CallRpcSwitchItem, with no check on the
    /// server.
    /// </summary>
    [Command]
    public void CmdSwitchItem(int itemNumber)
    {
        CallRpcSwitchItem(itemNumber);
    }
}
