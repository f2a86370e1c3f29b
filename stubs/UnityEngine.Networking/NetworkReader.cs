// Stand-in for UnityEngine.Networking.NetworkReader (UNET): reads back what NetworkWriter wrote; objects are found again by netId.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        private const int MaxStringLength = 32768;

        private static readonly UTF8Encoding encoding = new UTF8Encoding();

        private readonly byte[] m_Buffer;

        private readonly int m_Length;

        private int m_Pos;

        public NetworkReader() : this(new byte[0])
        {
        }

        public NetworkReader(byte[] buffer)
        {
            m_Buffer = buffer;
            m_Length = buffer.Length;
        }

        public uint Position
        {
            get { return (uint)m_Pos; }
        }

        public byte ReadByte()
        {
            if (m_Pos >= m_Length)
            {
                throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            }
            return m_Buffer[m_Pos++];
        }

        private ulong ReadLittleEndian(int bytes)
        {
            ulong value = 0;
            for (int i = 0; i < bytes; i++)
            {
                value |= (ulong)ReadByte() << (8 * i);
            }
            return value;
        }

        /// <summary>
        /// This stub decodes through ReadPackedUInt64, so a marker byte of 252 to 255 reads 5 to 8
        /// following bytes and passes whenever the value fits in a uint. UNET's ReadPackedUInt32
        /// instead reads exactly 4 bytes after any marker from 251 up.
        /// </summary>
        public uint ReadPackedUInt32()
        {
            ulong value = ReadPackedUInt64();
            if (value > uint.MaxValue)
            {
                throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + value);
            }
            return (uint)value;
        }

        public ulong ReadPackedUInt64()
        {
            byte a0 = ReadByte();
            if (a0 < 241)
            {
                return a0;
            }
            if (a0 <= 248)
            {
                return 240 + 256 * (ulong)(a0 - 241) + ReadByte();
            }
            if (a0 == 249)
            {
                ulong a1 = ReadByte();
                return 2288 + 256 * a1 + ReadByte();
            }
            return ReadLittleEndian(a0 - 250 + 3);
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public bool ReadBoolean()
        {
            return ReadByte() == 1;
        }

        public short ReadInt16()
        {
            return (short)ReadLittleEndian(2);
        }

        public ushort ReadUInt16()
        {
            return (ushort)ReadLittleEndian(2);
        }

        public int ReadInt32()
        {
            return (int)ReadLittleEndian(4);
        }

        public float ReadSingle()
        {
            return BitConverter.Int32BitsToSingle((int)ReadLittleEndian(4));
        }

        public double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble((long)ReadLittleEndian(8));
        }

        public string ReadString()
        {
            ushort count = ReadUInt16();
            if (count == 0)
            {
                return string.Empty;
            }
            if (count >= MaxStringLength)
            {
                throw new IndexOutOfRangeException("ReadString() too long: " + count);
            }
            return encoding.GetString(ReadBytes(count));
        }

        /// <summary>
        /// Bytes are read one at a time here. A count that runs past the end moves the position to
        /// the end and then throws ReadByte's out-of-range message. UNET checks the whole count
        /// against the buffer first and throws without reading anything.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new IndexOutOfRangeException("NetworkReader ReadBytes " + count);
            }
            byte[] value = new byte[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = ReadByte();
            }
            return value;
        }

        public Vector2 ReadVector2()
        {
            return new Vector2(ReadSingle(), ReadSingle());
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public Quaternion ReadQuaternion()
        {
            return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        // An object is found by its netId among the server's objects (on a server) or the client's.
        public GameObject ReadGameObject()
        {
            NetworkInstanceId netId = ReadNetworkId();
            if (netId.IsEmpty())
            {
                return null;
            }
            return NetworkServer.active ? NetworkServer.FindLocalObject(netId) : ClientScene.FindLocalObject(netId);
        }

        public override string ToString()
        {
            return "NetBuf sz:" + m_Length + " pos:" + m_Pos;
        }
    }
}
