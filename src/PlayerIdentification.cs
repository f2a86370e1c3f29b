/*
 * Keeps each player's name, Steam identity, ping, health, affliction flags and camera target
 * shared over the network, and enforces the lobby password check for online games. Only the local
 * player's copy polls its own HealthController, DrownBehavior and the interior camera follower in
 * Update, and sends a Command whenever a value differs from its SyncVar. The server stores the
 * value in the SyncVar, and the hook methods then apply it to the remote copies of that player on
 * other clients. Each category of sends is throttled by its own back-off flag, which is cleared
 * 0.2 s later. On the server, an online join that has not passed the password or friend check
 * within 15 seconds is sent to the brig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Steamworks; //Directive used to use Steam functionality

public partial class PlayerIdentification : NetworkBehaviour {
    [Header("Rig in inspector")]
    public DrownBehavior drownBehavior;

	/// <summary>
	/// Looked up in Start; Update copies its text into playerName every frame.
	/// </summary>
	Text playerNameText;
    HealthController playerHealthController;
    HandleWeapons playerHandleWeapons;
    public string playerName;

    /// <summary>
    /// Set only through CmdRefreshSteamName on the server, because a SyncVar assigned on a client
    /// is not sent to anyone.
    /// </summary>
    [SyncVar]
    public string playerSteamName;

    [SyncVar]
    public string playerSteamId;

    public ItemType item1;
    public ItemType item2;

    /// <summary>
    /// Round-trip time in milliseconds reported by the owning client; the host reports 0.
    /// </summary>
    [SyncVar] public int ping;

    [SyncVar(hook = "SetNetworkedHealth")]
    public int health;

    [SyncVar(hook = "SetNetworkedMaxHealth")]
    public int maxHealth = 10;

    public CSteamID mySteamID;

    public GameObject objCameraIsViewing;

    /// <summary>
    /// Each affliction hook passes its own index, from 0 for seaSick to 10 for timeSick, to
    /// DrownBehavior.ShowAfflictionFaceObject.
    /// </summary>
    [SyncVar(hook = "ShowSeaSickFace")]
    public bool seaSick;
    [SyncVar(hook = "ShowHypothermiaFace")]
    public bool hypothermia;
    [SyncVar(hook = "ShowCursedFace")]
    public bool cursed;
    [SyncVar(hook = "ShowBarnacelFace")]
    public bool barnacleInfected;
    [SyncVar(hook = "ShowBloodSickFace")]
    public bool bloodSick;
    [SyncVar(hook = "ShowOilSickFace")]
    public bool oilSick;
    [SyncVar(hook = "ShowJellySickFace")]
    public bool jellySick;
    [SyncVar(hook = "ShowAncientSickFace")]
    public bool ancientSick;
    [SyncVar(hook = "ShowHeatSickFace")]
    public bool heatSick;
    [SyncVar(hook = "ShowMadnessFace")]
    public bool madness;
    [SyncVar(hook = "ShowTimeSickFace")]
    public bool timeSick;

    /// <summary>
    /// Cached in Start and used by Update to decide whether this copy pushes state to the server.
    /// </summary>
    bool isMyPlayer = false;

    bool backOffNoSend = false;
    /// <summary>
    /// While true, the matching Keep...Synced method sends nothing; each flag is set when a Command
    /// goes out and cleared by Invoke 0.2 s later.
    /// </summary>
    bool cameraBackOffNoSend = false;
    bool healthBackOffNoSend = false;
    bool afflictionBackOffNoSend = false;

    /// <summary>
    /// Server-side only: set by CmdServerRcvPlaintextLobbyPass and read once by the 15 s kick
    /// timer.
    /// </summary>
    bool passedPlaintextCheck = false;

    private void Start() {
        // Starts as the player itself, so the first follower target that is a different object
        // gets sent.
        objCameraIsViewing = gameObject;
		playerNameText = GetComponentInChildren<Text> ();
        playerHandleWeapons = GetComponent<HandleWeapons>();
        playerHealthController = GetComponent<HealthController>();
        drownBehavior = GetComponentInChildren<DrownBehavior>();


        isMyPlayer = isLocalPlayer;
        if (isMyPlayer) {
            if (SteamManager.Initialized) {
                mySteamID = SteamUser.GetSteamID();
                // Set locally as well as through the Command, so the local check and
                // RefreshSteamName have a value before the SyncVar comes back.
                playerSteamId = mySteamID.ToString();
                // Sent before the lobby password Command below, so the server normally has this
                // player's id when the friend check parses it.
                CmdRefreshSteamId(mySteamID.ToString());

                playerSteamName = SteamFriends.GetFriendPersonaName(mySteamID);

                // Sends the name and id again after a random 1 to 2 s delay.
                StartCoroutine(RefreshSteamName());
            }

            if (NetworkManagerBehavior.onlineGame) {
                // The server compares this against its own value of the same static field.
                CmdServerRcvPlaintextLobbyPass(NetworkManagerBehavior.plainTextLobbyPassForCheck);
            }

            StartCoroutine(GetPing());
        }
    }

    private void OnDisable() {

        // Drops pending back-off resets and stops the Steam name, ping and affliction coroutines.
        CancelInvoke();
        StopAllCoroutines();
    }

    public override void OnStartClient() {
        base.OnStartClient();

        // Runs on every client, including the owner, for every spawned player.
        StartCoroutine(WaitThenShowAfflictions());
    }

    public override void OnStartServer() {
        base.OnStartServer();

        if (NetworkManagerBehavior.onlineGame) {
            // The kick timer exists only on the server and only for online games.
            StartCoroutine(DropConnectionIfPlayerFailsPlaintextPassCheck());
        }
    }

    IEnumerator DropConnectionIfPlayerFailsPlaintextPassCheck() {
        // The joining client gets 15 seconds to send its password; a wrong password is already
        // brigged in the Command, and this catches a client that never passes.
        yield return new WaitForSeconds(15f);

        if (passedPlaintextCheck == false) {
            PlayerNetworking playerNetworking = GetComponent<PlayerNetworking>();
            playerNetworking.CallRpcRequestPlayerToBrig(gameObject, 10f, true, "Auto-kicked: Detected a password mismatch");
        }
    }

    IEnumerator WaitThenShowAfflictions() {
        // The two-frame wait gives Start time to look up drownBehavior before the hooks use it.
        yield return null;
        yield return null;

        // Feeds the SyncVar values already held into the same hooks, so a player seen after
        // joining shows current afflictions and health.
        ShowSeaSickFace(seaSick);
        ShowHypothermiaFace(hypothermia);
        ShowCursedFace(cursed);
        ShowBarnacelFace(barnacleInfected);
        ShowBloodSickFace(bloodSick);
        ShowOilSickFace(oilSick);
        ShowJellySickFace(jellySick);
        ShowAncientSickFace(ancientSick);
        ShowHeatSickFace(heatSick);
        ShowMadnessFace(madness);
        ShowTimeSickFace(timeSick);

        SetNetworkedHealth(health);
        SetNetworkedMaxHealth(maxHealth);
    }

    // Update is called once per frame
    void Update () {

        // Name and loadout are copied on every copy of the player, local or remote.
        if (playerNameText != null) {
            playerName = playerNameText.text;
        }
            

        if( playerHandleWeapons != null) {
            HandleWeapons.LoadoutStruct loadout = playerHandleWeapons.GetPlayerLoadout();
            item1 = loadout.itemType1;
            item2 = loadout.itemType2;
        }

        if (isMyPlayer) {
            KeepHealthSynced();
            KeepAfflictionsSynced();
            KeepCameraFollowingObjectSynced();

        }
	}

    /// <summary>
    /// Without the back-off, health would keep differing until the SyncVar came back from the
    /// server, and a Command would go out every frame. For example, health drops from 10 to 7: one
    /// Command is sent, nothing more for 0.2 s, and after the SyncVar returns 7 the values match.
    /// </summary>
    void KeepHealthSynced() {
        if (playerHealthController != null && healthBackOffNoSend == false) {
            if (playerHealthController.playerHealthActual != health) {
                CmdSetNetworkedHealth(playerHealthController.playerHealthActual);
                healthBackOffNoSend = true;
                Invoke("ResetHealthBackOff", 0.2f);
            }

            // The networked maximum includes the booster: a controller maximum of 10 with a
            // booster of 2 sends 12.
            if ((playerHealthController.maxHealth + GlobalStats.healthBooster) != maxHealth) {
                CmdSetNetworkedMaxHealth(playerHealthController.maxHealth + GlobalStats.healthBooster);
                healthBackOffNoSend = true;
                Invoke("ResetHealthBackOff", 0.2f);
            }

        }
    }

    /// <summary>
    /// All eleven flags are compared in one pass and share one back-off flag, so several Commands
    /// can go out in the same frame before the 0.2 s pause.
    /// </summary>
    void KeepAfflictionsSynced() {
        if (drownBehavior != null && afflictionBackOffNoSend == false) {
            if (drownBehavior.seaSick != seaSick) {
                CmdSetSeaSick(drownBehavior.seaSick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.hypothermia != hypothermia) {
                CmdSetHypothermia(drownBehavior.hypothermia);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.cursed != cursed) {
                CmdSetCursed(drownBehavior.cursed);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.barnacleInfected != barnacleInfected) {
                CmdSetBarnacleInfected(drownBehavior.barnacleInfected);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }


            if (drownBehavior.bloodSick != bloodSick) {
                CmdSetBloodSick(drownBehavior.bloodSick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.oilSick != oilSick) {
                CmdSetOilSick(drownBehavior.oilSick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.jellySick != jellySick) {
                CmdSetJellySick(drownBehavior.jellySick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.ancientSick != ancientSick) {
                CmdSetAncientSick(drownBehavior.ancientSick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.heatSick != heatSick) {
                CmdSetHeatSick(drownBehavior.heatSick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.madness != madness) {
                CmdSetMadness(drownBehavior.madness);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

            if (drownBehavior.timeSick != timeSick) {
                CmdSetTimeSick(drownBehavior.timeSick);
                afflictionBackOffNoSend = true;
                Invoke("ResetAfflictionBackOff", 0.2f);
            }

        }
    }

    /// <summary>
    /// The follower's skeleton is preferred over objectFollowing; if both are null nothing is sent.
    /// </summary>
    void KeepCameraFollowingObjectSynced() {
        if (cameraBackOffNoSend == false && GameControllerBehavior.interiorCameraFollower != null) {
            GameObject objectToSend = GameControllerBehavior.interiorCameraFollower.skeleton;
            if (objectToSend == null) {
                objectToSend = GameControllerBehavior.interiorCameraFollower.objectFollowing;
            }

            if (objectToSend != null) {
                // objCameraIsViewing is not a SyncVar, so on a client that is not the host the
                // Command changes only the server's copy, and this comparison can keep differing;
                // the back-off then limits resends to one every 0.2 s.
                if (objCameraIsViewing != objectToSend) {
                    CmdSetObjectCameraIsViewing(objectToSend);
                    cameraBackOffNoSend = true;
                    Invoke("ResetCameraBackOff", 0.2f);
                }
            }

        }
    }

    void ResetCameraBackOff() {
        cameraBackOffNoSend = false;
    }

    void ResetAfflictionBackOff() {
        afflictionBackOffNoSend = false;
    }

    void ResetHealthBackOff() {
        healthBackOffNoSend = false;
    }


    IEnumerator RefreshSteamName() {
        yield return new WaitForSeconds(Random.Range(1f, 2f));

        // Runs once; an empty Steam name skips both refresh Commands.
        if (isMyPlayer && !string.IsNullOrEmpty(playerSteamName)) {
            CmdRefreshSteamName(playerSteamName);
            CmdRefreshSteamId(playerSteamId);
        }
    }

    IEnumerator GetPing() {
        // The random 5 to 10 s delay spreads the first ping reports of different players.
        yield return new WaitForSeconds(Random.Range(5f, 10f));

        while (isLocalPlayer) {
            if (!isServer) {
                // Reads the transport's round-trip time for the most recent client connection
                // every 2 s; zero or negative results are not sent, and the error byte is not
                // checked.
                if(NetworkManagerBehavior.mostRecentMultiClientConn != null && NetworkClient.allClients.Count > 0) {
                    NetworkConnection myConnection = NetworkManagerBehavior.mostRecentMultiClientConn;
                    byte error;
                    int pingInMs = NetworkTransport.GetCurrentRTT(myConnection.hostId, myConnection.connectionId, out error);
                    if (pingInMs > 0) {
                        CmdSetPlayerPing(pingInMs);
                    }
                }
                yield return new WaitForSeconds(2f);

            } else {
                // The host has no round trip to itself, so it reports 0 once and ends the
                // coroutine.
                CmdSetPlayerPing(0);
                yield break; //No need to do anything else if we're the server
            }
        }
    }

    /// <summary>
    /// UNET hooks receive the new value without assigning it, so each hook stores it itself; the
    /// local player's own DrownBehavior already holds the state, so only remote copies change their
    /// face object.
    /// </summary>
    void ShowSeaSickFace(bool show) {
        seaSick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(0, show);
        }
    }
    void ShowHypothermiaFace(bool show) {
        hypothermia = show;

        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(1, show);
        }
    }

    void ShowCursedFace(bool show) {
        cursed = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(2, show);
        }
    }

    void ShowBarnacelFace(bool show) {
        barnacleInfected = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(3, show);
        }
    }
    void ShowBloodSickFace(bool show) {
        bloodSick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(4, show);
        }
    }
    void ShowOilSickFace(bool show) {
        oilSick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(5, show);
        }
    }
    void ShowJellySickFace(bool show) {
        jellySick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(6, show);
        }
    }
    void ShowAncientSickFace(bool show) {
        ancientSick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(7, show);
        }
    }
    void ShowHeatSickFace(bool show) {
        heatSick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(8, show);
        }
    }
    void ShowMadnessFace(bool show) {
        madness = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(9, show);
        }
    }
    void ShowTimeSickFace(bool show) {
        timeSick = show;


        if (!isLocalPlayer && drownBehavior != null) {
            drownBehavior.ShowAfflictionFaceObject(10, show);
        }
    }

    /// <summary>
    /// Remote copies get playerHealth written, while the local player reads playerHealthActual in
    /// KeepHealthSynced.
    /// </summary>
    void SetNetworkedHealth(int newVal) {
        health = newVal;

        if (!isLocalPlayer) {
            HealthController healthController = this.GetComponent<HealthController>();
            if (healthController != null) {
                healthController.playerHealth = newVal;
            }
        }
    }

    /// <summary>
    /// Remote copies get the received maximum, which already includes the sender's booster.
    /// </summary>
    void SetNetworkedMaxHealth(int newVal) {
        maxHealth = newVal;

        if (!isLocalPlayer) {
            HealthController healthController = this.GetComponent<HealthController>();
            if (healthController != null) {
                healthController.maxHealth = newVal;
            }
        }
    }

    /// <summary>
    /// Commands run on the server; assigning a SyncVar there sends the value to all clients and
    /// triggers the hooks.
    /// </summary>
    [Command]
    void CmdSetPlayerPing(int newPing) {
        ping = newPing;
    }

    [Command]
    public void CmdSetNetworkedHealth(int newHealth) {
        health = newHealth;
    }

    [Command]
    void CmdSetNetworkedMaxHealth(int newMaxHealth) {
        maxHealth = newMaxHealth;
    }

    [Command]
    public void CmdRefreshSteamName(string steamName) {
        playerSteamName = steamName;
    }

    [Command]
    public void CmdRefreshSteamId(string steamId) {
        playerSteamId = steamId;
    }

    [Command]
    public void CmdSetSeaSick(bool ss) {
        seaSick = ss;
    }

    [Command]
    public void CmdSetHypothermia(bool ht) {
        hypothermia = ht;
    }

    [Command]
    public void CmdSetCursed(bool c) {
        cursed = c;
    }

    [Command]
    public void CmdSetBarnacleInfected(bool bi) {
        barnacleInfected = bi;
    }

    [Command]
    public void CmdSetBloodSick(bool bs) {
        bloodSick = bs;
    }

    [Command]
    public void CmdSetOilSick(bool oi) {
        oilSick = oi;
    }

    [Command]
    public void CmdSetJellySick(bool js) {
        jellySick = js;
    }

    [Command]
    public void CmdSetAncientSick(bool a) {
        ancientSick = a;
    }

    [Command]
    public void CmdSetHeatSick(bool he) {
        heatSick = he;
    }

    [Command]
    public void CmdSetMadness(bool md) {
        madness = md;
    }

    [Command]
    public void CmdSetTimeSick(bool ts) {
        timeSick = ts;
    }

    /// <summary>
    /// Passes when the text equals the server's lobby password, or when the sender's Steam id is a
    /// friend of the host's account; otherwise the player is brigged immediately with an
    /// explanation.
    /// </summary>
    [Command]
    void CmdServerRcvPlaintextLobbyPass(string plaintext) {
        //plaintext has to match the lobby pass OR be a friend of the host to pass this check
        if (plaintext == NetworkManagerBehavior.plainTextLobbyPassForCheck) {
            passedPlaintextCheck = true;
        }
        else if (ThisPlayerIsMyFriend(new CSteamID(ulong.Parse(playerSteamId)))) {
            passedPlaintextCheck = true;
        }
        else {
            PlayerNetworking playerNetworking = GetComponent<PlayerNetworking>();
            playerNetworking.CallRpcRequestPlayerToBrig(gameObject, 10f, true, "Auto-kicked: Not Steam friends with host. You must join using the lobby password in the online menu.");
        }

    }

    /// <summary>
    /// Uses the Steam client running on the server, so the relationship is checked against the
    /// host's account; without Steam it returns false.
    /// </summary>
    private bool ThisPlayerIsMyFriend(CSteamID steamID) {
        if (SteamManager.Initialized) {
            return SteamFriends.GetFriendRelationship(steamID) == EFriendRelationship.k_EFriendRelationshipFriend;
        }

        return false;
    }

    [Command]
    public void CmdSetObjectCameraIsViewing(GameObject go) {
        // A null object leaves the previous camera target on the server.
        if (go != null)
            objCameraIsViewing = go;
    }
}
