// Stand-in for UnityEngine.Networking.NetworkBehaviour (UNET): a script on a networked object, with its SyncVar dirty bits and the weaver's Command/ClientRpc plumbing (header read back, delegate found by hash, invoked on the object with that netId).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private enum InvokeType
        {
            Command,
            ClientRpc
        }

        private sealed class Invoker
        {
            internal InvokeType invokeType;

            internal Type invokeClass;

            internal CmdDelegate invokeFunction;
        }

        // Filled by the static constructors of the game's NetworkBehaviours, so it outlives a reset.
        private static readonly Dictionary<int, Invoker> s_CmdHandlerDelegates = new Dictionary<int, Invoker>();

        private uint m_SyncVarDirtyBits;

        private float m_LastSendTime;

        private bool m_SyncVarGuard;

        private NetworkIdentity m_MyView;

        private NetworkIdentity myView
        {
            get
            {
                if (ReferenceEquals(m_MyView, null))
                {
                    m_MyView = GetComponent<NetworkIdentity>();
                    if (ReferenceEquals(m_MyView, null))
                    {
                        Debug.LogError("There is no NetworkIdentity on this object. Please add one.");
                    }
                }
                return m_MyView;
            }
        }

        /// <summary>
        /// With no NetworkIdentity on the object, these properties give false,
        /// NetworkInstanceId.Zero, null or -1 in this stub, where UNET reads the identity directly
        /// and throws.
        /// </summary>
        public bool isServer
        {
            get { return !ReferenceEquals(myView, null) && myView.isServer; }
        }

        public bool isClient
        {
            get { return !ReferenceEquals(myView, null) && myView.isClient; }
        }

        public bool isLocalPlayer
        {
            get { return !ReferenceEquals(myView, null) && myView.isLocalPlayer; }
        }

        public bool hasAuthority
        {
            get { return !ReferenceEquals(myView, null) && myView.hasAuthority; }
        }

        public NetworkInstanceId netId
        {
            get { return !ReferenceEquals(myView, null) ? myView.netId : NetworkInstanceId.Zero; }
        }

        public NetworkConnection connectionToServer
        {
            get { return !ReferenceEquals(myView, null) ? myView.connectionToServer : null; }
        }

        public short playerControllerId
        {
            get { return !ReferenceEquals(myView, null) ? myView.playerControllerId : (short)-1; }
        }

        protected uint syncVarDirtyBits
        {
            get { return m_SyncVarDirtyBits; }
        }

        protected bool syncVarHookGuard
        {
            get { return m_SyncVarGuard; }
            set { m_SyncVarGuard = value; }
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            RegisterDelegate(InvokeType.Command, invokeClass, cmdHash, func);
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            RegisterDelegate(InvokeType.ClientRpc, invokeClass, cmdHash, func);
        }

        private static void RegisterDelegate(InvokeType invokeType, Type invokeClass, int cmdHash, CmdDelegate func)
        {
            if (!s_CmdHandlerDelegates.ContainsKey(cmdHash))
            {
                s_CmdHandlerDelegates[cmdHash] = new Invoker { invokeType = invokeType, invokeClass = invokeClass, invokeFunction = func };
            }
        }

        // Calls the delegate registered for the hash on the first behaviour of the object that is of the registered class.
        internal static bool InvokeHandler(NetworkIdentity identity, bool command, int cmdHash, NetworkReader reader)
        {
            Invoker invoker;
            if (!s_CmdHandlerDelegates.TryGetValue(cmdHash, out invoker) || invoker.invokeType != (command ? InvokeType.Command : InvokeType.ClientRpc))
            {
                Debug.LogError("Found no receiver for incoming " + (command ? "command" : "rpc") + " [" + cmdHash + "] on " + identity.gameObject + ", the server and client should have the same NetworkBehaviour instances [netId=" + identity.netId + "].");
                return false;
            }
            foreach (NetworkBehaviour comp in identity.NetworkBehaviours)
            {
                if (comp != null && invoker.invokeClass.IsInstanceOfType(comp))
                {
                    invoker.invokeFunction(comp, reader);
                    return true;
                }
            }
            Debug.LogWarning((command ? "Command" : "Rpc") + " [" + cmdHash + "] handler not found [netId=" + identity.netId + "]");
            return false;
        }

        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority.");
                return;
            }
            if (ClientScene.readyConnection == null)
            {
                Debug.LogError("Send command attempted with no client running [client=" + connectionToServer + "].");
                return;
            }
            writer.FinishMessage();
            ClientScene.readyConnection.SendWriter(writer, channelId);
        }

        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object");
                return;
            }
            writer.FinishMessage();
            NetworkServer.SendWriterToReady(gameObject, writer, channelId);
        }

        protected void SetSyncVarGameObject(GameObject newGameObject, ref GameObject gameObjectField, uint dirtyBit, ref NetworkInstanceId netIdField)
        {
            if (m_SyncVarGuard)
            {
                return;
            }
            NetworkInstanceId newNetId = NetIdOf(newGameObject);
            if (newGameObject != null && newNetId.IsEmpty() && newGameObject.GetComponent<NetworkIdentity>() != null)
            {
                Debug.LogWarning("SetSyncVarGameObject GameObject " + newGameObject + " has a zero netId. Maybe it is not spawned yet?");
            }
            if (newNetId != NetIdOf(gameObjectField))
            {
                SetDirtyBit(dirtyBit);
                gameObjectField = newGameObject;
                netIdField = newNetId;
            }
        }

        private static NetworkInstanceId NetIdOf(GameObject go)
        {
            NetworkIdentity identity = go != null ? go.GetComponent<NetworkIdentity>() : null;
            return identity != null ? identity.netId : NetworkInstanceId.Zero;
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (changed)
            {
                SetDirtyBit(dirtyBit);
                fieldValue = value;
            }
        }

        public void SetDirtyBit(uint dirtyBit)
        {
            m_SyncVarDirtyBits |= dirtyBit;
        }

        public void ClearAllDirtyBits()
        {
            m_LastSendTime = Time.time;
            m_SyncVarDirtyBits = 0;
        }

        // Unity's weaver makes each SyncList field know its behaviour (in the generated Awake); no weaver ran on the game here, so this is done when the object is spawned.
        internal void BindSyncLists()
        {
            for (Type t = GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    (f.GetValue(this) as ISyncListBinding)?.BindOwner(this);
                }
            }
        }

        private static readonly Dictionary<Type, List<KeyValuePair<FieldInfo, MethodInfo>>> sourceHooks = new Dictionary<Type, List<KeyValuePair<FieldInfo, MethodInfo>>>();

        private Dictionary<FieldInfo, object> hookedValues;

        // A SyncVar with a hook in a script that no weaver ran on (no Network<field> property): the weaver would turn each
        // assignment into a setter that runs the hook on the host. Here the host's client runs the hook once a frame for each such value that changed.
        internal void RunSourceFormHooks()
        {
            if (!sourceHooks.TryGetValue(GetType(), out List<KeyValuePair<FieldInfo, MethodInfo>> hooks))
            {
                hooks = new List<KeyValuePair<FieldInfo, MethodInfo>>();
                for (Type t = GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        SyncVarAttribute sync = f.GetCustomAttribute<SyncVarAttribute>();
                        MethodInfo hook = sync?.hook == null || t.GetProperty("Network" + f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null ? null : t.GetMethod(sync.hook, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { f.FieldType }, null);
                        if (hook != null)
                        {
                            hooks.Add(new KeyValuePair<FieldInfo, MethodInfo>(f, hook));
                        }
                    }
                }
                sourceHooks[GetType()] = hooks;
            }
            if (hooks.Count == 0)
            {
                return;
            }
            // The weaver's setter runs the hook with the new value before it assigns the field.
            // Here the field has already changed when the hook runs, only the value at the end of
            // a frame reaches the hook, a change undone within the frame runs no hook, and the
            // first call only records the values.
            bool first = hookedValues == null;
            hookedValues = hookedValues ?? new Dictionary<FieldInfo, object>();
            foreach (KeyValuePair<FieldInfo, MethodInfo> hook in hooks)
            {
                object value = hook.Key.GetValue(this);
                if (!first && !Equals(hookedValues[hook.Key], value))
                {
                    syncVarHookGuard = true;
                    try
                    {
                        hook.Value.Invoke(this, new[] { value });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    syncVarHookGuard = false;
                    // The field is read again after the hook, so a hook that sets the field itself
                    // does not trigger another call on the next frame.
                    value = hook.Key.GetValue(this);
                }
                hookedValues[hook.Key] = value;
            }
        }

        // The server sends a behaviour's changed SyncVars once its send interval has passed.
        internal bool IsDirtyForSend()
        {
            return m_SyncVarDirtyBits != 0 && Time.time - m_LastSendTime > GetNetworkSendInterval();
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        public virtual void PreStartClient()
        {
        }

        public virtual void OnNetworkDestroy()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual void OnStartAuthority()
        {
        }

        public virtual void OnStopAuthority()
        {
        }

        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize)
        {
            return false;
        }

        public virtual bool OnCheckObserver(NetworkConnection conn)
        {
            return true;
        }

        public virtual int GetNetworkChannel()
        {
            return 0;
        }

        public virtual float GetNetworkSendInterval()
        {
            return 0.1f;
        }
    }
}
