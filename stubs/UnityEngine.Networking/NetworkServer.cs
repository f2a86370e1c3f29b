// Stand-in for UnityEngine.Networking.NetworkServer (UNET): the server half of the host in this process, with its spawned objects and its one local connection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnityEngine.Networking
{
    public sealed class NetworkServer
    {
        private static bool s_Active;

        private static bool s_LocalClientActive;

        private static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();

        private static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();

        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        private NetworkServer()
        {
        }

        public static bool active
        {
            get { return s_Active; }
        }

        public static bool localClientActive
        {
            get { return s_LocalClientActive; }
        }

        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return new ReadOnlyCollection<NetworkConnection>(s_Connections); }
        }

        public static Dictionary<short, NetworkMessageDelegate> handlers
        {
            get { return s_Handlers; }
        }

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects
        {
            get { return s_Objects; }
        }

        internal static NetworkConnection localConnection
        {
            get { return s_Connections.FirstOrDefault(); }
        }

        internal static void ResetStatics()
        {
            s_Active = false;
            s_LocalClientActive = false;
            s_Connections.Clear();
            s_Handlers.Clear();
            s_Objects.Clear();
        }

        // Starts listening (here: becomes active; no socket is opened).
        public static bool Listen(int serverPort)
        {
            // Here Command is the only built-in handler set, while UNET's Listen also registers
            // its other internal handlers, such as Ready.
            s_Handlers[MsgType.Command] = OnCommandMessage;
            s_Active = true;
            return true;
        }

        public static void Shutdown()
        {
            foreach (NetworkConnection conn in s_Connections.ToList())
            {
                conn.Disconnect();
                if (conn.m_Peer != null)
                {
                    conn.m_Peer.m_Peer = null;
                    conn.m_Peer = null;
                }
            }
            s_Connections.Clear();
            s_Objects.Clear();
            s_Handlers.Clear();
            s_Active = false;
            s_LocalClientActive = false;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (msgType <= MsgType.InternalHighest)
            {
                Debug.LogError("RegisterHandler: Cannot replace system message handler " + msgType);
                return;
            }
            s_Handlers[msgType] = handler;
        }

        internal static void RegisterHandlerSafe(short msgType, NetworkMessageDelegate handler)
        {
            s_Handlers[msgType] = handler;
        }

        // The local client joins: its connection is the server's connection 0, and the server handles its Connect at once.
        internal static NetworkConnection AddLocalClient(NetworkConnection clientSide)
        {
            NetworkConnection serverSide = new NetworkConnection("localClient", s_Handlers);
            serverSide.m_Peer = clientSide;
            clientSide.m_Peer = serverSide;
            s_Connections.Insert(0, serverSide);
            s_LocalClientActive = true;
            serverSide.InvokeHandlerNoData(MsgType.Connect);
            return serverSide;
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            if (s_Objects.TryGetValue(netId, out identity) && identity != null)
            {
                return identity.gameObject;
            }
            return null;
        }

        private static NetworkIdentity GetNetworkIdentity(GameObject go)
        {
            NetworkIdentity identity = go.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("UNet failure. GameObject doesn't have NetworkIdentity.");
            }
            return identity;
        }

        public static void Spawn(GameObject obj)
        {
            if (obj == null)
            {
                Debug.LogError("SpawnObject for null, NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            if (obj.IsAsset)
            {
                Debug.LogError("GameObject " + obj.name + " is a prefab, it can't be spawned. This will cause errors in builds.");
                return;
            }
            if (!s_Active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            identity.ResetIfMarked();
            identity.OnStartServer(false);
            identity.RebuildObservers(true);
        }

        // Spawns the objects of the loaded scene that carry a NetworkIdentity and are not spawned yet (scene objects: inactive ones are activated).
        public static bool SpawnObjects()
        {
            if (!s_Active)
            {
                return true;
            }
            List<NetworkIdentity> sceneObjects = new List<NetworkIdentity>();
            foreach (GameObject go in UnityStandIn.PlayerLoop.LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    // Here any live NetworkIdentity that is not yet spawned qualifies, whereas
                    // UNET takes only those with a scene id and skips hidden or persistent
                    // objects.
                    if (c is NetworkIdentity identity && c && !(s_Objects.TryGetValue(identity.netId, out NetworkIdentity spawned) && spawned == identity))
                    {
                        sceneObjects.Add(identity);
                    }
                }
            }
            foreach (NetworkIdentity identity in sceneObjects)
            {
                identity.gameObject.SetActive(true);
            }
            foreach (NetworkIdentity identity in sceneObjects)
            {
                if (identity)
                {
                    identity.m_IsSceneObject = true;
                    Spawn(identity.gameObject);
                    identity.ForceAuthority(true);
                }
            }
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            NetworkIdentity identity = GetNetworkIdentity(obj);
            if (identity != null)
            {
                DestroyObject(identity, true);
            }
        }

        internal static void DestroyObject(NetworkIdentity identity, bool destroyServerObject)
        {
            s_Objects.Remove(identity.netId);
            identity.clientAuthorityOwner?.RemoveOwnedObject(identity);
            // This stub sends no ObjectDestroy message to the observers, while UNET sends one to
            // each of them before clearing them.
            identity.ClearObservers();
            if (NetworkClient.active && s_LocalClientActive)
            {
                identity.OnNetworkDestroy();
                ClientScene.objects.Remove(identity.netId);
            }
            if (destroyServerObject)
            {
                Object.Destroy(identity.gameObject);
            }
            identity.MarkForReset();
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity identity = player == null ? null : player.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.Log("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            identity.ResetIfMarked();
            if (playerControllerId < 0 || playerControllerId > PlayerController.MaxPlayersPerClient)
            {
                Debug.Log("AddPlayer: playerControllerId of " + playerControllerId + " is out of range");
                return false;
            }
            PlayerController existing;
            if (conn.GetPlayerController(playerControllerId, out existing) && existing.IsValid && existing.gameObject != null)
            {
                Debug.Log("AddPlayer: player object already exists for playerControllerId of " + playerControllerId);
                return false;
            }
            PlayerController newPlayerController = new PlayerController(player, playerControllerId);
            conn.SetPlayerController(newPlayerController);
            identity.SetConnectionToClient(conn, playerControllerId);
            SetClientReady(conn);
            // This stub refuses every connection but the host's local one, whereas UNET also adds
            // players for remote connections and sends them their owner message and the spawn.
            if (conn != localConnection)
            {
                Debug.LogError("AddPlayer: connection " + conn.connectionId + " is not this host's local connection.");
                return false;
            }
            // The host's own player: spawned here and started as the local client's player.
            identity.OnStartServer(true);
            identity.RebuildObservers(true);
            ClientScene.AddLocalPlayer(conn.m_Peer, newPlayerController);
            identity.SetClientOwner(conn);
            identity.ForceAuthority(true);
            identity.SetLocalPlayer(playerControllerId);
            return true;
        }

        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn.isReady)
            {
                return;
            }
            conn.isReady = true;
            // Here a remote connection only gets its isReady flag, while UNET also sends it a
            // spawn message for each object it can observe.
            if (conn == localConnection)
            {
                // The host's client already holds every object: it only starts seeing them.
                foreach (NetworkIdentity identity in s_Objects.Values.ToList())
                {
                    if (identity != null && identity.gameObject != null)
                    {
                        if (identity.OnCheckObserver(conn))
                        {
                            identity.AddObserver(conn);
                        }
                        if (!identity.isClient)
                        {
                            ClientScene.objects[identity.netId] = identity;
                            identity.OnStartClient();
                        }
                    }
                }
            }
        }

        public static void SetClientNotReady(NetworkConnection conn)
        {
            if (!conn.isReady)
            {
                return;
            }
            conn.isReady = false;
            conn.RemoveObservers();
            conn.m_Peer?.InvokeHandlerNoData(MsgType.NotReady);
        }

        public static void SetAllClientsNotReady()
        {
            foreach (NetworkConnection conn in s_Connections.ToList())
            {
                SetClientNotReady(conn);
            }
        }

        // Sends to every ready observer of the object (to every ready connection without one).
        internal static void SendWriterToReady(GameObject contextObj, NetworkWriter writer, int channelId)
        {
            NetworkIdentity identity = contextObj == null ? null : contextObj.GetComponent<NetworkIdentity>();
            IEnumerable<NetworkConnection> targets = identity != null && identity.observers != null ? identity.observers : s_Connections;
            byte[] bytes = writer.ToArray();
            foreach (NetworkConnection conn in targets.ToList())
            {
                if (conn != null && conn.isReady)
                {
                    conn.SendBytes(bytes, bytes.Length, channelId);
                }
            }
        }

        internal static void SendClientAuthority(NetworkConnection conn, NetworkIdentity identity, bool authority)
        {
            // Here only the host's local client learns of authority, while UNET sends remote
            // owners a ClientAuthority message.
            if (conn == localConnection && NetworkClient.active)
            {
                identity.HandleClientAuthority(authority);
            }
        }

        private static void OnCommandMessage(NetworkMessage netMsg)
        {
            int cmdHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            GameObject cmdObject = FindLocalObject(netId);
            if (cmdObject == null)
            {
                Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                return;
            }
            NetworkIdentity identity = cmdObject.GetComponent<NetworkIdentity>();
            bool foundOwner = netMsg.conn.playerControllers.Any(p => p.gameObject != null && p.gameObject.GetComponent<NetworkIdentity>().netId == identity.netId);
            if (!foundOwner && identity.clientAuthorityOwner != netMsg.conn)
            {
                Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
                return;
            }
            NetworkBehaviour.InvokeHandler(identity, true, cmdHash, netMsg.reader);
        }

        // Once a frame: each spawned object's behaviours serialize their changed SyncVars for the observers, and the dirty bits are cleared.
        internal static void Update()
        {
            if (!s_Active)
            {
                return;
            }
            foreach (NetworkIdentity identity in s_Objects.Values.ToList())
            {
                if (identity == null)
                {
                    continue;
                }
                foreach (NetworkBehaviour comp in identity.NetworkBehaviours)
                {
                    if (comp != null && s_LocalClientActive)
                    {
                        comp.RunSourceFormHooks();
                    }
                    if (comp == null || !comp.IsDirtyForSend())
                    {
                        continue;
                    }
                    try
                    {
                        NetworkWriter writer = new NetworkWriter();
                        writer.StartMessage(MsgType.UpdateVars);
                        writer.Write(identity.netId);
                        // This stub never sends the written message, whereas UNET finishes it and
                        // sends it to the object's ready observers.
                        if (comp.OnSerialize(writer, false))
                        {
                            comp.ClearAllDirtyBits();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Exception in OnSerialize:" + e.Message + " " + e.StackTrace);
                    }
                }
            }
        }
    }
}
