// Stand-in for UnityEngine.Networking.NetworkWriter (UNET): real little-endian binary serialization with UNET's packed integers; objects travel as their netId.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        private const int MaxStringLength = 32768;

        private static readonly UTF8Encoding encoding = new UTF8Encoding();

        private byte[] m_Buffer;

        private int m_Pos;

        public NetworkWriter()
        {
            m_Buffer = new byte[64];
        }

        public short Position
        {
            get { return (short)m_Pos; }
        }

        public byte[] ToArray()
        {
            byte[] copy = new byte[m_Pos];
            Array.Copy(m_Buffer, copy, m_Pos);
            return copy;
        }

        public void SeekZero()
        {
            m_Pos = 0;
        }

        // A message is a ushort length (filled in by FinishMessage), a short message type, then the payload.
        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((short)0);
            Write(msgType);
        }

        public void FinishMessage()
        {
            ushort size = (ushort)(m_Pos - 4);
            m_Buffer[0] = (byte)size;
            m_Buffer[1] = (byte)(size >> 8);
        }

        private void Put(byte value)
        {
            if (m_Pos == m_Buffer.Length)
            {
                Array.Resize(ref m_Buffer, Math.Max(64, m_Buffer.Length * 2));
            }
            m_Buffer[m_Pos++] = value;
        }

        private void PutLittleEndian(ulong value, int bytes)
        {
            for (int i = 0; i < bytes; i++)
            {
                Put((byte)(value >> (8 * i)));
            }
        }

        // UNET's variable-length unsigned integer: 1 byte up to 240, 2 up to 2287, 3 up to 67823, then a marker byte and 3, 4 (or up to 8) bytes.
        public void WritePackedUInt32(uint value)
        {
            WritePackedUInt64(value);
        }

        public void WritePackedUInt64(ulong value)
        {
            if (value <= 240)
            {
                Put((byte)value);
            }
            else if (value <= 2287)
            {
                Put((byte)((value - 240) / 256 + 241));
                Put((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Put(249);
                Put((byte)((value - 2288) / 256));
                Put((byte)((value - 2288) % 256));
            }
            else
            {
                int bytes = 3;
                while (bytes < 8 && value >> (8 * bytes) != 0)
                {
                    bytes++;
                }
                Put((byte)(250 + bytes - 3));
                PutLittleEndian(value, bytes);
            }
        }

        public void Write(bool value)
        {
            Put((byte)(value ? 1 : 0));
        }

        public void Write(short value)
        {
            PutLittleEndian((ushort)value, 2);
        }

        public void Write(ushort value)
        {
            PutLittleEndian(value, 2);
        }

        public void Write(int value)
        {
            PutLittleEndian((uint)value, 4);
        }

        public void Write(float value)
        {
            PutLittleEndian((uint)BitConverter.SingleToInt32Bits(value), 4);
        }

        public void Write(double value)
        {
            PutLittleEndian((ulong)BitConverter.DoubleToInt64Bits(value), 8);
        }

        // A string is its UTF-8 byte count as a ushort, then the bytes; null is written as the empty string.
        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = encoding.GetBytes(value);
            if (bytes.Length >= MaxStringLength)
            {
                throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            }
            Write((ushort)bytes.Length);
            Write(bytes, bytes.Length);
        }

        /// <summary>
        /// Any count is written here, as in the offset overload below. UNET's Write(byte[]…)
        /// overloads log an error and write nothing when count exceeds UInt16.MaxValue (65535).
        /// </summary>
        public void Write(byte[] buffer, int count)
        {
            Write(buffer, 0, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Put(buffer[offset + i]);
            }
        }

        public void Write(Vector2 value)
        {
            Write(value.x);
            Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(Quaternion value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
            Write(value.w);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void Write(GameObject value)
        {
            if (value == null)
            {
                WritePackedUInt32(0);
                return;
            }
            NetworkIdentity identity = value.GetComponent<NetworkIdentity>();
            if (identity != null)
            {
                Write(identity.netId);
            }
            else
            {
                Debug.LogWarning("NetworkWriter " + value + " has no NetworkIdentity");
                WritePackedUInt32(0);
            }
        }
    }
}
