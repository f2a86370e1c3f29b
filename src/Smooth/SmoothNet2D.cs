/*
 * Syncs a 2D object's state over UNET using NetworkState2D snapshots built from its SmoothSync2D.
 * The peer with authority throttles its sends in Update. As server it relays straight to
 * observers; otherwise it sends to the server, whose handler checks that the sender owns the
 * object, relays to the other observers and applies the state. Receivers update an estimate of the
 * owner's clock from each timestamp and queue only states newer than the last teleport.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace Smooth {
    [RequireComponent(typeof(NetworkIdentity))]
    public class SmoothNet2D : NetworkBehaviour {

        /// <summary>
        /// At the default 5 sends per second, Update waits at least 0.2 seconds between sends.
        /// </summary>
        [Tooltip("How many times per second to send network updates")]
        public float sendRate = 5.0f;
        public int networkChannel = 1;

        [NonSerialized]
        public float lastTimeStateWasSent;


        /// <summary>
        /// States whose owner timestamp is not later than this are dropped by both handlers instead
        /// of being queued.
        /// </summary>
        [NonSerialized]
        public float lastTeleportOwnerTime;
        NetworkIdentity netID;
        SmoothSync2D smoothSync;
        NetworkState2D lastState = new NetworkState2D();
        int _ownerTime;
        float lastTimeOwnerTimeWasSet;

        #region networking
        void Awake () {
            netID = GetComponent<NetworkIdentity>();
            smoothSync = GetComponent<SmoothSync2D>();
        }

        /// <summary>
        /// Handlers are keyed by message type and shared by all instances, so ContainsKey keeps
        /// this to one registration. On a host, the local client also gets the relay handler here.
        /// </summary>
        public override void OnStartServer () {
            if (!NetworkServer.handlers.ContainsKey(MsgType.SmoothSyncFromOwnerToServer)) {
                NetworkServer.RegisterHandler(MsgType.SmoothSyncFromOwnerToServer, HandleSyncFromOwnerToServer);
            }
            if (NetworkManager.singleton.client != null && !NetworkManager.singleton.client.handlers.ContainsKey(MsgType.SmoothSyncFromServerToNonOwners)) {
                NetworkManager.singleton.client.RegisterHandler(MsgType.SmoothSyncFromServerToNonOwners, HandleSyncFromServerToNonOwners);
            }
        }

        public override void OnStartClient () {
            if (!NetworkManager.singleton.client.handlers.ContainsKey(MsgType.SmoothSyncFromServerToNonOwners)) {
                NetworkManager.singleton.client.RegisterHandler(MsgType.SmoothSyncFromServerToNonOwners, HandleSyncFromServerToNonOwners);
            }
        }

        /// <summary>
        /// Repeats the registrations each frame, covering a client or server that became active
        /// after this object started.
        /// </summary>
        void Update () {
            //make sure there's a handler

            //Guard against NetworkManager.singleton.client being null
            if (NetworkManager.singleton.client != null && !NetworkManager.singleton.client.handlers.ContainsKey(MsgType.SmoothSyncFromServerToNonOwners)) {
                NetworkManager.singleton.client.RegisterHandler(MsgType.SmoothSyncFromServerToNonOwners, HandleSyncFromServerToNonOwners);
            }

            if (NetworkServer.active) {
                if (!NetworkServer.handlers.ContainsKey(MsgType.SmoothSyncFromOwnerToServer)) {
                    NetworkServer.RegisterHandler(MsgType.SmoothSyncFromOwnerToServer, HandleSyncFromOwnerToServer);
                }

                if (NetworkManager.singleton.client != null && !NetworkManager.singleton.client.handlers.ContainsKey(MsgType.SmoothSyncFromServerToNonOwners)) {
                    NetworkManager.singleton.client.RegisterHandler(MsgType.SmoothSyncFromServerToNonOwners, HandleSyncFromServerToNonOwners);
                }
            }

            // Only the peer with authority sends, and only once its client scene is ready.
            if (!hasAuthority || !ClientScene.ready) {
                return;
            }

            // not sending so often
            if (Time.realtimeSinceStartup - lastTimeStateWasSent < GetNetworkSendInterval()) {
                return;
            }


            // Stamped before the unchanged-position check, so a skipped send still waits a full
            // interval.
            lastTimeStateWasSent = Time.realtimeSinceStartup;

            NetworkState2D newState = new NetworkState2D(smoothSync);

            // dont send if state wasnt changed. Good network optimization.
            //This doesn't account for possibility that it rotates but stays in same spot... so still send 25% of the time no matter what

            if (lastState.state != null && newState.state != null && lastState.state.position.x == newState.state.position.x && lastState.state.position.y == newState.state.position.y && UnityEngine.Random.Range(0f, 1f) <= 0.75f) {
                return;
            }


            //SERVER
            if (NetworkServer.active) {
                SendStateToNonOwners(newState);

                lastState = newState;
            } else {
                //CLIENT
                NetworkManager.singleton.client.connection.SendByChannel(MsgType.SmoothSyncFromOwnerToServer, newState, networkChannel);
            }
        }

        [Server]
        void SendStateToNonOwners (MessageBase state) {
            if (!NetworkServer.active) {
                Debug.LogWarning("[Server] function 'System.Void Smooth.SmoothNet2D::SendStateToNonOwners(UnityEngine.Networking.MessageBase)' called on client");
                return;
            }

            foreach (NetworkConnection conn in netID.observers){
                // Skips null entries, the authority owner that produced the state, and connections
                // whose hostId is -1.
                if (conn != null && conn != netID.clientAuthorityOwner && conn.hostId != -1) {
                    conn.SendByChannel(MsgType.SmoothSyncFromServerToNonOwners, state, networkChannel);
                }
            }
        }

        /// <summary>
        /// Runs on clients. The target is found through the smoothSync reference in the message,
        /// and a peer with authority ignores it. The clock estimate is updated before the teleport
        /// check, so dropped states still refine it.
        /// </summary>
        static void HandleSyncFromServerToNonOwners (NetworkMessage msg) {
            NetworkState2D state = msg.ReadMessage<NetworkState2D>();

            if (state != null && state.smoothSync != null && state.smoothSync.smoothNet != null &&  !state.smoothSync.smoothNet.hasAuthority) {
                state.smoothSync.smoothNet.adjustOwnerTime(state.state.ownerTimestamp);

                if (state.state.ownerTimestamp > state.smoothSync.smoothNet.lastTeleportOwnerTime) {
                    state.smoothSync.restartLerping();
                    state.smoothSync.addState(state.state);
                }
            }
        }

        /// <summary>
        /// Runs on the server for states from the owning client. It relays them to the other
        /// observers before the teleport check, so even states dropped here are forwarded.
        /// </summary>
        static void HandleSyncFromOwnerToServer (NetworkMessage msg) {
            NetworkState2D state = msg.ReadMessage<NetworkState2D>();

            if (state == null || state.smoothSync == null || state.smoothSync.smoothNet == null) {
                return;
            }

            // Only the connection that has authority over the object may update its state
            NetworkIdentity ownerIdentity = state.smoothSync.smoothNet.netID;
            // Rejects states from any connection but the recorded authority owner, including any
            // state for an object no client owns.
            if (ownerIdentity == null || ownerIdentity.clientAuthorityOwner == null || ownerIdentity.clientAuthorityOwner != msg.conn) {
                return;
            }

            state.smoothSync.smoothNet.adjustOwnerTime(state.state.ownerTimestamp);
            state.smoothSync.smoothNet.SendStateToNonOwners(state);



            if (state.state.ownerTimestamp > state.smoothSync.smoothNet.lastTeleportOwnerTime) {
                state.smoothSync.restartLerping();
                state.smoothSync.addState(state.state);
            }
        }

        public override float GetNetworkSendInterval () {
            return 1.0f / sendRate;
        }
        public override int GetNetworkChannel () {
            return networkChannel;
        }
        #endregion

        #region network time
        // estimated approximately current time on owner
        // if we are owner - it will be exactly datetime.timestamp()
        public int approximateNetworkTimeOnOwner {
            // Extrapolates in milliseconds from the stored base: 10000 stored at 20.0 s reads
            // 10250 at 20.25 s.
            get {
                return _ownerTime + (int)((Time.realtimeSinceStartup - lastTimeOwnerTimeWasSet) * 1000f);
            }
            set {
                _ownerTime = value;
                lastTimeOwnerTimeWasSet = Time.realtimeSinceStartup;
            }
        }

        /// <summary>
        /// Snaps to the snapshot when the estimate reads 0 or is under 50 ms or over 500 ms off;
        /// otherwise it moves 50 ms toward the snapshot per call. From 10000: 10030 snaps, 10200
        /// gives 10050, 9800 gives 9950, and 11000 snaps.
        /// </summary>
        void adjustOwnerTime (int ownerTimestamp) {
            // The owner timestamp this world snapshot was sent at (according to the server!)
            int snapshotOwnerTime = ownerTimestamp;

            // A gap of exactly 50 or 500 ms takes the gradual path, since both bounds are strict.
            int maxNetworkLagTime = 50;
            int offsetEstimateIncrementMs = maxNetworkLagTime; // How quickly to reach updated time estimate per second

            // The difference between how old the estimate is with old method vs new method
            int deltaTime = Mathf.Abs(approximateNetworkTimeOnOwner - snapshotOwnerTime);

            // Owner time is new, already close or far off: take it as is
            if (approximateNetworkTimeOnOwner == 0 || deltaTime < maxNetworkLagTime || deltaTime > maxNetworkLagTime * 10) {
                approximateNetworkTimeOnOwner = snapshotOwnerTime;
            } else { // Time estimate isn't totally new, so let's be a bit smarter and gradually update it
                if (approximateNetworkTimeOnOwner < snapshotOwnerTime) {
                    approximateNetworkTimeOnOwner += offsetEstimateIncrementMs;
                } else {
                    approximateNetworkTimeOnOwner -= offsetEstimateIncrementMs;
                }
            }
        }
        #endregion
    }
}
