/*
 * Lets a boss grab and hold a player or NPC at a hold point. Animation events turn checkForOverlap
 * on and off. While it is on and nothing is held, FixedUpdate scans a circle around holdPoint; for
 * the local player, or on the server an NPC, it sends a grab request through the local
 * PlayerNetworking. GrabPlayer and LetGo set and clear playerToHold and disable or restore the
 * captive's control. LateUpdate pins the captive each frame, deals periodic damage on the machine
 * that owns it and asks for release once it is dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class HoldPlayerBehavior : MonoBehaviour
{
    [Header("Rig these up!")]
    public Transform holdPoint;

    public Transform sampleRotationFromObj;

    public CircleCollider2D circleCollider;

    public LairGuardianBossBehavior bossBehavior;

    [Header("Adjustable settings")]
    public float timeBetweenHits = 3;
    public float rotationOffsetForPlayer;

    [SerializeField]
    float colliderRadius = 10;

    [SerializeField]
    bool checkForOverlap;

    int playerLayer;



    private void Awake()
    {
        // A bit mask, not a layer index: if Player were layer 8 this would be 1 << 8 = 256, the
        // form OverlapCircleAll expects.
        playerLayer = 1 << LayerMask.NameToLayer("Player"); //A good chunk of this stuff is borrowed from thermalDetector.

        circleCollider = GetComponent<CircleCollider2D>();

        // The collider only supplies the radius; it is then removed, and the grab area is tested
        // manually in FixedUpdate.
        colliderRadius = circleCollider.radius;

        Destroy(circleCollider);
    }

    /// <summary>
    /// Set when a grab or release request goes out and cleared three seconds later by
    /// RequestGrabMyPlayer.
    /// </summary>
    bool sentRequestForGrabSelf;

    public GameObject playerToHold;

    /// <summary>
    /// Seconds until the next damage tick; when it is 0 the first tick lands immediately.
    /// </summary>
    public float hitTimer;

    /// <summary>
    /// LateUpdate runs after every Update, so the position and rotation set here override movement
    /// from earlier in the frame.
    /// </summary>
    void LateUpdate()
    {
        if(playerToHold != null) 
        {
            playerToHold.transform.position = holdPoint.position; //Once the player is captured it locks it to the position listed in the holdPoint

            // Example: a sample object at z 30 with offset 90 leaves the captive at z 120.
            playerToHold.transform.rotation = Quaternion.Euler(0, 0, sampleRotationFromObj.transform.rotation.eulerAngles.z + rotationOffsetForPlayer);

            Rigidbody2D playerBody = playerToHold.GetComponent<Rigidbody2D>(); //Keeps the player floating in the air instead of flyng away

            if (playerBody != null)
            {
                playerBody.velocity = Vector2.zero;
            }



            // Only the captive's owner ticks damage, the local client for its own player and the
            // server for NPCs, so each hit is applied once.
            if(playerToHold == NetworkManagerBehavior.myLocalPlayer || (bossBehavior.isServer && playerToHold.GetComponent<NPC_Module_AI>() != null))
            {
                if (hitTimer > 0)
                {
                    hitTimer -= Time.deltaTime;
                }
                else
                {
                    hitTimer = timeBetweenHits;
                    IDamageable damageable = playerToHold.GetComponent<IDamageable>();

                    if (damageable != null)
                    {
                        // One point per tick: with the default of 3 and hitTimer at 0, hits land
                        // at about 0, 3 and 6 seconds.
                        damageable.ApplyDamage(1, true, holdPoint.transform.position, gameObject, false);
                    }
                }



                if((playerToHold.GetComponent<HealthController>() != null && playerToHold.GetComponent<HealthController>().dead) || (playerToHold.GetComponent<NPC_Module_Health>() != null && playerToHold.GetComponent<NPC_Module_Health>().dead))
                {
                    if (!sentRequestForGrabSelf)
                    {
                        sentRequestForGrabSelf = true;
                        // letGo true asks for release; the flag keeps this from being sent every
                        // frame while the captive stays dead.
                        StartCoroutine(RequestGrabMyPlayer(playerToHold, true));
                    }
                }
            }


        }
    }

    public void AnimationCheckForPlayerOverlap()
    {
        checkForOverlap = true;
    }

    public void AnimationStopCheckingForOverlap()
    {
        checkForOverlap = false;
    }



    /// <summary>
    /// Releases any current captive first, so only one is held at a time.
    /// </summary>
    public void GrabPlayer(GameObject playerGrabbing)
    {
        LetGo();

        playerToHold = playerGrabbing;
        
        MoveCharacter moveChar = playerToHold.GetComponent<MoveCharacter>();

        if(moveChar != null)
        {
            // Players are disabled through MoveCharacter; objects without it are treated as NPCs,
            // whose weapon is disabled only on the server.
            moveChar.incapacitatedByEnemy = true;
        }
        else
        {
            NPC_Module_AI npcAI = playerToHold.GetComponent<NPC_Module_AI>();

            if(npcAI != null)
            {
                if (npcAI.isServer)
                {
                    npcAI.DisableWeapon();
                }
            }
        }
    }

    public void LetGo()
    {
        if (playerToHold != null) 
        {
            // Rotation is reset because LateUpdate had been overriding it every frame.
            playerToHold.transform.rotation = Quaternion.identity;

            MoveCharacter moveChar = playerToHold.GetComponent<MoveCharacter>();

            if (moveChar != null)
            {
                moveChar.incapacitatedByEnemy = false;
            }
            else
            {
                NPC_Module_AI npcAI = playerToHold.GetComponent<NPC_Module_AI>();

                if (npcAI != null)
                {
                    if (npcAI.isServer)
                    {
                        npcAI.EnableWeapon();
                    }
                }
            }

            playerToHold = null;
        }
    }

    private void OnDisable()
    {
        // Releases the captive and drops any pending request coroutine when the object is
        // disabled.
        LetGo();

        StopAllCoroutines();
        CancelInvoke();
    }

    void FixedUpdate()
    {
        if (checkForOverlap)
        {
            if (playerToHold == null)
            {
                Collider2D[] collisions = Physics2D.OverlapCircleAll(holdPoint.position, colliderRadius, playerLayer); //Creates an array with all the colliders inside the radius on the player layer

                if (collisions != null && collisions.Length > 0)
                {
                    foreach (Collider2D col in collisions)
                    {
                        if (!sentRequestForGrabSelf)
                        {


                            // A client only grabs its own player; the server also handles NPCs.
                            if ((NetworkManagerBehavior.myLocalPlayer != null && col.gameObject == NetworkManagerBehavior.myLocalPlayer) || (NetworkManagerBehavior.myPlayerNetworking.isServer && col.GetComponent<NPC_Module_AI>() != null))
                            {
                                if (
                                    (col.gameObject == NetworkManagerBehavior.myLocalPlayer && col.gameObject.GetComponent<HealthController>().invincible))
                                {
                                    // An invincible local player ends the scan for this physics
                                    // step without a request.
                                    break;
                                }

                                sentRequestForGrabSelf = true;
                                StartCoroutine(RequestGrabMyPlayer(col.gameObject, false));

                                // Checking stays off until the next animation event turns it back
                                // on.
                                checkForOverlap = false;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    IEnumerator RequestGrabMyPlayer(GameObject requestingPlayer, bool letGo)
    {
        if(requestingPlayer != null && bossBehavior != null && NetworkManagerBehavior.myPlayerNetworking != null)
        {
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestLairBossGrabPlayer(requestingPlayer, bossBehavior.gameObject, letGo);
        }
        else
        {
            Debug.LogError("Either the requesting player, the bossBehavior, or the PlayerNetworking component was null when running HoldPlayer.RequestGrabMyPlayer()");
        }

        // Keeps sentRequestForGrabSelf set for three seconds so repeated overlaps or deaths don't
        // send duplicate commands.
        yield return new WaitForSeconds(3f);

        sentRequestForGrabSelf = false;
    }
}
