/*
 * Handles server-side spawning, list bookkeeping and client RPCs for an exterior enemy. On the
 * server, Start registers the enemy in the AIDM spawned-enemy or hazard lists, and DeleteEnemy or
 * OnDestroy removes it again. The CreateObject overloads and SpawnInjectedObject instantiate and
 * network-spawn prefabs on the server and return null elsewhere. Grab, animator-trigger and
 * submarine-holding state reach clients through RPCs. A CallRpc method writes the RPC id and its
 * arguments, and the static constructor maps each id to an InvokeRpc method that reads them back
 * and calls the matching Rpc method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

    [NetworkSettings(channel = 0, sendInterval = 0.05f)]
    public partial class ExteriorEnemyNetworking : IZRotation
    {
        [Header("Adjustable Settings")]
        public bool registerToSpawnedEnemiesList = true;
        /// <summary>
        /// When true, OnStartClient leaves the rotation alone instead of applying zRotation.
        /// </summary>
        public bool ignoreStartingAngle = false;
        [Header("Properties which MUST be rigged")]
        public NetworkIdentity myNetworkIdentityComponent;
        [Header("Properties which can optionally be rigged")]
        public ExteriorEnemyGrabInjectBehavior myGrabInjectBehavior;
        public Animator myAnimator;
        public ExteriorEnemyStopperBehavior stopperBehavior;
        public bool registerToSpawnedHazardsList = false;
        /// <summary>
        /// This object is created with a plain Instantiate wherever this object is destroyed, not
        /// network-spawned.
        /// </summary>
        public GameObject objectToCreateOnDestroy;
        [Header("Properties to watch for debugging")]
        public NetworkInstanceId enemyNetID;
        /// <summary>
        /// Records isServer in Start, so the cleanup in OnDestroy depends on the role at start
        /// rather than on isServer during destruction.
        /// </summary>
        private bool isServerOriginal;

        /// <summary>
        /// Only the server adds to the AIDM lists, so clients hold no entries for this enemy.
        /// </summary>
        public virtual void Start()
        {
            myNetworkIdentityComponent = GetComponent<NetworkIdentity>();
            enemyNetID = myNetworkIdentityComponent.netId;
            isServerOriginal = isServer;
            if (isServer)
            {
                if (registerToSpawnedEnemiesList)
                {
                    GameControllerBehavior.AIDM.spawnedEnemies.Add(gameObject);
                }
                if (registerToSpawnedHazardsList)
                {
                    GameControllerBehavior.AIDM.spawnedHazards.Add(gameObject);
                }
            }
        }

        /// <summary>
        /// Applies zRotation as soon as the client starts, then checks it again half a second
        /// later.
        /// </summary>
        public override void OnStartClient()
        {
            base.OnStartClient();

            if (!ignoreStartingAngle)
            {
                transform.rotation = Quaternion.Euler(0, 0, zRotation);
                StartCoroutine(ConfirmRotation());
            }
        }

        /// <summary>
        /// eulerAngles.z lies between 0 and 360, so a zRotation of -90 reads back as 270 and is
        /// reapplied with no visible change.
        /// </summary>
        IEnumerator ConfirmRotation()
        {
            yield return new WaitForSeconds(0.5f);
            if (transform.rotation.eulerAngles.z != zRotation)
            {
                transform.rotation = Quaternion.Euler(0, 0, zRotation);
            }
        }

        /// <summary>
        /// Every CreateObject overload instantiates and spawns only on the server and returns null
        /// on clients, so callers must expect null there.
        /// </summary>
        public GameObject CreateObject(GameObject prefab)
        {
            if (isServer)
            {
                GameObject createdObject = Instantiate(prefab);
                NetworkServer.Spawn(createdObject);
                return createdObject;
            }
            return null;
        }

        public GameObject CreateObject(GameObject prefab, Vector3 position)
        {
            if (isServer)
            {
                GameObject createdObject = Instantiate(prefab, position, Quaternion.identity);
                NetworkServer.Spawn(createdObject);
                return createdObject;
            }
            return null;
        }

        public GameObject CreateObject(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (isServer)
            {
                GameObject createdObject = Instantiate(prefab, position, rotation);
                NetworkServer.Spawn(createdObject);
                return createdObject;
            }
            return null;
        }

        /// <summary>
        /// The velocity is set before NetworkServer.Spawn is called. Without a Rigidbody2D, the
        /// object still spawns and only a warning is logged.
        /// </summary>
        public GameObject CreateObject(GameObject prefab, Vector3 position, Quaternion rotation, Vector2 initialVelocity)
        {
            if (isServer)
            {
                GameObject createdObject = Instantiate(prefab, position, rotation);
                Rigidbody2D createdObjectRB = createdObject.GetComponent<Rigidbody2D>();
                if (createdObjectRB != null)
                {
                    createdObjectRB.velocity = initialVelocity;
                }
                else
                {
                    Debug.LogWarning("ExteriorEnemyNetworking on " + gameObject + " failed to get a rigidbody when spawning object " + createdObject.name + " with an initial velocity");
                }
                NetworkServer.Spawn(createdObject);
                return createdObject;
            }
            return null;
        }

        /// <summary>
        /// The !isServer check means only pure clients act, so on a host this RPC does nothing.
        /// </summary>
        [ClientRpc]
        public void RpcSetGrab(bool grabbed)
        {
            if (!isServer)
            {
                if (grabbed)
                {
                    if (myGrabInjectBehavior != null)
                    {
                        myGrabInjectBehavior.Grab();
                    }
                    else
                    {
                        Debug.LogError("GrabInjectBehavior myGrabInjectBehavior was null when running ExteriorEnemyNetworking.RpcSetGrab()");
                    }
                }
                else
                {
                    if (myGrabInjectBehavior != null)
                    {
                        myGrabInjectBehavior.LetGo();
                    }
                    else
                    {
                        Debug.LogError("GrabInjectBehavior myGrabInjectBehavior was null when running ExteriorEnemyNetweorking.RpcSetGrab()");
                    }
                }
            }
        }

        /// <summary>
        /// Spawns through CreateObject, then links the new InjectedObjectBehavior back to this body
        /// and its grab behavior on the server instance. The prefab must carry that component.
        /// </summary>
        public GameObject SpawnInjectedObject(GameObject tentaclePrefab, Vector3 position)
        {
            if (isServer)
            {
                GameObject createdObject = CreateObject(tentaclePrefab, position);
                InjectedObjectBehavior createdInjectedObjectBehavior = createdObject.GetComponent<InjectedObjectBehavior>();
                createdInjectedObjectBehavior.myBody = gameObject;
                createdInjectedObjectBehavior.myGrabInjectBehavior = myGrabInjectBehavior;
                return createdObject;
            }
            return null;
        }

        /// <summary>
        /// With randomRotation, a z angle from 0 to 360 is picked, and otherwise the identity is
        /// used. The resulting angle is read back from the transform into NetworkzRotation.
        /// </summary>
        public GameObject SpawnInjectedObject(GameObject tentaclePrefab, Vector3 position, bool randomRotation)
        {
            if (isServer)
            {
                Quaternion quaternionRotationToSpawn = Quaternion.identity;
                if (randomRotation)
                {
                    float randomAngle = Random.Range(0f, 360f);
                    quaternionRotationToSpawn = Quaternion.Euler(0, 0, randomAngle);
                }
                GameObject createdObject = CreateObject(tentaclePrefab, position, quaternionRotationToSpawn);
                InjectedObjectBehavior createdInjectedObjectBehavior = createdObject.GetComponent<InjectedObjectBehavior>();
                createdInjectedObjectBehavior.myBody = gameObject;
                createdInjectedObjectBehavior.myGrabInjectBehavior = myGrabInjectBehavior;
                createdInjectedObjectBehavior.NetworkzRotation = createdObject.transform.localRotation.eulerAngles.z;
                return createdObject;
            }
            return null;
        }

        /// <summary>
        /// Removes this component's own gameObject from the AIDM lists but destroys the go it is
        /// given. ExteriorEnemyProjectileBehavior passes its own gameObject.
        /// </summary>
        public void DeleteEnemy(GameObject go)
        {
            if (isServer)
            {
                if (registerToSpawnedEnemiesList)
                {
                    GameControllerBehavior.AIDM.spawnedEnemies.Remove(gameObject);
                }
                if (registerToSpawnedHazardsList)
                {
                    GameControllerBehavior.AIDM.spawnedHazards.Remove(gameObject);
                }
                NetworkServer.Destroy(go);
            }
        }

        /// <summary>
        /// Runs on every instance. The list cleanup repeats the DeleteEnemy removal for objects
        /// destroyed by other paths and is skipped when AIDM is null.
        /// </summary>
        void OnDestroy()
        {
            if (objectToCreateOnDestroy != null)
            {
                Instantiate(objectToCreateOnDestroy, transform.position, Quaternion.identity);
            }
            if(isServerOriginal && GameControllerBehavior.AIDM != null)
            {
                if(registerToSpawnedEnemiesList)
                {
                    GameControllerBehavior.AIDM.spawnedEnemies.Remove(gameObject);
                }
                if(registerToSpawnedHazardsList)
                {
                    GameControllerBehavior.AIDM.spawnedHazards.Remove(gameObject);
                }
            }
        }

        /// <summary>
        /// CallRpcSetAnimatorTrigger only sends while NetworkServer is active, so on a pure client
        /// this logs an error and no trigger is set.
        /// </summary>
        public void RequestAnimatorTriggerSet(string triggerName)
        {
            CallRpcSetAnimatorTrigger(triggerName);
        }

        /// <summary>
        /// Any exception from SetTrigger is logged instead of propagating out of the RPC.
        /// </summary>
        [ClientRpc]
        void RpcSetAnimatorTrigger(string triggerName)
        {
            if (myAnimator != null)
            {
                try
                {
                    myAnimator.SetTrigger(triggerName);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Threw an exception setting trigger in ExteriorEnemyNetworking.RpcSetAnimationTrigger(). : " + ex.Message);
                }
            }
            else
            {
                Debug.LogError("Animator myAnimator was null when running ExteriorEnemyNetworking.RpcSetAnimatorTrigger() on object " + gameObject.name);
            }
        }

        /// <summary>
        /// Unlike RpcSetGrab, this RPC and the stop RPC have no isServer check, so they also run on
        /// a host.
        /// </summary>
        [ClientRpc]
        public void RpcStartHoldingSubmarine()
        {
            if (stopperBehavior != null)
            {
                stopperBehavior.caughtSub = true;
            }
            else
            {
                Debug.LogError("Tried running RPCStartHoldingSubmarine but no ExteriorEnemyStopper behavior was found on GameObject " + gameObject.name);
            }
        }

        /// <summary>
        /// Besides clearing caughtSub, this also resets hasRequestedCaughtSubTrue on the stopper,
        /// which the start RPC leaves alone.
        /// </summary>
        [ClientRpc]
        public void RpcStopHoldingSubmarine()
        {
            if (stopperBehavior != null)
            {
                stopperBehavior.caughtSub = false;
                stopperBehavior.hasRequestedCaughtSubTrue = false;
            }
            else
            {
                Debug.LogError("Tried running RPCStopHoldingSubmarine but no ExteriorEnemyStopper behavior was found on GameObject " + gameObject.name);
            }
        }

        /// <summary>
        /// Empty method with no callers in view.
        /// </summary>
        void UNetVersion()
        {
        }

        /// <summary>
        /// Each InvokeRpc handler is registered in the static constructor. It refuses to run
        /// without an active NetworkClient, and otherwise reads arguments in the order the matching
        /// CallRpc wrote them and calls the Rpc method on the cast instance.
        /// </summary>
        protected static void InvokeRpcRpcSetGrab(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetGrab called on server.");
                return;
            }
            ((ExteriorEnemyNetworking)obj).RpcSetGrab(reader.ReadBoolean());
        }

        protected static void InvokeRpcRpcSetAnimatorTrigger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetAnimatorTrigger called on server.");
                return;
            }
            ((ExteriorEnemyNetworking)obj).RpcSetAnimatorTrigger(reader.ReadString());
        }

        protected static void InvokeRpcRpcStartHoldingSubmarine(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcStartHoldingSubmarine called on server.");
                return;
            }
            ((ExteriorEnemyNetworking)obj).RpcStartHoldingSubmarine();
        }

        protected static void InvokeRpcRpcStopHoldingSubmarine(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcStopHoldingSubmarine called on server.");
                return;
            }
            ((ExteriorEnemyNetworking)obj).RpcStopHoldingSubmarine();
        }

        /// <summary>
        /// Each CallRpc method sends only while NetworkServer is active. It writes a header, the
        /// RPC id from the static field, this object's netId and then the arguments, and sends on
        /// channel 0, matching the NetworkSettings attribute. The write order must match what the
        /// InvokeRpc handler reads.
        /// </summary>
        public void CallRpcSetGrab(bool grabbed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSetGrab called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)((ushort)2));
            networkWriter.WritePackedUInt32((uint)kRpcRpcSetGrab);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(grabbed);
            SendRPCInternal(networkWriter, 0, "RpcSetGrab");
        }

        public void CallRpcSetAnimatorTrigger(string triggerName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSetAnimatorTrigger called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)((ushort)2));
            networkWriter.WritePackedUInt32((uint)kRpcRpcSetAnimatorTrigger);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(triggerName);
            SendRPCInternal(networkWriter, 0, "RpcSetAnimatorTrigger");
        }

        /// <summary>
        /// The start and stop holding RPCs carry no arguments, so their handlers read nothing after
        /// the netId.
        /// </summary>
        public void CallRpcStartHoldingSubmarine()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcStartHoldingSubmarine called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)((ushort)2));
            networkWriter.WritePackedUInt32((uint)kRpcRpcStartHoldingSubmarine);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcStartHoldingSubmarine");
        }

        public void CallRpcStopHoldingSubmarine()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcStopHoldingSubmarine called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)((ushort)2));
            networkWriter.WritePackedUInt32((uint)kRpcRpcStopHoldingSubmarine);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcStopHoldingSubmarine");
        }

        /// <summary>
        /// Matches the 0.05 second sendInterval in the NetworkSettings attribute, which allows up
        /// to 20 updates per second.
        /// </summary>
        public override float GetNetworkSendInterval()
        {
            return 0.05f;
        }

        /// <summary>
        /// Registers every RPC id with its handler before any instance exists. The ids CallRpc
        /// writes must equal these values for the receiver to dispatch to the right handler.
        /// </summary>
        static ExteriorEnemyNetworking()
        {
            kRpcRpcSetGrab = 2057126458;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorEnemyNetworking), kRpcRpcSetGrab, InvokeRpcRpcSetGrab);
            kRpcRpcSetAnimatorTrigger = 774940707;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorEnemyNetworking), kRpcRpcSetAnimatorTrigger, InvokeRpcRpcSetAnimatorTrigger);
            kRpcRpcStartHoldingSubmarine = -88141715;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorEnemyNetworking), kRpcRpcStartHoldingSubmarine, InvokeRpcRpcStartHoldingSubmarine);
            kRpcRpcStopHoldingSubmarine = -982171723;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorEnemyNetworking), kRpcRpcStopHoldingSubmarine, InvokeRpcRpcStopHoldingSubmarine);
            NetworkCRC.RegisterBehaviour("ExteriorEnemyNetworking", 0);
        }

        /// <summary>
        /// This class adds no state of its own, so it returns whatever the base serialization
        /// reports as dirty.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = default(bool);
            bool flag2 = base.OnSerialize(writer, forceAll);
            return flag || flag2;
        }

        /// <summary>
        /// Reads only the base state, mirroring OnSerialize.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        /// <summary>
        /// RPC ids assigned in the static constructor and written by each CallRpc method.
        /// </summary>
        static int kRpcRpcSetGrab;
        static int kRpcRpcSetAnimatorTrigger;
        static int kRpcRpcStartHoldingSubmarine;
        static int kRpcRpcStopHoldingSubmarine;
    }
