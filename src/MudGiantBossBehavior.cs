/*
 * Runs a boss that sleeps until the submarine enters its wake trigger or the boss takes damage. It
 * then plays a consume animation, during which water currents around it speed up and fade in. The
 * server spawns a cave prefab at centerPoint, copies whether the sub is inside it into subInCave,
 * and keeps the giant asleep while it is. The server also keeps the body's health ratio no higher
 * than the heart's. awake, subInCave and the cave reference are SyncVars, so clients follow the
 * server's state.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Server will handle:
/// - bringing sub in while consuming
/// - waking up
/// - sleeping
/// </summary>
public partial class MudGiantBossBehavior : NetworkBehaviour {
    public Animator myAnimator;
    public ExteriorEnemyTriggerChecker pullSubTriggerChecker;
    public ExteriorEnemyTriggerChecker wakeUpTriggerChecker;
    public ExteriorEnemyHealth myHealthController;
    public GameObject mudGiantWaterCurrents;
    public GameObject specialCavePrefab;
    public Transform centerPoint;

    [Header("Adjustable settings")]
    public float distanceForMaxForce = 30f;
    public float maxPullForceTowardCenter = 15000;
    public float maxPullSpeed = 20;

    [Header("Watch for debugging")]
    [SyncVar(hook = "SetAwake")]
    public bool awake;
    [SyncVar]
    public bool subInCave;
    [SyncVar]
    public GameObject instantiatedCave;

    CaveBehavior myCaveBehavior;

    //for the water currents
    GameObject spawnedCurrentsObj;
    CurrentLineBehavior[] childCurrentLines;
    float currentPullSpeed;

    //for the health link between the heart and the body
    MudGiantHeartHealthController heartHealthController;
    int maxHeartHealth = 50;
    int maxHealth = 50;

    int origHealth = 50;

    void Start () {

        //setup and hide all water currents
        spawnedCurrentsObj = Instantiate(mudGiantWaterCurrents, transform.position, Quaternion.identity);
        // Every instance creates its own currents, which start with zero push and transparent
        // sprites and stay inactive until the consume animation plays.
        childCurrentLines = spawnedCurrentsObj.GetComponentsInChildren<CurrentLineBehavior>();
        SetAllCurrentsPullSpeed(0);
        foreach (CurrentLineBehavior currentScript in childCurrentLines) {
            SpriteRenderer currentSpriteRenderer = currentScript.gameObject.GetComponent<SpriteRenderer>();
            Color visible = currentSpriteRenderer.color;
            visible.a = 0;
            currentSpriteRenderer.color = visible;
        }
        spawnedCurrentsObj.SetActive(false);
    }

    void OnDisable () {
        CancelInvoke();
    }

    void OnDestroy () {
        Destroy(spawnedCurrentsObj);
    }

    void Update () {
        // Clients receive the cave through the SyncVar, so every instance keeps it pinned to
        // centerPoint.
        if (instantiatedCave != null) {
            instantiatedCave.transform.position = centerPoint.transform.position;
            if (isServer && heartHealthController == null) {
                // The server searches every frame until it finds the heart. The heart's and the
                // body's health at that moment become the maxima for the health link below.
                heartHealthController = FindObjectOfType<MudGiantHeartHealthController>();
                if (heartHealthController != null) {
                    maxHeartHealth = heartHealthController.health;
                    maxHealth = myHealthController.health;
                }
            }
        }

        //behaviors clients and server will need to do
        if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("MudgiantConsume")) {

            //start pulling in the current lines and shove the sub that way
            if (currentPullSpeed < maxPullSpeed) {
                spawnedCurrentsObj.SetActive(true);
                // Lerp with t = Time.deltaTime * 10 eases toward maxPullSpeed. At 60 fps, t is
                // about 0.17, so the first frame starting from 0 reaches about 3.3 of 20.
                float newPullSpeed = Mathf.Lerp(currentPullSpeed, maxPullSpeed, Time.deltaTime * 10);
                SetAllCurrentsPullSpeed(newPullSpeed);
                // The fade runs only during this ramp, and the else branch never lowers the alpha,
                // so a later consume starts from the alpha already reached.
                FadeCurrentLines(1);
                currentPullSpeed = newPullSpeed;
            }
        } else {

            spawnedCurrentsObj.SetActive(false);
            SetAllCurrentsPullSpeed(0);
            currentPullSpeed = 0;
        }


        //server code. Don't trust the client on this stuff
        if (isServer) {
            if (myCaveBehavior != null && myCaveBehavior.currentlyInThisCave != subInCave) {
                subInCave = myCaveBehavior.currentlyInThisCave;
            }

            if (subInCave) {
                if (awake) {
                    awake = false;
                    // SyncVar hooks run on clients that receive the change, not on the server that
                    // sets it, so the server calls SetAwake itself to drive its own animator.
                    SetAwake(awake);
                }
            } else {
                // origHealth stays at 50 until GetOrigHealth runs, one second after client start.
                // Any health below it counts as damage and wakes the giant.
                bool isDamaged = myHealthController.health < origHealth;
                if (!awake) {
                    if (wakeUpTriggerChecker.subInTrigger || isDamaged) {
                        awake = true;
                        SetAwake(awake);
                    }
                }
            }

            if (heartHealthController != null) {
                if (myHealthController != null) {
                    float heartRatio = (float)heartHealthController.health / (float)maxHeartHealth;
                    float myRatio = (float)myHealthController.health / (float)maxHealth;
                    if (heartRatio < myRatio) {
                        // With both maxima at 50, a heart at 40 (ratio 0.8) and a body at 50
                        // (ratio 1.0), the body takes (int)(50 * 0.2) = 10. Gaps worth less than
                        // one point truncate to 0 and wait until they grow.
                        int toKill = (int)(maxHealth * (myRatio - heartRatio));
                        if (heartRatio == 0) {
                            // A dead heart takes all of the body's remaining health, so truncation
                            // cannot leave the body alive.
                            toKill = myHealthController.health;
                        }
                        myHealthController.ApplyDamage(toKill, true, transform.position, gameObject, true);
                    }
                } else {
                    Debug.LogError("Mud Giant health controller not rigged up properly to MudGiantBossBehavior");
                }
            } else {
                // Without a heart controller, any body health below maxHealth is dealt as damage
                // in full at once.
                if (myHealthController != null && myHealthController.health < maxHealth) {
                    myHealthController.ApplyDamage(myHealthController.health, true, transform.position, gameObject, true);
                }
            }
        }
    }

    public override void OnStartServer () {
        base.OnStartServer();

        // The local variable shadows the SyncVar. The field is assigned only after
        // NetworkServer.Spawn, so clients are sent an object that already exists on the network.
        GameObject instantiatedCave = (GameObject)Instantiate(specialCavePrefab, centerPoint.transform.position, Quaternion.identity);
        myCaveBehavior = instantiatedCave.GetComponent<CaveBehavior>();
        NetworkServer.Spawn(instantiatedCave);
        this.instantiatedCave = instantiatedCave;
    }

    public override void OnStartClient () {
        base.OnStartClient();
        SetAwake(awake); //Invokes a call because Awake isn't synced on spawn

        //for healthbar stuff
        Invoke("GetOrigHealth", 1);
    }

    //pulling in towards the enveloping cave
    void PullSub () {
        GameObject mySub = GameControllerBehavior.submarine;

        if (mySub != null) {

            Vector2 direction = centerPoint.transform.position - mySub.transform.position;
            float distanceFromTarget = direction.magnitude;

            // Clamping the distance from below keeps the force constant inside distanceForMaxForce
            // and makes it fall off as 1/distance beyond it. With the defaults, the force is 15000
            // / 30 = 500 up to 30 units and 250 at 60 units.
            distanceFromTarget = Mathf.Max(distanceForMaxForce, distanceFromTarget);

            direction.Normalize();
            direction *= maxPullForceTowardCenter;
            direction /= distanceFromTarget;

            // Multiplying by Time.deltaTime * 60 gives a factor of 1 at 60 fps.
            direction *= Time.deltaTime * 60;
            mySub.GetComponent<Rigidbody2D>().AddForce(direction);
        }
    }

    void SetAwake (bool awakeVal) {
        awake = awakeVal;
        if (myAnimator != null) myAnimator.SetBool("Awake", awakeVal);
    }

    void GetOrigHealth () {
        origHealth = myHealthController.health;
    }

    void FadeCurrentLines (float desiredAlpha) {
        foreach (CurrentLineBehavior currentScript in childCurrentLines) {
            SpriteRenderer currentSpriteRenderer = currentScript.gameObject.GetComponent<SpriteRenderer>();
            Color newColor = currentSpriteRenderer.color;
            // Each call moves the alpha Time.deltaTime * 2 of the way to the target, which is
            // about 3% per frame at 60 fps.
            newColor.a = Mathf.Lerp(newColor.a, desiredAlpha, Time.deltaTime * 2);
            currentSpriteRenderer.color = newColor;
        }
    }

    void SetAllCurrentsPullSpeed (float desiredSpeed) {
        foreach (CurrentLineBehavior currentScript in childCurrentLines) {
            currentScript.pushVel = desiredSpeed;
        }
    }
}
