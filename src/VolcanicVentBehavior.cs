/*
 * A volcanic vent that sprays bubble and smoke particles toward a target object during its attack
 * animation. On the server, any change in a closed vent's health replaces it with a spawned
 * open-vent object. A move-speed effect freezes the vent for a set time: it tints the vent blue,
 * holds its idle pose and stops the particles. When the time runs out, everything is restored. The
 * multiplier is synced to clients through hand-written UNet serialization.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public partial class VolcanicVentBehavior : NetworkBehaviour, IMoveSpeedEffects
{
    [Header("Properties which MUST be rigged")]
    public Animator myAnimator;
    public ExteriorEnemyHealth myHealth;
    public BubbleFactoryBehavior bubbleFactoryChild;
    public SmokeProducingBehavior smokeFactoryChild;
    public bool isOpen;
    public GameObject pointAtObject;
    public GameObject openVentPrefab;

    [Header("Proprties to watch for debugging")]
    public int healthPrevious;
    AnimatorStateInfo stateInfo;

    [Header("Adjustable Settings")]
    public float animatorSpeed = 1f;
    public float particleVelocity = 30f;
    public float particleOpposingForce = 5f;


    [SyncVar]
    [SerializeField]
    float moveSpeedMultiplier = 1f;

    [SerializeField]
    float moveSpeedEffectTimer;

    /// <summary>
    /// Animation events write their speed here as well, so the speed that is restored after a
    /// freeze matches the attack phase the vent was in.
    /// </summary>
    float valueAnimatorSpeedShouldBe = 1f; //to monitor changes. Also makes sure that the previous rate returns correctly if we're retreating when the speed alteration ends.

    void Start ()
    {
        healthPrevious = myHealth.health;

        myAnimator.speed = animatorSpeed;
        valueAnimatorSpeedShouldBe = animatorSpeed;

        if(bubbleFactoryChild != null)
        {
            bubbleFactoryChild.alwaysAlive = true;

            bubbleFactoryChild.CancelInvokes(); //cancel unnecessary invokes on the child

            // Points the spray from the vent toward pointAtObject, and sets an opposing force
            // along the reverse direction. For a target straight to the left, the velocity is
            // (-30, 0), the force is (5, 0), and the X velocity range becomes -30 to -15.
            Vector2 bubbleVelocity = pointAtObject.transform.position - transform.position;

            bubbleVelocity.Normalize();
            Vector2 downwardForce = bubbleVelocity * -1f;

            bubbleVelocity *= particleVelocity;

            downwardForce *= particleOpposingForce;

            bubbleFactoryChild.velYMin = bubbleVelocity.y;
            bubbleFactoryChild.velYMax = bubbleVelocity.y;

            bubbleFactoryChild.forceXMin = downwardForce.y; //remembre that the downward force needs to be in the X coordinate.
            bubbleFactoryChild.forceXMax = downwardForce.y;

            // The X range is widened by half of particleVelocity away from the aimed direction, so
            // the particles fan out on one side of the line to the target.
            if(bubbleVelocity.x < 0)
            {
                bubbleFactoryChild.velXMin = bubbleVelocity.x;
                bubbleFactoryChild.velXMax = bubbleVelocity.x + particleVelocity * 0.5f;

                bubbleFactoryChild.forceXMin = downwardForce.x;
                bubbleFactoryChild.forceXMax = downwardForce.x + particleOpposingForce * 0.5f;
            }
            else
            {
                bubbleFactoryChild.velXMax = bubbleVelocity.x;
                bubbleFactoryChild.velXMin = bubbleVelocity.x - particleVelocity * 0.5f;

                bubbleFactoryChild.forceXMax = downwardForce.x;
                bubbleFactoryChild.forceXMin = downwardForce.x + particleOpposingForce * 0.5f;
            }
        }

        if(smokeFactoryChild != null)
        {
            smokeFactoryChild.alwaysAlive = true;

            smokeFactoryChild.CancelInvokes(); //cancel unnecessary invokes on the child

            // Uses the same aim as the bubbles. Here the opposing force goes into both the X and Y
            // force ranges, with no fan-out on force.
            Vector2 bubbleVelocity = pointAtObject.transform.position - transform.position;

            bubbleVelocity.Normalize();
            Vector2 downwardForce = bubbleVelocity * -1f;

            bubbleVelocity *= particleVelocity;

            downwardForce *= particleOpposingForce;

            smokeFactoryChild.velYMin = bubbleVelocity.y; 
            smokeFactoryChild.velYMax = bubbleVelocity.y;

            smokeFactoryChild.forceYMin = downwardForce.y; 
            smokeFactoryChild.forceYMax = downwardForce.y;

            if(bubbleVelocity.x < 0)
            {
                smokeFactoryChild.velXMin = bubbleVelocity.x;
                smokeFactoryChild.velXMax = bubbleVelocity.x + particleVelocity * 0.5f;

                smokeFactoryChild.forceXMin = downwardForce.x;
                smokeFactoryChild.forceXMax = downwardForce.x;
            }
            else
            {
                smokeFactoryChild.velXMax = bubbleVelocity.x;
                smokeFactoryChild.velXMin = bubbleVelocity.x - particleVelocity * 0.5f;

                smokeFactoryChild.forceXMax = downwardForce.x;
                smokeFactoryChild.forceXMin = downwardForce.x;
            }
        }
    }
	
	void Update ()
    {
        if(isServer == true && isOpen == false)
        {
            // Any health change on a closed vent, up or down, swaps it for the open version.
            if(healthPrevious != myHealth.health)
            {
                GameObject newVent = Instantiate(openVentPrefab, transform.position, transform.rotation);

                // The rotation is set before Spawn so that clients receive the vent's angle in the
                // spawn data.
                IZRotation zRotation = newVent.GetComponent<IZRotation>();
                if(zRotation != null)
                {
                    zRotation.NetworkzRotation = transform.rotation.eulerAngles.z;
                }
                else
                {
                    Debug.LogWarning("SyncRotationOnStart component not found for spawned hazard. Hazard angle may be incorrect.");
                }

                NetworkServer.Spawn(newVent);

                // This vent is destroyed in the same frame, so the open vent takes its place.
                NetworkServer.Destroy(gameObject);
            }

            // Updated every server frame, so only changes since the previous frame count.
            healthPrevious = myHealth.health;
        }

        MoveSpeedFX();
    }


    /// <summary>
    /// Called by an attack animation event. An open vent plays its attack at half speed, and both
    /// vents start their particle factories.
    /// </summary>
    public void AnimatorAttackEvent()
    {
        if (isOpen)
        {
            myAnimator.speed = 0.5f;
            valueAnimatorSpeedShouldBe = myAnimator.speed;
        }

        if(bubbleFactoryChild != null)
        {
            bubbleFactoryChild.produceParticles = true;
        }
        if(smokeFactoryChild != null)
        {
            smokeFactoryChild.produceParticles = true;
        }
    }

    /// <summary>
    /// Called by an animation event at the end of the attack. It restores the configured speed and
    /// stops the particles.
    /// </summary>
    public void AnimatorAttackEndEvent()
    {
        myAnimator.speed = animatorSpeed;
        valueAnimatorSpeedShouldBe = myAnimator.speed;

        if (bubbleFactoryChild != null)
        {
            bubbleFactoryChild.produceParticles = false;
        }
        if (smokeFactoryChild != null)
        {
            smokeFactoryChild.produceParticles = false;
        }

    }

    /// <summary>
    /// The vent stores the multiplier and timer, but whatever value is given, it is frozen while
    /// the timer runs. Afterwards the multiplier only shows that a reset is still pending.
    /// </summary>
    public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
    {
        moveSpeedMultiplier = newMultiplier;
        moveSpeedEffectTimer = timer;
    }

    void MoveSpeedFX()
    {
        // Re-applied every frame while the timer runs, so animation events in that time cannot
        // restart the vent. The idle pose is replayed from its first frame at speed 0.
        if (moveSpeedEffectTimer > 0)
        {
            moveSpeedEffectTimer -= Time.deltaTime;

            List<SpriteRenderer> allSpriteRenderers = GetViableChildSprites();

            foreach (SpriteRenderer sr in allSpriteRenderers)
            {
                sr.color = Color.blue;
            }

            myAnimator.Play("VentIdle", 0, 0f);
            myAnimator.speed = 0;

            if (smokeFactoryChild != null)
            {
                smokeFactoryChild.produceParticles = false;
            }
            if (bubbleFactoryChild != null)
            {
                bubbleFactoryChild.produceParticles = false;
            }


        }
        else if (moveSpeedMultiplier != 1) //if our move speed changed in the past and we haven't reset it, we need to be resetting it; if we've already reset it, we can stop checking
        {
            // Runs once after the timer ends. Setting the multiplier back to 1 stops this branch
            // from repeating. The stored speed is restored and both particle factories are turned
            // back on.
            moveSpeedMultiplier = 1f;

            myAnimator.speed = valueAnimatorSpeedShouldBe;

            List<SpriteRenderer> allSpriteRenderers = GetViableChildSprites();

            foreach (SpriteRenderer sr in allSpriteRenderers)
            {
                sr.color = Color.white;
            }

            if (smokeFactoryChild != null)
            {
                smokeFactoryChild.produceParticles = true;
            }
            if (bubbleFactoryChild != null)
            {
                bubbleFactoryChild.produceParticles = true;
            }

        }
    }

    private List<SpriteRenderer> GetViableChildSprites()
    {
        List<SpriteRenderer> viableChildSprites = new List<SpriteRenderer>();

        // Includes the vent's own renderer and skips any on the "Lights" layer, so lights keep
        // their color when the vent is tinted.
        SpriteRenderer[] allChildren = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer child in allChildren)
        {
            //skip the lights
            if (child.gameObject.layer != LayerMask.NameToLayer("Lights"))
            {
                viableChildSprites.Add(child);
            }
        }

        return viableChildSprites;
    }

    private void UNetVersion()
    {
    }

    public float NetworkmoveSpeedMultiplier
    {
        get
        {
            return moveSpeedMultiplier;
        }
        set
        {
            // Setting the value through this property marks dirty bit 1, which OnSerialize checks.
            SetSyncVar(value, ref moveSpeedMultiplier, 1u);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // For the initial state, only the float is written, with no dirty mask. OnDeserialize must
        // read back in the same order.
        if (forceAll)
        {
            writer.Write(moveSpeedMultiplier);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                // Delta updates write the packed dirty mask first, followed by the float when bit
                // 1 is set. A change gives mask 1 and then 4 bytes. The return value reports
                // whether anything changed.
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(moveSpeedMultiplier);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            moveSpeedMultiplier = reader.ReadSingle();
            return;
        }
        // Reads the same mask that OnSerialize wrote and then the float if bit 1 is set.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            moveSpeedMultiplier = reader.ReadSingle();
        }
    }
}
