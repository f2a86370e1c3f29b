/*
 * Runs on every networked player object, keeps it across scene loads, adds it to the shared player
 * list, and ties the local player's instance to the static hooks the game reads. On the server
 * instance it checks lobby members against a ban list and, two seconds later, checks connected
 * players' ids, disconnecting any match through KickPlayer. Clients send commands that the server
 * checks before it changes shared state or relays an RPC to all clients: doors, console seats,
 * scales, lobby messages, and power moved between the sub's systems. Static events announce
 * players joining or leaving mid-game and are cleared when the game ends.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Steamworks;
using NATTraversal;

public partial class PlayerNetworking : NetworkBehaviour
{
	public NetworkIdentity myNetworkIdentity;
	public string gameScene;
    public GameObject GameSessionOptionsPrefab;
    public GameObject LoaderPrefab;
    public GameObject lobbyMessagePrefab;
    private GameObject myRenderer;
    /// <summary>
    /// Together with dispenserArr, caches the dispenser lookup across all players until
    /// ClearAllStatics resets it.
    /// </summary>
    private static bool grabbedTorpedoDispensers;
    private static TorpedoDispenserBehavior[] dispenserArr;
    private AlertArrowFollowBehavior alertArrowScript;

    [SerializeField]
    private string myNetID;
    private Text myHelpMessageText;
	private MoveCharacter myMoveCharacter;
    /// <summary>
    /// previousXScale and currentXScale hold the renderer's x scale from the last two checks, so
    /// Update sends a command only when the scale has changed.
    /// </summary>
    private float previousXScale;
    private float currentXScale;
    /// <summary>
    /// The isLocalPlayer and isServer values are recorded in Start so OnDestroy decides
    /// unsubscribing and leave events from what the object was at startup.
    /// </summary>
    private bool isLocalPlayerOriginal;
    private bool isServerOriginal;
    private bool askedForSpawnObjs;
    /// <summary>
    /// Keeps Update from starting more than one mid-game join request.
    /// </summary>
    private bool requestedFireMidgameJoiningEvent;
    public bool deleteMeRequestSpawnObjs;
    private object weaponsLock = new object();
    private object navigationLock = new object();
    /// <summary>
    /// These static events outlive any single player; AllEventsNull drops every subscriber when the
    /// game ends.
    /// </summary>
    public static event SubmarineDamageEvents SubmarineDamageCrash;
    public static event SubmarineDamageEvents SubmarineDamageDynamite;
    public delegate void PlayerJoinedMidGameEvents(GameObject player);
    public static event PlayerJoinedMidGameEvents PlayerJoinedMidgame;
    public static event PlayerJoinedMidGameEvents PlayerLeftMidGame;

    void Start()
	{
		// The player object must survive the switch from lobby to game scene, so it is not
		// destroyed on load.
		DontDestroyOnLoad(gameObject);
		myNetworkIdentity = GetComponent<NetworkIdentity>();
		myMoveCharacter = GetComponent<MoveCharacter>();

        // First get the renderer.
        myRenderer = transform.Find("Renderers").gameObject;

        // Stored as a string in a serialized field so the id can be seen in the inspector.
        myNetID = myNetworkIdentity.netId.ToString();
        NetworkManagerBehavior.allPlayersInGame.Add(gameObject);
        Debug.Log("Added player " + this.gameObject + " to allPlayersInGame list");
        // OnDestroy reads this copy to decide whether to raise PlayerLeftMidGame.
        this.isServerOriginal = isServer;
        if (this.isServer)
        {
            // Only the server runs the ban checks, because only it can disconnect clients.
            this.StartCoroutine(this.KickPlayersOnBanList());
        }
        if (isLocalPlayer)
        {
            this.isLocalPlayerOriginal = true;
            NetworkManagerBehavior.ranMultiClientConnect = true;
            this.CallCmdSetPlayerLoadedGame();
            // Only the first local player fills the static slots and subscribes, so a later local
            // instance does not add the handlers a second time.
            if (NetworkManagerBehavior.myLocalPlayer == null)
            {
                NetworkManagerBehavior.OnStartGame += InvokeSendInfoAboutMyPlayerToNewPlayers;
                // Both OnGameEnd handlers remove themselves when they run, so each subscription
                // fires once.
                NetworkManagerBehavior.OnGameEnd += AllEventsNull;
                NetworkManagerBehavior.OnGameEnd += ClearAllStatics;
                PlayerJoinedMidgame += this.MidGameSendInfoAboutMyPlayerToNewPlayers;

                NetworkManagerBehavior.myLocalPlayer = this.gameObject;
                NetworkManagerBehavior.myPlayerNetworking = this;
                NetworkManagerBehavior.myPlayerControllerID = playerControllerId;
                NetworkManagerBehavior.myPlayerID = myNetworkIdentity.netId;

                if (SteamManager.Initialized)
                {
                    CSteamID steamId = SteamUser.GetSteamID();
                    string name = SteamFriends.GetFriendPersonaName(steamId);
                }
            }

            if (isServer)
            {
                // The host also creates the shared interior loader and session options object, so
                // they exist once for the match.
                this.StartCoroutine(this.CreateSubInteriorLoader());
                GameObject go = (GameObject)Instantiate(GameSessionOptionsPrefab);
                NetworkServer.Spawn(go);
            }

        }
        else
        {
            // Remote players send their info after half a second instead of waiting for
            // OnStartGame.
            Invoke("InvokeSendInfoAboutMyPlayerToNewPlayers", 0.5f);
        }
    }

    private void OnDestroy()
    {
        if (NetworkManagerBehavior.allPlayersInGame != null)
        {
            NetworkManagerBehavior.allPlayersInGame.Remove(this.gameObject);
            Debug.Log("Removed player " + this.gameObject + " from allPlayersInGame list");
        }
        else
        {
            Debug.LogError("Failed to remove player from NetworkManagerBehavior.allPlayersInGame because the list was null.");
        }
        // Only the handlers added in Start are removed here; the OnGameEnd handlers remove
        // themselves.
        if (this.isLocalPlayerOriginal)
        {
            NetworkManagerBehavior.OnStartGame -= InvokeSendInfoAboutMyPlayerToNewPlayers;
            PlayerJoinedMidgame -= this.MidGameSendInfoAboutMyPlayerToNewPlayers;
        }
        // The leave event fires only on the host, in the main scene, before the game has ended,
        // while still connected, and for a player object other than the host's own.
        if (this.isServerOriginal
         && SceneManager.GetActiveScene().name == "StableMainScene"
         && !NetworkManagerBehavior.gameOverFired
         && !NetworkManagerBehavior.firedOnGameEndEvent
         && NetworkManager.singleton.IsClientConnected()
         && NetworkManagerBehavior.myLocalPlayer != null
         && NetworkManagerBehavior.myLocalPlayer != this.gameObject
         && PlayerLeftMidGame != null)
        {
            Debug.Log("MidGameLeaving: Calling PlayerLeftMidGame Event");
            PlayerLeftMidGame(this.gameObject);
        }
        // Pending invokes and coroutines are stopped so none of them run against a destroyed
        // object.
        this.CancelInvoke();
        this.StopAllCoroutines();
    }

    private void ClearAllStatics()
    {
        grabbedTorpedoDispensers = false;
        dispenserArr = null;
        NetworkManagerBehavior.OnGameEnd -= ClearAllStatics;
    }

    private void AllEventsNull()
    {
        PlayerJoinedMidgame = null;
        PlayerLeftMidGame = null;
        SubmarineDamageDynamite = null;
        SubmarineDamageCrash = null;
        NetworkManagerBehavior.OnGameEnd -= AllEventsNull;
    }

    /// <summary>
    /// Waits six frames before sending the lobby button command.
    /// </summary>
    IEnumerator WaitThenCreatePlayerListing(string name, GameObject playerObjectToSend)
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        this.CallCmdCreateLobbyPlayerButton(name, playerObjectToSend);
    }

    /// <summary>
    /// Waits one frame before spawning the loader on the server.
    /// </summary>
    IEnumerator CreateSubInteriorLoader()
    {
        yield return null;
        GameObject pickupGO = (GameObject)Instantiate(LoaderPrefab);
        NetworkServer.Spawn(pickupGO);
    }

    /// <summary>
    /// Searches the scene only on the first call; later calls return the cached array, even if
    /// dispensers were added since, until ClearAllStatics resets the flag.
    /// </summary>
    public TorpedoDispenserBehavior[] GetDispensors()
    {
        if (!grabbedTorpedoDispensers)
        {
            dispenserArr = FindObjectsOfType<TorpedoDispenserBehavior>();
            grabbedTorpedoDispensers = true;
        }
        return dispenserArr;
    }

    void Update()
    {
        if (isLocalPlayer
         && CheckForScaleChange())
        {
            this.CallCmdUpdatePlayerScale(this.currentXScale);
        }
        // Only a non-host local player that is joining mid-game asks for the join event, and only
        // once it is in the main scene.
        if (isLocalPlayer
         && !this.requestedFireMidgameJoiningEvent
         && !isServer
         && MidGameJoiningHandler.singleton != null
         && MidGameJoiningHandler.singleton.joiningMidgame)
        {
            if (SceneManager.GetActiveScene().name == "StableMainScene")
            {
                this.StartCoroutine(this.RequestMidgameJoinEventForPlayer());
                this.requestedFireMidgameJoiningEvent = true;
            }
        }
    }
    IEnumerator KickPlayersOnBanList()
    {
        // Waits one frame before reading the lobby so the server's own setup in Start finishes
        // first.
        yield return null;

        // Kick Banned Test Players.
        List<string> steamIds = this.GetSteamLobbyMembers();
        foreach (string steamId in steamIds)
        {
            if (TeldavikSteamManager.singleton.steamBannedIds.Contains(steamId))
            {
                this.KickPlayersWithSteamId(steamId);
            }
        }

        // The id check starts only after the ban-list pass, as a separate coroutine with its own
        // two-second wait.
        this.StartCoroutine(this.KickSteamFakers());

        yield break;
    }

    IEnumerator KickSteamFakers()
    {
        // Wait for players to connect and receive ids.
        yield return new WaitForSeconds(2.0f);

        // Compare each player's steam ID to see if they're faked!
        List<string> connectedSteamIds = this.GetPlayerSteamIds();
        foreach (string steamId in connectedSteamIds)
        {
            // A player with a null or empty id is kicked as well as one whose id the Steam manager
            // refuses.
            if (String.IsNullOrEmpty(steamId)
             || !TeldavikSteamManager.singleton.steamIdAllowed(steamId))
            {
                this.KickPlayersWithSteamId(steamId);
            }
        }

        yield break;
    }

    List<string> GetSteamLobbyMembers()
    {
        List<string> steamIds = new List<string>();
        // The lobby id comes from a static value; each member id is added as its 64-bit number in
        // decimal text so it can be compared with the string ban list.
        CSteamID lobbyId = new CSteamID(TeldavikSteamLobbyAttempt.lobbyID);
        int numLobbyMembers = SteamMatchmaking.GetNumLobbyMembers(lobbyId);
        for (int i = 0; i < numLobbyMembers; i++)
        {
            CSteamID tempId = SteamMatchmaking.GetLobbyMemberByIndex(lobbyId, i);
            steamIds.Add(tempId.m_SteamID.ToString());
        }
        return steamIds;
    }

    List<string> GetPlayerSteamIds()
    {
        List<string> ids = new List<string>();
        // Players without a PlayerIdentification component are skipped, so the list can be shorter
        // than allPlayersInGame.
        foreach (GameObject player in NetworkManagerBehavior.allPlayersInGame)
        {
            PlayerIdentification temp = player.GetComponent<PlayerIdentification>();
            if (temp != null)
            {
                ids.Add(temp.playerSteamId);
            }
        }
        return ids;
    }

    /// <summary>
    /// Finds the server connection that owns the player's network id and disconnects it; a null
    /// player, a missing NetworkIdentity or no owning connection leaves everyone connected.
    /// </summary>
    public void KickPlayer(GameObject player)
    {
        if (player == null)
        {
            return;
        }
        var identity = player.GetComponent<NetworkIdentity>();
        NetworkConnection conn = null;
        if (identity != null)
        {
            foreach (var connection in NetworkServer.connections)
            {
                foreach (var objId in connection.clientOwnedObjects)
                {
                    if (objId == identity.netId)
                    {
                        conn = connection;
                        break;
                    }
                }
            }
        }
        if (conn != null)
        {
            conn.Disconnect();
        }
    }

    private void KickPlayersWithSteamId(string steamId)
    {
        // Loops over a copy so the shared list can change while players are being kicked.
        foreach (GameObject player in NetworkManagerBehavior.allPlayersInGame.ToList())
        {
            PlayerIdentification temp = player.GetComponent<PlayerIdentification>();
            // Both ids treat null as empty, so a null target id matches players whose id is null
            // or empty.
            if (temp != null && (temp.playerSteamId ?? "") == (steamId ?? ""))
            {
                this.KickPlayer(player);
            }
        }
    }

    /// <summary>
    /// Shifts the last reading into previousXScale before reading the new one, so each call
    /// compares with the previous frame. Example: currentXScale starts at 0, so the first frame at
    /// scale 1 reports a change; flipping to -1 later reports another.
    /// </summary>
    private bool CheckForScaleChange()
    {
        if (myRenderer != null)
        {
            this.previousXScale = this.currentXScale;
            this.currentXScale = myRenderer.transform.localScale.x;
            if (this.currentXScale != this.previousXScale)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear scan of every NetworkIdentity in the scene; returns the first match or null when none
    /// has that id.
    /// </summary>
    public static GameObject FindObjectWithNetworkID(NetworkInstanceId findID)
    {
        NetworkIdentity[] foundObjects = GameObject.FindObjectsOfType<NetworkIdentity>();
        foreach (NetworkIdentity netIdScript in foundObjects)
        {
            if (netIdScript.netId == findID)
            {
                return netIdScript.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Waits three frames after entering the main scene before asking the server to announce the
    /// join.
    /// </summary>
    IEnumerator RequestMidgameJoinEventForPlayer()
    {
        yield return null;
        yield return null;
        yield return null;
        this.CallCmdFireMidgameJoinEventForPlayer();
    }

    [Command]
    private void CmdFireMidgameJoinEventForPlayer()
    {
        // The server relays the request so every client raises the event for this player object.
        this.CallRpcFireMidgameJoinEventForPlayer();
    }
    [ClientRpc]
    private void RpcFireMidgameJoinEventForPlayer()
    {
        // The joining player's own instance does not raise the event; errors from handlers are
        // caught and only their message is logged.
        if (!isLocalPlayer
         && PlayerJoinedMidgame != null)
        {
            Debug.Log("MidGameJoining: Calling PlayerJoinedMidgame Event");
            try
            {
                PlayerJoinedMidgame(this.gameObject);
            }
            catch (Exception e)
            {
                Debug.LogError("Threw error running PlayerNetworking.PlayerJoinedMidgame: " + e.Message);
            }
        }
    }

    //Anything that spawns on every client should run this function on the server as a command.
    [Command]
    public void CmdSpawnObject(GameObject obj)
    {
        NetworkServer.Spawn(obj);
    }

    //There is a networked transform on door that syncs it's position. Door open and close must trigger on all players in a networked match so it needs to be a command/rpc
    [Command]
    public void CmdOpenNetworkedDoor(GameObject doorObj)
    {
        // Runs on the server: sets the synced open flag and the server's animator, and logs an
        // error when the object or its DoorBehaviorScript is missing.
        if (doorObj != null)
        {
            DoorBehaviorScript doorScript = doorObj.GetComponent<DoorBehaviorScript>();
            if (doorScript != null)
            {
                doorScript.NetworkdoorOpen = true;
                doorScript.SetAnimatorDoorOpen(true);
            }
            else
            {
                Debug.LogError("DoorBehaviorScript doorScript was null when running PlayerNetworking.CmdOpenNetworkedDoor()");
            }
        }
        else
        {
            Debug.LogError("GameObject doorObj was null when running PlayerNetworking.CmdOpenNetworkedDoor()");
        }
    }
    [Command]
    public void CmdRequestConsoleAccess(GameObject consoleID, GameObject playerID, bool entering)
    {
        if (consoleID != null)
        {
            Console consoleScript = consoleID.GetComponent<Console>();
            GameObject playerGO = playerID;
            if (consoleScript != null && playerGO != null)
            {
                // A player may enter only an unoccupied console and leave only a console they are
                // using; any other request is dropped without an RPC.
                if (entering == true && consoleScript.occupied == false)
                {
                    this.CallRpcSetNewConsolePlayer(consoleID, playerID, entering);
                }
                else if (entering == false && consoleScript.playerUsing == playerGO)
                {
                    this.CallRpcSetNewConsolePlayer(consoleID, playerID, entering);
                }
            }
            else
            {
                Debug.Log("Console or Player was not found when running CmdRequestConsoleAccess()");
            }
        }
        else
        {
            Debug.LogError("Could not find GameObject consoleID in PlayerNetworking.CmdRequestConsoleAccess()");
        }
    }
    [Command]
    public void CmdSetPlayerScale(GameObject player, Vector3 scale, float time)
    {
        // The server only checks that the player exists, then tells every client to apply the
        // temporary scale for the given time.
        if (player != null)
        {
            this.CallRpcSetPlayerScale(player, scale, time);
        }
    }
    [ClientRpc]
    public void RpcSetPlayerScale(GameObject player, Vector3 scale, float time)
    {
        if (player != null)
        {
            MoveCharacter characterScript = player.GetComponent<MoveCharacter>();
            if (characterScript != null)
            {
                characterScript.SetPlayerScaleTemporary(scale, time);
            }
        }
    }
    [Command]
    public void CmdSetEnemyScale(GameObject player, Vector3 scale)
    {
        if (player != null)
        {
            this.CallRpcSetEnemyScale(player, scale);
        }
    }
    [ClientRpc]
    public void RpcSetEnemyScale(GameObject player, Vector3 scale)
    {
        if (player != null)
        {
            // Unlike player scaling, the scale is set directly and stays set.
            player.transform.localScale = scale;
        }
    }
    [ClientRpc]
    public void RpcSetNewConsolePlayer(GameObject consoleID, GameObject playerID, bool entering)
    {
        if (consoleID != null)
        {
            Console consoleScript = consoleID.GetComponent<Console>();
            GameObject playerGO = playerID;
            if (playerGO != null && consoleScript != null)
            {
                if (entering == true)
                {
                    consoleScript.Engage(playerGO);
                    Debug.Log("Engage RPC ran on PlayerNetworking");
                }
                else if (entering == false)
                {
                    consoleScript.Disengage();
                    Debug.Log("Disengage RPC ran on PlayerNetworking");
                }
            }
            else
            {
                Debug.LogError("Player or Console component was null when running PlayerNetworking.RpcSetNewConsolePlayer()");
            }
        }
        else
        {
            Debug.LogError("GameObject consoleID not found when running PlayerNetworking.RpcSetNewConsolePlayer()");
        }
    }
    [Command]
    public void CmdMakeLobbyMessage(string request_string)
    {
        // The text is set on the new object before it is spawned to clients.
        GameObject lobbyTextObj = (GameObject)Instantiate(lobbyMessagePrefab);
        TextNetworking textNetworkingScript = lobbyTextObj.GetComponent<TextNetworking>();
        textNetworkingScript.SetThisText(request_string);
        NetworkServer.Spawn(lobbyTextObj);
    }
    [Command]
    public void CmdRequestPowerChange(int powerType, bool increase)
    {
        // Each power level step moves one unit between the shared pool subPower and one system, so
        // the total stays constant. Types 1 to 4 are shields, lights, engines and weapons, each
        // capped at 3; an unknown type changes nothing. Example: subPower 2 and shields 3, an
        // increase is refused; a decrease gives shields 2 and subPower 3.
        SubStats subStats = GameControllerBehavior.subStats;
        if (subStats != null)
        {
            //shields = 1
            if (powerType == 1)
            {
                if (increase && subStats.subPower > 0 && subStats.subShieldsPower < 3)
                {
                    subStats.NetworksubPower -= 1;
                    subStats.NetworksubShieldsPower += 1;
                }
                else if (!increase && subStats.subShieldsPower > 0)
                {
                    subStats.NetworksubShieldsPower -= 1;
                    subStats.NetworksubPower += 1;
                }
            }
            //lights = 2
            else if (powerType == 2)
            {
                if (increase && subStats.subPower > 0 && subStats.subLightsPower < 3)
                {
                    subStats.NetworksubPower -= 1;
                    subStats.NetworksubLightsPower += 1;
                }
                else if (!increase && subStats.subLightsPower > 0)
                {
                    subStats.NetworksubLightsPower -= 1;
                    subStats.NetworksubPower += 1;
                }
            }
            //engines = 3
            else if (powerType == 3)
            {
                if (increase && subStats.subPower > 0 && subStats.subEnginePower < 3)
                {
                    subStats.NetworksubPower -= 1;
                    subStats.NetworksubEnginePower += 1;
                }
                else if (!increase && subStats.subEnginePower > 0)
                {
                    subStats.NetworksubEnginePower -= 1;
                    subStats.NetworksubPower += 1;
                }
            }
            //guns = 4
            else if (powerType == 4)
            {
                if (increase && subStats.subPower > 0 && subStats.subWeaponsPower < 3)
                {
                    subStats.NetworksubPower -= 1;
                    subStats.NetworksubWeaponsPower += 1;
                }
                else if (!increase && subStats.subWeaponsPower > 0)
                {
                    subStats.NetworksubWeaponsPower -= 1;
                    subStats.NetworksubPower += 1;
                }
            }
        }
        else
        {
            Debug.LogError("SubStats subStats was null in PlayerNetworking.CmdRequestPowerChange()");
        }
    }
    [Command]
    public void CmdRequestPowerChangeConsole(GameObject powerConsole, bool increase)
    {
        SubStats subStats = GameControllerBehavior.subStats;
        if (powerConsole != null && subStats != null)
        {
            WeaponsPowerConsoleBehavior weaponsPowerScript = powerConsole.GetComponent<WeaponsPowerConsoleBehavior>();
            if (weaponsPowerScript != null)
            {
                // Uses the same pool as CmdRequestPowerChange, but the weapons console is capped
                // at 2. Example: powerAmount 1 and subPower 1, an increase gives powerAmount 2 and
                // subPower 0.
                if (increase && subStats.subPower > 0 && weaponsPowerScript.powerAmount < 2)
                {
                    subStats.NetworksubPower -= 1;
                    weaponsPowerScript.NetworkpowerAmount += 1;
                }
                else if (!increase && weaponsPowerScript.powerAmount > 0)
                {
                    weaponsPowerScript.NetworkpowerAmount -= 1;
                    subStats.NetworksubPower += 1;
                }
            }
            else
            {
                Debug.LogError("Trying to change power without a weapons power console.");
            }
        }
        else
        {
            Debug.LogError("SubStats subStats or GameObject powerConsole were null when running PlayerNetworking.CmdRequestPowerChangeConsole()");
        }
    }
}
