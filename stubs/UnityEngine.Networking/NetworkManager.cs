// Stand-in for UnityEngine.Networking.NetworkManager (UNET): starts and stops the host (server and local client in this process), changes scenes for the network and runs the callbacks a real manager runs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public static string networkSceneName = string.Empty;

        private static AsyncOperation s_LoadingSceneAsync;

        private static NetworkConnection s_ClientReadyConnection;

        private static readonly List<Transform> s_StartPositions = new List<Transform>();

        public bool dontDestroyOnLoad = true;

        public string networkAddress = "localhost";

        public int networkPort = 7777;

        public bool serverBindToIP;

        public string serverBindAddress = string.Empty;

        public string onlineScene = string.Empty;

        public string offlineScene = string.Empty;

        public GameObject playerPrefab;

        public bool autoCreatePlayer = true;

        public NetworkClient client;

        public bool isNetworkActive;

        public NetworkMatch matchMaker;

        private ConnectionConfig m_ConnectionConfig;

        private bool m_ClientLoadedScene;

        public ConnectionConfig connectionConfig
        {
            get
            {
                if (m_ConnectionConfig == null)
                {
                    m_ConnectionConfig = new ConnectionConfig();
                }
                return m_ConnectionConfig;
            }
        }

        public int numPlayers
        {
            get { return NetworkServer.connections.Where(c => c != null).Sum(c => c.playerControllers.Count(p => p.IsValid)); }
        }

        internal static void ResetStatics()
        {
            singleton = null;
            networkSceneName = string.Empty;
            s_LoadingSceneAsync = null;
            s_ClientReadyConnection = null;
            s_StartPositions.Clear();
        }

        public virtual void Awake()
        {
            InitializeSingleton();
        }

        private void InitializeSingleton()
        {
            if (singleton != null && singleton == this)
            {
                return;
            }
            if (dontDestroyOnLoad)
            {
                if (singleton != null)
                {
                    Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                    Destroy(gameObject);
                    return;
                }
                singleton = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                singleton = this;
            }
        }

        public virtual void Start()
        {
        }

        // Once a frame, what UNET's own update does: the server sends changed SyncVars, pending client connections resolve, and a finished scene load completes.
        public virtual void Update()
        {
            if (singleton != this)
            {
                return;
            }
            NetworkServer.Update();
            NetworkClient.UpdateClients();
            if (s_LoadingSceneAsync != null && s_LoadingSceneAsync.isDone)
            {
                s_LoadingSceneAsync = null;
                FinishLoadScene();
            }
        }

        protected virtual void OnDestroy()
        {
        }

        public bool StartServer()
        {
            InitializeSingleton();
            OnStartServer();
            // This stub ignores serverBindToIP and serverBindAddress, while UNET listens on
            // serverBindAddress when serverBindToIP is set.
            int port = networkPort;
            if (!NetworkServer.Listen(port))
            {
                Debug.LogError("StartServer listen failed.");
                return false;
            }
            RegisterServerMessages();
            isNetworkActive = true;
            string loadedSceneName = SceneManager.GetActiveScene().name;
            if (!string.IsNullOrEmpty(onlineScene) && onlineScene != loadedSceneName && onlineScene != offlineScene)
            {
                ServerChangeScene(onlineScene);
            }
            else
            {
                NetworkServer.SpawnObjects();
            }
            return true;
        }

        public NetworkClient StartHost()
        {
            OnStartHost();
            if (StartServer())
            {
                NetworkClient localClient = ConnectLocalClient();
                OnStartClient(localClient);
                // Here the local client's Connect handler runs at once, so OnClientConnect can
                // fire before StartHost returns. In UNET the local client queues that message and
                // handles it in a later update.
                localClient.connection?.InvokeHandlerNoData(MsgType.Connect);
                return localClient;
            }
            return null;
        }

        private NetworkClient ConnectLocalClient()
        {
            networkAddress = "localhost";
            client = new NetworkClient();
            RegisterClientMessages(client);
            client.ConnectLocalServer();
            return client;
        }

        // A client of another machine's server. Only this process's own server (started without a local client) answers; any other address fails at the next update.
        public NetworkClient StartClient()
        {
            InitializeSingleton();
            isNetworkActive = true;
            client = new NetworkClient();
            RegisterClientMessages(client);
            if (string.IsNullOrEmpty(networkAddress))
            {
                Debug.LogError("Must set the Network Address field in the manager");
                return null;
            }
            if (NetworkServer.active && !NetworkServer.localClientActive)
            {
                client.ConnectLocalServer();
                OnStartClient(client);
                client.connection.InvokeHandlerNoData(MsgType.Connect);
                return client;
            }
            client.Connect(networkAddress, networkPort);
            OnStartClient(client);
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
            StopMatchMaker();
            if (!string.IsNullOrEmpty(offlineScene))
            {
                ServerChangeScene(offlineScene);
            }
            CleanupNetworkIdentities();
        }

        public void StopClient()
        {
            OnStopClient();
            isNetworkActive = false;
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
            StopMatchMaker();
            ClientScene.DestroyAllClientObjects();
            if (!string.IsNullOrEmpty(offlineScene))
            {
                ClientChangeScene(offlineScene, false);
            }
            CleanupNetworkIdentities();
        }

        private void CleanupNetworkIdentities()
        {
            foreach (GameObject go in UnityStandIn.PlayerLoop.LiveObjects())
            {
                foreach (NetworkIdentity identity in go.components.OfType<NetworkIdentity>())
                {
                    identity.MarkForReset();
                }
            }
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            NetworkServer.SetAllClientsNotReady();
            // This stub sends no Scene message, whereas UNET's version sends the new scene name to
            // all clients so they load it too.
            networkSceneName = newSceneName;
            s_LoadingSceneAsync = SceneManager.LoadSceneAsync(newSceneName);
            s_StartPositions.Clear();
        }

        private void ClientChangeScene(string newSceneName, bool forceReload)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                return;
            }
            if (newSceneName == networkSceneName && !forceReload)
            {
                FinishLoadScene();
                return;
            }
            s_LoadingSceneAsync = SceneManager.LoadSceneAsync(newSceneName);
            networkSceneName = newSceneName;
        }

        private void FinishLoadScene()
        {
            if (client != null && s_ClientReadyConnection != null)
            {
                m_ClientLoadedScene = true;
                OnClientConnect(s_ClientReadyConnection);
                s_ClientReadyConnection = null;
            }
            if (NetworkServer.active)
            {
                NetworkServer.SpawnObjects();
                OnServerSceneChanged(networkSceneName);
            }
            if (IsClientConnected() && client != null)
            {
                OnClientSceneChanged(client.connection);
            }
        }

        public bool IsClientConnected()
        {
            return client != null && client.isConnected;
        }

        public void StopMatchMaker()
        {
            if (matchMaker != null)
            {
                Destroy(matchMaker);
                matchMaker = null;
            }
        }

        public static void RegisterStartPosition(Transform start)
        {
            s_StartPositions.Add(start);
        }

        public static void UnRegisterStartPosition(Transform start)
        {
            s_StartPositions.Remove(start);
        }

        public Transform GetStartPosition()
        {
            s_StartPositions.RemoveAll(t => t == null);
            if (s_StartPositions.Count == 0)
            {
                return null;
            }
            // This stub always picks at random, while UNET can also pick round robin, as chosen by
            // its playerSpawnMethod field, which this stub lacks.
            return s_StartPositions[Random.Range(0, s_StartPositions.Count)];
        }

        private void RegisterServerMessages()
        {
            NetworkServer.RegisterHandlerSafe(MsgType.Connect, msg => OnServerConnect(msg.conn));
            NetworkServer.RegisterHandlerSafe(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
            NetworkServer.RegisterHandlerSafe(MsgType.Ready, msg => OnServerReady(msg.conn));
            // Here the server gets no handlers for RemovePlayer or Error, unlike UNET's manager,
            // which registers both.
            NetworkServer.RegisterHandlerSafe(MsgType.AddPlayer, msg => OnServerAddPlayer(msg.conn, msg.reader.ReadInt16()));
        }

        private void RegisterClientMessages(NetworkClient client)
        {
            client.RegisterHandlerSafe(MsgType.Connect, OnClientConnectInternal);
            client.RegisterHandlerSafe(MsgType.Disconnect, OnClientDisconnectInternal);
            // This stub registers no Error or Scene handlers for the client. UNET registers both,
            // and its Scene handler loads the scene the server names.
            client.RegisterHandlerSafe(MsgType.NotReady, msg =>
            {
                ClientScene.SetNotReady();
                OnClientNotReady(msg.conn);
            });
        }

        private void OnClientConnectInternal(NetworkMessage netMsg)
        {
            string loadedSceneName = SceneManager.GetActiveScene().name;
            if (string.IsNullOrEmpty(onlineScene) || onlineScene == offlineScene || loadedSceneName == onlineScene)
            {
                m_ClientLoadedScene = false;
                OnClientConnect(netMsg.conn);
            }
            else
            {
                // The server is loading the online scene: the client connects once it is loaded.
                s_ClientReadyConnection = netMsg.conn;
            }
        }

        private void OnClientDisconnectInternal(NetworkMessage netMsg)
        {
            if (!string.IsNullOrEmpty(offlineScene))
            {
                ClientChangeScene(offlineScene, false);
            }
            OnClientDisconnect(netMsg.conn);
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            foreach (PlayerController player in conn.playerControllers.ToList())
            {
                if (player.gameObject != null)
                {
                    NetworkServer.Destroy(player.gameObject);
                }
            }
            conn.playerControllers.Clear();
            if (conn.lastError != NetworkError.Ok)
            {
                Debug.LogError("ServerDisconnected due to error: " + conn.lastError);
            }
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            PlayerController existing;
            if (conn.GetPlayerController(playerControllerId, out existing) && existing.IsValid && existing.gameObject != null)
            {
                Debug.LogError("There is already a player at that playerControllerId for this connections.");
                return;
            }
            Transform startPos = GetStartPosition();
            GameObject player = startPos != null
                ? (GameObject)Instantiate(playerPrefab, startPos.position, startPos.rotation)
                : (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerSceneChanged(string sceneName)
        {
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (!m_ClientLoadedScene)
            {
                ClientScene.Ready(conn);
                if (autoCreatePlayer)
                {
                    ClientScene.AddPlayer(0);
                }
            }
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
            if (conn.lastError != NetworkError.Ok)
            {
                Debug.LogError("ClientDisconnected due to error: " + conn.lastError);
            }
        }

        public virtual void OnClientNotReady(NetworkConnection conn)
        {
        }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (!autoCreatePlayer)
            {
                return;
            }
            if (!ClientScene.localPlayers.Any(p => p.gameObject != null))
            {
                ClientScene.AddPlayer(0);
            }
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStopHost()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStopClient()
        {
        }
    }
}
