/*
 * Lets an exterior enemy inject objects into the submarine's breaks and optionally grab it, with
 * all decisions made on the server inside OnTriggerStay2D. Injection either places objects on
 * existing breaks that lack a tentacle or, through a coroutine, creates new breaks and puts one
 * object on each, counting them in injectedObjectsRemaining. Grab parents the enemy's root to the
 * sub every frame, switches off its colliders and movement, can hold shields down, and after half
 * a second polls until that count reaches zero before calling LetGo and telling clients through
 * CallRpcSetGrab. LetGo detaches the enemy and schedules the grab-again and inject-again resets,
 * while the shared subIsBeingGrabbed flag stops a second grabber from latching on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class ExteriorEnemyGrabInjectBehavior : MonoBehaviour {

    [Header("Adjustable settings")]
    public bool grabber;
    public bool injector;
    public bool randomInjectPool;
    public bool deleteAfterInject;
    public bool spawnAfterInject;
    public bool onlyInjectInExistingBreaks;
    public bool disableShieldsOnGrab;
    public bool ignoreShieldsOnGrab;
    public bool ignoreShieldsOnInject;
    public bool canGrabAgain;
    public bool canInjectAgain;
    public bool injectRandomPrefab;
    public bool enableMovementAfterGrabAgainTimer;
    public bool breaksHaveTentacle = true;
    public bool randomRotationOfInjectedObject;
    public float grabAgainTime;
    public float injectAgainTime;
    public float speedThresholdForInjection;
    [Range(0, 240)]
    public int minDamage = 60;
    [Range(0, 240)]
    public int maxDamage = 60;

    [Header("Properties to watch for debugging")]

    public bool grabbed;
    public bool grabbing;
    public bool injected;
    public bool hasLetGo;
    public int injectedObjectsRemaining;
    /// <summary>
    /// Squared velocity magnitude of the root body, so speedThresholdForInjection is compared in
    /// squared units: a threshold of 4 needs a speed of 2.
    /// </summary>
    public float speed;
    float injectAgainTimer;
    float grabAgainTimer;
    /// <summary>
    /// Limits the shield chip damage dealt while shields are up to once per three seconds.
    /// </summary>
    bool recentlyHitSub;
    public Collider2D grabInjectTrigger;
    public Animator myAnimator;
    public Collider2D[] parentEnemyColliders;
    public ExteriorEnemySwimmingBehavior movementScript;
    public GameObject grabberRootParent;
    public GameObject breakPrefab;
    public GameObject[] injectionPrefabs;
    public GameObject[] objectsToEnableOnGrab;
    public GameObject[] objectsToDisableOnGrab;
    public GameObject[] objectsToEnableOnDetach;
    public GameObject[] objectsToDisableOnDetach;
    GameObject submarine;

    ExteriorEnemyNetworking myNetworkingScript;
    Rigidbody2D parentRB;

    void Start() {
        FindSubmarine();

        myNetworkingScript = grabberRootParent.GetComponent<ExteriorEnemyNetworking>();
        myNetworkingScript.myGrabInjectBehavior = this;

        movementScript = grabberRootParent.GetComponent<ExteriorEnemySwimmingBehavior>();
        parentRB = grabberRootParent.GetComponent<Rigidbody2D>();
    }


    void Update() {
        CheckForDeleteEnemyByDistance();

        

        speed = parentRB.velocity.sqrMagnitude;

        if (submarine == null) {
            submarine = GameControllerBehavior.submarine;
        }
    }

    void CheckInjectAgain() {
        if (canInjectAgain) {
            injected = false;
        }
    }

    /// <summary>
    /// Runs grabAgainTime after LetGo; clearing grabbed lets CheckGrabRequirements pass again, and
    /// movement and animation resume here only when enableMovementAfterGrabAgainTimer is set.
    /// </summary>
    void CheckForGrabAgain() {
        if (canGrabAgain) {
            grabbed = false;
            foreach (GameObject objectToEnable in objectsToEnableOnDetach) {
                objectToEnable.SetActive(true);
            }
            if (enableMovementAfterGrabAgainTimer) {
                movementScript.enabled = true;
                myAnimator.speed = 1f;
            }
        }
    }

    bool CheckGrabRequirements() {
        // A grab needs a grabber that is not grabbing and not marked grabbed (that flag stays set
        // until CheckForGrabAgain clears it), no other grab in progress on the sub, and a sub that
        // is not invincible.
        if (grabber && !grabbing && !grabbed && !GameControllerBehavior.subStats.subIsBeingGrabbed && !GameControllerBehavior.shieldBehavior.isInvincible) {
            if (ignoreShieldsOnGrab || GameControllerBehavior.shieldBehavior.shieldRemaining <= 0f) {
                return true;
            }           
        }
        return false;
    }

    bool CheckInjectRequirements() {
        // Injection needs an injector that has not injected yet, enough speed, subHealth of zero
        // or more and a sub that is not invincible.
        if (injector && !injected && speed >= speedThresholdForInjection && GameControllerBehavior.subStats.subHealth >= 0 && !GameControllerBehavior.shieldBehavior.isInvincible) {         
            if (ignoreShieldsOnInject || GameControllerBehavior.shieldBehavior.shieldRemaining <= 0f) {
                // subIsBeingGrabbed is shared, so a grabber does not inject while any grab of the
                // sub is active, its own included.
                if (grabber && GameControllerBehavior.subStats.subIsBeingGrabbed) {
                    return false;
                }               
                return true;
            }
            else if (!ignoreShieldsOnInject && GameControllerBehavior.shieldBehavior.shieldRemaining > 0f) {
                if (!recentlyHitSub) {
                    recentlyHitSub = true;
                    Invoke("ResetRecentlyHitSub", 3f);

                    // The float overload includes both bounds; the result is capped at the
                    // remaining shield, so with 60/60 damage and 25 shield left it deals 25.
                    float dmg = Random.Range((float)minDamage, (float)maxDamage);
                    dmg = Mathf.Min(dmg, GameControllerBehavior.shieldBehavior.shieldRemaining);

                    GameControllerBehavior.shieldBehavior.HitShields(dmg);
                }                
            }
        }        
        return false;
    }

    void ResetRecentlyHitSub() {
        recentlyHitSub = false;
    }

    void FindSubmarine() {
        submarine = GameControllerBehavior.submarine;

        if (submarine == null) {
            Invoke("FindSubmarine", Time.deltaTime);
        }
    }

    void OnTriggerStay2D( Collider2D col ) {
        if (myNetworkingScript.isServer && submarine != null ) {
            // Injection is checked before grabbing, so an injecting grabber's count is already
            // raised when Grab starts its release timer.
            if (CheckInjectRequirements()) {
                Inject();
            }
            if (CheckGrabRequirements()) {
                Grab(submarine);
                // Clients are told to grab, and the networked flag set here blocks other grabbers
                // in CheckGrabRequirements.
                myNetworkingScript.CallRpcSetGrab(true);
                GameControllerBehavior.subStats.NetworksubIsBeingGrabbed = true;
            }
            
        }
    }

    public void Grab() {
        Grab(submarine);
    }

    public void Grab(  GameObject objectToGrab ) {
        grabbed = true;
        grabbing = true;
        hasLetGo = false;

        // Started by name, this coroutine snaps the root onto the target each frame until grabbing
        // ends.
        StartCoroutine("SetGrabbedPosition", objectToGrab);
        // Release polling starts half a second later; a grabber with nothing injected lets go at
        // that first check.
        Invoke("StartCheckForGrabRelease", 0.5f);

        // The enemy's own colliders are switched off while it rides the sub and switched back on
        // in LetGo.
        foreach (Collider2D col in parentEnemyColliders) {
            col.enabled = false;
        }

        if (disableShieldsOnGrab && myNetworkingScript.isServer) {
            StartKeepShieldsDisabled();
        }

        foreach (GameObject ob in objectsToEnableOnGrab) {
            ob.SetActive(true);
        }

        foreach (GameObject ob in objectsToDisableOnGrab) {
            ob.SetActive(false);
        }
    }

    public void GrabPositionUpdate( GameObject objectGrabbed) {
        grabberRootParent.transform.rotation = objectGrabbed.transform.rotation;
        // Only the x scale is copied, so a sub mirrored with a negative x scale mirrors the enemy
        // too; y and z are forced to 1.
        grabberRootParent.transform.localScale = new Vector3(objectGrabbed.transform.localScale.x, 1, 1);
        grabberRootParent.transform.position = objectGrabbed.transform.position;

        grabberRootParent.transform.parent = objectGrabbed.transform;

        movementScript.enabled = false;
        myAnimator.speed = 0;
    }

    void StartCheckForGrabRelease() {
        StartCoroutine("CheckForGrabRelease");
    }

    IEnumerator CheckForGrabRelease() {
        while (grabbing) {
            // Only the server ends a grab and relays it to clients through CallRpcSetGrab(false);
            // on clients the loop keeps waiting while grabbing stays true.
            if (myNetworkingScript.isServer && grabbing && injectedObjectsRemaining == 0) {
                LetGo();
                myNetworkingScript.CallRpcSetGrab(false);
                yield break;
            }         
            yield return null;
        }      
    }

    void StartKeepShieldsDisabled() {
        StartCoroutine("KeepShieldsDisabled");
    }

    IEnumerator KeepShieldsDisabled() {
        while (grabbing) {
            GameControllerBehavior.shieldBehavior.DisableShields();
            yield return null;
        }
    }

    public void LetGo() {
        if (myNetworkingScript.isServer) {
            GameControllerBehavior.subStats.NetworksubIsBeingGrabbed = false;
        }

        hasLetGo = true;

        grabbing = false;

        grabberRootParent.transform.parent = null;
        grabberRootParent.transform.localScale = new Vector3(1,1,1);

        grabAgainTimer = grabAgainTime;

        foreach (GameObject ob in objectsToDisableOnDetach) {
            ob.SetActive(false);
        }

        foreach (Collider2D col in parentEnemyColliders) {
            col.enabled = true;
        }

        // Re-arming for grabbing and injection waits grabAgainTime and injectAgainTime through
        // Invoke.
        if (canGrabAgain) {
            Invoke("CheckForGrabAgain", grabAgainTime);
        }

        if (canInjectAgain) {
            Invoke("CheckInjectAgain", injectAgainTime);
        }

        // Enemies that resume swimming later are left alone; otherwise the body of the first
        // parent collider gets low gravity and, on the server, a random impulse and spin so it
        // tumbles off.
        if (enableMovementAfterGrabAgainTimer) {

        }
        else if (parentEnemyColliders.Length > 0) {
            Collider2D parentCollider = parentEnemyColliders[0];

            Rigidbody2D bellyscooterboi = parentCollider.gameObject.GetComponent<Rigidbody2D>();

            bellyscooterboi.gravityScale = 0.2f;

            if (myNetworkingScript.isServer) {
                // Integer Random.Range(-2, 2) yields -2 to 1, so with mass 3 each axis gets -12,
                // -6, 0 or 6; torque is a float between -500 and 500 times mass.
                Vector2 upForce = new Vector2(Random.Range(-2, 2) * bellyscooterboi.mass * 2f, Random.Range(-2,2) * bellyscooterboi.mass * 2f);

                bellyscooterboi.AddForce(upForce, ForceMode2D.Impulse);
                bellyscooterboi.AddTorque(Random.Range(bellyscooterboi.mass * -500f, bellyscooterboi.mass * 500f));
                bellyscooterboi.angularDrag = 0f;
            }            
        }

        if (disableShieldsOnGrab && myNetworkingScript.isServer) {
            GameControllerBehavior.shieldBehavior.EnableShields();
        }
    }

    public void Inject() {
        if (!injected ) {
            injected = false;

            // Clients return here before injected is set, so only the server's instance marks
            // itself injected.
            if (myNetworkingScript.isServer) {
                if (onlyInjectInExistingBreaks) {
                    List<BreakBehavior> availableBreaks = GameControllerBehavior.floodSystemController.breaks;

                    // if we do have enough breaks...
                    if (availableBreaks.Count >= injectionPrefabs.Length) {
                        List<BreakBehavior> breaksWithNoTentacle = new List<BreakBehavior>();

                        foreach (BreakBehavior breakScript in availableBreaks) {
                            if (!breakScript.hasTentacle) {
                                breaksWithNoTentacle.Add(breakScript);
                            }
                        }

                        int breaksToCheckFor = injectionPrefabs.Length;

                        if (injectRandomPrefab) {
                            breaksToCheckFor = 1;
                        }

                        // Prefab i goes on the i-th tentacle-free break: with 3 prefabs and 4 free
                        // breaks, the first three free breaks get one object each.
                        if (breaksWithNoTentacle.Count >= breaksToCheckFor) {
                            for (int i = 0; i < breaksToCheckFor; i++) {
                                Random.seed += 12345;

                                GameObject injectedObject;

                                GameObject objectToInject = injectionPrefabs[i];
                                if (injectRandomPrefab) {
                                    objectToInject = injectionPrefabs[Random.Range(0, injectionPrefabs.Length)];
                                }

                                if (randomRotationOfInjectedObject) {
                                    injectedObject = myNetworkingScript.SpawnInjectedObject(objectToInject, breaksWithNoTentacle[i].transform.position, true);
                                }
                                else {
                                    injectedObject = myNetworkingScript.SpawnInjectedObject(objectToInject, breaksWithNoTentacle[i].transform.position, false);
                                }
                                injectedObject.GetComponent<InjectedObjectBehavior>().myBreak = breaksWithNoTentacle[i];
                                if (breaksHaveTentacle) {
                                    // Marking the break keeps later injectors from choosing it
                                    // again.
                                    breaksWithNoTentacle[i].NetworkhasTentacle = true;
                                }
                                // Each placed object adds one to the count that the grab release
                                // waits on.
                                injectedObjectsRemaining++;
                            }

                            if (deleteAfterInject) {
                                DeleteAfterInject();
                            }
                        }
                        else {                           
                            // Returning without setting injected lets the next OnTriggerStay2D try
                            // again once enough free breaks exist.
                            return;
                        }
                    }
                    else {                     
                        return;
                    }
                }
                else {
                    int numPrefabs = injectionPrefabs.Length;
                    if (injectRandomPrefab) {
                        numPrefabs = 1;
                    }
                    // The count is set to the full number up front; the coroutine lowers it for
                    // each break it skips.
                    injectedObjectsRemaining = numPrefabs;
                    StartCoroutine(CreateBreaksAndInjectionPrefabs(numPrefabs));

                }

                
            }
            else {
                return;
            }

            injected = true;

            // A grabber that is holding skips this reset; LetGo schedules it when it lets go.
            if (!grabber || !grabbed) {
                if (canInjectAgain) {
                    Invoke("CheckInjectAgain", injectAgainTime);
                }
            }
        }

    }

    void CheckForDeleteEnemyByDistance() {
        if (submarine != null ) {
            // Beyond 125 units of vertical distance from the sub the whole enemy is deleted; this
            // check has no server test.
            float vertDistance = Mathf.Abs(this.transform.position.y - submarine.transform.position.y);
            if (vertDistance > 125f) {
                myNetworkingScript.DeleteEnemy(grabberRootParent);
            }
        }
        
    }

    IEnumerator SetGrabbedPosition( GameObject objectToGrab ) {
        while( grabbing ) {
            GrabPositionUpdate( objectToGrab );
            yield return null;
        }
    }

    void OnDisable() {

        // If disabled mid-grab on the server, shields and the shared grab flag are restored here,
        // since stopping the coroutines below means the release check will not run.
        if (grabbing && NetworkManagerBehavior.myPlayerNetworking.isServer) {
            if (disableShieldsOnGrab) {
                GameControllerBehavior.shieldBehavior.EnableShields();
            }
            GameControllerBehavior.subStats.NetworksubIsBeingGrabbed = false;
        }

        // Cancelling invokes and coroutines keeps the grab-again, inject-again and release checks
        // from firing on a disabled object.
        CancelInvoke();
        StopAllCoroutines();
    }

    IEnumerator CreateBreaksAndInjectionPrefabs(int numPrefabs) {
        for (int i = 0; i < numPrefabs; i++) {
            Random.seed += 12345;

            int dentToInject = minDamage;

            if (GameControllerBehavior.xpHandler != null) {
                // Dent strength grows with loops like bite damage: minDamage 60 with numLoops 1
                // gives 120, capped at 240.
                dentToInject += dentToInject * GameControllerBehavior.xpHandler.numLoops;
                if (dentToInject > 240) {
                    dentToInject = 240;
                }
            }

            // A dent of 120 gives ceil(120 / 12) = 10; if the sub has less health than that, no
            // break or object is made and the count drops by one.
            int tentacleDamage = Mathf.CeilToInt(dentToInject / 12f);
            if (tentacleDamage > GameControllerBehavior.subStats.subHealth) {
                injectedObjectsRemaining--;
            }
            if( tentacleDamage <= GameControllerBehavior.subStats.subHealth ) {
                GameObject insertedBreak = myNetworkingScript.CreateObject(breakPrefab);
                BreakBehavior breakScript = insertedBreak.GetComponent<BreakBehavior>();
                breakScript.Networkhealth = dentToInject;

                GameObject objectToInject = injectionPrefabs[i];
                if (injectRandomPrefab) {
                    objectToInject = injectionPrefabs[Random.Range(0, injectionPrefabs.Length)];
                }


                GameObject injectedObject = myNetworkingScript.SpawnInjectedObject(objectToInject, insertedBreak.transform.position);
                if (breaksHaveTentacle) {
                    breakScript.NetworkhasTentacle = true;
                }
                
                injectedObject.GetComponent<InjectedObjectBehavior>().myBreak = insertedBreak.GetComponent<BreakBehavior>();
            }           


            // Multiplayer spaces spawns a third of a second apart; otherwise the coroutine still
            // yields between spawns.
            if (NetworkManagerBehavior.gameMode == GameModes.Multiplayer) {
                yield return new WaitForSeconds(0.333f);
            } else {
                yield return new WaitForSeconds(0f);
            }
            
        }

        if (deleteAfterInject) {
            DeleteAfterInject();
        }
    }

    void DeleteAfterInject() {
        myNetworkingScript.DeleteEnemy(grabberRootParent);
    }
}
