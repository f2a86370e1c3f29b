// Stand-in for UnityEngine.Networking.ClientScene (UNET): the client's view of the spawned objects, its ready state and its local players.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public class ClientScene
    {
        private static bool s_IsReady;

        private static NetworkConnection s_ReadyConnection;

        private static readonly List<PlayerController> s_LocalPlayers = new List<PlayerController>();

        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        public static bool ready
        {
            get { return s_IsReady; }
        }

        public static NetworkConnection readyConnection
        {
            get { return s_ReadyConnection; }
        }

        public static List<PlayerController> localPlayers
        {
            get { return s_LocalPlayers; }
        }

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects
        {
            get { return s_Objects; }
        }

        internal static void ResetStatics()
        {
            s_IsReady = false;
            s_ReadyConnection = null;
            s_LocalPlayers.Clear();
            s_Objects.Clear();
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

        public static bool Ready(NetworkConnection conn)
        {
            if (s_IsReady)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=null");
                return false;
            }
            s_IsReady = true;
            s_ReadyConnection = conn;
            conn.isReady = true;
            conn.SendWriter(EmptyMessage(MsgType.Ready), 0);
            return true;
        }

        public static bool AddPlayer(short playerControllerId)
        {
            return AddPlayer(null, playerControllerId);
        }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            // UNET logs separate errors for a negative id and for one above MaxPlayersPerClient,
            // and warns about an id above half that limit. This stub logs one out-of-range error
            // for both cases and never warns.
            if (playerControllerId < 0 || playerControllerId > PlayerController.MaxPlayersPerClient)
            {
                Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " is out of range");
                return false;
            }
            while (playerControllerId >= s_LocalPlayers.Count)
            {
                s_LocalPlayers.Add(new PlayerController());
            }
            if (readyConn == null)
            {
                if (!s_IsReady)
                {
                    Debug.LogError("Must call AddPlayer() with a connection the first time to become ready.");
                    return false;
                }
            }
            else
            {
                s_IsReady = true;
                s_ReadyConnection = readyConn;
            }
            PlayerController existing;
            if (s_ReadyConnection.GetPlayerController(playerControllerId, out existing) && existing.IsValid && existing.gameObject != null)
            {
                Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
                return false;
            }
            // UNET's AddPlayer can also take an extra message whose bytes are sent after the
            // controller id. No overload here accepts one, so this message carries the controller
            // id alone.
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(MsgType.AddPlayer);
            writer.Write(playerControllerId);
            writer.FinishMessage();
            return s_ReadyConnection.SendWriter(writer, 0);
        }

        private static NetworkWriter EmptyMessage(short msgType)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(msgType);
            writer.FinishMessage();
            return writer;
        }

        // The host's player, added by the server on the local client's side.
        internal static void AddLocalPlayer(NetworkConnection clientConn, PlayerController player)
        {
            while (player.playerControllerId >= s_LocalPlayers.Count)
            {
                s_LocalPlayers.Add(new PlayerController());
            }
            s_LocalPlayers[player.playerControllerId] = player;
            clientConn.SetPlayerController(player);
            if (player.unetView != null)
            {
                s_Objects[player.unetView.netId] = player.unetView;
                player.unetView.SetConnectionToServer(clientConn);
            }
        }

        internal static void SetNotReady()
        {
            s_IsReady = false;
        }

        internal static void HandleClientDisconnect(NetworkConnection conn)
        {
            if (s_ReadyConnection == conn && s_IsReady)
            {
                s_IsReady = false;
                s_ReadyConnection = null;
            }
        }

        internal static void OnRPCMessage(NetworkMessage netMsg)
        {
            int cmdHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            NetworkIdentity identity;
            if (s_Objects.TryGetValue(netId, out identity) && identity != null)
            {
                NetworkBehaviour.InvokeHandler(identity, false, cmdHash, netMsg.reader);
            }
            else
            {
                Debug.LogWarning("Did not find target for RPC message for " + netId);
            }
        }

        // When the client stops: spawned objects are destroyed, scene objects are disabled until a server spawns them again.
        internal static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity identity in s_Objects.Values.ToList())
            {
                if (identity != null && identity.gameObject != null)
                {
                    if (identity.m_IsSceneObject)
                    {
                        identity.MarkForReset();
                        identity.gameObject.SetActive(false);
                    }
                    else
                    {
                        Object.Destroy(identity.gameObject);
                    }
                }
            }
            s_Objects.Clear();
        }

        internal static void Shutdown()
        {
            s_Objects.Clear();
            s_ReadyConnection = null;
            s_LocalPlayers.Clear();
            s_IsReady = false;
        }
    }
}
