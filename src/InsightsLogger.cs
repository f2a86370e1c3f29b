/*
 * Posts analytics events as JSON to a report server. A single live instance waits until the local
 * player exists and Steam is initialized, then copies the Steam id and name into shared
 * credentials. Each static Send method builds an event type with a fixed event name, serializes it
 * with JsonUtility and fires a POST without waiting for the reply. Game events go to one endpoint
 * and connection events to another. Inspector flags let each event be fired by hand.
 */
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InsightsLogger : MonoBehaviour {
    /// <summary>
    /// Read once from REPORT_SERVER_URL with a local fallback; trailing slashes are trimmed and one
    /// is added back, so a value ending in two slashes still yields exactly one before the endpoint
    /// name.
    /// </summary>
    private static string serverUrl = (System.Environment.GetEnvironmentVariable("REPORT_SERVER_URL") ?? "http://127.0.0.1:3000").TrimEnd('/') + "/";
    private static string connectEndpoint = InsightsLogger.serverUrl + "connect_event";
    private static string gameEndpoint = InsightsLogger.serverUrl + "game_event";

    /// <summary>
    /// Shared by every event; empty until GetCredentials fills it, and each event copies its id and
    /// name when built.
    /// </summary>
    private static BaseEvent standardCredentials = new BaseEvent();

    //This script bit is sorta weird but I wanted an easy way to send info over the network
    private class CreatedGameEvent : BaseEvent {
        public bool online;

        public CreatedGameEvent(BaseEvent b, bool online) : base(b.steamId, b.steamName, "created_game") {
            this.online = online;
        }
    }

    [Serializable]
    private class JoinGameEvent : BaseEvent {
        public JoinGameEvent(BaseEvent b) : base(b.steamId, b.steamName, "joined_game") { }
    }

    [Serializable]
    private class StartGameEvent : BaseEvent {
        public StartGameEvent(BaseEvent b) : base(b.steamId, b.steamName, "started_game") { }
    }

    [Serializable]
    private class GameEndedEvent : BaseEvent {
        public string layer;
        public int depth;
        public int numPlayers;

        public GameEndedEvent(BaseEvent b, string layer, int depth, int numPlayers) : base(b.steamId, b.steamName, "game_ended") {
            this.layer = layer;
            this.depth = depth;
            this.numPlayers = numPlayers;
        }
    }

    [Serializable]
    private class DisconnectedEvent : BaseEvent {
        public DisconnectedEvent(BaseEvent b) : base(b.steamId, b.steamName, "disconnected") { }
    }

    [Serializable]
    private class FailedToConnect : BaseEvent {
        public string reasoning;
        public bool online;

        public FailedToConnect(BaseEvent b, string reasoning, bool online) : base(b.steamId, b.steamName, "failed_to_connect") {
            this.reasoning = reasoning;
            this.online = online;
        }
    }

    [Serializable]
    private class SuccessfulConnectEvent : BaseEvent {
        public bool online;

        public SuccessfulConnectEvent(BaseEvent b, bool online) : base(b.steamId, b.steamName, "successfull_connect") {
            this.online = online;
        }
    }

    [Serializable]
    private class BaseEvent {
        /// <summary>
        /// The parameterless form leaves all three fields empty, which GetCredentials treats as not
        /// yet known.
        /// </summary>
        public BaseEvent() : this(string.Empty, string.Empty, string.Empty) { }

        public string steamId = string.Empty;
        public string steamName = string.Empty;
        public string eventT = string.Empty;

        public BaseEvent(string steamId, string steamName, string eventT) {
            this.steamId = steamId;
            this.steamName = steamName;
            this.eventT = eventT;
        }
    }

    [Header("For debugging")]
    public bool sendJoinedGame;
    public bool sendStartedGame;
    public bool sendGameEnded;
    public bool sendCreatedGame;
    public bool sendDisconnected;
    public bool sendFailedToConnect;
    public bool sendSuccessfulConnect;

    /// <summary>
    /// Set once credentials are filled; joined, started and ended events are dropped silently until
    /// then.
    /// </summary>
    private static bool ready = false;

    public static InsightsLogger singleton;

    void Awake() {
        // The newest instance wins: an earlier singleton's whole GameObject is destroyed and this
        // one takes its place.
        if (InsightsLogger.singleton != null) {
            if (InsightsLogger.singleton != this) {
                //this is to respect the original if this class is derived
                UnityEngine.Object.Destroy(InsightsLogger.singleton.gameObject);
                InsightsLogger.singleton = this;
            }
        } else {
            InsightsLogger.singleton = this;
        }

        // Every instance, including a replacement, starts its own credential poll.
        StartCoroutine(GetCredentials());
    }

    void Update() {
        // At most one flagged event is sent per frame, in this order; the others stay set and go
        // out on later frames.
        if (sendJoinedGame) {
            SendJoinedGame();
            sendJoinedGame = false;
        } else if (sendStartedGame) {
            SendStartedGame();
            sendStartedGame = false;
        } else if (sendGameEnded) {
            SendGameEnded("test logging", 0, 0);
            sendGameEnded = false;
        } else if (sendCreatedGame) {
            SendCreatedGame(false);
            sendCreatedGame = false;
        } else if (sendDisconnected) {
            SendDisconnected();
            sendDisconnected = false;
        } else if (sendFailedToConnect) {
            SendFailedToConnect("test", false);
            sendFailedToConnect = false;
        } else if (sendSuccessfulConnect) {
            SendSuccessfulConnect(false);
            sendSuccessfulConnect = false;
        }
    }

    private IEnumerator GetCredentials() {
        // Loops while both id and name are empty, retrying every second; once the player and Steam
        // are ready it fills both and exits on the next check.
        while (standardCredentials.steamId == string.Empty && standardCredentials.steamName == string.Empty) {
            GameObject player = NetworkManagerBehavior.myLocalPlayer;
            if (player != null && SteamManager.Initialized) {
                PlayerIdentification pid = player.GetComponent<PlayerIdentification>();
                standardCredentials.steamId = pid.mySteamID.m_SteamID.ToString();
                standardCredentials.steamName = pid.playerSteamName;
                ready = true;
            } else {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    public static void SendCreatedGame(bool online) {
        // Unlike the joined, started and ended events, this and the connection events skip the
        // ready check, so they can go out with empty id and name.
        CreatedGameEvent createdGameEvent = new CreatedGameEvent(standardCredentials, online);
        SendOverHTTP(InsightsLogger.gameEndpoint, JsonUtility.ToJson(createdGameEvent));
    }

    public static void SendJoinedGame() {
        if (ready) {
            JoinGameEvent joinGameEvent = new JoinGameEvent(standardCredentials);
            SendOverHTTP(InsightsLogger.gameEndpoint, JsonUtility.ToJson(joinGameEvent));
        }
    }

    public static void SendStartedGame() {
        if (ready) {
            StartGameEvent startGameEvent = new StartGameEvent(standardCredentials);
            SendOverHTTP(InsightsLogger.gameEndpoint, JsonUtility.ToJson(startGameEvent));
        }
    }

    public static void SendGameEnded(string layer, int depth, int numPlayers) {
        if (ready) {
            GameEndedEvent gameEnded = new GameEndedEvent(standardCredentials, layer, depth, numPlayers);
            SendOverHTTP(InsightsLogger.gameEndpoint, JsonUtility.ToJson(gameEnded));
        }
    }

    public static void SendDisconnected() {
        DisconnectedEvent disconnectEvent = new DisconnectedEvent(standardCredentials);
        SendOverHTTP(InsightsLogger.connectEndpoint, JsonUtility.ToJson(disconnectEvent));
    }

    public static void SendFailedToConnect(string reasoning, bool online) {
        FailedToConnect failedToConnect = new FailedToConnect(standardCredentials, reasoning, online);
        SendOverHTTP(InsightsLogger.connectEndpoint, JsonUtility.ToJson(failedToConnect));
    }

    public static void SendSuccessfulConnect(bool online) {
        SuccessfulConnectEvent successfulConnect = new SuccessfulConnectEvent(standardCredentials, online);
        SendOverHTTP(InsightsLogger.connectEndpoint, JsonUtility.ToJson(successfulConnect));
    }

    //send to the server over HTTP
    private static void SendOverHTTP(string endpoint, string json) {
        UnityWebRequest request = new UnityWebRequest(endpoint, "POST");
        byte[] body = new System.Text.UTF8Encoding().GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(body);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.Send();
    }
}
