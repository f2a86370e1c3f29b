// Stand-in for UNET's SyncList<T> and SyncListStruct<T> (UnityEngine.Networking): a list the server changes and its clients mirror; on the host the client's callback runs for each change.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    // What the weaver would emit in the owner's Awake: the list learns which behaviour owns it.
    internal interface ISyncListBinding
    {
        void BindOwner(NetworkBehaviour owner);
    }

    public abstract class SyncList<T> : IList<T>, ISyncListBinding
    {
        public delegate void SyncListChanged(Operation op, int itemIndex);

        public enum Operation
        {
            OP_ADD,
            OP_CLEAR,
            OP_INSERT,
            OP_REMOVE,
            OP_REMOVEAT,
            OP_SET,
            OP_DIRTY
        }

        private readonly List<T> m_Objects = new List<T>();

        private NetworkBehaviour m_Behaviour;

        private SyncListChanged m_Callback;

        public SyncListChanged Callback
        {
            get { return m_Callback; }
            set { m_Callback = value; }
        }

        public int Count
        {
            get { return m_Objects.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int i]
        {
            get { return m_Objects[i]; }
            set
            {
                bool changed = m_Objects[i] == null ? value != null : !m_Objects[i].Equals(value);
                m_Objects[i] = value;
                if (changed)
                {
                    SendMsg(Operation.OP_SET, i);
                }
            }
        }

        public abstract void SerializeItem(NetworkWriter writer, T item);

        public abstract T DeserializeItem(NetworkReader reader);

        void ISyncListBinding.BindOwner(NetworkBehaviour owner)
        {
            if (m_Behaviour == null)
            {
                m_Behaviour = owner;
            }
        }

        // A change is sent by the server only; the host's own client hears it through the callback.
        private void SendMsg(Operation op, int itemIndex)
        {
            if (m_Behaviour == null)
            {
                Debug.LogError("SyncList not initialized");
                return;
            }
            NetworkIdentity identity = m_Behaviour.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SyncList no NetworkIdentity");
                return;
            }
            if (!identity.isServer)
            {
                return;
            }
            // Unlike UNET, which also writes each change into a SyncList message for the object's
            // observers, nothing is sent here. The only effect of a change is the callback on the
            // host, so no other client's copy is ever updated.
            if (m_Behaviour.isServer && m_Behaviour.isClient && m_Callback != null)
            {
                m_Callback(op, itemIndex);
            }
        }

        public void Add(T item)
        {
            m_Objects.Add(item);
            SendMsg(Operation.OP_ADD, m_Objects.Count - 1);
        }

        public void Clear()
        {
            m_Objects.Clear();
            SendMsg(Operation.OP_CLEAR, 0);
        }

        public bool Contains(T item)
        {
            return m_Objects.Contains(item);
        }

        public void CopyTo(T[] array, int index)
        {
            m_Objects.CopyTo(array, index);
        }

        public int IndexOf(T item)
        {
            return m_Objects.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            m_Objects.Insert(index, item);
            SendMsg(Operation.OP_INSERT, index);
        }

        public bool Remove(T item)
        {
            int index = m_Objects.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            m_Objects.RemoveAt(index);
            SendMsg(Operation.OP_REMOVE, index);
            return true;
        }

        public void RemoveAt(int index)
        {
            m_Objects.RemoveAt(index);
            SendMsg(Operation.OP_REMOVEAT, index);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SyncListStruct<T> : SyncList<T> where T : struct
    {
        public override void SerializeItem(NetworkWriter writer, T item)
        {
        }

        public override T DeserializeItem(NetworkReader reader)
        {
            return new T();
        }
    }
}
