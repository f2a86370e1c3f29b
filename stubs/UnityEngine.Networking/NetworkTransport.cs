// Stand-in for UNET's transport layer (UnityEngine.Networking): NetworkTransport, ConnectionConfig, NetworkError and NetworkCRC. No socket is opened: every connection lives in this process.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public enum NetworkError
    {
        Ok,
        WrongHost,
        WrongConnection,
        WrongChannel,
        NoResources,
        BadMessage,
        Timeout,
        MessageToLong,
        WrongOperation,
        VersionMismatch,
        CRCMismatch,
        DNSFailure,
        UsageError
    }

    public enum ConnectionAcksType
    {
        Acks32 = 1,
        Acks64,
        Acks96,
        Acks128
    }

    // The transport settings a manager passes to the transport; held only.
    public class ConnectionConfig
    {
        public byte NetworkDropThreshold { get; set; } = 5;

        public ConnectionAcksType AcksType { get; set; } = ConnectionAcksType.Acks32;

        public ushort MaxSentMessageQueueSize { get; set; } = 512;

        public ushort MaxCombinedReliableMessageCount { get; set; } = 10;

        public ushort MaxCombinedReliableMessageSize { get; set; } = 100;

        public ushort FragmentSize { get; set; } = 500;
    }

    public static class NetworkTransport
    {
        // Round-trip time of a transport connection. The only connections here are the host's own local ones, which have no transport host (hostId -1).
        public static int GetCurrentRTT(int hostId, int connectionId, out byte error)
        {
            error = (byte)NetworkError.WrongHost;
            return 0;
        }
    }

    // The table of scripts and channels that UNET compares between server and client. Filled by the static constructors of the game's NetworkBehaviours, so it outlives a reset.
    public class NetworkCRC
    {
        private static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            scripts[name] = channel;
        }
    }
}
