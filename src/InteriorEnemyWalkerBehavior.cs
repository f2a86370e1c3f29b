/*
 * Networked ground enemy that walks along x toward the nearest crew member in sight once aggroed,
 * flipping its x scale to face the target. A ceiling walker inverts its y scale and gravity so it
 * walks upside down. A timed Invoke loop picks the target, touching a target starts an attack and
 * stalls movement for stallTime, and the server can tell clients to attach the child attack
 * behavior to a crew member through a registered RPC.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public class InteriorEnemyWalkerBehavior : NetworkBehaviour {
    public Animator myAnimator;
    public string targetTag = "Player";

    Rigidbody2D myRigidBody;

    public bool attackDoors;

    //Movements
    public float walkSpeed;
    /// <summary>
    /// Current walking speed: walkSpeed plus a per-enemy offset, dropped to zero while stalled
    /// after an attack.
    /// </summary>
    [SyncVar]
    public float speed;
    public float sightDistance;
    public float stallTime;
    public float enemySpeedFactor = 1f;

    [SyncVar]
    public bool aggroed;
    [SyncVar]
    public bool ceilingWalker;

    //Target Updating
    public float targetUpdateTime = 1f;
    public GameObject myTarget;
    Vector3 targetLocation;

    //Randomizers
    public bool randomizeSize;
    public float minSize = 0.8f;
    public float maxSize = 1.2f;
    float randomSpeedAdjust;

    private static int kRpcRpcAttach;

    /// <summary>
    /// Setting through this property marks dirty bit 1 so the aggro state is sent to clients;
    /// NetworkceilingWalker uses bit 2.
    /// </summary>
    public bool Networkaggroed {
        get {
            return aggroed;
        }
        [param: In]
        set {
            SetSyncVar(value, ref aggroed, 1u);
        }
    }

    public bool NetworkceilingWalker {
        get {
            return ceilingWalker;
        }
        [param: In]
        set {
            SetSyncVar(value, ref ceilingWalker, 2u);
        }
    }

    private void Awake () {
        if (myAnimator == null) {
            myAnimator = GetComponentInChildren<Animator> ();
        }
        myRigidBody = GetComponent<Rigidbody2D> ();
        // Picked once per enemy between -0.3 and 0.3; with walkSpeed 2 the enemy walks at 1.7 to
        // 2.3.
        randomSpeedAdjust = Random.Range (-0.3f, 0.3f);
    }

    void Start () {
        if (randomizeSize) {
            float size = Random.Range (minSize, maxSize);
            // The signs of the current scale are kept so facing and ceiling flips survive; scale
            // (-1, 1) with size 1.1 becomes (-1.1, 1.1, 1).
            transform.localScale = new Vector3 (Mathf.Sign (transform.localScale.x) * size, Mathf.Sign (transform.localScale.y) * size, 1);
        }
        speed = walkSpeed + randomSpeedAdjust;
        // Cancelling first keeps a single pending TargetUpdate, since each run schedules the next.
        CancelInvoke ("TargetUpdate");
        Invoke ("TargetUpdate", targetUpdateTime);
    }

    private void OnDisable () {
        // Start runs only once, so enabling the enemy again does not restart the target loop
        // stopped here.
        CancelInvoke ();
        StopAllCoroutines ();
    }

    void Update () {
        if (myTarget == null) {
            // With no target the enemy aims at its own spot, so it neither turns nor walks.
            targetLocation = transform.position;
        } else {
            targetLocation = myTarget.transform.position;
        }

        float absY = Mathf.Abs (transform.localScale.y);
        // y flips only when its sign disagrees with ceilingWalker, and gravity is forced negative
        // for ceiling walkers so they fall toward the ceiling.
        if (ceilingWalker && transform.localScale.y > 0 || !ceilingWalker && transform.localScale.y < 0) {
            transform.localScale = new Vector3 (transform.localScale.x, ceilingWalker ? -absY : absY, transform.localScale.z);
        }
        if (myRigidBody != null) {
            myRigidBody.gravityScale = ceilingWalker ? -Mathf.Abs (myRigidBody.gravityScale) : Mathf.Abs (myRigidBody.gravityScale);
        }

        float absX = Mathf.Abs (transform.localScale.x);
        // A negative x scale is used when the target is to the right and a positive one when it is
        // to the left; equal x leaves facing unchanged.
        if (targetLocation.x > transform.position.x && transform.localScale.x > 0) {
            transform.localScale = new Vector3 (-absX, transform.localScale.y, transform.localScale.z);
        } else if (targetLocation.x < transform.position.x && transform.localScale.x < 0) {
            transform.localScale = new Vector3 (absX, transform.localScale.y, transform.localScale.z);
        }
    }

    void FixedUpdate () {
        // Compares squared distances: with sightDistance 5 the target must be under 25 squared
        // units away, otherwise the animator idles.
        bool walking = aggroed && myTarget != null && (targetLocation - transform.position).sqrMagnitude < sightDistance * sightDistance;
        if (myAnimator != null) {
            myAnimator.SetBool ("Idle", !walking);
        }
        if (walking) {
            // Only x moves toward the target; y is kept so vertical motion is left to the
            // rigidbody.
            transform.position = Vector3.MoveTowards (transform.position, new Vector3 (targetLocation.x, transform.position.y, transform.position.z), speed * enemySpeedFactor * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D (Collider2D col) {
        // && binds tighter than ||, so walls count only when attackDoors is set, while players and
        // NPC players always count once aggroed.
        if (aggroed && (col.gameObject.tag == targetTag || col.gameObject.tag == "NPCPlayer" || col.gameObject.tag == "Wall" && attackDoors)) {
            if (myAnimator != null) {
                myAnimator.SetTrigger ("Attack");
            }
            speed = 0f;
            // Each qualifying contact schedules its own reset, so an earlier reset can restore
            // speed before a later stall has run its full time.
            Invoke ("WalkSpeedReset", stallTime);
        }
    }

    void WalkSpeedReset () {
        speed = walkSpeed + randomSpeedAdjust;
        if (myAnimator != null) {
            myAnimator.ResetTrigger ("Attack");
        }
    }

    /// <summary>
    /// SlowDownEnemy and SpeedUpEnemy both replace the factor; 0.5 halves and 2 doubles the walk
    /// rate.
    /// </summary>
    public void SlowDownEnemy (float factor) {
        enemySpeedFactor = factor;
    }

    public void SpeedUpEnemy (float factor) {
        enemySpeedFactor = factor;
    }

    void RestoreEnemySpeed () {
        enemySpeedFactor = 1f;
    }

    GameObject FindClosestPlayer () {
        GameObject closest = null;
        // Starting from sightDistance squared means only crew strictly inside sight qualify; the
        // result is null if none do or the list is empty.
        float distance = sightDistance * sightDistance;
        Vector3 position = transform.position;
        foreach (GameObject go in NetworkManagerBehavior.crewMembers) {
            if (go == null) {
                continue;
            }
            float curDistance = (go.transform.position - position).sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }

    void TargetUpdate () {
        myTarget = FindClosestPlayer ();
        // Each reschedule adds 0 to 0.2 seconds, so retargeting runs every targetUpdateTime to
        // targetUpdateTime plus 0.2 seconds.
        Invoke ("TargetUpdate", targetUpdateTime + Random.Range (0f, 0.2f));
    }

    /// <summary>
    /// Returns the first transform, searched from the crew member itself downward, whose name
    /// contains Head (case-sensitive), or the crew member itself.
    /// </summary>
    public static GameObject FindHead (GameObject crewMember) {
        foreach (Transform child in crewMember.GetComponentsInChildren<Transform> ()) {
            if (child.name.Contains ("Head")) {
                return child.gameObject;
            }
        }
        return crewMember;
    }

    [ClientRpc]
    public void RpcAttach (GameObject crewMember) {
        // Runs on each client; logs and does nothing when the enemy has no attack child.
        InteriorEnemyAttackBehavior attackBehavior = GetComponentInChildren<InteriorEnemyAttackBehavior> ();
        if (attackBehavior == null) {
            Debug.LogError ("InteriorEnemyAttackBehavior attackBehavior was null when running InteriorEnemyWalkerBehavior.RpcAttach()");
            return;
        }
        attackBehavior.attached = true;
        attackBehavior.attachedTo = crewMember;
        attackBehavior.attachedHead = FindHead (crewMember);
    }

    protected static void InvokeRpcRpcAttach (NetworkBehaviour obj, NetworkReader reader) {
        if (!NetworkClient.active) {
            Debug.LogError ("RPC RpcAttach called on server.");
            return;
        }
        ((InteriorEnemyWalkerBehavior) obj).RpcAttach (reader.ReadGameObject ());
    }

    public void CallRpcAttach (GameObject crewMember) {
        if (!NetworkServer.active) {
            Debug.LogError ("RPC Function RpcAttach called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter ();
        // Header shorts 0 and 2, the RPC key, this object's netId and the crew member follow in
        // the order InvokeRpcRpcAttach reads them.
        networkWriter.Write ((short) 0);
        networkWriter.Write ((short) 2);
        networkWriter.WritePackedUInt32 ((uint) kRpcRpcAttach);
        networkWriter.Write (GetComponent<NetworkIdentity> ().netId);
        networkWriter.Write (crewMember);
        SendRPCInternal (networkWriter, 0, "RpcAttach");
    }

    static InteriorEnemyWalkerBehavior () {
        // The same key must be used for sending and for the registered handler on every peer.
        kRpcRpcAttach = 1416903457;
        NetworkBehaviour.RegisterRpcDelegate (typeof (InteriorEnemyWalkerBehavior), kRpcRpcAttach, InvokeRpcRpcAttach);
        NetworkCRC.RegisterBehaviour ("InteriorEnemyWalkerBehavior", 0);
    }
}
