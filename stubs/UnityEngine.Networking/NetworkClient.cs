// Stand-in for UnityEngine.Networking.NetworkClient (UNET): a client's connection and message handlers. Only this process's own server can be reached: any other address fails at the next network update, as an unanswered connection does.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();

        private static bool s_IsActive;

        private readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();

        private NetworkConnection m_Connection;

        private bool m_Connected;

        private bool m_FailPending;

        public NetworkClient()
        {
            s_Clients.Add(this);
        }

        public static bool active
        {
            get { return s_IsActive; }
        }

        public static List<NetworkClient> allClients
        {
            get { return s_Clients; }
        }

        public NetworkConnection connection
        {
            get { return m_Connection; }
        }

        public bool isConnected
        {
            get { return m_Connected; }
        }

        public Dictionary<short, NetworkMessageDelegate> handlers
        {
            get { return m_Handlers; }
        }

        internal static void ResetStatics()
        {
            s_Clients.Clear();
            s_IsActive = false;
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (msgType <= MsgType.InternalHighest)
            {
                Debug.LogError("RegisterHandler: Cannot replace system message handler " + msgType);
                return;
            }
            m_Handlers[msgType] = handler;
        }

        internal void RegisterHandlerSafe(short msgType, NetworkMessageDelegate handler)
        {
            m_Handlers[msgType] = handler;
        }

        // Connects to a server at an address. No server listens at any address here, so the attempt fails at the next update.
        public void Connect(string serverIp, int serverPort)
        {
            m_Connection = new NetworkConnection { hostId = 0, connectionId = 1, address = serverIp, m_Handlers = m_Handlers };
            RegisterSystemHandlers();
            m_FailPending = true;
            s_IsActive = true;
        }

        // The host's local client: connected to this process's server at once.
        internal void ConnectLocalServer()
        {
            m_Connection = new NetworkConnection("localServer", m_Handlers);
            RegisterSystemHandlers();
            s_IsActive = true;
            NetworkServer.AddLocalClient(m_Connection);
            m_Connected = true;
        }

        private void RegisterSystemHandlers()
        {
            m_Handlers[MsgType.Rpc] = ClientScene.OnRPCMessage;
        }

        public void Disconnect()
        {
            m_Connected = false;
            m_FailPending = false;
            if (m_Connection != null)
            {
                m_Connection.Disconnect();
                if (m_Connection.m_Peer != null)
                {
                    m_Connection.m_Peer.m_Peer = null;
                    m_Connection.m_Peer = null;
                }
                m_Connection = null;
            }
        }

        public void Shutdown()
        {
            Disconnect();
            s_Clients.Remove(this);
            if (s_Clients.Count == 0)
            {
                s_IsActive = false;
            }
        }

        public static void ShutdownAll()
        {
            while (s_Clients.Count != 0)
            {
                s_Clients[0].Shutdown();
            }
            s_IsActive = false;
            ClientScene.Shutdown();
        }

        // Once a frame: a pending connection to an address that nobody serves fails (timed out), and the client is told it was disconnected.
        internal static void UpdateClients()
        {
            foreach (NetworkClient client in s_Clients.ToArray())
            {
                if (!client.m_FailPending || client.m_Connection == null)
                {
                    continue;
                }
                client.m_FailPending = false;
                NetworkConnection conn = client.m_Connection;
                conn.lastError = NetworkError.Timeout;
                ClientScene.HandleClientDisconnect(conn);
                if (conn.m_Handlers.ContainsKey(MsgType.Disconnect))
                {
                    conn.InvokeHandlerNoData(MsgType.Disconnect);
                }
            }
        }
    }
}
