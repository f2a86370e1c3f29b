// Stands in for the parts of the SmoothSync library (namespace Smooth) that do not depend on the game: the synced State and Smooth's own message ids. SmoothSync2D and NetworkState2D refer to the game's SmoothNet2D, so they cannot live in this assembly.
using UnityEngine;

namespace Smooth
{
    // One snapshot of a synced object, stamped with the owner's clock in milliseconds.
    public class State
    {
        public int ownerTimestamp;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    // Smooth's message ids, above UNET's own (MsgType.Highest).
    public class MsgType : UnityEngine.Networking.MsgType
    {
        public const short SmoothSyncFromOwnerToServer = 77;
        public const short SmoothSyncFromServerToNonOwners = 78;
    }
}
