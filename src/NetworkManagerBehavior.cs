/*
 * Runs the game's networking on top of the NobleConnect UNet manager. It hosts or joins sessions
 * over LAN, using a fixed port 7777 and a NetworkDiscovery broadcast, or from a Steam lobby
 * endpoint, and finds the machine's local IPs for that. It drives the game phases by polling lists
 * of players that have reached each load stage and raising static events once all have arrived.
 * Session state lives in static fields shared with other classes, and Update prunes destroyed
 * players from the shared lists every frame. The server side runs coroutines for loadout
 * readiness, leaving caves, spawning the sub interior and detecting game over. Ending a session
 * goes through CallFireOnGameEnd, which raises the end events in order, saves stats, clears
 * statics, stops host or client and restarts through MasterRestarterBehavior.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public partial class NetworkManagerBehavior : NobleConnect.UNet.NobleNetworkManager
{
    //Client/call info
    public static short myPlayerControllerID;
    /// <summary>
    /// The static session state below is shared with other classes and outlives scene loads. It
    /// returns to these initial values only in ResetAllStatics, which runs when this object is
    /// destroyed.
    /// </summary>
    public static PlayerNetworking myPlayerNetworking;
    public static PlayerNetworkingChannel4 myChannel4Networking;
    public static GameObject myLocalPlayer;
    public static GameObject myPlayerListingButton;
    public static GameModes gameMode = GameModes.Multiplayer;

    public static NetworkInstanceId myPlayerID;

    public delegate void NetworkLevelEvents();

    /// <summary>
    /// numPlayersLoadedGame and numPlayersLoadoutReady are recomputed from the instance lists in
    /// CalculateNumReadyPlayers on the server each Update. numPlayersLoadedCave is only zeroed
    /// here, when a cave is left.
    /// </summary>
    public static int numPlayersLoadedGame = 0;
    public static int numPlayersLoadedCave = 0;
    public static int numPlayersLoadoutReady = 0;
    /// <summary>
    /// CheckGameOverConditions compares this count against crewMembers.Count, so it must count the
    /// same crew that list holds.
    /// </summary>
    public static int numPlayersDead = 0;
    public static bool gameStarted = false;
    /// <summary>
    /// These three are one-shot latches for start loadout, game over and game end. Only
    /// ResetAllStatics turns them back to false.
    /// </summary>
    public static bool firedOnStartLoadout = false;
    public static bool gameOverFired = false;
    public static bool firedOnGameEndEvent = false;
    /// <summary>
    /// Rewritten every Update. It is always false on clients, because only the server computes
    /// readiness.
    /// </summary>
    public static bool allLobbyPlayersReady = false;
    public static bool loadedMainGameScene = false;
    public static bool isLANHost = false;
    public static bool LANGame = false;
    public static bool onlineGame = false;
    /// <summary>
    /// OnClientConnect sets this. The 20-second LAN join timeout reads it to decide whether the
    /// join failed.
    /// </summary>
    public static bool ranMultiClientConnect = false;
    public static bool readyToCreateSubInterior = false;
    public static bool allPlayersLoadedStableMainScene = false;
    public static bool getAllAdaptersFailed = false; //Boolean related to checking multiple interfaces for our IPv6
    /// <summary>
    /// Acts as a lower bound: readiness needs at least this many loaded players, and the advertised
    /// player count is never below it.
    /// </summary>
    public static int numSteamPlayers = 1;
    public static int maxPlayersBetweenSteamAndUNet = 1;

    #region Events
    public static event NetworkLevelEvents OnAllPlayersLoadedCave;
    public static event NetworkLevelEvents LeaveCave;
    public static event NetworkLevelEvents OnAllPlayersLoadoutReady;
    public static event NetworkLevelEvents OnStartGame;
    public static event NetworkLevelEvents OnGameOver;
    public static event NetworkLevelEvents OnStartLoadout;
    public static event NetworkLevelEvents OnGameEndEarly;
    public static event NetworkLevelEvents OnGameEnd;
    public static event NetworkLevelEvents OnGameEndLate;
    #endregion

    //LAN
    private NetworkDiscovery myNetworkDiscovery;
    private bool m_ShowServer = false;

    //Steam & Internet
    public static int numTimesToListenForTimeout = 5;
    public static ulong natHelperGUID = 0;
    /// <summary>
    /// Stays null until GetPrivateIP finishes, then holds either a parsable address or "Nil".
    /// StartDiscoveryBroadcast keeps retrying while it is null or empty.
    /// </summary>
    public static string privateIP = null;
    public static string privateIPv6 = null;
    public static string currentScene = "unset";
    public static string submarineScene = "unselected";
    public static string plainTextLobbyPassForCheck = "Nil";
    private bool foundMatches = false;
    /// <summary>
    /// GetPrivateIP appends one entry for each up interface that has an address, and only
    /// ResetAllStatics empties the list.
    /// </summary>
    public static List<IPNamePair> allPrivateIPs = new List<IPNamePair>();
    /// <summary>
    /// Holds the first connection OnClientConnect receives in this instance. Later connections are
    /// only logged.
    /// </summary>
    private UnityEngine.Networking.NetworkConnection clientConnectionActuallyUsed;

    //Connection info
    public static ulong hostGUID = 0;
    public static string hostPublicIP = null;
    public static string hostPrivateIP = null;
    public static string hostPrivateIPv6 = null;
    public static string hostLobbyName = null;
    public static string hostLobbyPassword = null;
    /// <summary>
    /// StartClientFromSteamLobby parses these strings into the endpoint it connects to, treating
    /// "Nil" as empty.
    /// </summary>
    public static string hostEndpointIP = null;
    public static string hostEndpointPort = null;
    /// <summary>
    /// OnServerPrepared writes these only when this instance hosts an online game as LAN host.
    /// </summary>
    public static string hostOwnedEndpointIP = null;
    public static string hostOwnedEndpointPort = null;
    public static string LANLobbyName = null;
    
    //Player objects
    public static List<GameObject> allPlayersInGame = new List<GameObject>();
    public static List<GameObject> crewMembers = new List<GameObject>();
    public static List<SkeletonBehavior> deadBodies = new List<SkeletonBehavior>();
    /// <summary>
    /// Other code adds players here as they reach each stage. Polling coroutines compare these
    /// sizes with allPlayersInGame.Count, so a player added twice would end a wait early.
    /// </summary>
    public List<GameObject> playersLoadedGame = new List<GameObject>();
    public List<GameObject> playersLoadedCave = new List<GameObject>();
    public List<GameObject> playersLoadedSubInterior = new List<GameObject>();
    public List<GameObject> playersLoadedStableMainScene = new List<GameObject>();
    public List<GameObject> playersLoadoutReady = new List<GameObject>();

    /// <summary>
    /// Stays false until CheckForInternetConnection succeeds, and that check is only started when
    /// Start runs in PlayMenu.
    /// </summary>
    public bool onlineReady
    {
        get
        {
            return (hasInternetConnection && SteamManager.Initialized);
        }
    }

    private TcpClient IPFetcher;
    private NetworkStream stream;
    /// <summary>
    /// FireOnGameEnd runs its teardown only while hasDisabled is false, and sets it back to true.
    /// The teardown therefore happens once each time the flag is cleared; with the initial value of
    /// true it does nothing.
    /// </summary>
    public bool hasInternetConnection = false;
    public bool hasDisabled = true;
    /// <summary>
    /// Cleared when the internet check finishes, whether or not it succeeded.
    /// </summary>
    private bool stillCheckingForInternet = true;

    /// <summary>
    /// Updated on every client connect, unlike clientConnectionActuallyUsed, which keeps only the
    /// first connection.
    /// </summary>
    public static UnityEngine.Networking.NetworkConnection mostRecentMultiClientConn;
    /// <summary>
    /// Limits the successful-connect analytics report to one per instance.
    /// </summary>
    private bool loggedConnected = false;

    /// <summary>
    /// One-shot latch so the broadcast shutdown in Update happens only once.
    /// </summary>
    public bool leftSteamLobby = false;

    //---Unity Native Methods---

    public override void Awake()
    {
        // Transport limits are written to connectionConfig before base.Awake() is called. The
        // relay flag and region come from saved options, with the region stored as an int and cast
        // to NobleConnect's enum, so the stored int must match that enum's values.
        connectionConfig.NetworkDropThreshold = 85;
        connectionConfig.AcksType = UnityEngine.Networking.ConnectionAcksType.Acks128;
        connectionConfig.MaxSentMessageQueueSize = 150;
        connectionConfig.MaxCombinedReliableMessageCount = 15;
        connectionConfig.MaxCombinedReliableMessageSize = 150;
        connectionConfig.FragmentSize = 600;
        forceRelayConnection = OptionsData.forceRelays;
        region = (NobleConnect.GeographicRegion)OptionsData.relayRegionInt;

        base.Awake();
    }

    public override void Start()
    {
        // Subscribes the scene handler and starts the IP scan on every start. The active menu then
        // decides the rest: MainMenu gets a LAN-only host when no server is running yet, and
        // PlayMenu starts the internet check that feeds onlineReady.
        base.Start();
        SceneManager.sceneLoaded += CallSceneChanged;
        myNetworkDiscovery = GetComponent<NetworkDiscovery>();

        StartCoroutine(GetPrivateIP());

        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            if (!NetworkServer.active)
            {
                StartHostLANOnly();
            }
        }
        else if (SceneManager.GetActiveScene().name == "PlayMenu")
        {
            StartCoroutine(CheckForInternetConnection());
        }
    }


    private void OnEnable()
    {
        EnableAll();
    }
    /// <summary>
    /// Handler wiring lives here so it can be run again after AllEventsNull has wiped it. C# events
    /// accept duplicate subscriptions, so calling this twice without clearing first makes each
    /// handler run twice.
    /// </summary>
    public void EnableAll()
    {
        OnAllPlayersLoadoutReady += ChangeToGameScene;
        TeldavikSteamLobbyAttempt.OnMatchDataReady += StartClientFromSteamLobby;
        // StopDiscoveryBroadcast is attached to OnGameEndEarly, the first of the three end events
        // raised in FireOnGameEnd.
        OnGameEndEarly += StopDiscoveryBroadcast;
    }

    /// <summary>
    /// Removes every subscriber, including handlers other classes added. The events then stay
    /// silent until EnableAll and those classes subscribe again, and the later -= calls in
    /// OnDisable have nothing to remove.
    /// </summary>
    public void AllEventsNull()
    {
        OnAllPlayersLoadedCave = null;

        LeaveCave = null;

        OnAllPlayersLoadoutReady = null;

        OnStartGame = null;

        OnGameOver = null;

        OnStartLoadout = null;

        OnGameEndEarly = null;

        OnGameEnd = null;

        OnGameEndLate = null;
        Debug.Log("AllEventsNull ran on NetworkManagerBehavior.");
    }

    /// <summary>
    /// Reports only whether anyone is subscribed to OnStartLoadout, not whether it has fired;
    /// firedOnStartLoadout tracks that.
    /// </summary>
    public static bool CheckOnStartLoadout()
    {
        if (OnStartLoadout != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Teardown runs in this order: base cleanup, events, statics, then pending Invoke calls on
    /// this object (such as the StartDiscoveryBroadcast retry or a pending InitializeScene) and its
    /// running coroutines.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        AllEventsNull();
        ResetAllStatics();
        CancelInvoke();
        StopAllCoroutines();
    }

    /// <summary>
    /// Reverses the sceneLoaded subscription made in Start and the three subscriptions made in
    /// EnableAll.
    /// </summary>
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= CallSceneChanged;
        OnAllPlayersLoadoutReady -= ChangeToGameScene;
        TeldavikSteamLobbyAttempt.OnMatchDataReady -= StartClientFromSteamLobby;
        OnGameEndEarly -= StopDiscoveryBroadcast;
    }

    /// <summary>
    /// Returns the statics to their initial values and empties the shared lists plus several
    /// instance lists, so a later instance starts a session from scratch. Clear keeps the same list
    /// objects, unlike the pruning in Update.
    /// </summary>
    private void ResetAllStatics()
    {
        myPlayerControllerID = 0; 
        myPlayerNetworking = null;
        myChannel4Networking = null;
        myLocalPlayer = null;
        myPlayerID = NetworkInstanceId.Invalid;
        myPlayerListingButton = null;
        numPlayersLoadedGame = 0;
        numPlayersLoadedCave = 0;
        numPlayersLoadoutReady = 0;
        numPlayersDead = 0;
        gameStarted = false;
        firedOnStartLoadout = false;
        gameOverFired = false;
        firedOnGameEndEvent = false;
        allLobbyPlayersReady = false;
        loadedMainGameScene = false;
        isLANHost = false;
        LANGame = false;
        onlineGame = false;
        ranMultiClientConnect = false;
        readyToCreateSubInterior = false;
        allPlayersLoadedStableMainScene = false;
        getAllAdaptersFailed = false;
        numSteamPlayers = 1;
        maxPlayersBetweenSteamAndUNet = 1;
        numTimesToListenForTimeout = 5;
        natHelperGUID = 0;
        hostGUID = 0;
        currentScene = "unset";
        submarineScene = "unselected";
        plainTextLobbyPassForCheck = "Nil";
        hostPublicIP = null;
        hostPrivateIP = null;
        hostPrivateIPv6 = null;
        hostLobbyName = null;
        hostLobbyPassword = null;
        hostEndpointIP = null;
        hostEndpointPort = null;
        hostOwnedEndpointIP = null;
        hostOwnedEndpointPort = null;
        LANLobbyName = null;

        if (allPrivateIPs != null)
            allPrivateIPs.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.allPrivateIPs as null when attempting to clear.");

        if (allPlayersInGame != null)
            allPlayersInGame.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.allPlayersInGame as null when attempting to clear.");

        if (playersLoadedSubInterior != null)
            playersLoadedSubInterior.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.playersLoadedSubInterior as null when attempting to clear.");

        if (playersLoadedStableMainScene != null)
            playersLoadedStableMainScene.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.playersLoadedStableMainScene as null when attempting to clear.");

        if (playersLoadoutReady != null)
            playersLoadoutReady.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.playersLoadoutReady as null when attempting to clear.");

        if (playersLoadedCave != null)
            playersLoadedCave.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.playersLoadedCave as null when attempting to clear.");

        if (crewMembers != null)
            crewMembers.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.crewMembers as null when attempting to clear.");

        if (deadBodies != null)
            deadBodies.Clear();
        else
            Debug.LogError("NetworkManagerBehavior.deadBodies as null when attempting to clear.");

        mostRecentMultiClientConn = null;

        // Blank scene names mean the next session does not start with the previous session's
        // online, offline or network scene name.
        onlineScene = string.Empty; 
        offlineScene = string.Empty;
        NetworkManager.networkSceneName = string.Empty;
    }
    /// <summary>
    /// sceneLoaded calls this with the new scene; the real work is deferred by one frame.
    /// </summary>
    private void CallSceneChanged(Scene newScene, LoadSceneMode mode)
    {
        //On The New scene loading...
        Debug.Log("Scene changed. New scene is " + newScene.name);
        StartCoroutine(WaitOneFrameThenRunCallSceneChanged(newScene));
    }

    IEnumerator WaitOneFrameThenRunCallSceneChanged(Scene newScene)
    {
        // Waiting one frame gives the new scene's objects a frame to initialize before the
        // listeners below are looked up.
        yield return null;
        if (newScene.name == "StableMainScene")
        {
            TechLogCanvasBehavior.SetDisplayString(string.Empty, 1);

            //Game start
            IList<IMainSceneChange> mainSceneChangeListeners = InterfaceHelper.FindObjects<IMainSceneChange>();
            foreach (IMainSceneChange item in mainSceneChangeListeners)
            {
                item.MainSceneChange();
            }
        }
        else if (newScene.name == "CustomizationScene" || newScene.name == "MainMenu")
        {
            //Lobby Restart
            if (!NetworkServer.active)
            {
                StartHostLANOnly();
            }
        }
        else if (newScene.name == "PlayMenu")
        {
            // Entering PlayMenu shuts down any running host. A failure is logged so the menu still
            // finishes loading.
            if (NetworkServer.active)
            {
                try
                {
                    StopHost();
                }
                catch (Exception e)
                {
                    Debug.LogError("Threw error stopping host when entering play menu with active NetworkServer. Error: " + e.Message);
                }
            }
        }
    }

    public void StartHostFromSteamLobby()
    {
        StartHost();
    }

    /// <summary>
    /// isHost comes from the OnMatchDataReady event. The host only advertises itself over LAN
    /// discovery here, while clients build an endpoint from hostEndpointIP and hostEndpointPort and
    /// connect. A client stays deferred while a mid-game join is still waiting on
    /// MidGameJoiningHandler.
    /// </summary>
    public void StartClientFromSteamLobby(bool isHost)
    {
        if (isHost)
        {
            StartDiscoveryBroadcast();
        }
        else
        {
            if (!MidGameJoiningHandler.singleton.joiningMidgame || MidGameJoiningHandler.readyToJoin)
            {
                // "Nil" marks a missing value. Mapping it to empty makes the TryParse below fail
                // with a readable message. Both strings must be non-null, because Replace is
                // called on them next.
                if (hostEndpointIP == "Nil")
                {
                    hostEndpointIP = string.Empty;
                }
                if (hostEndpointPort == "Nil")
                {
                    hostEndpointPort = string.Empty;
                }

                // Stripping spaces lets a value such as " 7777 " parse as port 7777.
                hostEndpointIP = hostEndpointIP.Replace(" ", string.Empty);
                hostEndpointPort = hostEndpointPort.Replace(" ", string.Empty);

                IPAddress tempIP;
                if (!IPAddress.TryParse(hostEndpointIP, out tempIP))
                {
                    Debug.LogError("Could not get a valid IP address for host in NetworkManagerBehavior.StartClientFromSteamLobby()");
                    TechLogCanvasBehavior.SetDisplayString("Could not get valid IP address for host", 120);
                    return;
                }
                int tempPort;
                if (!int.TryParse(hostEndpointPort, out tempPort))
                {
                    Debug.LogError("Could not get a valid port for host in NetworkManagerBehavior.StartClientFromSteamLobby()");
                    TechLogCanvasBehavior.SetDisplayString("Could not get valid port for host", 120);
                    return;
                }

                IPEndPoint hostEndpoint = new IPEndPoint(tempIP, tempPort);

                StartClient(hostEndpoint);
            }
            else
            {
                StartCoroutine(DeferStartingClientForMidGameJoining(true));
            }
        }
    }

    /// <summary>
    /// Polls once per frame until readyToJoin is set or the handler singleton is gone, then calls
    /// the matching start method again, whose readyToJoin check now lets it through. steamJoin
    /// chooses between the Steam lobby endpoint and the LAN private IP path.
    /// </summary>
    IEnumerator DeferStartingClientForMidGameJoining(bool steamJoin)
    {
        while (MidGameJoiningHandler.singleton != null && !MidGameJoiningHandler.readyToJoin)
        {
            yield return null;
        }

        if (steamJoin)
        {
            StartClientFromSteamLobby(false);
        }
        else
        {
            StartClientFromLANLobby();
        }
    }

    /// <summary>
    /// Starts the host first and the broadcast second. StartDiscoveryBroadcast retries every 0.25 s
    /// until privateIP and LANLobbyName are set.
    /// </summary>
    public void StartLANHost()
    {
        StartHostFromLANLobby();
        StartDiscoveryBroadcast();
    }

    private void StartHostFromLANLobby()
    {
        StartHostLANOnly();
    }

    /// <summary>
    /// Records the reported address and port in hostOwnedEndpointIP and hostOwnedEndpointPort only
    /// for an online game hosted by this LAN host; other sessions leave them unchanged.
    /// </summary>
    public override void OnServerPrepared(string hostAddress, ushort hostPort)
    {
        base.OnServerPrepared(hostAddress, hostPort);

        if (onlineGame && isLANHost)
        {
            hostOwnedEndpointIP = hostAddress;
            hostOwnedEndpointPort = hostPort.ToString();
        }
    }

    /// <summary>
    /// Arms the 20-second connection timeout first, then connects to the host's private IPv4 on
    /// fixed port 7777. It falls back to the host's IPv6 when the IPv4 is empty or "Nil".
    /// IPAddress.Parse throws when the chosen string is not an address, for example when both
    /// values are "Nil".
    /// </summary>
    public void StartClientFromLANLobby()
    {
        if (!MidGameJoiningHandler.singleton.joiningMidgame || MidGameJoiningHandler.readyToJoin)
        {
            StartCoroutine(CheckForMiscellaneousOnlineConnectionTimeout());

            string hostIP = hostPrivateIP;

            if (string.IsNullOrEmpty(hostPrivateIP) || hostPrivateIP == "Nil")
            {
                hostIP = hostPrivateIPv6;
            }

            Debug.Log("Starting LAN Client. Host Private IP: " + hostIP);

            var endpoint = new IPEndPoint(IPAddress.Parse(hostIP), 7777);

            StartClientLANOnly(endpoint);
        }
        else
        {
            StartCoroutine(DeferStartingClientForMidGameJoining(false));
        }
    }

    public override void Update()
    {
        base.Update();

        #region Player List Checking Instead of Destroy

        //This part is here to immediately remove missing objects. Destroy sometimes happens due to latency.

        if (allPlayersInGame != null)
            allPlayersInGame = allPlayersInGame.Where(item => item != null).ToList();

        // Where/ToList builds a new list every frame, so any reference to the old list taken
        // earlier no longer sees players added through the field.
        if (playersLoadedSubInterior != null)
            playersLoadedSubInterior = playersLoadedSubInterior.Where(item => item != null).ToList();

        if (playersLoadedGame != null)
            playersLoadedGame = playersLoadedGame.Where(item => item != null).ToList();

        if (crewMembers != null)
            crewMembers = crewMembers.Where(item => item != null).ToList();

        if (playersLoadedCave != null)
            playersLoadedCave = playersLoadedCave.Where(item => item != null).ToList();

        #endregion


       
        // Latches once per arrival in StableMainScene, after the local player's networking object
        // exists. InitializeScene runs half a second later, and only the server starts the loadout
        // wait and the game-over watch.
        if (!loadedMainGameScene && myPlayerNetworking != null)
        {
            if(SceneManager.GetActiveScene().name == "StableMainScene")
            {
                loadedMainGameScene = true;
                TechLogCanvasBehavior.SetDisplayString("Loading adventure...", 1);
                // Invoke looks the method up by its string name, so renaming InitializeScene
                // breaks this call without any compile error.
                Invoke("InitializeScene", 0.5f);

                if (myPlayerNetworking.isServer)
                {
                    StartCheckForLoadoutReady();
                    StartCoroutine(CheckGameOverConditions());
                }
            }
            else
                loadedMainGameScene = false;
        }

        if (myPlayerNetworking != null && myPlayerNetworking.isServer)
        {
            CalculateNumReadyPlayers();

            // Players are ready once the loaded count reaches the larger of the Steam lobby count
            // and UNet's connected count. With numSteamPlayers 3 and numPlayers 2, three loaded
            // players are needed.
            allLobbyPlayersReady = (numPlayersLoadedGame >= Mathf.Max(numSteamPlayers, numPlayers));
        }
        else
        {
            allLobbyPlayersReady = false;
        }

        // Runs once, when the session forbids mid-game joining and the host has pressed start. It
        // stops the broadcast refresh coroutine and NetworkDiscovery so the game is no longer
        // advertised, and leftSteamLobby keeps it from repeating each frame.
        if(!leftSteamLobby && myPlayerNetworking != null && GameControllerBehavior.gameSessionOptions != null && SubmarineInteriorLoaderBehavior.singleton != null && !GameControllerBehavior.gameSessionOptions.allowMidGameJoining && SubmarineInteriorLoaderBehavior.singleton.hostHitStart)
        {
            leftSteamLobby = true;

            try
            {
                if (BroadcastUpdateRoutine != null)
                {
                    StopCoroutine(BroadcastUpdateRoutine);
                }

                if (myNetworkDiscovery.running)
                {
                    myNetworkDiscovery.StopBroadcast();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Threw exception leaving Steam lobby on a game which did not allow midgame joining. Lobby may still be alive: " + e.Message);
            }

        }

    }

    /// <summary>
    /// Runs 0.5 s after the main scene is detected. It spawns scene objects through
    /// obj_SceneSpawner when one exists, initializes particles, then sends the local player's info
    /// to others. myPlayerNetworking must still be set when this runs.
    /// </summary>
    private void InitializeScene()
    {
        GameObject spawnManager = GameObject.Find("obj_SceneSpawner");
        if (spawnManager != null)
        {
            SceneSpawnerBehavior tempSceneSpawnerRef = spawnManager.GetComponent<SceneSpawnerBehavior>();
            if(tempSceneSpawnerRef != null)
                tempSceneSpawnerRef.SpawnObjects();
        }
        else
        {
            Debug.LogWarning("WARNING: Could not find the scene spawner!");
        }
        ParticleFactory.Initialize();
        myPlayerNetworking.SendInfoAboutMyPlayerToNewPlayers();
    }

    /// <summary>
    /// Called only on the server. It drops destroyed entries and turns list sizes into the static
    /// counters that other code reads.
    /// </summary>
    private void CalculateNumReadyPlayers()
    {
        playersLoadedGame   = playersLoadedGame.Where(item => item != null).ToList();
        playersLoadoutReady = playersLoadoutReady.Where(item => item != null).ToList();
        playersLoadedStableMainScene = playersLoadedStableMainScene.Where(item => item != null).ToList();
        playersLoadedSubInterior = playersLoadedSubInterior.Where(item => item != null).ToList();

        numPlayersLoadedGame = playersLoadedGame.Count;
        numPlayersLoadoutReady = playersLoadoutReady.Count;
    }

    #region Spawn Sub Interior Coroutine
    public void StartSpawnSubInteriorCoroutine()
    {
        StartCoroutine(SpawnSubInterior());
    }

    /// <summary>
    /// Polls every frame until playersLoadedSubInterior is at least as long as allPlayersInGame,
    /// the interior root exists and readyToCreateSubInterior is set; with 3 players and 2 entries
    /// it keeps waiting. It then publishes StableMainScene as the host's synced scene, writes the
    /// scenes to the Steam lobby and has the server change scene.
    /// </summary>
    IEnumerator SpawnSubInterior()
    {
        while (playersLoadedSubInterior.Count < allPlayersInGame.Count || GameControllerBehavior.subInteriorRoot == null || !readyToCreateSubInterior)
        {
            yield return null;
        }

        Debug.Log("All players loaded sub interior!");

        if (SubmarineInteriorLoaderBehavior.singleton != null)
        {
            try
            {
                // This write has its own guard so that a failure still lets the lobby write and
                // the scene change run.
                SubmarineInteriorLoaderBehavior.singleton.NetworkHostCurrentSceneSynced = "StableMainScene";
            }
            catch (Exception)
            {
                Debug.LogError("CLIENTONMAINSCEND Coroutine Threw en exception when trying to write host currentscene synced.");
            }
            if (TeldavikSteamLobbyAttempt.singleton != null)
                TeldavikSteamLobbyAttempt.singleton.HostWriteCurrentScenes();
        }
        ServerChangeScene("StableMainScene");
    }
    #endregion

    #region Wait for everyone to Load Coroutine
    public void StartCheckAllPlayersLoadedStableMainScene()
    {
        StartCoroutine(CheckAllPlayersLoadedStableMainScene());
    }

    /// <summary>
    /// Sets a flag instead of raising an event. allPlayersLoadedStableMainScene then stays true
    /// until ResetAllStatics.
    /// </summary>
    IEnumerator CheckAllPlayersLoadedStableMainScene()
    {
        while ((playersLoadedStableMainScene.Count) < allPlayersInGame.Count)
        {
            yield return null;
        }
        allPlayersLoadedStableMainScene = true;
        Debug.Log("All players loaded stable main scene!");
    }
    #endregion

    #region Get Player IP Coroutine

    //---IP and STUN Methods---
    IEnumerator GetPrivateIP()
    {
        // After three frames, picks privateIP from the first up interface with a non-loopback
        // IPv4, and privateIPv6 from the first non-loopback IPv6 that is not link-local. It
        // records each up interface that has either kind of address in allPrivateIPs, and turns
        // any result that is empty or unparsable into "Nil".
        yield return null;
        yield return null;
        yield return null;

        // Get all the network interfaces, assuming there's at least one
        NetworkInterface[] allInterfaces = new NetworkInterface[0];

        try
        {
            // If enumeration throws, the empty array stays in place, and the length check below
            // also logs and sets "Nil".
            allInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        }
        catch (Exception e)
        {
            Debug.LogError("GetPrivateIP coroutine threw an exception when trying to get all network interfaces. " + e.Message);
            getAllAdaptersFailed = true;
            privateIP = "Nil";
        }

        if (allInterfaces.Length > 0)
        {
            bool foundPrivateIP = false;
            bool foundPrivateIPv6 = false;
            // Go through all the interfaces to find one that's connected
            foreach (NetworkInterface netInterface in allInterfaces)
            {
                if (netInterface != null)
                {
                    if (netInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        // These per-interface values end up holding the last qualifying address on
                        // the interface, loopback included for IPv4. privateIP and privateIPv6
                        // keep only the first non-loopback match found across all interfaces.
                        string tempPrivateIP = null;
                        string tempPrivateIPv6 = null;

                        // Only get IP addresses from connected networks
                        if (netInterface.GetIPProperties() != null)
                        {
                            foreach (UnicastIPAddressInformation ip in netInterface.GetIPProperties().UnicastAddresses)
                            {
                                // Keep IPv4 addresses and IPv6 addresses that are not link-local.
                                if (ip != null)
                                {
                                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        tempPrivateIP = ip.Address.ToString();
                                        if (!string.IsNullOrEmpty(tempPrivateIP))
                                        {
                                            // foundPrivateIP keeps the first match, so the order
                                            // in which interfaces are enumerated decides which
                                            // IPv4 gets advertised.
                                            if (!foundPrivateIP && !IPAddress.IsLoopback(ip.Address))
                                            {
                                                privateIP = tempPrivateIP;
                                                foundPrivateIP = true;
                                            }
                                        }
                                        else
                                        {
                                            Debug.LogError("NetworkManager attempted to assign a null or empty string to the privateIP field. This was blocked. privateIP currently reads as: " + privateIP);
                                        }
                                    }
                                    else if (ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                                    {
                                        if (!ip.Address.IsIPv6LinkLocal)
                                        {
                                            tempPrivateIPv6 = ip.Address.ToString();
                                            if (!string.IsNullOrEmpty(tempPrivateIPv6))
                                            {
                                                if (!foundPrivateIPv6 && !IPAddress.IsLoopback(ip.Address))
                                                {
                                                    privateIPv6 = tempPrivateIPv6;
                                                    foundPrivateIPv6 = true;
                                                }
                                            }
                                            else
                                            {
                                                Debug.LogError("NetworkManager attempted to assign a null or empty string to the privateIPv6 field. This was blocked. privateIP currently reads as: " + privateIPv6);
                                            }
                                        }
                                    }
                                }
                                else
                                    Debug.LogError("UnicastIPAddressInformation ip was null when running GetPrivateIP Coroutine.");
                            }
                            // An interface is recorded when it yielded either address family, so
                            // an IPNamePair can hold a null ip or a null ipv6.
                            if (!string.IsNullOrEmpty(tempPrivateIP) || !string.IsNullOrEmpty(tempPrivateIPv6))
                            {
                                allPrivateIPs.Add(new IPNamePair(tempPrivateIP, tempPrivateIPv6, netInterface.Name, netInterface.NetworkInterfaceType));
                                Debug.Log("Added new private IP Name:" + netInterface.Name + "; v4: " + tempPrivateIP + "; v6: " + tempPrivateIPv6);

                                // Upper-casing makes these name checks case-insensitive. A match
                                // only shows a warning; the interface stays in allPrivateIPs.
                                string tempName = netInterface.Name.ToUpper();
                                if (tempName.Contains("EVOLV") || tempName.Contains("HAMACH") || tempName.Contains("VPN") || tempName.Contains("TUNNG") || tempName.Contains("VIRTUAL"))
                                {
                                    TechLogCanvasBehavior.SetDisplayString("Warning: VPN network interface " + netInterface.Name + " was detected. Joining online games may not work until the VPN is fully disabled.", 120);
                                }
                            }
                        }
                        else
                            Debug.LogError("Couldn't get IP properties of network interface in GetPrivateIP Coroutine.");
                    }
                }
                else
                    Debug.LogError("Network interface item was null in GetPrivateIP Coroutine.");
            }
        }
        else
        {
            Debug.LogError("Network interface count was not greater than zero when running GetPrivateIP() coroutine!");
            getAllAdaptersFailed = true;
            privateIP = "Nil";
        }

        // A missing IPv6 is only a warning here, because LAN joins try the host's IPv4 first; the
        // check below still turns it into "Nil".
        if(String.IsNullOrEmpty(privateIPv6))
        {
            Debug.LogWarning("Unable to get local IPv6 after iterating through adapters.");
        }

        //Trap for invalid local IPv4
        IPAddress v4Test = null;
        // After these two checks, each field holds either a parsable address or "Nil", never null
        // or empty. The broadcast and join code rely on that.
        if (!String.IsNullOrEmpty(privateIP) && IPAddress.TryParse(privateIP, out v4Test))
        {
            Debug.Log("Private IPv4 is valid. Reads as " + privateIP);
        }
        else
        {
            Debug.LogError("Private IPv4 is invalid. Reads as " + privateIP);
            Debug.Log("Changing private IPv4 to 'Nil'");
            privateIP = "Nil";
        }

        //Trap for invalid local IPv6
        IPAddress v6Test = null;
        if (!String.IsNullOrEmpty(privateIPv6) && IPAddress.TryParse(privateIPv6, out v6Test))
        {
            Debug.Log("Private IPv6 is valid. Reads as " + privateIPv6);
        }
        else
        {
            Debug.LogError("Private IPv6 is invalid. Reads as " + privateIPv6);
            Debug.Log("Changing Private IPv6 to 'Nil'");
            privateIPv6 = "Nil";
        }
    }

    private string ObfuscateIP(string initial)
    {
        char[] cArray = initial.ToCharArray();
        for (int i = 4; i <= cArray.Length; i++)
        {
            if (i < cArray.Length)
            {
                cArray[i] = '*';
            }
        }

        string final = new string(cArray);
        return final;
    }

    #region Check for miscellaneous connection timeout late in game join
    /// <summary>
    /// Checks once, 20 seconds after a LAN join starts. If OnClientConnect has not set
    /// ranMultiClientConnect by then, the join is treated as failed.
    /// </summary>
    private IEnumerator CheckForMiscellaneousOnlineConnectionTimeout()
    {
        int i = 0;
        yield return new WaitForSeconds(20);
        i += 1;
        Debug.Log("Finished waiting for miscellaneous connection timeout " + i + "time(s).");
        while (true)
        {
            if (!ranMultiClientConnect)
            {
                MiscellaneousConnectionTimeout();
                break;
            }
            break;
        }
    }

    /// <summary>
    /// Adds a specific message when Steam was not initialized, reports the failure, clears
    /// offlineScene and ends the session through CallFireOnGameEnd, which goes to PlayMenu by
    /// default.
    /// </summary>
    private void MiscellaneousConnectionTimeout()
    {
        if (!SteamManager.Initialized)
        {
            TechLogCanvasBehavior.SetDisplayString("Failed to connect due to timeout. SteamManager not initialized.", 120);
            Debug.Log("SteamManager was not initialized when we timed out. Probably the cause of your problems");
        }

        InsightsLogger.SendFailedToConnect("Failed to connect", LANGame);
        Debug.LogError("Failed to connect.");
        TechLogCanvasBehavior.SetDisplayString("Failed to connect.", 120);
        offlineScene = string.Empty;
        CallFireOnGameEnd();
    }
    #endregion

    #endregion

    #region Check For Cave Load coroutine stuff
    //Coroutine/invoke related to waiting for players to load cave.
    public IEnumerator CheckForAllPlayersLoadedCave()
    {
        // Waits frame by frame until there are as many cave entries as players, then fires
        // OnAllPlayersLoadedCave once. Update prunes destroyed players from both lists, so a
        // player who leaves lowers both counts.
        while (playersLoadedCave.Count < allPlayersInGame.Count)
        {
            yield return null;
        }

        Debug.Log("FIRING ON CAVE LOADED EVENT");
        //Activate on cave loaded event.
        if (OnAllPlayersLoadedCave != null)
            OnAllPlayersLoadedCave();
        else
        {
            Debug.LogError("NetworkManagerBehavior.OnAllPlayersLoadedCave() was null");
        }
    }

    public void StartCheckAllPlayersLoadedCave()
    {
        StartCoroutine(CheckForAllPlayersLoadedCave());
    }

    public void StartCheckForLeaveCave()
    {
        // Invoke finds the method by name after a one-second delay, so renaming
        // CheckForLeaveCaveCoroutineStart breaks this silently.
        Invoke("CheckForLeaveCaveCoroutineStart", 1);
    }

    private void CheckForLeaveCaveCoroutineStart()
    {
        StartCoroutine(CheckForLeaveCave());
    }
    public IEnumerator CheckForLeaveCave()
    {
        // Polls every 0.1 s while AIDMBehavior.inCave is true. Only the server acts, and only when
        // the sub's engine has power and no player's HandleCaves reports inCave. It then moves the
        // bots, raises LeaveCave and resets cave tracking. If inCave turns false first, the loop
        // ends without raising anything.
        while (AIDMBehavior.inCave)
        {
            if (myPlayerNetworking != null)
            {
                if (myPlayerNetworking.isServer)
                {
                    if (GameControllerBehavior.subStats != null)
                    {
                        if (GameControllerBehavior.subStats.subEnginePower > 0)
                        {
                            bool allClear = true;

                            // This is the same list object as the field, not a copy; Update
                            // replaces the field only between polls, never during this loop.
                            List<GameObject> playersToCheck = allPlayersInGame;

                            foreach (var player in playersToCheck)
                            {
                                HandleCaves cave = player.GetComponent<HandleCaves>();
                                if (cave != null)
                                {
                                    if (cave.inCave)
                                    {
                                        allClear = false;
                                        break;
                                    }
                                }
                            }

                            if (allClear)
                            {
                                Debug.Log("Moving bots to sub");
                                
                                #region Move Bots to sub
                                // Bots whose HandleCaves says they are outside the cave are
                                // skipped. Bots with no HandleCaves are moved.
                                NPC_Module_AI[] bots = FindObjectsOfType<NPC_Module_AI>();
                                foreach (NPC_Module_AI bot in bots)
                                {
                                    NPC_Module_Health botHealth = bot.GetComponent<NPC_Module_Health>();
                                    HandleCaves caveStatus = bot.GetComponent<HandleCaves>();

                                    //------Don't move bots if inactive---------
                                    if (caveStatus != null && !caveStatus.inCave)
                                        continue;

                                    //---End don't move bots if inactive---

                                    GameObject botToMove = bot.gameObject;

                                    // A dead bot that is not livesOnce is represented by its
                                    // skeleton, so the skeleton gets moved. Dead bots marked
                                    // livesOnce stay where they are.
                                    if (botHealth.dead)
                                    {
                                        if (!botHealth.livesOnce)
                                            botToMove = botHealth.skeletonInstance;
                                        else
                                            continue;
                                    }


                                    botToMove.transform.position = GameControllerBehavior.hatchBehavior.gameObject.transform.position;
                                }
                                #endregion

                                Debug.Log("Firing OnLeaveCave()");
                                if (LeaveCave != null)
                                {
                                    try
                                    {
                                        // A throwing LeaveCave handler is logged, and the cave
                                        // state below is still reset.
                                        LeaveCave();
                                    }
                                    catch(Exception e)
                                    {
                                        Debug.LogError("NetworkManagerBehavior.LeaveCave() threw exception: " + e);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("NetworkManagerBehavior.LeaveCave() was null");
                                }


                                // Emptying both the counter and the list means the next
                                // CheckForAllPlayersLoadedCave waits for fresh entries instead of
                                // passing at once.
                                numPlayersLoadedCave = 0;
                                playersLoadedCave.Clear(); //A client does not need to know who is in a cave. Will reset the list for the next cave.
                                yield break;
                            }
                        }
                    }

                }
            }
            yield return new WaitForSeconds(0.1f);
        }

        yield break;
    }


    public GameObject MakeCaveEnemy(GameObject enemyPrefab, Vector3 pos)
    {
        // Must run on the server: the instance is spawned through NetworkServer so clients receive
        // it.
        GameObject temp = (GameObject)Instantiate(enemyPrefab, pos, Quaternion.identity); 
        NetworkServer.Spawn(temp);
        return temp;
    }
    public GameObject MakeCaveTreasure(GameObject treasurePrefab, Vector3 pos)
    {
        GameObject temp = (GameObject)Instantiate(treasurePrefab, pos, Quaternion.identity);
        NetworkServer.Spawn(temp);
        return temp;
    }

    #endregion

    #region Check For Loadout ready Coroutine

    public void StartCheckForLoadoutReady()
    {
        StartCoroutine(CheckForLoadoutReady());
    }

    private IEnumerator CheckForLoadoutReady()
    {
        Debug.Log("Entering CheckForLoadoutReady");
        // numPlayers < 1 keeps the wait going while no connection exists, so an empty
        // allPlayersInGame (0 ready of 0 players) cannot pass immediately. With 2 players and 1
        // ready it keeps polling every 0.1 s.
        while (numPlayersLoadoutReady < allPlayersInGame.Count || numPlayers < 1)
        {
            yield return new WaitForSeconds(0.1f);
        }

        gameStarted = true; //Set that game started if all players are ready.
        
        Debug.Log("Firing OnAllPlayersLoadoutRead()");
        if (OnAllPlayersLoadoutReady != null)
            OnAllPlayersLoadoutReady();
        else
        {
            Debug.LogError("NetworkManagerBehavior.OnAllPlayersLoadoutRead() was null.");
        }
    }
    #endregion


    public void ChangeToGameScene()
    {
    }


   

    /// <summary>
    /// Starts the game scenes. Called by NetworkManagerBehavior.OnAllPlayersloadoutReady
    /// </summary>
    public void StartGame()
    {
        if (OnStartGame != null)
        {
            Debug.Log("Starting game");
            OnStartGame();
        }
        else
            Debug.LogError("NetworkManagerBehavior.OnStartGame() was null");
    }

    #region Check Game Over Coroutine
    IEnumerator CheckGameOverConditions()
    {
        while (true)
        {
            // Checks are skipped every frame until the crew list is filled, the sub stats exist
            // and this side is the server.
            bool checkCondition = ((crewMembers.Count > 0) && GameControllerBehavior.subStats != null && myPlayerNetworking != null && myPlayerNetworking.isServer);
            if (checkCondition)
            {
                // There are two ways to lose: the sub is at zero health with its explode countdown
                // finished, or the dead count reaches the crew count (4 crew with 4 dead ends the
                // game). In awakened mode, all human players being dead also ends it.
                bool inPeace = ((GameControllerBehavior.subStats.subHealth <= 0 && GameControllerBehavior.subStats.explodeCountdownTimer <= 0) || numPlayersDead >= crewMembers.Count);
                bool humansDead = GameSessionOptions.awakenedModeStatic && AllHumansAreDead();
                if (inPeace || humansDead)
                {
                    // The coroutine sends the command and then stops, so it is sent at most once
                    // per run.
                    myPlayerNetworking.CallCmdSendGameOver();
                    Debug.Log("Send message to fire game over");
                    yield break;
                }
            }
            yield return null;
        }
    }


    private bool AllHumansAreDead()
    {
        // Counts non-bot skeletons whose player is still in crewMembers and compares that with the
        // player count. With 2 players and skeletons for 1 bot and 2 players, it returns true. It
        // also returns true when allPlayersInGame is empty, and a player with two skeletons counts
        // twice.
        bool returnVal = false; //Set this to false by default;
        int numDeadHumans = 0;

        //Both players and bots leave skeletons; only count skeletons of human crew members.

        if(deadBodies.Count > 0)
        {
            foreach(SkeletonBehavior skeleton in deadBodies)
            {
                if (skeleton.isBot)
                    continue;
                else
                {
                    if(skeleton.myPlayer != null && crewMembers.Contains(skeleton.myPlayer))
                    {
                        numDeadHumans += 1;
                    }
                }
            }
        }

        returnVal = (numDeadHumans >= allPlayersInGame.Count);

        return returnVal;
    }
    #endregion

    #region Firing On Start Loadout
    public void FireOnStartLoadout()
    {
        // The flag is set before the handlers run, so it is true even if a handler throws. An
        // exception stops the remaining subscribers of the multicast delegate and is only logged
        // here.
        firedOnStartLoadout = true;
        try
        {
            if(OnStartLoadout != null)
            {
                OnStartLoadout();
                Debug.Log("OnStartLoadout fired");
            }
            else
            {
                Debug.LogError("NetworkManagerBehavior.OnStartLoadout() was null");
            }
        }
        catch(Exception)
        {
            Debug.LogError("Threw an exception running OnStartLoadout() from NetworkManagerBehavior.cs");
        }
    }

    #endregion

    #region Firing On All Clients Left (Game Over)
    public void FireOnGameOver()
    {
        Debug.Log("FireOnGameOver called");
        // gameOverFired lets this run once per session. The server first sends an analytics record
        // with the water type, depth and crew size. Any failure there, such as a missing
        // obj_ExteriorLevelGenerator, is swallowed so that OnGameOver still fires.
        if (!gameOverFired)
        {
            gameOverFired = true;

            try
            {
                if (myPlayerNetworking.isServer)
                {
                    GameObject exteriorLevelObject = GameObject.Find("obj_ExteriorLevelGenerator");
                    ExteriorLevelGeneratorBehavior exteriorBeh = exteriorLevelObject.GetComponent<ExteriorLevelGeneratorBehavior>();
                    string waterTypeString = ((GlobalStats.WaterType)exteriorBeh.waterType).ToString();
                    InsightsLogger.SendGameEnded(waterTypeString, GlobalStats.globalDepth, NetworkManagerBehavior.crewMembers.Count);
                }
            }
            catch(Exception)
            {

            }

            Debug.Log("Firing OnGameOver()");
            if (OnGameOver != null)
            {
                OnGameOver();
            }
            else
            {
                Debug.LogError("NetworkManagerBehavior.OnGameOver() was null");
            }
        }
    }
    #endregion

    #region Firing On Game End Event
    public void CallFireOnGameEnd(string finalSceneName = "PlayMenu")
    {
        // StartCoroutine runs the body synchronously up to its first yield. When the teardown
        // branch is taken, firedOnGameEndEvent is already true on return, so a second call in the
        // same frame does nothing.
        if (!firedOnGameEndEvent)
            StartCoroutine(FireOnGameEnd(finalSceneName));

    }

    IEnumerator FireOnGameEnd(string finalSceneName)
    {
        Debug.Log("Starting FireOnGameEnd.");

        // Teardown runs only when hasDisabled is false and the application is not quitting. Each
        // step has its own try block, so one failure does not skip the rest.
        if (!hasDisabled && !GlobalStats.applicationIsQuitting)
        {
            firedOnGameEndEvent = true;
            hasDisabled = true;
            Debug.Log("NetworkManagerBehavior set 'hasDisabled' to true in FireOnGameEnd()");

            try
            {
                RemoveSubAndCannonAuthority();
            }
            catch (Exception)
            {
                Debug.LogError("Threw an exception when trying to remove sub and cannon authority.");
            }

            offlineScene = string.Empty;
            if (NetworkServer.active)
            {
                try
                {
                    NetworkServer.SetAllClientsNotReady();
                }
                catch (Exception)
                {
                    Debug.LogError("Threw an exception when running NetworkServer.SetAllClientsNotReady()");
                }
            }

            if (matchMaker != null)
            {
                try
                {
                    StopMatchMaker();
                }
                catch (Exception)
                {
                    Debug.LogError("Threw an exception when stopping matchmaker in FireOnGameEnd()");
                }
            }

            try
            {
                // The three end events always fire in the order Early, End, Late, each guarded on
                // its own. The discovery broadcast stops during the Early stage.
                if (OnGameEndEarly != null)
                    OnGameEndEarly();
            }
            catch (Exception e)
            {
                Debug.LogError("OnGameEndEarly threw exception: " + e.Message);
            }

            try
            {
                if (OnGameEnd != null)
                    OnGameEnd();
            }
            catch (Exception e)
            {
                Debug.LogError("OnGameEnd threw exception: " + e.Message);
            }

            try
            {
                if (OnGameEndLate != null)
                    OnGameEndLate();
            }
            catch (Exception e)
            {
                Debug.LogError("OnGameEndLate threw exception: " + e.Message);
            }

            // Stats are saved only for games not flagged as cheated or custom. This happens before
            // RunSpecialCasesCleanup, which clears the cheat checker's statics.
            if (!CheatCheckerBehavior.cheatedOrCustomGame)
            {
                try
                {
                    GlobalStats.SaveStatData();
                    GlobalStats.SaveRank();
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to save stat data in FireOnGameEnd routine: " + e.Message);
                }
            }

            try
            {
                RunSpecialCasesCleanup();
            }
            catch (Exception e)
            {
                Debug.LogError("Threw error when running NetworkManagerBehavior.RunSpecialCasesCleanup(): " + e.Message);
            }

            #region At End Reset Statics
            //Finally set all of our static events to null, since we may or may not leave to a menu, we want to reset these statics.
            try
            { 
                AllEventsNull();
            }
            catch (Exception e)
            {
                Debug.LogError("Threw exception when running NetworkManagerBehavior.AllEventsNull(): " + e.Message);
            }
            //We do this after event calls to prevent us from wiping the player list early, so that we can still loop through it without error.
            #endregion

            StartCoroutine(CleanupConnectionsPrirenoMethod());

            // The 0.16 s wait is longer than the 0.1 s delay in CleanupConnectionsPrirenoMethod,
            // so the host or client is stopped before the master restart loads finalSceneName.
            yield return new WaitForSeconds(0.16f);

            //Destructions. We just blow up the entire game "container" objects (Like the manager for the game) ASAP so as to avoid leaks or pointer errors.
            MasterRestarterBehavior.singleton.BeginMasterRestart(finalSceneName);
        }
        else
        {
            Debug.LogError("Tried to run FireOnGameEnd but hasDisabled was true in NetworkManagerBehavior.");
        }
    }
    #endregion

    /// <summary>
    /// Clears statics held by other game classes so the next session does not inherit them. It runs
    /// after the stats save, so the cheat checker's flag is read before it is cleared.
    /// </summary>
    private void RunSpecialCasesCleanup()
    {
        LobbyManagerBehavior.ClearAllStatics();
        OnlineMenuBehavior.ClearAllStatics();
        GlobalStats.ResetAllGameSpecificStatics();
        ExteriorEnemyHealth.ClearAllStatics();
        CaveGenerationAdvisorBehavior.ClearAllStatics();
        CaveSceneBehavior.ClearAllStatics();
        CaveChunkBehavior.ClearAllStatics();
        GoldControllerBehavior.ClearAllStatics();
        CheatCheckerBehavior.ClearAllStaticsAfterSave();
        LoadoutPlayerPanelBehavior.ClearAllStatics();
        ChatTextColorPicker.ClearAllStatics();
        ReferenceAssociator.ClearAllStatics();
        Relic_InGameBehavior.ClearAllStatics();
        CannonBehaviour.ClearAllStatics();
        ChatBoxSwitch.ClearAllStatics();
        GameSessionOptions.ClearAllStatics();
        LoadoutBehavior.ClearAllStatics();
        MoveSubmarine.ClearAllStatics();
        TopChunkLoadTriggerBehavior.ClearAllStatics();
        BottomChunkLoadTriggerBehavior.ClearAllStatics();
        SetSortingLayer.ClearAllStatics();
        ShopCaseBehavior.ClearAllStatics();
        SubmarineHatchBehavior.ClearAllStatics();
        WeaponsFactory.ClearAllStatics();
    }

    /// <summary>
    /// If the local player is using the navigation or weapons console, asks the server to release
    /// it. A missing console object makes the member access throw, which the catch logs.
    /// </summary>
    private void RemoveSubAndCannonAuthority()
    {
        try
        {
            if (GameControllerBehavior.submarine != null)
            {
                NavigationConsoleBehavior navConsole = (NavigationConsoleBehavior)FindObjectOfType(typeof(NavigationConsoleBehavior));
                if (navConsole.playerUsing == myLocalPlayer)
                {
                    myPlayerNetworking.CallCmdRequestConsoleAccess(navConsole.gameObject, myLocalPlayer, false);
                }
            }

            if (GameControllerBehavior.cannon != null)
            {
                WeaponsConsoleBehavior weaponConsole = (WeaponsConsoleBehavior)FindObjectOfType(typeof(WeaponsConsoleBehavior));
                if (weaponConsole.playerUsing == myLocalPlayer)
                {
                    myPlayerNetworking.CallCmdRequestConsoleAccess(weaponConsole.gameObject, myLocalPlayer, false);
                }
            }
        }
        catch (Exception)
        {
            Debug.LogError("RemoveSubAndCannonAuthority() threw an exception.");
        }
    }


    #region Cleanup/Destroy related Methods & Coroutines

    /// <summary>
    /// Waits 0.1 s, then stops the host if this process runs the server, otherwise stops the
    /// client.
    /// </summary>
    IEnumerator CleanupConnectionsPrirenoMethod()
    {
        yield return new WaitForSeconds(0.1f);
        if (NetworkServer.active)
        {
            try
            {
                StopHost();
            }
            catch (Exception e)
            {
                Debug.LogError("Caught exception running StopHost(): " + e.Message);
            }
        }
        else
        {
            try
            {
                StopClient();
            }
            catch (Exception e)
            {
                Debug.LogError("Caught exception running StopClient(): " + e.Message);
            }
        }
    }

    private void BreakAllNetworkConnections()
    {
        if (NetworkServer.active || (myPlayerNetworking != null && myPlayerNetworking.isServer))
        {
            try
            {
                StopHost();
            }
            catch (Exception)
            {
                Debug.LogError("StopHost() threw an exception.");
            }
        }
        else if (NetworkClient.active || (myPlayerNetworking != null && myPlayerNetworking.isClient))
        {
            try
            {
                NetworkClient.ShutdownAll();
                StopClient();
                foreach (var go in allPlayersInGame)
                {
                    if (go != null && go != myLocalPlayer) //Added myLocalPlayer condition so we don't destroy the player until it's time that gameobject is done with our scene.
                        Destroy(go);
                }
                if (myLocalPlayer != null)
                    Destroy(myLocalPlayer);
            }
            catch (Exception)
            {
                Debug.LogError("StopClient() threw an exception.");
            }
        }

        clientConnectionActuallyUsed = null;
    }
    
    #endregion
    
    //------Start LAN Discovery Methods-----

    #region Broadcast and Listen Presence

    private void StartDiscoveryBroadcast()
    {
        // Retries through Invoke every 0.25 s until privateIP and LANLobbyName are non-empty.
        // "Nil" counts as set, so a failed IP scan still broadcasts "Nil".
        if (privateIP != null && privateIP != string.Empty && LANLobbyName != null && LANLobbyName != string.Empty)
        {
            if (!myNetworkDiscovery.running)
            {
                myNetworkDiscovery.Initialize();
            }

            currentScene = SceneManager.GetActiveScene().name;

            // The payload is pipe-separated: IPv4, IPv6, lobby name, player count, current scene
            // and submarine scene, for example "<v4>|<v6>|<lobby>|3|<scene>|unselected". The count
            // is the larger of the crew size and numSteamPlayers.
            myNetworkDiscovery.broadcastData = privateIP + "|" + privateIPv6 + "|" + LANLobbyName + "|" + Mathf.Max(crewMembers.Count, numSteamPlayers) + "|" + currentScene + "|" + submarineScene;
            myNetworkDiscovery.broadcastInterval = 250;

            if (!myNetworkDiscovery.running)
            {
                myNetworkDiscovery.StartAsServer();
                // Checking BroadcastUpdateRoutine keeps at most one refresh coroutine started from
                // here.
                if (BroadcastUpdateRoutine == null)
                    BroadcastUpdateRoutine = StartCoroutine(UpdateBroadcastData());
                    
                Debug.Log("Network Discovery broadcasting started as server");
            }
        }
        else
        {
            Invoke("StartDiscoveryBroadcast", 0.25f);
        }
    }
    private Coroutine BroadcastUpdateRoutine;
    /// <summary>
    /// Each 0.25 s tick toggles the broadcast: a running one is stopped, and a stopped one is
    /// rebuilt with fresh data and started, so the payload refreshes every 0.5 s. The count uses
    /// all players or the crew, depending on staticPlayersReplaceBots, and is raised to
    /// numSteamPlayers; this payload ends with a trailing "|". The loop ends once game over or game
    /// end has fired.
    /// </summary>
    IEnumerator UpdateBroadcastData()
    {
        while (!gameOverFired && !firedOnGameEndEvent)
        {
            if (myNetworkDiscovery.running)
            {
                myNetworkDiscovery.StopBroadcast();
            }
            else
            {
                myNetworkDiscovery.Initialize();
                if (!string.IsNullOrEmpty(SubmarineInteriorLoaderBehavior.selectedSubmarineScene))
                {
                    submarineScene = SubmarineInteriorLoaderBehavior.selectedSubmarineScene;
                }
                currentScene = SceneManager.GetActiveScene().name;
                int actualPlayerCount = 1;
                if(GameSessionOptions.staticPlayersReplaceBots)
                {
                    actualPlayerCount = Mathf.Max(allPlayersInGame.Count, numSteamPlayers);
                }
                else
                {
                    actualPlayerCount = Mathf.Max(crewMembers.Count, numSteamPlayers);
                }

                myNetworkDiscovery.broadcastData = privateIP + "|" + privateIPv6 + "|" + LANLobbyName + "|" + actualPlayerCount + "|" + currentScene + "|" + submarineScene + "|";
                myNetworkDiscovery.broadcastInterval = 250;
                myNetworkDiscovery.StartAsServer();
            }
            yield return new WaitForSeconds(0.25f);
        }

        if(myNetworkDiscovery != null)
        {
            if(myNetworkDiscovery.isClient || myNetworkDiscovery.isServer)
            {
                try
                {
                    myNetworkDiscovery.StopBroadcast();
                }
                catch(Exception e)
                {
                    Debug.LogError("Ran into error stopping network discovery broadcast: " + e.Message);
                }
            }
        }
    }
    
    private void StopDiscoveryBroadcast()
    {
        // Attached to OnGameEndEarly; it does nothing when discovery is not running.
        if (myNetworkDiscovery.running)
        {
            try
            {
                myNetworkDiscovery.StopBroadcast();
                Debug.Log("Discovery broadcasting/listening stopped");
            }
            catch (Exception)
            {
                Debug.LogError("Threw an exception stopping discovery broadcast.");
            }
        }
    }

    public void StartListeningForLANBroadcasts()
    {
        // The client side of discovery, which listens for hosts' broadcasts.
        myNetworkDiscovery.Initialize();
        myNetworkDiscovery.StartAsClient();
        Debug.Log("Network Discovery broadcast listening started as client");
    }

    #endregion

    private IEnumerator CheckForInternetConnection()
    {
        // Any successful fetch of the Steam store page counts as internet access. Either outcome
        // clears stillCheckingForInternet.
        WWW www = new WWW("http://store.steampowered.com/");
        yield return www;
        if (www.error != null)
        {
            hasInternetConnection = false;
            stillCheckingForInternet = false;
            Debug.LogError("CheckForInternetConnection returned no internet connection.");
        }
        else
        {
            hasInternetConnection = true;
            stillCheckingForInternet = false;
            Debug.Log("CheckForInternetConnection returned an internet connection!");
        }
    }
    
    private void RemoveBotIfNewPlayerJoins()
    {
        // Runs on the server after a player is added, and removes at most one removable bot when
        // players plus removable bots reach four.
        if (myPlayerNetworking != null && myPlayerNetworking.isServer)
        {
            int numBotsFound = 0;

            #region Check Number of Bots
            foreach (GameObject obj in crewMembers)
            {
                CrewMember crewScript = obj.GetComponent<CrewMember>();
                if (crewScript != null)
                {
                    if (crewScript.isBot && crewScript.canRemove)
                    {
                        numBotsFound += 1;
                    }
                }
            }

            #endregion

            // For example, 3 players plus 1 removable bot gives 4, so one bot is removed. 2
            // players plus 1 bot gives 3, so nothing happens.
            int totalPlayers = numBotsFound + allPlayersInGame.Count;

            if (totalPlayers >= 4)
            {
                Debug.Log("More than 4 crew members have been found. Looking for bot to remove from game...");

                // Scans from the end, so the last removable bot in crewMembers is the one
                // destroyed, and the method returns after one request.
                for(int i = crewMembers.Count - 1; i >= 0; i--)
                {
                    GameObject obj = crewMembers[i];

                    if(obj != null)
                    {
                        CrewMember crewScript = obj.GetComponent<CrewMember>();
                        if (crewScript != null)
                        {
                            if (crewScript.isBot && crewScript.canRemove)
                            {
                                Debug.Log("Requesting destruction of bot " + obj.name);
                                myPlayerNetworking.CallCmdRequestDestroyObject(obj);
                                return;
                            }
                        }
                    }
                }

                Debug.LogError("Failed to find a bot to remove from game.");
            }
        }
    }

    #region Connection Callbacks related to joining and disconnecting

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        // Any client disconnect ends the session and returns to PlayMenu. The disconnect analytics
        // event is sent only for online games.
        base.OnClientDisconnect(conn);

        TechLogCanvasBehavior.SetDisplayString("Disconnected.", 120);
        Debug.LogWarning("OnClientDisconnect was called");
        offlineScene = string.Empty;

        if (!LANGame)
        {
            try
            {
                InsightsLogger.SendDisconnected();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        CallFireOnGameEnd();
    }

    public override void OnClientSceneChanged(NetworkConnection conn)
    {
        base.OnClientSceneChanged(conn);

        if (SceneManager.GetActiveScene().name == "StableMainScene")
        {
            Debug.Log("OnClientSceneChanged ran on game scene.");
            Debug.Log("ID of connection: " + conn.connectionId);
        }
        else
        {
            Debug.LogWarning("OnClientSceneChanged ran when outside the game scene.");
        }

    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        base.OnClientConnect(conn);

        ranMultiClientConnect = true; //Prevents neverending searching

        mostRecentMultiClientConn = conn;
        
        // Only the first connection is kept in clientConnectionActuallyUsed. It alone shows the
        // "Connected!" message, and only when joining from OnlineMenu as a non-host.
        if(clientConnectionActuallyUsed == null)
        {
            clientConnectionActuallyUsed = conn;

            string sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "OnlineMenu" && !isLANHost)
            {
                TechLogCanvasBehavior.SetDisplayString("Connected! Loading adventure...", 9999);
                Debug.Log("OnMultiClientConnectInternal was called for the first time with client: " + conn.connectionId);
             }
        }
        else
        {
            Debug.Log("OnMultiClientConnectInternal was called again with connection: " + conn.connectionId);
        }
      

        try
        {
            if(!loggedConnected)
            {
                InsightsLogger.SendSuccessfulConnect(!LANGame);
                loggedConnected = true;
            }
        }
        catch(Exception)
        {

        }

        // Joining clients drop the stored host lobby details after connecting. hostPrivateIPv6 and
        // the endpoint fields are kept.
        if (!isLANHost)
        {
            hostGUID = 0;
            hostPublicIP = null;
            hostPrivateIP = null;
            hostLobbyName = null;
            hostLobbyPassword = null;
        }
    }

    //Calls after Connect to double check that player's local object is set properly.
    public override void OnServerReady(NetworkConnection conn)
    {
        base.OnServerReady(conn);
        Debug.Log("OnServerReady ran");
    }

    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        // The base adds the player's object first, then a bot is trimmed if the crew is full.
        base.OnServerAddPlayer(conn, playerControllerId);
        RemoveBotIfNewPlayerJoins();
    }

    /// <summary>
    /// One entry per up interface from GetPrivateIP: the last IPv4 and the last non-link-local IPv6
    /// seen on it (either may be null), plus the interface's name and type.
    /// </summary>
    public class IPNamePair
    {
        public string ip;
        public string ipv6;
        public string name;
        public NetworkInterfaceType interfaceType;

        public IPNamePair (string inIP, string inIPv6, string inName, NetworkInterfaceType inInterfaceType)
        {
            ip = inIP;
            ipv6 = inIPv6;
            name = inName;
            interfaceType = inInterfaceType;
        }
    }
    #endregion

}
