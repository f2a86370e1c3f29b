/*
 * Drives a swimming enemy that turns to face its target, chases it once a raycast sees a valid
 * target while aggroed, and attacks when a trigger contact is made. A self-rescheduling
 * TargetUpdate picks the nearest crew member within sightDistance, falling back to the cave
 * submarine when targetSub is set. Speed is a synced value that the server sets after spawn; an
 * attack sets it to zero until SwimSpeedReset restores it. When the submarine is touched, the
 * server spawns a break with scaled health and a linked injected object, then destroys this enemy
 * after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public partial class InteriorEnemySwimBehavior : NetworkBehaviour {
    public Animator myAnimator;
    public string targetTag;

    Rigidbody2D myRigidBody;

    public bool attackDoors;
    public bool targetSub;
    public GameObject breakObj;
    public GameObject targetSubTentacle;

    //Attack
    public bool dealContactDamage;
    public Transform contactDamagePoint;
    public float contactDamageRadius;
    public float contactDamageAttackTime = 1.5f;
    public int contactDamage = 2;
    float targetX;
    public GameObject myTarget;
    Vector3 targetLocation;

    //Movements
    public float desiredYOffset = 0.5f;
    public float swimSpeed;
    [SyncVar]
    public float speed;
    public float sightDistance;
    public LayerMask myLayerMask;

    public float stallTime;

    bool facingLeft;
    bool facingRight;
    [SyncVar]
    public bool aggroed;

    float myXScale;
    float myYScale;
    Vector3 rightXScale;
    Vector3 leftXScale;
    Vector3 inverseRightXScale;
    Vector3 inverseLeftXScale;

    public AudioSource growl;
    bool hasGrowled;
    bool readyToAttack = true;
    //Target Updating
    public float targetUpdateTime;
    [SyncVar]
    public bool chase;
    public float chaseTime;

    //Randomizers
    float randomTimeAdjust;
    [SyncVar]
    float randomSpeedAdjust;
    float randomConfusedTarget;

    bool reverseFlip;

    [Header("Optional")]
    public float desiredXOffset;

    /// <summary>
    /// The setter goes through SetSyncVar with dirty bit 2 so the change replicates; assigning
    /// aggroed directly does not take this path.
    /// </summary>
    public bool Networkaggroed {
        get {
            return aggroed;
        }
        [param: In]
        set {
            SetSyncVar(value, ref aggroed, 2u);
        }
    }

    private void Awake () {
        if (myAnimator == null) {
            myAnimator = GetComponentInChildren<Animator> ();
        }
        myRigidBody = GetComponent<Rigidbody2D> ();
        myXScale = transform.localScale.x;
        myYScale = transform.localScale.y;
        // A negative starting x scale sets reverseFlip, which switches Update to its second pair
        // of turning checks.
        if (myXScale < 0) {
            reverseFlip = true;
        }
        rightXScale = new Vector3 (-myXScale, myYScale, 1);
        leftXScale = new Vector3 (myXScale, myYScale, 1);
        inverseRightXScale = new Vector3 (Mathf.Abs (myXScale), myYScale, 1);
        inverseLeftXScale = new Vector3 (myXScale, myYScale, 1);
        facingLeft = true;
        // These are per-instance random offsets; for example, swimSpeed 3 with an adjustment of
        // 0.2 gives a server speed of 3.2.
        randomSpeedAdjust = Random.Range (-0.3f, 0.3f);
        randomTimeAdjust = Random.Range (1f, 5f);
        randomConfusedTarget = Random.Range (-5f, 5f);
    }

    // Use this for initialization
    void Start () {
        Invoke ("TargetUpdate", 1f);
        StartCoroutine (WaitForNetworkSpawn ());
    }

    private void OnDisable () {
        CancelInvoke ();
        StopAllCoroutines ();
    }

    IEnumerator WaitForNetworkSpawn () {
        // The coroutine waits frame by frame until either network role is known, so ServerSetup
        // runs only once the server status can be trusted.
        while (!isServer && !isClient) {
            yield return null;
        }
        if (isServer) {
            ServerSetup ();
        }
    }
    void ServerSetup () {
        speed = swimSpeed + randomSpeedAdjust;
    }

    /// <summary>
    /// Keeps y and z and sets x to -|x| when right is true, or +|x| otherwise; for example, a scale
    /// of 2 with right true becomes -2. The facing flags are updated to match.
    /// </summary>
    void SetLocalScale (bool right) {
        Vector3 holderScale = transform.localScale;

        float absX = Mathf.Abs (transform.localScale.x);
        transform.localScale = new Vector3 (right ? -absX : absX, holderScale.y, holderScale.z);
        facingRight = !right;
        facingLeft = right;
    }

    // Update is called once per frame
    void Update () {
        // With no target, the enemy targets itself, so targetX equals its own x and none of the
        // turning branches fire.
        if (!myTarget) {
            myTarget = gameObject;
        }
        targetLocation = myTarget.transform.position;
        targetX = targetLocation.x;

        // temporaryStop freezes turning here and also movement in FixedUpdate.
        if (!temporaryStop) {

            if (targetX > transform.position.x) {
                if (transform.localScale.x > 0f && !reverseFlip) {
                    SetLocalScale (true);
                }

            }

            if (targetX < transform.position.x) {
                if (transform.localScale.x < 0f && !reverseFlip) {
                    SetLocalScale (false);
                }

            }

            if (targetX > transform.position.x) {
                if (Mathf.Sign (transform.localScale.x) != Mathf.Abs (myXScale) && reverseFlip) {
                    SetLocalScale (false);
                }

            }

            if (targetX < transform.position.x) {
                if (Mathf.Sign (transform.localScale.x) != Mathf.Sign (myXScale) && reverseFlip) {
                    SetLocalScale (true);
                }
            }
        }
    }

    void FixedUpdate () {
        if (myTarget != null) {
            // The ray runs toward the last cached target location, limited by sightDistance and
            // the layer mask. On a miss the method returns early, leaving chase and the animator
            // unchanged for that step.
            RaycastHit2D _hit = Physics2D.Raycast (transform.position, targetLocation - transform.position, sightDistance, myLayerMask);
            if (_hit.collider == null) {
                return;
            }
            if (_hit.transform.tag == targetTag || _hit.transform.tag == "NPCPlayer" || _hit.transform.gameObject.name.Contains ("InteractableSub")) {
                if (aggroed) {
                    // Each sighting while aggroed sets chase and queues another ChaseEnd. Chase
                    // therefore drops chaseTime after an earlier sighting and is set again by the
                    // next one.
                    chase = true;
                    Invoke ("ChaseEnd", chaseTime);
                }
            }

            if (chase && myTarget != null) {
                if (targetX < transform.position.x + desiredXOffset || targetX > transform.position.x - desiredXOffset) {
                    myAnimator.SetBool ("Idle", false);
                    if (!temporaryStop) {
                        float xOffsetAdjust;
                        // The goal sits on the near side of the target; for example, with the
                        // target at x 4, the enemy at 6 and an offset of 1, the goal x is 5. The
                        // goal is also desiredYOffset above the target.
                        if (targetX < transform.position.x) {
                            xOffsetAdjust = desiredXOffset;
                        } else {
                            xOffsetAdjust = -desiredXOffset;
                        }
                        // MoveTowards caps each step at speed times deltaTime, so the zero speed
                        // during an attack stall holds the enemy in place.
                        transform.position = Vector3.MoveTowards (transform.position, new Vector3 (targetX + xOffsetAdjust, myTarget.transform.position.y + desiredYOffset, transform.position.z), speed * Time.deltaTime);
                        // The growl plays once per chase; hasGrowled is cleared only in the idle
                        // branch below.
                        if (growl != null && !hasGrowled && !growl.isPlaying) {
                            growl.Play ();
                            hasGrowled = true;
                        }
                    }
                }
            } else {
                myAnimator.SetBool ("Idle", true);
                hasGrowled = false;
            }
        }
    }

    void OnTriggerEnter2D (Collider2D col) {
        // && binds tighter than ||, so DamageCollider names count only with attackDoors set, and
        // the submarine counts only with targetSub set.
        if (col.gameObject.tag == targetTag || col.gameObject.tag == "NPCPlayer" || col.gameObject.name.Contains ("DamageCollider") && attackDoors || targetSub && col.gameObject == GameControllerBehavior.caveSubmarine.gameObject) {
            if (aggroed) {
                myAnimator.SetTrigger ("Attack");
                // SwimSpeedReset restores the speed after stallTime and clears the Attack trigger.
                speed = 0.0f;
                Invoke ("SwimSpeedReset", stallTime);
                if (col.gameObject == GameControllerBehavior.caveSubmarine.gameObject && targetSub) {
                    Inject ();
                }
                // readyToAttack gates contact damage until ResetAttack runs; each IDamageable
                // found in the circle on the layer mask is hit once per attack.
                if (dealContactDamage && readyToAttack) {
                    readyToAttack = false;
                    Invoke ("ResetAttack", contactDamageAttackTime);
                    Collider2D[] hitColliders = Physics2D.OverlapCircleAll (contactDamagePoint.position, contactDamageRadius, myLayerMask);
                    foreach (Collider2D hit in hitColliders) {
                        IDamageable damageable = hit.gameObject.GetComponent<IDamageable> ();
                        if (damageable != null) {
                            damageable.ApplyDamage (contactDamage, true, contactDamagePoint.position, gameObject, false);
                        }
                    }
                }
            }
        }
    }

    void ResetAttack () {
        readyToAttack = true;
    }

    void SwimSpeedReset () {
        speed = swimSpeed + randomSpeedAdjust;
        myAnimator.ResetTrigger ("Attack");
    }

    void ChaseEnd () {
        chase = false;
    }

    GameObject FindClosestPlayer () {
        GameObject[] gos = NetworkManagerBehavior.crewMembers.ToArray ();
        GameObject closest = null;
        // The search compares squared distances, starting from sightDistance squared; for example,
        // a sightDistance of 10 gives a threshold of 100, so only crew strictly within range can
        // be picked.
        float distance = sightDistance * sightDistance;
        Vector3 position = transform.position;
        foreach (GameObject go in gos) {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
        if (targetSub && closest == null) {
            closest = GameControllerBehavior.caveSubmarine.gameObject;
        }
        return closest;
    }

    void TargetUpdate () {
        myTarget = FindClosestPlayer ();

        // The first call comes one second after Start, and each reschedule adds 0 to 0.2 seconds
        // of random delay.
        Invoke ("TargetUpdate", targetUpdateTime + Random.Range (0f, 0.2f));
    }

    bool injected;
    public bool temporaryStop;

    public void Inject () {
        if (!injected) {
            injected = false;
            // Only the server spawns the objects; on a client the method returns without setting
            // injected, so a later call can try again.
            if (isServer) {
                StartCoroutine (CreateBreaksAndInjectionPrefab ());
            } else {
                //Must have authority
                return;
            }
            injected = true;
        }
    }

    IEnumerator CreateBreaksAndInjectionPrefab () {
        Random.seed += 12345;

        GameObject myBreak = CreateObject (breakObj);
        BreakBehavior myBreakImpluse = myBreak.GetComponent<BreakBehavior> ();
        // Health is 60 multiplied by (1 + numLoops) and capped at 240; for example, numLoops 2
        // gives 180, while numLoops 5 gives 360, which is capped to 240.
        int myHealth = 60;
        if (GameControllerBehavior.xpHandler != null) {
            myHealth = myHealth + (myHealth * GameControllerBehavior.xpHandler.numLoops);
            if (myHealth > 240) {
                myHealth = 240;
            }
        }
        myBreakImpluse.health = myHealth;
        // The injected object is placed at the break and linked both ways: its myBody is this
        // enemy and its myBreak is the break.
        GameObject injectedObject = SpawnInjectedObject (targetSubTentacle, myBreak.transform.position);
        if (targetSubTentacle != null) {
            myBreakImpluse.hasTentacle = true;
        }
        injectedObject.GetComponent<InjectedObjectBehavior> ().myBreak = myBreak.GetComponent<BreakBehavior>();
        // After about a third of a second, the server removes this enemy from every client.
        yield return new WaitForSeconds (0.333f);
        if (isServer) {
            NetworkServer.Destroy (gameObject);
        }
    }

    //META Creation for Instantiate

    public GameObject CreateObject (GameObject prefab) {
        // Both CreateObject overloads instantiate and network-spawn only on the server; on clients
        // they return null.
        if (isServer) {
            GameObject holderObject = Instantiate (prefab);
            NetworkServer.Spawn (holderObject);
            return holderObject;
        }
        return null;
    }

    public GameObject SpawnInjectedObject (GameObject tentaclePrefab, Vector3 position) {
        if (isServer) {
            GameObject instantiatedObject = CreateObject (tentaclePrefab, position);
            InjectedObjectBehavior myInjectedObject = instantiatedObject.GetComponent<InjectedObjectBehavior> ();
            myInjectedObject.myBody = gameObject;
            return instantiatedObject;
        }
        return null;
    }

    public GameObject CreateObject (GameObject prefab, Vector3 position) {
        if (isServer) {
            GameObject holderObject = Instantiate (prefab, position, Quaternion.identity);
            NetworkServer.Spawn (holderObject);
            return holderObject;
        }
        return null;
    }
}
