// Stand-in for UnityEngine.Networking.NetworkInstanceId (UNET): the id the server gives each spawned object.
using System;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);

        internal static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

        private readonly uint m_Value;

        public NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public uint Value
        {
            get { return m_Value; }
        }

        public bool IsEmpty()
        {
            return m_Value == 0;
        }

        public bool Equals(NetworkInstanceId other)
        {
            return m_Value == other.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)m_Value;
        }

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b)
        {
            return a.m_Value == b.m_Value;
        }

        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b)
        {
            return a.m_Value != b.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
