/*
 * Drives a networked 2D submarine: Update reads steering, flip and boost input from the driver,
 * eases the x scale toward the facing direction and runs engine and boost effects, while
 * FixedUpdate turns engine stats into force and torque on the Rigidbody2D. The owner, or the
 * server when nobody drives, applies locally computed force and torque; other peers apply the
 * synced values instead. A coroutine pushes scale, direction, torque, force and rigidbody state
 * through the state updater, from owner to server and from server to clients. Rock hits spawn
 * debris, and the server snaps the sub back when it leaves its horizontal range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.1f)]
public partial class MoveSubmarine : NetworkBehaviour
{

    public delegate void SubmarineDestructionEvents();
    /// <summary>
    /// Static, so subscribers need no instance reference; it is raised from OnDestroy and wiped
    /// when the game ends early or is over, dropping every handler.
    /// </summary>
    public static event SubmarineDestructionEvents OnSubmarineDestroyed;
    /// <summary>
    /// Written every Update from the transform with z dropped, so it keeps the last position after
    /// the sub is gone; ClearAllStatics resets it to zero.
    /// </summary>
    public static Vector2 lastKnownSubPos;

    /// <summary>
    /// subSpeedScalar is synced from the server and sets the speed cap in SetSubSpeed; squared
    /// speed is compared against the square of the resulting maxSubSpeed.
    /// </summary>
    [Header("Adjustable Settings")]

    [Range(0, 20)]
    [SyncVar]
    public float subSpeedScalar;

    /// <summary>
    /// Synced from the server; multiplies engine power into the target forward force in
    /// SetSubSpeed.
    /// </summary>
    [Range(0, 2000)]
    [SyncVar]
    public float subForceScalar;

    /// <summary>
    /// Base torque magnitude for steering, self-levelling and the tilt-limit counter torque alike.
    /// </summary>
    [Range(0, 6)]
    public float subRotationSpeed;

    public float subHorizontalSnapSpeed;

    /// <summary>
    /// Final multiplier on every torque term in CalculateTorque.
    /// </summary>
    public float torqueScalar;

    /// <summary>
    /// Tilt in degrees from level at which the counter torque reaches half its unscaled peak of 5.
    /// </summary>
    [Range(40, 50)]
    public float subAngleLimit;

    /// <summary>
    /// Shifts the levelling curve: the self-righting factor is one half when the tilt in degrees
    /// equals this value, so larger values leave small tilts nearly uncorrected.
    /// </summary>
    [Range(-2, 10)]
    public float levelBounceDampening;

    public float minForce;

    public KeyCode leftPress;
    public KeyCode rightPress;

    /// <summary>
    /// Scales debris launch force, which grows with the square of the impact speed.
    /// </summary>
    public float forceCst;
    public Transform hazardousFuelSpawnLocation;
    public GameObject hazardousFuelTrailObj;
    
    /// <summary>
    /// maxSubSpeed is recomputed every physics step from engine stats.
    /// </summary>
    [Header("Properties to watch for debugging")]
    public float maxSubSpeed;

    /// <summary>
    /// Eased toward the target force by the driver, or by the server with no driver, and copied
    /// into syncSubForce.
    /// </summary>
    public float subForce;

    // This is a value that is sync-ed to players that are too busy to calculate the local subRotation value in real time
    public float syncSubForce;

    /// <summary>
    /// Blocks further left or right input until the x scale magnitude reaches 0.91.
    /// </summary>
    public bool flipping;

    [SerializeField]
    bool youHaveAuthority;

    public float counterTorque;

    /// <summary>
    /// Torque applied this step by the owner; reset to zero at the start of each CalculateTorque.
    /// </summary>
    public float subRotation;

    //syncSubRotation is used if you don't have authroty of the sub, so we should use this value instead of the locally calculated one
    public float syncSubRotation;

    public SubStats subStats;

    /// <summary>
    /// Holds the squared speed (vx² + vy²), not the speed itself.
    /// </summary>
    public float subSpeed;

    public Rigidbody2D rb;

    public float angle;

    /// <summary>
    /// x scale at the end of the previous FixedUpdate; a sign change against the current scale
    /// marks a flip.
    /// </summary>
    public float localScaleXPrevious;

    /// <summary>
    /// Rigidbody rotation plus 90, so a level hull reads 90; wraps once when above 360.
    /// </summary>
    public float currentAngle;

    public float angleOffset;

    /// <summary>
    /// +1 facing right, -1 facing left; multiplies forward force and steering torque so the
    /// controls follow the facing.
    /// </summary>
    public float horizDir = 1;

    public float desiredXScale = 1;

    public float flipSpeed = 1;

    /// <summary>
    /// Scale received from the network; non-drivers copy it into desiredXScale every frame.
    /// </summary>
    public float syncXScale = 1;

    public float syncHorizDir = 1;

    /// <summary>
    /// Synced multiplier on both the speed cap and the force, changed through SetSpeedModifier.
    /// </summary>
    [SyncVar]
    [Range(0, 5)]
    private float subSpeedModifier = 1;

    public AudioSource engineSound;

    public AudioSource[] rockCollisionSounds;

    public AudioSource fuelSound;

    [Range(.1f, 2f)]
    public float timeBetweenHazardousFuelParticleSpawn = 0.7f;

    /// <summary>
    /// Cleared when a hazard particle spawns and set again by a delayed Invoke, which rate-limits
    /// the trail.
    /// </summary>
    bool readyToCreateHazardFuelParticle = true;

    /// <summary>
    /// Next collision sound to play; it advances round-robin through rockCollisionSounds.
    /// </summary>
    private int rockCollisionSoundsIndex = 0;

    /// <summary>
    /// Replicated through CmdSetBoosting and RpcSetBoosting rather than as a SyncVar.
    /// </summary>
    public bool boosting;

    private SubmarineStateUpdater stateUpdater;

    // Use this for initialization
    void Start()
    {
        //delay so that we aren't setting using ==
        Invoke("SetStatic", 0.5f);

        // SyncScale calls into this component without a null check, so it must be on the same
        // object.
        stateUpdater = GetComponent<SubmarineStateUpdater>();

        rb = GetComponent<Rigidbody2D>();
        // The stats may not exist yet; FindSubStats keeps retrying, which is why later code guards
        // against a null subStats.
        FindSubStats();
        // Seeds the previous scale so the first FixedUpdate sees no false flip.
        localScaleXPrevious = transform.localScale.x;
        // Started by name so it can also be stopped by that name; it loops for the object's
        // lifetime.
        StartCoroutine("SyncScale");

        // Subscribed here and removed in OnDestroy so these static events don't keep a destroyed
        // instance alive.
        NetworkManagerBehavior.OnGameEndEarly += AllEventsNull;
        NetworkManagerBehavior.OnGameOver += AllEventsNull;

    }


    /// <summary>
    /// Drops every subscriber of the static destruction event, so a game that has ended doesn't
    /// later report the sub as destroyed.
    /// </summary>
    private void AllEventsNull()
    {
        OnSubmarineDestroyed = null;
    }

    public static void ClearAllStatics()
    {
        lastKnownSubPos = Vector2.zero;
    }

    void OnDestroy()
    {
        // Cleared first so other code stops reaching this object even if the event throws.
        GameControllerBehavior.submarine = null;
        try
        {
            // Raised only when the sub dies mid-game: not after either game-ending flag has fired
            // and not once the client is disconnected.
            if (OnSubmarineDestroyed != null
                && !NetworkManagerBehavior.firedOnGameEndEvent
                && !NetworkManagerBehavior.gameOverFired
                && NetworkManager.singleton.IsClientConnected())
            {
                OnSubmarineDestroyed();
            }
            // Cleared after firing so handlers from this round aren't carried into the next.
            OnSubmarineDestroyed = null;
        }
        catch (System.Exception)
        {
            Debug.LogWarning("Threw exception running OnDisable in MoveSubmarine.cs");
        }

        NetworkManagerBehavior.OnGameEndEarly -= AllEventsNull;
        NetworkManagerBehavior.OnGameOver -= AllEventsNull;

    }

    /// <summary>
    /// Publishes this object as the game's submarine, 0.5 s after Start.
    /// </summary>
    private void SetStatic()
    {
        GameControllerBehavior.submarine = gameObject;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Rock")
        {
            // The debris count grows with impact speed: a relative speed of 10 gives (int)3.5 = 3
            // pieces, and anything under about 2.86 gives none, though the sound still plays.
            int amt = (int)(col.relativeVelocity.magnitude * 0.35f);

            // Sounds are used in turn; with three sources the order is 0, 1, 2, 0.
            rockCollisionSounds[rockCollisionSoundsIndex].Play();

            //alternate sound
            if (rockCollisionSoundsIndex < rockCollisionSounds.Length - 1)
                rockCollisionSoundsIndex++;
            else
                rockCollisionSoundsIndex = 0;

            for (int i = 0; i < amt; i++)
            {
                //spawn blast rock
                float spawnX, spawnY, spawnZ;
                // Each piece starts 20–30% of the relative velocity back from the first contact
                // point, plus up to 1.5 units of jitter on each axis.
                spawnX = col.contacts[0].point.x + -1 * UnityEngine.Random.Range(0.2f, 0.3f) * col.relativeVelocity.x
                    + UnityEngine.Random.Range(-1.5f, 1.5f);
                spawnY = col.contacts[0].point.y + -1 * UnityEngine.Random.Range(0.2f, 0.3f) * col.relativeVelocity.y
                    + UnityEngine.Random.Range(-1.5f, 1.5f);
                spawnZ = transform.position.z;

                Vector3 spawnPos = new Vector3(spawnX, spawnY, spawnZ);

                float forceX, forceY;
                float magnitude = col.relativeVelocity.magnitude;
                // Launch force opposes the relative velocity and scales with it times its
                // magnitude, so doubling impact speed quadruples the force before the ±7.5 jitter.
                forceX = -1 * col.relativeVelocity.x * col.relativeVelocity.magnitude * forceCst
                    + UnityEngine.Random.Range(-7.5f, 7.5f);
                forceY = -1 * col.relativeVelocity.y * col.relativeVelocity.magnitude * forceCst
                    + UnityEngine.Random.Range(-7.5f, 7.5f);
                Vector2 force = new Vector2(forceX, forceY);

                Vector2 scale = new Vector2(UnityEngine.Random.Range(0.15f, 0.4f), UnityEngine.Random.Range(0.15f, 0.4f));

                // A null result ends the loop rather than asking for more pieces.
                BlastRockBehaviour spawnRock = ParticleFactory.GetParticle(spawnPos, ParticleType.ROCK) as BlastRockBehaviour;
                if (spawnRock != null)
                {
                    spawnRock.SetScaleAndForce(scale, force);
                }
                else
                {
                    break;
                }

            }
        }
    }


    //Update is called each frame
    void Update()
    {
        lastKnownSubPos = transform.position;

        // Only the server checks bounds; it corrects every client through the RPC.
        if (isServer)
            TestOutOfBounds();

        PlayEngineSound();

        youHaveAuthority = hasAuthority;

        //if you are driving, rotate, move, and update sync vars if you are driving
        if (GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer
            && hasAuthority)
        {

            // A new flip can't start until the previous one has nearly finished, and typing in
            // chat doesn't steer.
            if (hardInput.GetKeyDown("SubLeft") && !flipping && !ChatBoxSwitch.isChatting)
            {
                horizDir = -1;
                desiredXScale = -1;
                flipping = true;
            }
            else if (hardInput.GetKeyDown("SubRight") && !flipping && !ChatBoxSwitch.isChatting)
            {
                horizDir = 1;
                desiredXScale = 1;
                flipping = true;
            }

            if (hardInput.GetKeyDown("Fire") && !ChatBoxSwitch.isChatting)
            {
                // Set locally at once, then sent to the server, which relays it to every client.
                boosting = true;
                CmdSetBoosting(boosting);
            }
            else if (hardInput.GetKeyUp("Fire") || (ChatBoxSwitch.isChatting && boosting))
            {
                // Releasing fire, or starting to chat while boosting, ends the boost.
                boosting = false;
                CmdSetBoosting(boosting);
            }
        }
        // the host will set boosting to false if no one is in the sub
        else if (GameControllerBehavior.playerInNavigation == null
            && isServer
            && boosting)
        {
            // With nobody driving, the server stops any boost still left on.
            boosting = false;
            CmdSetBoosting(boosting);
        }

        // if no one is driving, sample submarine state to make sure we don't fly off or flip out of bounds
        if (GameControllerBehavior.playerInNavigation != NetworkManagerBehavior.myLocalPlayer)
        {
            // Non-drivers follow the synced scale, except the server when nobody drives, which
            // keeps its own desiredXScale.
            if (!(GameControllerBehavior.playerInNavigation == null && isServer))
            {
                desiredXScale = syncXScale;
            }
        }



        // interpolate horizontal scale flipping 
        float newXScale = Mathf.MoveTowards(transform.localScale.x, desiredXScale, Time.deltaTime * flipSpeed);
        // The flip counts as done at 0.91, so new input is accepted before the scale fully reaches
        // ±1.
        if (Mathf.Abs(newXScale) >= .91f)
        {
            flipping = false;
        }

        // if newXscale is near 0, move to 0 with a little extra force. 
        // this will terminate the routine and will not flip infintely
        if (Mathf.Abs(newXScale) <= .2f)
        {
            // Example: with desired 1, -0.1 becomes -0.079, so the sign crosses zero sooner.
            newXScale += .21f * Mathf.Abs(newXScale) * desiredXScale;
        }

        transform.localScale = new Vector3(newXScale, transform.localScale.y, transform.localScale.z);

        BoostingFX();

    }

    //Update used to interact with physics
    void FixedUpdate()
    {
        // Stats first, then torque, so this step's force and torque use the current engine power
        // and input.
        SetSubSpeed();

        CalculateTorque();


        // The owner, or the server when nobody drives, applies its locally computed torque and
        // force; other peers use the synced values.
        if (hasAuthority || (GameControllerBehavior.playerInNavigation == null && isServer))
        {
            rb.AddTorque(subRotation);

            // calculate speed 
            subSpeed = Mathf.Pow(rb.velocity.x, 2) + Mathf.Pow(rb.velocity.y, 2);

            //update SO
            if (subStats != null)
            {
                subStats.subSpeed = subSpeed;
            }

            // Comparing squared speed with the squared cap avoids a square root: velocity (3,4)
            // gives 25, which is not below 5², so no force is added at a cap of 5.
            Vector2 force;

            // if speed clamp is not reached, move forward
            if (subSpeed < Mathf.Pow(maxSubSpeed, 2))
            {
                angle = rb.rotation * Mathf.Deg2Rad;

                float forceAmount = subForce;

                // Force runs along the hull's rotation; horizDir -1 reverses it, so at rotation 0
                // a left-facing sub gets (-subForce, 0).
                float forceX = forceAmount * Mathf.Cos(angle) * horizDir;
                float forceY = forceAmount * Mathf.Sin(angle) * horizDir;

                force = new Vector2(forceX, forceY);

                //saving this value for scalar adjustments later
                if (subStats != null)
                {
                    subStats.subSpeed = subSpeed;
                }

                rb.AddForce(force);
            }


        }
        else
        {
            // Synced torque from the driver or server, so every peer's simulation turns the same
            // way.
            rb.AddTorque(syncSubRotation);

            // calculate speed 
            subSpeed = Mathf.Pow(rb.velocity.x, 2) + Mathf.Pow(rb.velocity.y, 2);

            //update SO
            if (subStats != null)
            {
                subStats.subSpeed = subSpeed;
            }

            Vector2 force;

            // if speed clamp is not reached, move forward
            if (subSpeed < Mathf.Pow(maxSubSpeed, 2))
            {
                angle = rb.rotation * Mathf.Deg2Rad;

                float forceAmount = syncSubForce;

                float forceX = forceAmount * Mathf.Cos(angle) * horizDir;
                float forceY = forceAmount * Mathf.Sin(angle) * horizDir;

                force = new Vector2(forceX, forceY);

                //saving this value for scalar adjustments later
                if (subStats != null)
                {
                    subStats.subSpeed = subSpeed;
                }

                rb.AddForce(force);
            }
        }


        // Shifted by 90 so level reads 90, matching the levelling maths in CalculateTorque.
        currentAngle = rb.rotation;
        currentAngle += 90;
        if (currentAngle > 360)
        {
            currentAngle -= 360;
        }
        // init variables
        float localScalePrevSign = Mathf.Sign(localScaleXPrevious);
        float localScaleSign = Mathf.Sign(transform.localScale.x);

        //on a layer flip
        if (localScalePrevSign == (localScaleSign * -1))
        {
            // On the step the scale changes sign, the tilt is mirrored: rotation 20 gives
            // currentAngle 110, reflected 70, new rotation -20, so the hull keeps its pitch
            // relative to the new facing.
            float tmpAngle = currentAngle;

            //palindromic graph
            float reflectedAngle = 180 - tmpAngle; // reflects across to other layer
            rb.rotation = reflectedAngle - 90;
        }

        // Recorded after the check so the next step compares against this one; CalculateTorque
        // runs earlier in the step and skips torque on the step a flip is detected.
        localScaleXPrevious = transform.localScale.x;
    }

    private void SetSubSpeed()
    {
        if (subStats != null)
        {
            // Clamped to 0–2.8 for the maths, while the hard-cap test below reads the unclamped
            // value.
            float enginePower = Mathf.Clamp(subStats.subEnginePower, 0, 2.8f);

            if (enginePower > 0)
            {
                if (boosting && subStats != null && subStats.boostJuice > 0)
                {
                    // Boost adds the fourth root: power 2 becomes about 3.19, and the cap below
                    // divides that to about 2.40.
                    enginePower += Mathf.Pow(enginePower, 0.250f);
                }

                // hp9 hardcap
                if (subStats.subEnginePower > 1)
                {
                    enginePower /= 1.33f;
                }
            }

            // With subSpeedScalar 10, two engine upgrades and modifier 1, that 2.40 gives 10·2.40
            // + 0.05·2·10 ≈ 25 as the cap.
            maxSubSpeed = (subSpeedScalar * enginePower +
                    0.05f * subStats.numEngineUpgrades * subSpeedScalar)
                    * subSpeedModifier; //modifier used for fuel mechanics

            float newSubForce = (subForceScalar * enginePower +
                    0.05f * subStats.numEngineUpgrades * subForceScalar)
                    * subSpeedModifier; //modifier used for fuel mechanics

            // if I'm driving, modify and sync subforce 
            if (GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer
                || ((GameControllerBehavior.playerInNavigation == null) && isServer))
            {
                // Eased rather than set, so boosting or stat changes ramp the force in; flipSpeed
                // doubles as the easing rate.
                subForce = Mathf.Lerp(subForce, newSubForce, Time.deltaTime * flipSpeed);
                syncSubForce = subForce;
            }
        }
    }

    private void CalculateTorque()
    {


        // Reset so a step that skips the calculation, because stats are missing or a flip is in
        // progress, applies no torque.
        subRotation = 0;
        counterTorque = 0;
        //CALCULATE TORQUE
        if (subStats != null)
        {
            //magnitude factors into the torque as a multiplier
            float enginePower = Mathf.Clamp(subStats.subEnginePower, 0, 2.8f);

            //if your layer is facing in the same direction as your local layer, calculate torque locally
            if (Mathf.Sign(transform.localScale.x) == Mathf.Sign(localScaleXPrevious))
            {
                // Input steering applies only to the local driver; Round turns any partial axis
                // into a full ±1.
                if (GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer
                && (Mathf.Abs(hardInput.GetAxis("SubUp", "SubDown")) > 0) && !ChatBoxSwitch.isChatting)
                {

                    // Example: axis 1, subRotationSpeed 2, engine power 1, horizDir 1,
                    // torqueScalar 1 gives -(2 + 2/8) = -2.25; horizDir flips the sign so up and
                    // down keep their meaning while facing left.
                    subRotation = Mathf.Round(hardInput.GetAxis("SubUp", "SubDown")) * (subRotationSpeed
                        + (1 + enginePower) / 8) * horizDir * -1 * torqueScalar;
                }
                else
                {
                    //gives a val -1 or 1 based on angle closer to 90 or 270 
                    float signTmpAngle = Mathf.Sign(Mathf.DeltaAngle(currentAngle, 90));

                    //takes delta between angle and 90 
                    float pureTmpAngle = Mathf.Abs(Mathf.DeltaAngle(currentAngle, 90));

                    // A logistic curve in the tilt: near 0 for small tilts, one half at
                    // levelBounceDampening degrees and approaching 1 for large tilts, so small
                    // tilts get little correction while the sign steers back toward 90.
                    float tmpAngle = 1 / (1 + Mathf.Pow(2.78128f, -pureTmpAngle + levelBounceDampening));
                    subRotation = signTmpAngle * subRotationSpeed * tmpAngle * torqueScalar;

                }

                //clamp the bounds of rotation so sub doesn't tip outright
                float leftRight = Mathf.DeltaAngle(90, currentAngle);

                counterTorque = Mathf.Abs(Mathf.DeltaAngle(90, currentAngle));
                // Rises from near 0 to a peak of 5 and passes 2.5 when the tilt equals
                // subAngleLimit, so it only bites near the limit; at a 45 limit and 45 tilt the
                // result is 2.5 × subRotationSpeed × 1.05 × torqueScalar.
                counterTorque = 5f / (1 + Mathf.Pow(2.78128f, -.3f * counterTorque + .3f * subAngleLimit));


                counterTorque = counterTorque * subRotationSpeed
                    * Mathf.Sign(leftRight) * 1.05f
                    * torqueScalar;

                // Subtracting with the tilt's sign turns this torque against the tilt: a hull past
                // 90 gets negative torque back toward level.
                subRotation -= counterTorque;


                // if i'm driving, sync the torque value I have just calculated
                if (GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer
                    || ((GameControllerBehavior.playerInNavigation == null) && isServer))
                {
                    // Only the driver or the driverless server publishes this; SyncScale sends it
                    // on.
                    syncSubRotation = subRotation;
                }
            }
        }
    }



    /// <summary>
    /// Server only: once x leaves 110–420, finds the nearest exterior spawn point within 2000 units
    /// and snaps every client there; if none is that close, the target is the sub's own position
    /// and only its velocity is zeroed.
    /// </summary>
    private void TestOutOfBounds()
    {
        if (transform.position.x < 110 || transform.position.x > 420)
        {
            float minDist = 2000;
            Vector2 minPoint = new Vector2(transform.position.x, transform.position.y);

            foreach (ExteriorSpawnPointBehavior e in GameControllerBehavior.AIDM.ExteriorSpawnPoints)
            {
                float dist = Vector2.Distance(transform.position, e.transform.position);

                if (dist < minDist)
                {
                    minDist = dist;
                    minPoint = e.transform.position;
                }
            }
            Debug.LogError("Submarine out of bounds. Moving to nearest enemy spawn point.");
            RpcSnapSubPosition(minPoint);
        }
    }

    /// <summary>
    /// Polls the shared stats every 0.5 s through Invoke until they exist.
    /// </summary>
    private void FindSubStats()
    {
        subStats = GameControllerBehavior.subStats;

        // If we don't see it, look for it again
        if (subStats == null)
            Invoke("FindSubStats", 0.5f);
        else
            return;
    }


    /// <summary>
    /// The owner sends its movement state to the server about every 0.05 s plus a frame; the
    /// server, when nobody or its own player drives, broadcasts state to clients about every 0.1 s;
    /// other peers only yield a frame per loop.
    /// </summary>
    IEnumerator SyncScale()
    {
        while (true)
        {
            if (hasAuthority)
            {
                // Passes desired scale, direction, synced torque and force together with position,
                // rotation and both velocities in one call.
                stateUpdater.CmdSetSyncScale(desiredXScale, horizDir, syncSubRotation, syncSubForce,
                    transform.position, transform.localRotation, rb.velocity, rb.angularVelocity);
                yield return new WaitForSeconds(0.05f);
            }
            else if (GameControllerBehavior.playerInNavigation == null || GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer)
            {
                // try to keep rotational data consistent so no one flips out - host ensures all 
                if (isServer)
                {
                    stateUpdater.RpcApplyScale(desiredXScale, horizDir, syncSubRotation, syncSubForce,
                        transform.position, transform.localRotation, rb.velocity, rb.angularVelocity);
                    yield return new WaitForSeconds(0.1f);
                }

            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs on every client, moving the sub and zeroing linear velocity; angular velocity is kept.
    /// </summary>
    [ClientRpc]
    public void RpcSnapSubPosition(Vector2 snapPos)
    {
        transform.position = snapPos;

        if (rb != null)
        {
            rb.velocity = new Vector2(0f, 0f);
        }
        else
        {
            Debug.LogError("Rigidbody2D rb was null when running MoveSubmarine.RpcSnapSubPosition()");
        }
    }

    /// <summary>
    /// Scales both max speed and force in SetSubSpeed, so 0.5 halves both; as a SyncVar, the
    /// server's value reaches clients through OnSerialize.
    /// </summary>
    public void SetSpeedModifier(float newModifierValue)
    {
        subSpeedModifier = newModifierValue;
    }

    /// <summary>
    /// Starts the loop once engine power is positive and eases volume and pitch toward a preset for
    /// each power level; values other than 0–3 leave them unchanged.
    /// </summary>
    private void PlayEngineSound()
    {
        if (subStats != null)
        {
            if (subStats.subEnginePower > 0 && !engineSound.isPlaying)
            {
                engineSound.Play();
            }
            if (subStats.subEnginePower < 1)
            {
            }

            switch (subStats.subEnginePower)
            {
                case 0:
                    // Lerp by a fixed fraction per frame: from volume 0 toward 0.4 the first frame
                    // gives 0.04, so fades depend on frame rate.
                    engineSound.volume = Mathf.Lerp(engineSound.volume, 0f, 0.1f);
                    engineSound.pitch = Mathf.Lerp(engineSound.pitch, 0.800f, 0.05f);
                    break;
                case 1:
                    engineSound.volume = Mathf.Lerp(engineSound.volume, 0.4f, 0.1f);
                    engineSound.pitch = Mathf.Lerp(engineSound.pitch, 0.900f, 0.05f);
                    break;
                case 2:
                    engineSound.volume = Mathf.Lerp(engineSound.volume, 0.5f, 0.1f);
                    engineSound.pitch = Mathf.Lerp(engineSound.pitch, 1.000f, 0.05f);
                    break;
                case 3:
                    engineSound.volume = Mathf.Lerp(engineSound.volume, 0.6f, 0.1f);
                    engineSound.pitch = Mathf.Lerp(engineSound.pitch, 1.100f, 0.05f);
                    break;
            }

        }

    }

    /// <summary>
    /// Effects run only while boosting with juice and engine power; the fuel sound fades in at 20%
    /// of the gap per frame and out at 90%.
    /// </summary>
    private void BoostingFX()
    {
        if (boosting && subStats != null && subStats.boostJuice > 0
            && subStats.subEnginePower > 0)
        {
            fuelSound.volume = Mathf.Lerp(fuelSound.volume, 1f, 0.2f);

            // Spawns at most one trail object per timeBetweenHazardousFuelParticleSpawn seconds:
            // the flag is cleared now and set back by the delayed reset.
            if (GameControllerBehavior.subStats.hazardousFuelMod // if we have purchased the fuel mod
                && readyToCreateHazardFuelParticle == true )
            {
                // if we are not creating/ready to create a particle, do so 
                // and start a timer to check for it. 
                readyToCreateHazardFuelParticle = false;
                Invoke("ResetCreateHazardousFuelParticle", timeBetweenHazardousFuelParticleSpawn);

                // create a new particle and move it. 
                GameObject newParticle = Instantiate(hazardousFuelTrailObj);
                newParticle.transform.position = hazardousFuelSpawnLocation.position;
                newParticle.transform.rotation = transform.rotation;

            }

        }
        else
        {
            fuelSound.volume = Mathf.Lerp(fuelSound.volume, 0f, 0.9f);
            
        }
    }

    private void ResetCreateHazardousFuelParticle()
    {
        readyToCreateHazardFuelParticle = true;
    }

    /// <summary>
    /// Runs on the server and relays the value to all clients, including the sender.
    /// </summary>
    [Command]
    void CmdSetBoosting(bool newBoostingValue)
    {
        RpcSetBoosting(newBoostingValue);
    }

    [ClientRpc]
    void RpcSetBoosting(bool newBoostingValue)
    {
        boosting = newBoostingValue;
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// The setter stores the value and marks dirty bit 1 so OnSerialize sends it; bits 2 and 4
    /// below serve the other synced fields.
    /// </summary>
    public float NetworksubSpeedScalar
    {
        get
        {
            return subSpeedScalar;
        }
        set
        {
            SetSyncVar(value, ref subSpeedScalar, 1u);
        }
    }

    public float NetworksubForceScalar
    {
        get
        {
            return subForceScalar;
        }
        set
        {
            SetSyncVar(value, ref subForceScalar, 2u);
        }
    }

    public float NetworksubSpeedModifier
    {
        get
        {
            return subSpeedModifier;
        }
        set
        {
            SetSyncVar(value, ref subSpeedModifier, 4u);
        }
    }

    /// <summary>
    /// Full state writes all three floats with no mask; otherwise the dirty mask is written once
    /// before the first changed field, then each changed float in bit order, so a change to
    /// subForceScalar alone gives mask 2 and one float. With nothing dirty the mask is still
    /// written and false is returned.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(subSpeedScalar);
            writer.Write(subForceScalar);
            writer.Write(subSpeedModifier);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(subSpeedScalar);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(subForceScalar);
        }
        if ((syncVarDirtyBits & 4u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(subSpeedModifier);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// Reads in the same order OnSerialize writes: three floats for initial state, otherwise a mask
    /// followed by one float per set bit.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            subSpeedScalar = reader.ReadSingle();
            subForceScalar = reader.ReadSingle();
            subSpeedModifier = reader.ReadSingle();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            subSpeedScalar = reader.ReadSingle();
        }
        if ((num & 2) != 0)
        {
            subForceScalar = reader.ReadSingle();
        }
        if ((num & 4) != 0)
        {
            subSpeedModifier = reader.ReadSingle();
        }
    }
}
