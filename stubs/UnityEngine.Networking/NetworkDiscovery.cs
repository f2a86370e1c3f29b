// Stand-in for UnityEngine.Networking.NetworkDiscovery (UNET): LAN broadcast of a string. Its state is kept; no other machine exists, so nothing is ever heard.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public struct NetworkBroadcastResult
    {
        public string serverAddress;

        public byte[] broadcastData;
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        private const int kMaxBroadcastMsgSize = 1024;

        public int broadcastInterval = 1000;

        public string broadcastData = "HELLO";

        private bool m_Initialized;

        private bool m_Running;

        private bool m_IsServer;

        private bool m_IsClient;

        private Dictionary<string, NetworkBroadcastResult> m_BroadcastsReceived = new Dictionary<string, NetworkBroadcastResult>();

        // Broadcasts heard by a client, by sender address; the data is the sender's string as UTF-16 bytes, as UNET sends it.
        public Dictionary<string, NetworkBroadcastResult> broadcastsReceived
        {
            get { return m_BroadcastsReceived; }
        }

        public bool running
        {
            get { return m_Running; }
        }

        public bool isServer
        {
            get { return m_IsServer; }
        }

        public bool isClient
        {
            get { return m_IsClient; }
        }

        public bool Initialize()
        {
            if (broadcastData.Length >= kMaxBroadcastMsgSize)
            {
                Debug.LogError("NetworkDiscovery Initialize - data too large. max is " + kMaxBroadcastMsgSize);
                return false;
            }
            m_Initialized = true;
            return true;
        }

        public bool StartAsServer()
        {
            return Begin(true);
        }

        public bool StartAsClient()
        {
            return Begin(false);
        }

        private bool Begin(bool server)
        {
            if (m_Running)
            {
                Debug.LogWarning("NetworkDiscovery " + (server ? "StartAsServer" : "StartAsClient") + " already started");
                return false;
            }
            if (!m_Initialized)
            {
                Debug.LogError("NetworkDiscovery " + (server ? "StartAsServer" : "StartAsClient") + " - not initialized");
                return false;
            }
            // Unlike UNET, which opens a broadcast host at this point and fails when it cannot,
            // this stub only records the role, so starting succeeds whenever it is initialized and
            // not already running.
            m_Running = true;
            m_IsServer = server;
            m_IsClient = !server;
            return true;
        }

        public void StopBroadcast()
        {
            if (!m_Initialized)
            {
                Debug.LogError("NetworkDiscovery StopBroadcast not initialized");
                return;
            }
            if (!m_Running)
            {
                Debug.LogWarning("NetworkDiscovery StopBroadcast not started");
                return;
            }
            m_Running = false;
            m_IsServer = false;
            m_IsClient = false;
            m_Initialized = false;
        }
    }
}
