// Stand-in for UnityEngine.Networking.NetworkConnection and PlayerController (UNET): the host's two ends of its local connection; a message sent on one end is handled by the handlers of the other.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class PlayerController
    {
        internal const short MaxPlayersPerClient = 32;

        public short playerControllerId = -1;

        public NetworkIdentity unetView;

        public GameObject gameObject;

        public PlayerController()
        {
        }

        internal PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            unetView = go.GetComponent<NetworkIdentity>();
            this.playerControllerId = playerControllerId;
        }

        public bool IsValid
        {
            get { return playerControllerId != -1; }
        }

        public override string ToString()
        {
            return "ID=" + playerControllerId + " NetworkIdentity NetID=" + (unetView != null ? unetView.netId.ToString() : "null") + " Player=" + (gameObject != null ? gameObject.name : "null");
        }
    }

    public class NetworkConnection
    {
        public int hostId = -1;

        public int connectionId = -1;

        public bool isReady;

        public string address;

        public NetworkError lastError;

        private readonly List<PlayerController> m_PlayerControllers = new List<PlayerController>();

        private readonly HashSet<NetworkInstanceId> m_ClientOwnedObjects = new HashSet<NetworkInstanceId>();

        internal readonly HashSet<NetworkIdentity> m_VisList = new HashSet<NetworkIdentity>();

        // The handlers of this end (the server's or the client's) and the other end of the local connection.
        internal Dictionary<short, NetworkMessageDelegate> m_Handlers;

        internal NetworkConnection m_Peer;

        public NetworkConnection()
        {
        }

        internal NetworkConnection(string address, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            this.address = address;
            connectionId = 0;
            m_Handlers = handlers;
        }

        public List<PlayerController> playerControllers
        {
            get { return m_PlayerControllers; }
        }

        public HashSet<NetworkInstanceId> clientOwnedObjects
        {
            get { return m_ClientOwnedObjects; }
        }

        public void Disconnect()
        {
            address = string.Empty;
            isReady = false;
            // Unlike UNET, no transport-level disconnect follows here; NetworkClient.Disconnect
            // unlinks the two ends itself by clearing m_Peer on both after this call.
            ClientScene.HandleClientDisconnect(this);
        }

        public bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            // Unlike UNET, which writes into a per-channel buffer that is flushed later and
            // rejects a channel number that is not configured, this stub serializes into a new
            // writer and hands the bytes over at once; the channel number is only passed along to
            // the receiving handler.
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        public bool SendWriter(NetworkWriter writer, int channelId)
        {
            return SendBytes(writer.ToArray(), writer.Position, channelId);
        }

        // Delivers the bytes to the other end at once: both ends are in this process.
        public bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (m_Peer == null)
            {
                Debug.LogError("NetworkConnection SendBytes: connection " + connectionId + " is not connected.");
                return false;
            }
            m_Peer.HandleBytes(bytes, numBytes, channelId);
            return true;
        }

        internal void HandleBytes(byte[] bytes, int numBytes, int channelId)
        {
            NetworkReader reader = new NetworkReader(bytes);
            while (reader.Position + 4 <= numBytes)
            {
                ushort size = reader.ReadUInt16();
                short msgType = reader.ReadInt16();
                InvokeHandler(msgType, new NetworkReader(reader.ReadBytes(size)), channelId);
            }
        }

        public bool InvokeHandler(short msgType, NetworkReader reader, int channelId)
        {
            NetworkMessageDelegate handler;
            if (m_Handlers == null || !m_Handlers.TryGetValue(msgType, out handler))
            {
                Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
                return false;
            }
            handler(new NetworkMessage { msgType = msgType, conn = this, reader = reader, channelId = channelId });
            return true;
        }

        internal void InvokeHandlerNoData(short msgType)
        {
            InvokeHandler(msgType, new NetworkReader(), 0);
        }

        internal void SetPlayerController(PlayerController player)
        {
            while (player.playerControllerId >= m_PlayerControllers.Count)
            {
                m_PlayerControllers.Add(new PlayerController());
            }
            m_PlayerControllers[player.playerControllerId] = player;
        }

        internal bool GetPlayerController(short playerControllerId, out PlayerController playerController)
        {
            playerController = null;
            if (playerControllerId < 0 || playerControllerId >= m_PlayerControllers.Count || m_PlayerControllers[playerControllerId] == null)
            {
                return false;
            }
            playerController = m_PlayerControllers[playerControllerId];
            return true;
        }

        internal void AddOwnedObject(NetworkIdentity obj)
        {
            m_ClientOwnedObjects.Add(obj.netId);
        }

        internal void RemoveOwnedObject(NetworkIdentity obj)
        {
            m_ClientOwnedObjects.Remove(obj.netId);
        }

        internal void RemoveObservers()
        {
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(m_VisList))
            {
                identity.RemoveObserverInternal(this);
            }
            m_VisList.Clear();
        }

        public override string ToString()
        {
            return "hostId: " + hostId + " connectionId: " + connectionId + " isReady: " + isReady;
        }
    }
}
