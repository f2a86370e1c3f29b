// Stand-in for NobleConnect's UNet NobleNetworkManager and GeographicRegion (NobleConnect asset): its relay is a plain stand-in over the same host; once the server runs, OnServerPrepared reports a loopback address and the port.
using System.Net;
using UnityEngine.Networking;

namespace NobleConnect
{
    // The relay region to use.
    public enum GeographicRegion
    {
        AUTO,
        US_EAST,
        US_WEST,
        EUROPE,
        AUSTRALIA,
        HONG_KONG,
        SINGAPORE,
        SOUTH_AMERICA
    }
}

namespace NobleConnect.UNet
{
    public class NobleNetworkManager : NetworkManager
    {
        public GeographicRegion region;

        public bool forceRelayConnection;

        private bool serverPrepared;

        // The relay answers on the first update after the server started.
        public override void Update()
        {
            base.Update();
            if (!NetworkServer.active)
            {
                serverPrepared = false;
            }
            else if (!serverPrepared)
            {
                serverPrepared = true;
                OnServerPrepared(IPAddress.Loopback.ToString(), (ushort)networkPort);
            }
        }

        public virtual void OnServerPrepared(string hostAddress, ushort hostPort)
        {
        }

        public NetworkClient StartHostLANOnly()
        {
            return StartHost();
        }

        public NetworkClient StartClient(IPEndPoint hostEndPoint)
        {
            networkAddress = hostEndPoint.Address.ToString();
            networkPort = hostEndPoint.Port;
            return StartClient();
        }

        public NetworkClient StartClientLANOnly(IPEndPoint hostEndPoint)
        {
            return StartClient(hostEndPoint);
        }
    }
}
