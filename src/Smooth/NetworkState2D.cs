/*
 * A UNet message that carries one snapshot of a SmoothSync2D object: the object reference, a
 * millisecond timestamp, the position and the rotation. Deserialize must read the fields in the
 * same order Serialize writes them, or every later field is misread.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Smooth
{
    public class NetworkState2D : MessageBase
    {
        public SmoothSync2D smoothSync;
        public State state;

        /// <summary>
        /// Lets the message be constructed empty so Deserialize can fill it.
        /// </summary>
        public NetworkState2D()
        {
        }

        public NetworkState2D(SmoothSync2D smoothSync)
        {
            this.smoothSync = smoothSync;
            state = new State();
            // Truncated to whole milliseconds: 12.3456 s becomes 12345.
            state.ownerTimestamp = (int)(Time.realtimeSinceStartup * 1000f);
            state.position = smoothSync.transform.position;
            state.rotation = smoothSync.transform.rotation;
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(smoothSync.gameObject);
            writer.Write(state.ownerTimestamp);
            writer.Write(state.position);
            writer.Write(state.rotation);
        }

        public override void Deserialize(NetworkReader reader)
        {
            GameObject go = reader.ReadGameObject();
            // If the object cannot be resolved here, smoothSync stays null, but the remaining
            // fields are still read.
            smoothSync = go == null ? null : go.GetComponent<SmoothSync2D>();
            state = new State();
            state.ownerTimestamp = reader.ReadInt32();
            state.position = reader.ReadVector3();
            state.rotation = reader.ReadQuaternion();
        }
    }
}
