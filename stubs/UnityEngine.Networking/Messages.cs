// Stand-in for UNET's message types (UnityEngine.Networking): MessageBase, NetworkMessage, its handler delegate and the MsgType ids.
namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    public class NetworkMessage
    {
        public short msgType;

        public NetworkConnection conn;

        public NetworkReader reader;

        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    // UNET's message ids. Not sealed: libraries add their own ids above Highest.
    public class MsgType
    {
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Owner = 4;
        public const short Command = 5;
        public const short LocalPlayerTransform = 6;
        public const short SyncEvent = 7;
        public const short UpdateVars = 8;
        public const short SyncList = 9;
        public const short ObjectSpawnScene = 10;
        public const short NetworkInfo = 11;
        public const short SpawnFinished = 12;
        public const short ObjectHide = 13;
        public const short CRC = 14;
        public const short LocalClientAuthority = 15;
        public const short InternalHighest = 31;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
        public const short Ready = 35;
        public const short NotReady = 36;
        public const short AddPlayer = 37;
        public const short RemovePlayer = 38;
        public const short Scene = 39;
        public const short Highest = 47;
    }
}
