/*
 * Drives a networked swimming enemy whose AI runs on the server. Each server frame, SetAIMode
 * picks a mode: wander to random points inside the chunk-loader band, attack or charge the
 * submarine when it is in range with no rock in between, or flee when health is low. CheckPaths
 * then steers along the seeker path through MoveTowardTarget, which applies torque and force to
 * the Rigidbody2D. Two server coroutines run alongside: CalculateNewPath requests a path to the
 * current target at intervals, and ServerUpdateSwimmer pushes physics state to clients through the
 * state updater. Clients replay the synced force and torque, plus RPC corrections, and both sides
 * handle sprite flipping, slow effects and animation speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Pathfinding;

[NetworkSettings(channel = 0, sendInterval = 0.05f)]
public partial class ExteriorEnemySwimmingBehavior : NetworkBehaviour, IMoveSpeedEffects
{
    /// <summary>
    /// Added past the attack target along each axis in SetTargetPosition(GameObject); a negative
    /// value stops short of the target instead.
    /// </summary>
    [Range(-200, 200)] public float overshootTargetDistance = 20f;
    /// <summary>
    /// Radius within which a waypoint counts as reached; half of it is also the horizontal dead
    /// zone before the sprite changes facing.
    /// </summary>
    [Range(0.5f, 60f)] public float nextWaypointDistance = 3f;
    [Header("Adjustable settings")]
    public bool alwaysAttack = false;
    /// <summary>
    /// Enables the charge once the submarine is visible and within chargeDistance.
    /// </summary>
    public bool charger = false;
    public bool allow360Movement = false;
    /// <summary>
    /// Fraction of origHealth below which a flee may start, but only while the submarine is in
    /// clear sight.
    /// </summary>
    [Range(0, 1)] public float healthThresholdForFlee;
    public float fleeTime = 4f;
    /// <summary>
    /// Added to fleeTime in StartFlee, so a new flee can begin this many seconds after the previous
    /// one ends.
    /// </summary>
    public float fleeBackoffTime = 10f;
    public bool slowsDownNearSub = false;
    [Range(0.1f, 80)] public float attackSpeed;

    [Range(0.1f, 80)] public float wanderSpeed;
    [Range(0.1f, 80)] public float chargeSpeed;
    /// <summary>
    /// attackTimer is reset to this every frame the submarine is visible, so the attack ends after
    /// this long without sight.
    /// </summary>
    [Range(0, 60)] public float chaseTime;
    /// <summary>
    /// A charge sets chargeTimer to buildup plus duration. With buildup 2 and duration 3, the timer
    /// starts at 5. For its first 3 seconds MoveTowardTarget applies no force, uses drag 1 and
    /// keeps retargeting the submarine. Once the timer falls below 2, the swimmer lunges.
    /// </summary>
    [Range(0, 10)] public float chargeBuildupTime;
    [Range(0, 20)] public float chargeDuration;
    [Range(0.1f, 200)] public float attackDistance;
    [Range(0.1f, 200)] public float chargeDistance;
    [Range(50, 1000)] public float torqueScalar;
    [Range(500, 10000)] public float forceScalar;
    /// <summary>
    /// Multiplies the steering force during the lunge phase of a charge.
    /// </summary>
    [Range(1f, 20f)] public float chargeForceMultiplier;
    /// <summary>
    /// Seconds between path requests by CalculateNewPath while wandering;
    /// attackPathRecalculationRate replaces it while attacking.
    /// </summary>
    [Range(0.1f, 20)] public float wanderPathRecalculationRate;
    [Range(0.1f, 20)] public float attackPathRecalculationRate;
    public float attackTimer;
    public float chargeTimer;
    /// <summary>
    /// Index into path.vectorPath; OnPathComplete resets it to 0 and CheckPaths advances it.
    /// </summary>
    public int currentWaypoint;
    /// <summary>
    /// Actually scales forward force: log10(200 / |angle error|) clamped to -1..1. An error of 20°
    /// gives 1 (full force) and 90° gives about 0.35. Because DeltaAngle never exceeds 180°, the
    /// value stays at or above about 0.046.
    /// </summary>
    public float angularDragMultiplier;
    public float torque;

    public bool attacking = false;
    public bool charging = false;
    public bool fleeing = false;
    /// <summary>
    /// Makes the lunge velocity get set once per lunge; it is cleared whenever the swimmer is not
    /// in the lunge phase.
    /// </summary>
    public bool justCharged = false;
    public float desiredAngle;
    public float myAngle;
    public float angleDifference;
    public float desiredAngleDifference;
    /// <summary>
    /// Seconds left on the current slow effect; MovementSpeedFX counts it down.
    /// </summary>
    public float moveSpeedTimer = 0f;

    /// <summary>
    /// Baseline linear drag, restored at every force step before charge or proximity drag overrides
    /// it.
    /// </summary>
    private float originalDrag;
    private bool aggroSoundPlayed = false;
    /// <summary>
    /// True only for the frame an attack begins, because SetAIMode clears it each frame before it
    /// can be set; CheckPaths runs right after and reads it once.
    /// </summary>
    private bool justStartedAttacking = false;
    [SerializeField] private bool clearSightOfSub = false;
    /// <summary>
    /// Four most recent squared speeds, oldest first; MovementSpeedFX reads all four, so it must
    /// always hold exactly four entries.
    /// </summary>
    private Queue<float> lastRecordedSpeeds;
    private float fleeTimer = 0;
    private float fleeBackoffTimer = 0;

    //synced values
    public float syncAngularVelocity;
    public float syncTorque;
    public float syncDrag;
    public float syncAngularDrag;
    public Vector3 syncPosition;
    public Quaternion syncAngle;
    public Vector2 syncVelocity;
    public Vector2 syncForce;

    [Header("Properties to watch for debugging")]
    public float speed = 3f;
    /// <summary>
    /// Randomized to 1–3 s in Start, then replaced by the wander or attack rate; CalculateNewPath
    /// reads it before each wait.
    /// </summary>
    private float pathCalculationRate = 5f;
    /// <summary>
    /// Scales the charge lunge velocity: a heavier head gives a stronger lunge at the same
    /// distance.
    /// </summary>
    public float headMass = 1f;
    /// <summary>
    /// Throttles retargeting onto the submarine during attack; it is re-enabled by
    /// ResetCanSetTarget after buildup plus duration seconds.
    /// </summary>
    private bool canSetTarget = true;
    /// <summary>
    /// Running extremes of observed acceleration. They start at ±0.1 so the normalising range in
    /// MovementSpeedFX is never zero.
    /// </summary>
    private float minRecordedAccel = -0.1f;
    private float maxRecordedAccel = 0.1f;
    /// <summary>
    /// Health at start, used as the denominator of the flee threshold ratio.
    /// </summary>
    private float origHealth = 100f;
    [Header("Properties That MUST be Rigged")]
    public LayerMask rockLayer;
    public Animator myAnimator;
    public AudioSource aggroSound;
    public SpriteRenderer myRenderer;

    /// <summary>
    /// Target y-scale of the renderer; its sign gives the facing, and SetScale eases toward it.
    /// </summary>
    private float desiredScale = 1f;


    /// <summary>
    /// Scales torque and force; ApplyMoveSpeedMultiplier sets it, and MovementSpeedFX restores 1
    /// when the timer runs out.
    /// </summary>
    [SyncVar, SerializeField] private float moveSpeedMultiplier = 1f;
    public Rigidbody2D rb;
    private Seeker seeker;
    private ExteriorEnemyHealth myHealthBehavior;
    public Path path;
    public Collider2D myHardCollider;
    private float originalYScale;
    private ExteriorEnemyStateUpdater stateUpdater;
    public float syncScale; //Used to send flip animation sync from server to client
    private GameObject submarine;
    private GameObject topChunkLoader;
    private GameObject bottomChunkLoader;
    /// <summary>
    /// The target band is fixed at x 180..360, with y between the two chunk-loader triggers.
    /// </summary>
    private Vector2 upperLeftTargetBound;
    private Vector2 lowerRightTargetBound;
    private Vector3 target;
    /// <summary>
    /// Last steering force applied on the server; ServerUpdateSwimmer sends it so clients can
    /// replay it.
    /// </summary>
    private Vector2 force;

    void Start()
    {
        // Stored before any flip, so the sign of the scale can later encode facing.
        originalYScale = myRenderer.transform.localScale.y;
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        originalDrag = rb.drag;

        lastRecordedSpeeds = new Queue<float>(); //creates calculation for acceleration using last four speeds that were stored
        lastRecordedSpeeds.Enqueue(0); 
        lastRecordedSpeeds.Enqueue(0);
        lastRecordedSpeeds.Enqueue(0);
        lastRecordedSpeeds.Enqueue(0);
        // Gives each swimmer a different first path-request interval.
        pathCalculationRate = Random.Range(1f, 3f);

        FindSubmarine();
        topChunkLoader = GameObject.Find("obj_ChunkLoadTriggerTop");
        bottomChunkLoader = GameObject.Find("obj_ChunkLoadTriggerBottom");
        // Requires both chunk-loader objects to exist in the scene at Start.
        upperLeftTargetBound = new Vector2(180, topChunkLoader.transform.position.y);
        lowerRightTargetBound = new Vector2(360, bottomChunkLoader.transform.position.y);
        myHealthBehavior = GetComponent<ExteriorEnemyHealth>();
        if (myHealthBehavior != null)
        {
            origHealth = myHealthBehavior.health;
        }
        stateUpdater = GetComponent<ExteriorEnemyStateUpdater>();
        // Blocks any flee for the first second after spawn.
        fleeBackoffTimer = 1f;

        // Only the server runs the path and sync coroutines; clients get their motion from synced
        // state.
        if (isServer)
        {
            StartCoroutine(CalculateNewPath());
            StartCoroutine(ServerUpdateSwimmer());
            if (alwaysAttack)
            {
                SetTargetPosition(GameControllerBehavior.submarine);
            }
        }
    }

    /// <summary>
    /// Re-reads origHealth when the health component is already cached, so the flee ratio on
    /// clients uses the spawned health.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        if (myHealthBehavior != null)
        {
            origHealth = myHealthBehavior.health;
        }
    }

    void Update()
    {
        // SetAIMode must run before CheckPaths so that justStartedAttacking and the target are
        // current for this frame's steering.
        if (isServer)
        {
            SetAIMode();
            CheckPaths();
            CheckForDeleteEnemyByDistance();
        }
        else
        {
            InterpolateEnemy();
        }
        // Runs on both server and clients so flips and slow tints show everywhere.
        SetScale();
        MovementSpeedFX();
    }

    /// <summary>
    /// Turns toward desiredPoint with clamped torque and, when under the speed cap, pushes along
    /// the desired heading, with the charge and near-submarine rules changing drag and force.
    /// </summary>
    void MoveTowardTarget(Vector3 desiredPoint)
    {
        desiredPoint = new Vector3(desiredPoint.x, desiredPoint.y, transform.position.z);
        // The facing only changes outside a dead zone. With nextWaypointDistance 3, the point must
        // be more than 1.5 units to one side.
        if (transform.position.x - desiredPoint.x < -nextWaypointDistance/2)
        {
            desiredScale = originalYScale;
        }
        else if (transform.position.x - desiredPoint.x > nextWaypointDistance/2)
        {
            desiredScale = -originalYScale;
        }

        Vector2 directionToDesiredPoint = (desiredPoint - transform.position).normalized;

        // Heading to the point in degrees, measured like the transform's z rotation.
        desiredAngle = (180 / Mathf.PI) * Mathf.Atan2(desiredPoint.y - transform.position.y, desiredPoint.x - transform.position.x);
        myAngle = transform.eulerAngles.z;
        angleDifference = Mathf.DeltaAngle(myAngle, desiredAngle);
        // The clamp caps torque at a 45° error, so large turns do not spin the body.
        angleDifference = Mathf.Clamp(angleDifference, -45, 45);
        // For example, a 30° error at 60 fps with torqueScalar 100 gives 30 × 0.0167 × 100 ≈ 50.
        torque = angleDifference * Time.deltaTime * torqueScalar * moveSpeedMultiplier;

        // During the lunge, angular drag rises by 0.5 per frame up to 45, locking the heading.
        if(charging && chargeTimer < chargeBuildupTime)
        {
            if (rb.angularDrag < 45)
            {
                rb.angularDrag += 0.5f;
            }

        }
        else
        {
            // Angular drag is inversely tied to the error: 45° gives 1 and 1° gives 45. A zero
            // error divides to infinity, which the clamp turns into 50.
            rb.angularDrag = Mathf.Clamp(45 / Mathf.Abs(angleDifference), 0.05f, 50f);
            justCharged = false;
        }
        // Multiplying by 60 scales torque to a 60 fps frame.
        rb.AddTorque(torque * Time.deltaTime * 60);

        // Rigidbody2D angular velocity is in degrees per second, so this caps turning at 4.28°/s.
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -4.28f, 4.28f);

        if (rb.velocity.sqrMagnitude < speed*speed)
        {
            desiredAngleDifference = Mathf.Abs(Mathf.DeltaAngle(myAngle, desiredAngle));
            angularDragMultiplier = Mathf.Log10(200 / desiredAngleDifference);
            angularDragMultiplier = Mathf.Clamp(angularDragMultiplier, -1, 1);
            float xForce = 0;
            float yForce = 0;

            // 0.017453292 is π/180. Force follows the desired heading, not the body's current
            // facing.
            xForce = Mathf.Cos(0.017453292f * desiredAngle) * angularDragMultiplier * forceScalar * Time.deltaTime;
            yForce = Mathf.Sin(0.017453292f * desiredAngle) * angularDragMultiplier * forceScalar * Time.deltaTime;

            rb.drag = originalDrag;
            if (charging)
            {
                if(chargeTimer < chargeBuildupTime)
                {
                    // Low drag lets the lunge carry.
                    rb.drag = 0.25f;
                    xForce *= chargeForceMultiplier;
                    yForce *= chargeForceMultiplier;
                    if (!justCharged)
                    {
                        // The lunge sets velocity straight at the submarine. Its magnitude is
                        // speed × 2.67 × headMass / distance, at least speed/2 and at most 1.5 ×
                        // speed. With speed 10, headMass 1 and distance 5, it is 5.34; at distance
                        // 1 it would be 26.7, clamped to 15.
                        float distanceToTarget = Vector2.Distance(transform.position,
                            submarine.transform.position);
                        
                        var xForceToDesiredPoint = (submarine.transform.position.x - transform.position.x) / distanceToTarget;
                        var yForceToDesiredPoint = (submarine.transform.position.y - transform.position.y) / distanceToTarget;
                        var vectorToSubmarine = new Vector2(xForceToDesiredPoint, yForceToDesiredPoint);
                        vectorToSubmarine.Normalize();
                        
                        float magnitudeOfCharge = Mathf.Max(speed * (2.67f * (headMass/distanceToTarget)),speed / 2);
                        magnitudeOfCharge = Mathf.Clamp(magnitudeOfCharge, -1.5f * speed, 1.5f*speed);

                        xForceToDesiredPoint = xForceToDesiredPoint* speed * (2.67f * (headMass / distanceToTarget));
                        yForceToDesiredPoint = yForceToDesiredPoint * speed * (2.67f * (headMass / distanceToTarget));
                        xForceToDesiredPoint = Mathf.Clamp(xForceToDesiredPoint, speed * -1.5f, speed * 1.5f);
                        yForceToDesiredPoint = Mathf.Clamp(yForceToDesiredPoint, speed * -1.5f, speed * 1.5f);

                        rb.velocity = vectorToSubmarine *= magnitudeOfCharge;
                        justCharged = true;
                        // Pushes the exact lunge velocity and angle to clients at once, rather
                        // than waiting for the next periodic sync.
                        RpcUpdateVelocity(rb.velocity, transform.localRotation.eulerAngles.z);
                    }
                }
                else
                {
                    // The non-lunge part of a charge: no force and high drag, while the target
                    // keeps tracking the submarine.
                    rb.drag = 1f;
                    xForce *= 0;
                    yForce *= 0;
                    SetTargetPosition(submarine);
                }
            }

            if (slowsDownNearSub && submarine != null)
            {
                // Drag grows as the swimmer nears the submarine and is capped by the engine-power
                // term. With originalDrag 1 and engine power 9, the cap is 3. At distance 20, drag
                // is (58 × 25 / 400 + 1) / 2 ≈ 2.31; at distance 5, it reaches 29.5 and is clamped
                // to 3.
                float distanceToSubSquared = Mathf.Pow(transform.position.x - submarine.transform.position.x, 2) + Mathf.Pow(transform.position.y - submarine.transform.position.y, 2);
                float dragAtMed = originalDrag*(30/(GameControllerBehavior.subStats.subEnginePower + 1));
                float distanceDrag = (58 * originalDrag) * (25 / distanceToSubSquared);
                distanceDrag += originalDrag;
                distanceDrag /= 2;
                rb.drag = Mathf.Clamp(distanceDrag, originalDrag, dragAtMed);
            }


            // The slow effect scales force here, and torque above.
            force = new Vector2(xForce* moveSpeedMultiplier, yForce * moveSpeedMultiplier);
            rb.AddForce(force);

            // Editor-only debug lines: the line to the target, and the force vector in red.
            Debug.DrawLine(transform.position, desiredPoint);
            Debug.DrawLine(transform.position, new Vector3(transform.position.x + (xForce), transform.position.y + (yForce), 0), new Color(1, 0, 0));
        }
    }

    /// <summary>
    /// Follows the seeker path unless a charge is running without clear sight (and alwaysAttack is
    /// off), in which case it heads straight at target.
    /// </summary>
    private void CheckPaths()
    {
        if (!charging || clearSightOfSub || alwaysAttack)
        {
            if (path == null)
                return;

            if (currentWaypoint >= path.vectorPath.Count)
                return;

            // On the first attack frame, skips the next waypoint if it lies on the opposite side
            // from the submarine, but never past the last waypoint.
            if (justStartedAttacking)
            {
                Vector3 tempWP = path.vectorPath[currentWaypoint];

                float directionToSub = Mathf.Sign(submarine.transform.position.x - transform.position.x);
                float directionToWP = Mathf.Sign(tempWP.x - transform.position.x);

                if (directionToSub != directionToWP)
                {
                    if (currentWaypoint + 1 < path.vectorPath.Count)
                    {
                        currentWaypoint += 1;
                    }
                }

            }
            MoveTowardTarget(path.vectorPath[currentWaypoint]);
            // Advances once within reach. When the index passes the last waypoint, steering stops
            // until OnPathComplete delivers a new path.
            if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
            {
                currentWaypoint++;
                return;
            }
        }
        else
        {
            MoveTowardTarget(target);
        }
    }

    private void SetAIMode()
    {
        // Both timers count down every frame and may go negative; only their sign matters.
        attackTimer -= Time.deltaTime;
        chargeTimer -= Time.deltaTime;
        if (attackTimer <= 0 && !alwaysAttack)
        {
            attacking = false;
            aggroSoundPlayed = false;
        }
        if(chargeTimer <= 0)
        {
            // Ending a charge drops speed to attackSpeed; if the swimmer is no longer attacking,
            // the block below then sets wanderSpeed.
            charging = false;
            speed = attackSpeed;
        }

        // While not attacking, a new random target is picked every frame; the path only follows
        // whichever target is current when CalculateNewPath fires.
        if (!attacking)
        {
            speed = wanderSpeed;
            attackTimer = 0f;
            chargeTimer = 0f;
            pathCalculationRate = wanderPathRecalculationRate;
            SetTargetPosition();
        }


        if (submarine != null)
        {
            justStartedAttacking = false;
            //if a sub is around
            float xDif = transform.position.x - submarine.transform.position.x;
            float yDif = transform.position.y - submarine.transform.position.y;
            float distanceFromSubSquared = xDif * xDif + yDif * yDif;

            // Squared distances avoid a square root.
            if (distanceFromSubSquared < (attackDistance * attackDistance))
            {
                // Any rock collider on the line between swimmer and submarine blocks sight.
                RaycastHit2D[] hitInfo = Physics2D.LinecastAll(transform.position, submarine.transform.position, rockLayer);
                if (hitInfo.Length > 0 && !alwaysAttack)
                {
                    clearSightOfSub = false;
                }
                else
                {
                    
                    clearSightOfSub = true;
                    if (!attacking)
                    {
                        attacking = true;
                        justStartedAttacking = true; //Is used to ensure swimmer aims correctly (so it doesn't overshoot player)
                        speed = attackSpeed;
                        // Requests a path at once instead of waiting out the wander interval.
                        StartPath();
                        pathCalculationRate = attackPathRecalculationRate;
                    }

                    if(charger && !charging)
                    {
                        if(distanceFromSubSquared < chargeDistance*chargeDistance)
                        {
                            charging = true;
                            speed = chargeSpeed;
                            // See chargeBuildupTime for how this single timer splits into the hold
                            // and lunge phases.
                            chargeTimer = chargeBuildupTime + chargeDuration;
                        }
                    }
                    attackTimer = chaseTime;
                    // Retargets the submarine at most once per buildup-plus-duration window, so
                    // the overshoot point is not recomputed every frame.
                    if (canSetTarget)
                    {
                        SetTargetPosition(submarine);
                        canSetTarget = false;
                        Invoke("ResetCanSetTarget", chargeBuildupTime + chargeDuration);
                    }
                }
            }
            else if(!alwaysAttack)
            {
                clearSightOfSub = false;
            }
        }
        
        // Requires a health component. A flee only triggers while low on health and in clear
        // sight.
        bool hitUnderBossHealth = (myHealthBehavior.health / origHealth) < healthThresholdForFlee && clearSightOfSub;
        if(hitUnderBossHealth)
        {
            //do flee stuff
            if(fleeTimer <= 0 && fleeBackoffTimer <= 0)
            {
                StartFlee(fleeTime, fleeBackoffTime);
            }
            else if(fleeTimer <=0 && fleeBackoffTimer >= 0)
            {
                fleeing = false;
            }
        }
        // Flee state ends on its own once fleeTimer runs out, regardless of health.
        if (fleeTimer > 0) {
            fleeTimer -= Time.deltaTime;
        } else
        {
            fleeing = false;
        }
        if (fleeBackoffTimer > 0)
        {
            fleeBackoffTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Invoked by name from SetAIMode.
    /// </summary>
    void ResetCanSetTarget()
    {
        canSetTarget = true;
    }

    /// <summary>
    /// Picks a random wander point inside the band between the chunk loaders and removes this
    /// swimmer from the shared attacker list. It looks the loaders up again if either reference has
    /// become null.
    /// </summary>
    public void SetTargetPosition()
    {
        if (topChunkLoader == null || bottomChunkLoader == null)
        {
            topChunkLoader = GameObject.Find("obj_ChunkLoadTriggerTop");
            bottomChunkLoader = GameObject.Find("obj_ChunkLoadTriggerBottom");
        }
        upperLeftTargetBound = new Vector2(180, topChunkLoader.transform.position.y);
        lowerRightTargetBound = new Vector2(360, bottomChunkLoader.transform.position.y);

        float desiredX = UnityEngine.Random.Range(upperLeftTargetBound.x, lowerRightTargetBound.x);
        float desiredY = UnityEngine.Random.Range(lowerRightTargetBound.y, upperLeftTargetBound.y);
        target = new Vector3(desiredX, desiredY, transform.position.z);

        if (AIDMBehavior.enemiesAttacking.Contains(gameObject))
        {
            AIDMBehavior.enemiesAttacking.Remove(gameObject);
        }
    }
    /// <summary>
    /// Aims past the attack target by overshootTargetDistance along the line to it. With the
    /// submarine 30 right and 40 up (distance 50) and an overshoot of 20, the ratios are 0.6 and
    /// 0.8, giving an offset of (42, 56): 70 units along the same line. Fleeing mirrors the offset
    /// to point away. The swimmer also joins the attacker list.
    /// </summary>
    public void SetTargetPosition(GameObject attackTarget)
    {
        if (attackTarget != null)
        {
            float distanceFromTarget = Vector3.Distance(transform.position, attackTarget.transform.position);
            float xDif = attackTarget.transform.position.x - transform.position.x;
            float yDif = attackTarget.transform.position.y - transform.position.y;
            float xRatio = Mathf.Abs(xDif) / distanceFromTarget;
            float yRatio = Mathf.Abs(yDif) / distanceFromTarget;
            xDif = xDif + Mathf.Sign(xDif) * xRatio * overshootTargetDistance;
            yDif = yDif + Mathf.Sign(yDif) * yRatio * overshootTargetDistance;

            if (fleeing)
            {
                xDif *= -1;
                yDif *= -1;
            }

            target = new Vector2(transform.position.x + xDif, transform.position.y + yDif);
            if (!AIDMBehavior.enemiesAttacking.Contains(gameObject))
            {
                AIDMBehavior.enemiesAttacking.Add(gameObject);
            }
            // aggroSoundPlayed is only set inside the RPC, where the sound actually plays.
            if (!aggroSoundPlayed && aggroSound != null && !fleeing)
            {
                RpcPlayAggroSound();
            }
        }
    }

    /// <summary>
    /// Eases the renderer's y-scale toward desiredScale, about 4 per second; clients without
    /// authority take syncScale. When the sign flips, the body angle is mirrored about vertical.
    /// </summary>
    void SetScale()
    {
        if (!allow360Movement)
        {
            float oldScale = myRenderer.transform.localScale.y; //used for updating rotation angle when flipping

            if (!hasAuthority)
            {
                desiredScale = syncScale;
            }

            float tempDesiredScale = Mathf.Lerp(myRenderer.transform.localScale.y, desiredScale, Time.deltaTime * 4);
            myRenderer.transform.localScale = new Vector3(myRenderer.transform.localScale.x, tempDesiredScale,
                myRenderer.transform.localScale.z);
            if (Mathf.Sign(oldScale) != Mathf.Sign(myRenderer.transform.localScale.y))
            {
                Vector3 rot;
                rot = transform.rotation.eulerAngles;

                // Rotating by twice the difference to 90° mirrors the angle: z = 30 gives a
                // difference of 60, a 120° turn, and ends at 150.
                float difference = Mathf.DeltaAngle(rot.z, 90f);

                // Apply the difference to the Transform's Euler angles :
                transform.Rotate(0f, 0f, 2f * difference);
            }
        }
    }

    /// <summary>
    /// Client-side dead reckoning: the last synced force and torque are reapplied each frame, with
    /// the same 60 fps torque scaling as the server.
    /// </summary>
    private void InterpolateEnemy()
    {
        rb.AddForce(syncForce);
        rb.AddTorque(syncTorque * Time.deltaTime * 60);
    }


    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Rock")
        {
            // A zeroed charge timer lets the next SetAIMode end the charge.
            StopChargeEarly();
        }
    }

    public void StopChargeEarly()
    {
        chargeTimer = 0;
    }

    /// <summary>
    /// The backoff counts from the start of the flee. fleeTime 4 and backOffTime 10 give
    /// fleeBackoffTimer 14, so the next flee can start 10 s after this one ends.
    /// </summary>
    public void StartFlee(float timeToFlee, float backOffTime)
    {
        fleeing = true;
        fleeTimer = timeToFlee;
        fleeBackoffTimer = backOffTime + fleeTimer;
    }
    /// <summary>
    /// Clears all flee timers, so a new flee can trigger on the next frame if conditions hold.
    /// </summary>
    public void ForceStopFlee()
    {
        fleeing = false;
        fleeTimer = 0;
        fleeBackoffTimer = 0;
    }

    private void CheckForDeleteEnemyByDistance()
    {
        // Bosses are exempt. Others are deleted when more than 125 units above or 300 below the
        // submarine, or whenever AIDMBehavior.inCave is set.
        if (submarine != null && !myHealthBehavior.isBoss)
        {
            float yDif = transform.position.y - submarine.transform.position.y;
            if (yDif > 125  || yDif < -300 || AIDMBehavior.inCave) //If in cave, the swimmer gravitates toward chunk loader bounds. Isn't good.
            {
                ExteriorEnemyNetworking enemyNetworking = GetComponent<ExteriorEnemyNetworking>();

                enemyNetworking.DeleteEnemy(gameObject);
            }
        }
    }

    /// <summary>
    /// Restarts both server coroutines from scratch and requests a path immediately.
    /// StopAllCoroutines also stops any other coroutine this component started.
    /// </summary>
    public void ForceStartPath()
    {
        canSetTarget = true;
        StopAllCoroutines();
        StartCoroutine(CalculateNewPath());
        StartCoroutine(ServerUpdateSwimmer());

        StartPath();

    }

    void OnPathComplete(Path p)
    {
        // On error, the path and waypoint stay unchanged and a retry runs after 0.5 s.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
        else
        {
            Invoke("StartPath", .5f);
        }
    }

    /// <summary>
    /// Loops while the object is active. OnDisable's StopAllCoroutines also ends it. A change to
    /// pathCalculationRate takes effect after the current wait.
    /// </summary>
    IEnumerator CalculateNewPath()
    {
        while (gameObject.activeSelf)
        {
            StartPath();
            yield return new WaitForSeconds(pathCalculationRate);
        }
    }
    void StartPath()
    {
        seeker.StartPath(transform.position, target, OnPathComplete);
    }

    /// <summary>
    /// Polls every 0.5 s until the game controller exposes a submarine.
    /// </summary>
    void FindSubmarine()
    {
        submarine = GameControllerBehavior.submarine;
        if (submarine == null)
        {
            Invoke("FindSubmarine", .5f);
        }
    }

    /// <summary>
    /// After a 0.5 s delay, sends full state every 0.5 s. This tightens to 0.2 s within 70 vertical
    /// and 80 horizontal units of the submarine, and to 0.1 s when charging there.
    /// </summary>
    IEnumerator ServerUpdateSwimmer()
    {
        yield return new WaitForSeconds(.5f);

        while (isServer)
        {
            if (stateUpdater != null)
            {
                stateUpdater.RpcSwimmerPosUpdate(transform.position, transform.localRotation, force, rb.velocity, rb.angularVelocity, torque, desiredScale, rb.drag, rb.angularDrag);
            }

            float syncInterval = .5f;
            if (GameControllerBehavior.submarine != null)
            {
                float vertToSub = Mathf.Abs(transform.position.y - GameControllerBehavior.submarine.transform.position.y);
                float horToSub = Mathf.Abs(transform.position.x - GameControllerBehavior.submarine.transform.position.x);
                if(vertToSub < 70 && horToSub < 80)
                {
                    syncInterval = .2f;
                    if (charging)
                    {
                        syncInterval = .1f;
                    }
                }
            }
            yield return new WaitForSeconds(syncInterval);

        }
    }

    /// <summary>
    /// Runs on clients, including a host's own client, and marks the aggro sound as played there.
    /// </summary>
    [ClientRpc]
    void RpcPlayAggroSound()
    {
        if (aggroSound != null)
        {
            aggroSound.Play();
            aggroSoundPlayed = true;
        }
        else
        {
            Debug.LogError("AudioSource aggroSound was null when running ExteriorEnemySwimmingBehavior.RpcPlayAggroSound() on object " + gameObject.name);
        }
    }

    [ClientRpc]
    void RpcUpdateVelocity(Vector2 newVelocity, float angle) //Used to ensure charge never slips between syncs
    {
        // The server already owns the true velocity; only remote clients take it. Only the z
        // rotation is replaced.
        if (!isServer)
        {
            if (rb != null)
            {
                rb.velocity = newVelocity;
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x,
                    transform.localRotation.eulerAngles.y, angle);
            }
            else
            {
                Debug.LogError("Rigidbody2D rb was null when running ExteriorEnemySwimmingBehavior.RpcUpdateVelocity() on GameObject " + gameObject.name);
            }
        }
    }

    [ClientRpc]
    public void RpcAddQuickForce(Vector2 newForce) //When server starts charge, get client movement versus server positioning synced much faster
    {
        if (rb != null)
        {
            rb.AddForce(newForce);
        }
        else
        {
            Debug.LogError("Rididbody2D rb was null when running ExteriorEnemySwimmingBehavior.RpcAddQuickForce() on GameObject " + gameObject.name);
        }
    }

    /// <summary>
    /// Snaps to the synced position when the x error exceeds 10, then moves halfway toward it;
    /// after a snap, that halfway step has no effect. Velocity, angular velocity and drag are
    /// copied straight over.
    /// </summary>
    public void ClientStateUpdateImmediate(Quaternion syncQuat)
    {
        if (Mathf.Abs(syncPosition.x - transform.position.x) > 10)
        {
            transform.position = syncPosition;
        }
        transform.position = Vector3.Lerp(transform.position, syncPosition, 0.5f);
        transform.localRotation = syncQuat;
        if (rb != null)
        {
            rb.velocity = syncVelocity;
            rb.angularVelocity = syncAngularVelocity;
            rb.drag = syncDrag;
            rb.angularDrag = syncAngularDrag;

        }
    }

    /// <summary>
    /// Velocity is scaled only when no effect is active, so refreshing an active slow does not
    /// compound. With multiplier 0.5, the first call halves velocity; later calls before expiry
    /// only reset the timer.
    /// </summary>
    public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
    {
        if (moveSpeedMultiplier != newMultiplier)
            moveSpeedMultiplier = newMultiplier;
        if (moveSpeedTimer <= 0)
        {
            rb.velocity *= moveSpeedMultiplier;
        }
        moveSpeedTimer = timer;
    }

    /// <summary>
    /// Tints child sprites blue while a slow runs and white once it expires, skipping both while
    /// the first sprite is red. It then maps recent acceleration to animator speed.
    /// </summary>
    private void MovementSpeedFX()
    {
        if (moveSpeedTimer > 0)
        {
            moveSpeedTimer -= Time.deltaTime;
            List<SpriteRenderer> childSprites = GetViableChildSprites();
            if (childSprites != null)
            {
                if (childSprites.Count > 0)
                {
                    if (childSprites[0].color != Color.red)
                    {
                        foreach (SpriteRenderer sr in childSprites)
                        {
                            sr.color = Color.blue;
                        }
                    }
                }
            }
        }
        else if (moveSpeedMultiplier != 1)
        {
            moveSpeedMultiplier = 1;
            List<SpriteRenderer> childSprites = GetViableChildSprites();
            if (childSprites != null)
            {
                if (childSprites.Count > 0)
                {
                    if (childSprites[0].color != Color.red)
                    {
                        foreach (SpriteRenderer sr in childSprites)
                        {
                            sr.color = Color.white;
                        }
                    }
                }
            }
        }

        //First two entries average to give the speed at first point. Second two entries average to give the speed at second point. 
        //The two figures are subtracted to apply and instantaneous acceleration that takes the time between the two myriad data points as input.
        float[] lastRecordedSpeedsArray = lastRecordedSpeeds.ToArray();
        // Entries are squared speeds. A queue of [1, 1, 4, 4] gives 1 and 4, so accel is 3. With
        // min −0.1 and max 3, the normalised value is 1.
        float speedAtLastPoint = (lastRecordedSpeedsArray[0] + lastRecordedSpeedsArray[1]) / 2;
        float speedAtRecentPoint = (lastRecordedSpeedsArray[2] + lastRecordedSpeedsArray[3]) / 2;
        float accel = speedAtRecentPoint - speedAtLastPoint;
        if(accel > maxRecordedAccel)
        {
            maxRecordedAccel = accel;
        }
        else if(accel < minRecordedAccel)
        {
            minRecordedAccel = accel;
        }
        float animationSpeed = (accel - minRecordedAccel) / (maxRecordedAccel - minRecordedAccel); //fn to normalize data (ratio of current speed to max from 0 to 1)
        animationSpeed = Mathf.Clamp(animationSpeed, .5f, 2f); //clamps it off at 2x and .5x normal speed
        if(myAnimator != null)
            myAnimator.speed = Mathf.Lerp(myAnimator.speed, animationSpeed, .5f);
        // Dequeue-then-enqueue keeps the queue at exactly four entries.
        lastRecordedSpeeds.Dequeue();
        lastRecordedSpeeds.Enqueue(rb.velocity.sqrMagnitude);
    }

    /// <summary>
    /// Includes sprites on this object and all children, except those on the "Lights" layer. The
    /// result may be empty but is never null.
    /// </summary>
    private List<SpriteRenderer> GetViableChildSprites()
    {
        List<SpriteRenderer> viableSprites = new List<SpriteRenderer>();
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in spriteRenderers)
        {
            if (sr.gameObject.layer != LayerMask.NameToLayer("Lights"))
            {
                viableSprites.Add(sr);
            }
        }
        return viableSprites;
    }

    /// <summary>
    /// Cleanup: leaves the attacker list, cancels pending invokes (submarine polling, path retry,
    /// retarget reset) and stops the coroutines.
    /// </summary>
    void OnDisable()
    {
        if (AIDMBehavior.enemiesAttacking.Contains(gameObject))
        {
            AIDMBehavior.enemiesAttacking.Remove(gameObject);
        }
        CancelInvoke();
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        if (AIDMBehavior.enemiesAttacking.Contains(gameObject))
        {
            AIDMBehavior.enemiesAttacking.Remove(gameObject);
        }
    }
    /// <summary>
    /// Client-side handler for RpcAddQuickForce: reads the Vector2 payload and applies it, refusing
    /// when no client is active.
    /// </summary>
    protected static void InvokeRpcRpcAddQuickForce(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcAddQuickForce called on server.");
            return;
        }
        ((ExteriorEnemySwimmingBehavior)obj).RpcAddQuickForce(reader.ReadVector2());
    }

    /// <summary>
    /// Server-side sender: writes the message header, the RPC id, this object's netId and the
    /// force, then sends on channel 0. It refuses to run when the server is not active.
    /// </summary>
    public void CallRpcAddQuickForce(Vector2 newForce)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcAddQuickForce called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)((ushort)2));
        networkWriter.WritePackedUInt32((uint)kRpcRpcAddQuickForce);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(newForce);
        SendRPCInternal(networkWriter, 0, "RpcAddQuickForce");
    }

    /// <summary>
    /// Registers the RpcAddQuickForce handler under kRpcRpcAddQuickForce and registers this
    /// behaviour with the network CRC table.
    /// </summary>
    static ExteriorEnemySwimmingBehavior()
    {
        kRpcRpcAddQuickForce = -1466389402;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorEnemySwimmingBehavior), kRpcRpcAddQuickForce, InvokeRpcRpcAddQuickForce);
        NetworkCRC.RegisterBehaviour("ExteriorEnemySwimmingBehavior", 0);
    }

    /// <summary>
    /// RPC id shared by the sender and the registered handler; both must use the same value.
    /// </summary>
    static int kRpcRpcAddQuickForce;
}
