// Stand-in for UnityEngine.Networking.NetworkIdentity (UNET): an object's netId, its server/client/authority state and its observers, run by NetworkServer and ClientScene in this process.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        private static uint s_NextNetworkId = 1;

        [SerializeField]
        private bool m_LocalPlayerAuthority;

        private NetworkInstanceId m_NetId;

        private bool m_IsServer;

        private bool m_IsClient;

        private bool m_HasAuthority;

        private bool m_IsLocalPlayer;

        private short m_PlayerId = -1;

        private bool m_Reset;

        // Set when NetworkServer.SpawnObjects spawned it: a scene object, which is disabled rather than destroyed when the client stops.
        internal bool m_IsSceneObject;

        private NetworkConnection m_ConnectionToServer;

        private NetworkConnection m_ConnectionToClient;

        private NetworkConnection m_ClientAuthorityOwner;

        private List<NetworkConnection> m_Observers;

        private NetworkBehaviour[] m_NetworkBehaviours;

        internal static void ResetStatics()
        {
            s_NextNetworkId = 1;
        }

        public bool isClient
        {
            get { return m_IsClient; }
        }

        public bool isServer
        {
            get { return m_IsServer && NetworkServer.active; }
        }

        public bool hasAuthority
        {
            get { return m_HasAuthority; }
        }

        public bool isLocalPlayer
        {
            get { return m_IsLocalPlayer; }
        }

        public NetworkInstanceId netId
        {
            get { return m_NetId; }
        }

        public short playerControllerId
        {
            get { return m_PlayerId; }
        }

        public bool localPlayerAuthority
        {
            get { return m_LocalPlayerAuthority; }
            set { m_LocalPlayerAuthority = value; }
        }

        public NetworkConnection connectionToServer
        {
            get { return m_ConnectionToServer; }
        }

        public NetworkConnection connectionToClient
        {
            get { return m_ConnectionToClient; }
        }

        public NetworkConnection clientAuthorityOwner
        {
            get { return m_ClientAuthorityOwner; }
        }

        public ReadOnlyCollection<NetworkConnection> observers
        {
            get { return m_Observers == null ? null : new ReadOnlyCollection<NetworkConnection>(m_Observers); }
        }

        internal NetworkBehaviour[] NetworkBehaviours
        {
            get
            {
                if (m_NetworkBehaviours == null)
                {
                    m_NetworkBehaviours = GetComponents<NetworkBehaviour>();
                }
                return m_NetworkBehaviours;
            }
        }

        private void ForEachBehaviour(string what, Action<NetworkBehaviour> action)
        {
            foreach (NetworkBehaviour comp in NetworkBehaviours)
            {
                try
                {
                    action(comp);
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in " + what + ":" + e.Message + " " + e.StackTrace);
                }
            }
        }

        // After a stop or a destroy, the runtime state is cleared before the object is spawned again.
        internal void MarkForReset()
        {
            m_Reset = true;
        }

        internal void ResetIfMarked()
        {
            if (!m_Reset)
            {
                return;
            }
            m_Reset = false;
            m_IsServer = false;
            m_IsClient = false;
            m_HasAuthority = false;
            m_IsLocalPlayer = false;
            m_PlayerId = -1;
            m_NetId = NetworkInstanceId.Zero;
            m_ConnectionToServer = null;
            m_ConnectionToClient = null;
            m_ClientAuthorityOwner = null;
            m_Observers = null;
            m_NetworkBehaviours = null;
        }

        internal void OnStartServer(bool allowNonZeroNetId)
        {
            if (m_IsServer)
            {
                return;
            }
            m_IsServer = true;
            m_HasAuthority = !m_LocalPlayerAuthority;
            m_Observers = new List<NetworkConnection>();
            m_NetworkBehaviours = null;
            if (m_NetId.IsEmpty())
            {
                m_NetId = new NetworkInstanceId(s_NextNetworkId++);
            }
            else if (!allowNonZeroNetId)
            {
                Debug.LogError("Object has non-zero netId " + m_NetId + " for " + gameObject);
                return;
            }
            NetworkServer.objects[m_NetId] = this;
            ForEachBehaviour("BindSyncLists", comp => comp.BindSyncLists());
            ForEachBehaviour("OnStartServer", comp => comp.OnStartServer());
            if (NetworkClient.active && NetworkServer.localClientActive)
            {
                // On a host there is no spawn message: the local client starts the object here.
                ClientScene.objects[m_NetId] = this;
                OnStartClient();
            }
            if (m_HasAuthority)
            {
                ForEachBehaviour("OnStartAuthority", comp => comp.OnStartAuthority());
            }
        }

        internal void OnStartClient()
        {
            if (m_IsClient)
            {
                return;
            }
            m_IsClient = true;
            ForEachBehaviour("OnStartClient", comp =>
            {
                comp.PreStartClient();
                comp.OnStartClient();
            });
        }

        internal void OnNetworkDestroy()
        {
            ForEachBehaviour("OnNetworkDestroy", comp => comp.OnNetworkDestroy());
            m_IsServer = false;
        }

        internal void ForceAuthority(bool authority)
        {
            if (m_HasAuthority == authority)
            {
                return;
            }
            m_HasAuthority = authority;
            if (authority)
            {
                ForEachBehaviour("OnStartAuthority", comp => comp.OnStartAuthority());
            }
            else
            {
                ForEachBehaviour("OnStopAuthority", comp => comp.OnStopAuthority());
            }
        }

        // The local client is told that it gained or lost authority over this object.
        internal void HandleClientAuthority(bool authority)
        {
            if (!m_LocalPlayerAuthority)
            {
                Debug.LogError("HandleClientAuthority " + gameObject + " does not have localPlayerAuthority");
                return;
            }
            ForceAuthority(authority);
        }

        internal void SetLocalPlayer(short localPlayerControllerId)
        {
            m_IsLocalPlayer = true;
            m_PlayerId = localPlayerControllerId;
            bool originAuthority = m_HasAuthority;
            if (m_LocalPlayerAuthority)
            {
                m_HasAuthority = true;
            }
            ForEachBehaviour("OnStartLocalPlayer", comp =>
            {
                comp.OnStartLocalPlayer();
                if (m_LocalPlayerAuthority && !originAuthority)
                {
                    comp.OnStartAuthority();
                }
            });
        }

        internal void SetConnectionToServer(NetworkConnection conn)
        {
            m_ConnectionToServer = conn;
        }

        internal void SetConnectionToClient(NetworkConnection conn, short newPlayerControllerId)
        {
            m_PlayerId = newPlayerControllerId;
            m_ConnectionToClient = conn;
        }

        internal void SetClientOwner(NetworkConnection conn)
        {
            if (m_ClientAuthorityOwner != null)
            {
                Debug.LogError("SetClientOwner m_ClientAuthorityOwner already set!");
            }
            m_ClientAuthorityOwner = conn;
            m_ClientAuthorityOwner.AddOwnedObject(this);
        }

        public bool AssignClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                Debug.LogError("AssignClientAuthority can only be call on the server for spawned objects.");
                return false;
            }
            if (!localPlayerAuthority)
            {
                Debug.LogError("AssignClientAuthority can only be used for NetworkIdentity component with LocalPlayerAuthority set.");
                return false;
            }
            if (m_ClientAuthorityOwner != null && conn != m_ClientAuthorityOwner)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " already has an owner. Use RemoveClientAuthority() first.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " owner cannot be null. Use RemoveClientAuthority() instead.");
                return false;
            }
            m_ClientAuthorityOwner = conn;
            m_ClientAuthorityOwner.AddOwnedObject(this);
            ForceAuthority(false);
            NetworkServer.SendClientAuthority(conn, this, true);
            return true;
        }

        public bool RemoveClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                Debug.LogError("RemoveClientAuthority can only be call on the server for spawned objects.");
                return false;
            }
            if (connectionToClient != null)
            {
                Debug.LogError("RemoveClientAuthority cannot remove authority for a player object");
                return false;
            }
            if (m_ClientAuthorityOwner == null)
            {
                Debug.LogError("RemoveClientAuthority for " + gameObject + " has no clientAuthority owner.");
                return false;
            }
            if (m_ClientAuthorityOwner != conn)
            {
                Debug.LogError("RemoveClientAuthority for " + gameObject + " has different owner.");
                return false;
            }
            m_ClientAuthorityOwner.RemoveOwnedObject(this);
            m_ClientAuthorityOwner = null;
            ForceAuthority(true);
            NetworkServer.SendClientAuthority(conn, this, false);
            return true;
        }

        internal bool OnCheckObserver(NetworkConnection conn)
        {
            foreach (NetworkBehaviour comp in NetworkBehaviours)
            {
                try
                {
                    if (!comp.OnCheckObserver(conn))
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in OnCheckObserver:" + e.Message + " " + e.StackTrace);
                }
            }
            return true;
        }

        internal void AddObserver(NetworkConnection conn)
        {
            if (m_Observers == null)
            {
                Debug.LogError("AddObserver for " + gameObject + " observer list is null");
                return;
            }
            if (!m_Observers.Contains(conn))
            {
                // Unlike UNET, adding an observer sends that connection no spawn message; the
                // object only joins the connection's visibility set.
                m_Observers.Add(conn);
                conn.m_VisList.Add(this);
            }
        }

        internal void RemoveObserverInternal(NetworkConnection conn)
        {
            m_Observers?.Remove(conn);
        }

        internal void ClearObservers()
        {
            if (m_Observers == null)
            {
                return;
            }
            foreach (NetworkConnection conn in m_Observers)
            {
                conn.m_VisList.Remove(this);
            }
            m_Observers.Clear();
        }

        // Asks the behaviours who may see this object; without an answer, every ready connection does (when initializing) and the set stays as it is otherwise.
        public void RebuildObservers(bool initialize)
        {
            if (m_Observers == null)
            {
                return;
            }
            HashSet<NetworkConnection> newObservers = new HashSet<NetworkConnection>();
            bool changed = false;
            foreach (NetworkBehaviour comp in NetworkBehaviours)
            {
                try
                {
                    changed |= comp.OnRebuildObservers(newObservers, initialize);
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in OnRebuildObservers:" + e.Message + " " + e.StackTrace);
                }
            }
            if (!changed)
            {
                if (initialize)
                {
                    foreach (NetworkConnection conn in NetworkServer.connections)
                    {
                        if (conn != null && conn.isReady)
                        {
                            AddObserver(conn);
                        }
                    }
                }
                return;
            }
            if (m_ConnectionToClient != null && m_ConnectionToClient.isReady)
            {
                newObservers.Add(m_ConnectionToClient);
            }
            // Unlike UNET, which sends a hide message to each connection that stops observing and
            // a spawn message to each new one, the sets change here with no message sent.
            foreach (NetworkConnection conn in new List<NetworkConnection>(m_Observers))
            {
                if (!newObservers.Contains(conn))
                {
                    m_Observers.Remove(conn);
                    conn.m_VisList.Remove(this);
                }
            }
            foreach (NetworkConnection conn in newObservers)
            {
                if (conn != null && conn.isReady)
                {
                    AddObserver(conn);
                }
            }
        }

        private void OnDestroy()
        {
            if (m_IsServer && NetworkServer.active)
            {
                NetworkServer.DestroyObject(this, false);
            }
        }
    }
}
