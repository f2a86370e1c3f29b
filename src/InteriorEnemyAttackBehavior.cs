/*
 * Lets an enemy hurt whatever its trigger touches: a player, an NPC player, or a wall when door
 * attacks are on. It can also latch onto a target's head and damage it on a timer.
 * OnTriggerEnter2D picks the mode from attachesToHead. A direct hit clears canHit, and ResetCanHit
 * sets it again half a second later. Latching records the target, its head and its health
 * components, then starts the self-repeating ApplyDamageToAttached chain. While latched, Update
 * pins the enemy to the head each frame. On the server it kills the enemy through
 * myDamageController once the target is dead or has lost both health components.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


public partial class InteriorEnemyAttackBehavior : MonoBehaviour
{
    [Header("Optionally Rigged")]
    public InteriorEnemyWalkerBehavior walkerBehavior;
    public InteriorEnemySwimBehavior swimBehavior;
    public UnityEngine.Animator myAnimator;

    [Header("Rig and Control Options")]
    public bool attachesToHead;
    /// <summary>
    /// Seconds between latched damage ticks; also the delay before the first tick after latching.
    /// </summary>
    public float timeBetweenAttachedDamage = 3.0f;
    public Rigidbody2D rb;
    public bool bloodSick;
    public bool ancientSick;


    [Header("Debug")]
    private bool canHit;
    private HealthController healthController;
    public InteriorEnemyDamageController myDamageController;
    public int damage;
    public bool selfDestructUponAttack;
    public bool attached;
    public HealthController attachedHC;
    public NPC_Module_Health attachedNPCHC;
    public bool requestedAttach;
    public GameObject HeadLatcherObj;
    public GameObject attachedTo;
    public GameObject attachedHead;
    private GameObject myTarget;
    /// <summary>
    /// Starts at zero and is added to the head's world position every frame while latched.
    /// </summary>
    private Vector3 attachedHeadOffset = new Vector2();

    private void Start()
    {
        canHit = true;
    }

    private void Update()
    {
        // If we're Attached to Something
        if (attached)
        {
            // If our thing has died and we're the server
            if (((attachedHC != null && attachedHC.playerHealthActual <= 0) ||
                (attachedNPCHC != null && attachedNPCHC.health <= 0) || (attachedNPCHC == null && attachedHC == null))
                && NetworkManagerBehavior.myPlayerNetworking.isServer
            )
            {
                //Destroy this Enemy
                myDamageController.ApplyDamage(myDamageController.health, true, transform.position, gameObject, false);
            }
            else
            {
                //  If we're flipped wrong, unflip us
                if (walkerBehavior != null)
                {
                    // A negative y scale would show the walker upside down while it rides the
                    // head, so its magnitude is forced positive.
                    if (walkerBehavior.gameObject.transform.localScale.y < 0)
                        walkerBehavior.gameObject.transform.localScale = new Vector3(walkerBehavior.transform.localScale.x, Mathf.Abs(walkerBehavior.transform.localScale.y), 1);
                }

                // Set Our HeadLatcher to be On the Head
                HeadLatcherObj.transform.position = attachedHead.transform.position + attachedHeadOffset;
                // Velocity is zeroed every frame so physics cannot drift the body away from the
                // head between position snaps.
                rb.velocity = new Vector2();
                rb.angularVelocity = 0f;

                HeadLatcherObj.transform.rotation = attachedHead.transform.rotation;

                Vector3 ls = HeadLatcherObj.transform.localScale;

                // Takes the facing from the head's world x scale but keeps the latcher's own size,
                // e.g. head lossyScale.x -2 and ls.x 0.5 gives -0.5.
                ls.x = Mathf.Sign(attachedHead.transform.lossyScale.x) * Mathf.Abs(ls.x);

                HeadLatcherObj.transform.localScale = ls;
            }
        }
    }

    void OnDestroy()
    {
        // Stops this component's pending Invoke chains and coroutines, such as the repeating
        // ApplyDamageToAttached.
        CancelInvoke();
        StopAllCoroutines();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Doors are valid targets only when whichever movement behaviour is rigged has attackDoors
        // set.
        bool shouldAttackDoors = (walkerBehavior != null && walkerBehavior.attackDoors) || (swimBehavior != null && swimBehavior.attackDoors);

        // A Wall only counts when door attacks are on; the door script itself is found on one of
        // its parents further down.
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "NPCPlayer" || (col.gameObject.tag == "Wall" && shouldAttackDoors))
        {
            if (canHit)
            {
                //Deal damage.
                if (!attachesToHead)
                {
                    GameObject target = col.gameObject;

                    PlayerNetworking targetNetworking = target.GetComponent<PlayerNetworking>();
                    NPC_Module_Health targetNPCHealth = target.GetComponent<NPC_Module_Health>();
                    DoorBehaviorScript targetDoorScript = target.GetComponentInParent<DoorBehaviorScript>();

                    if (selfDestructUponAttack)
                    {
                        // Die acts only on the server; the damage below is still dealt in this
                        // same call.
                        myDamageController.Die();
                    }
                    int totalDamage = damage;
                    if (GameControllerBehavior.xpHandler != null)
                    {
                        // Damage grows linearly with loops, e.g. damage 2 and numLoops 3 gives 2 +
                        // 2*3 = 8.
                        totalDamage += damage * GameControllerBehavior.xpHandler.numLoops;
                    }
                    if (targetNetworking != null)
                    {
                        // For a player, the flag passed is whether that player is this machine's
                        // local player. For an NPC it is whether this machine is the server.
                        col.gameObject.GetComponent<IDamageable>().ApplyDamage(totalDamage, targetNetworking.isLocalPlayer,
                                                                               col.transform.position, this.gameObject);
                    }
                    else if (targetNPCHealth != null)
                    {
                        col.gameObject.GetComponent<IDamageable>().ApplyDamage(totalDamage, targetNPCHealth.isServer,
                                                                               col.transform.position, this.gameObject);
                    }
                    else if (targetDoorScript != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
                    {
                        // Doors are damaged only on the server, always with the flag set to true.
                        targetDoorScript.ApplyDamage(totalDamage, true, col.transform.position, this.gameObject);
                    }

                    // Sickness is rolled only on the machine that owns the hit player, with a 70%
                    // chance; ancient sickness below has a 10% chance.
                    if (bloodSick && target == NetworkManagerBehavior.myLocalPlayer)
                    {
                        DrownBehavior drownScript = target.GetComponentInChildren<DrownBehavior>();
                        float aRoll = UnityEngine.Random.Range(0f, 1f);
                        if (aRoll <= 0.7f)
                        {
                            drownScript.BloodSickness();
                        }
                    }
                    if (ancientSick && target == NetworkManagerBehavior.myLocalPlayer)
                    {
                        DrownBehavior drownScript = target.GetComponentInChildren<DrownBehavior>();
                        float aRoll = UnityEngine.Random.Range(0f, 1f);
                        if (aRoll <= 0.1f)
                        {
                            drownScript.AncientSick();
                        }
                    }

                    canHit = false;
                    // The string name must match ResetCanHit for Invoke to find it.
                    Invoke("ResetCanHit", 0.5f);
                }
                else
                {
                    // Go attach it to the head!
                    if (!attached)
                    {
                        // Each latch is decided on one machine: the local player is latched by its
                        // owner, and NPC players are latched only by the server.
                        if (col.gameObject == NetworkManagerBehavior.myLocalPlayer || (col.gameObject.tag == "NPCPlayer" && NetworkManagerBehavior.myPlayerNetworking.isServer))
                        {
                            attached = true;
                            attachedTo = col.gameObject;

                            attachedHead = InteriorEnemyWalkerBehavior.FindHead(col.gameObject);
                            attachedHC = col.gameObject.GetComponent<HealthController>();
                            attachedNPCHC = col.gameObject.GetComponent<NPC_Module_Health>();

                            if (walkerBehavior != null)
                            {
                                // The server is asked to attach the walker to the head only when a
                                // walker is rigged.
                                NetworkManagerBehavior.myPlayerNetworking.CallCmdAttachEnemyToHead(col.gameObject, walkerBehavior.gameObject);
                            }
                            // The first latched tick lands one full interval after attaching, not
                            // immediately.
                            Invoke("ApplyDamageToAttached", timeBetweenAttachedDamage);
                        }
                    }
                }
            }
        }
    }

    private void ApplyDamageToAttached()
    {
        PlayerNetworking attachedNetworking = attachedTo.GetComponent<PlayerNetworking>();
        NPC_Module_Health attachedNPCHealth = attachedTo.GetComponent<NPC_Module_Health>();
        int totalDamage = damage;
        if (GameControllerBehavior.xpHandler != null)
        {
            totalDamage += damage * GameControllerBehavior.xpHandler.numLoops;
        }
        if (attachedNetworking != null)
        {
            // Uses the same flag rules as a direct hit, so only the owning machine or the server
            // passes true.
            attachedTo.gameObject.GetComponent<IDamageable>().ApplyDamage(totalDamage, attachedNetworking.isLocalPlayer,
                                                    attachedTo.transform.position, this.gameObject);
        }
        else if (attachedNPCHealth != null)
        {
            attachedTo.gameObject.GetComponent<IDamageable>().ApplyDamage(totalDamage, attachedNPCHealth.isServer,
                                                    attachedTo.transform.position, this.gameObject);
        }
        // Reschedules itself on every tick, so the chain runs until it is cancelled, for example
        // by OnDestroy.
        Invoke("ApplyDamageToAttached",timeBetweenAttachedDamage);
    }

    private void ResetCanHit()
    {
        canHit = true;
    }

    private GameObject FindClosestPlayer()
    {
        GameObject[] crew = NetworkManagerBehavior.crewMembers.ToArray();
        GameObject closestTarget = null;
        // Squared distances are compared, which avoids square roots but orders targets the same;
        // an empty crew list returns null.
        float closestDistSqr = Mathf.Infinity;
        Vector3 currentPosition = transform.position;
        foreach (GameObject target in crew)
        {
            Vector3 directionToTarget = target.transform.position - currentPosition;
            float dSqrToTarget = directionToTarget.sqrMagnitude;

            if (dSqrToTarget < closestDistSqr)
            {
                closestTarget = target;
                closestDistSqr = dSqrToTarget;
            }
        }
        return closestTarget;
    }

    void TargetUpdate()
    {
        myTarget = FindClosestPlayer();
        // Retargets about once a second, with a random 0.8 to 1.2 s spread so enemies don't all
        // search in the same frame.
        Invoke("TargetUpdate", UnityEngine.Random.Range(.8f, 1.2f));
    }
}
