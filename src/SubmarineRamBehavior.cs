using UnityEngine;
using System.Collections;

//in network mode, should only deal damage to resources on the host, and to the sub on all players

public class SubmarineRamBehavior : MonoBehaviour {

	[Header("Properties which MUST be rigged")]
    public MoveSubmarine moveSubScript;
    public PolygonCollider2D myCollider;

    [Header("Adjustable settings")]
    public float minDamageVel = 300.0f, maxDamageVel = 1200.0f;
    public float minRockDamageVel = 250.0f, maxRockDamageVel = 500.0f;
    public int minDamage = 2, maxDamage = 9;

	[Header("Properties to watch for debugging")]
	public float maxDeltaV;//changed to sqrmagnitide variable
    public float mostRecentDeltaV;
    public float mostRecentDeltaVSqrt;
    public int mostRecentDmgAmount;//for debugging
    public float minDamageVelSqrt, maxDamageVelSqrt;
    public float minRockDamageVelSqrt, maxRockDamageVelSqrt;
    public int rockLayer;

    Coroutine TurnOffRamRoutine;

	void Start()
	{
		// The roots are plain speeds. For example, maxRockDamageVel 500 gives about 22.36 and
		// maxDamageVel 1200 gives about 34.64.
		minDamageVelSqrt = Mathf.Sqrt(minDamageVel);
		maxDamageVelSqrt = Mathf.Sqrt(maxDamageVel);

		minRockDamageVelSqrt = Mathf.Sqrt(minRockDamageVel);
		maxRockDamageVelSqrt = Mathf.Sqrt(maxRockDamageVel);

        rockLayer = LayerMask.NameToLayer("ExteriorColliders");

        //ENGINEER SCIENCE
        StartTurnOffRamForFinalBoss();
        // Called once in Start in case the water type is already set, then on each
        // WaterLayerChange. OnDestroy removes this static subscription.
        AIDMBehavior.WaterLayerChange += StartTurnOffRamForFinalBoss;
	}

    void OnDestroy()
    {
        AIDMBehavior.WaterLayerChange -= StartTurnOffRamForFinalBoss;
        StopAllCoroutines();
        CancelInvoke();
    }

	void OnCollisionEnter2D(Collision2D col)
	{
        if (col.gameObject != null)
        {
            // Shielded objects take no ram damage and do not update the debug speeds.
            if (col.gameObject.tag == "Shielded")
            {
                return;
            }

            //use square magnitude because its the same operation but does not have to take a square root operation
            float colliderSqrdVel = col.relativeVelocity.sqrMagnitude;
            mostRecentDeltaV = colliderSqrdVel;//for debugging

            if (colliderSqrdVel > maxDeltaV)
            {
                maxDeltaV = colliderSqrdVel;//for debugging
            }
            //if velocity is hitting this object that is higher than the minimum amount
            if (colliderSqrdVel >= minRockDamageVel)//must deal damage to at least a min level
            {
                GameObject colliderRoot = col.transform.root.gameObject;
                if (colliderRoot != null)
                {
                    IDamageable damageableResource = colliderRoot.GetComponent<IDamageable>();
                    if (damageableResource != null)
                    {
                        float colliderVel = Mathf.Sqrt(colliderSqrdVel);
                        mostRecentDeltaVSqrt = colliderVel;//for debugging
                        float dmgPercent = 0;

                        bool isRock = DetermineIfRock(colliderRoot);
                        //NOTE: Old version of rocks only did damage if they are moving faster than the minimum sub damage velocity, not sure how the vel is different between subs and rocks
                        if (isRock)
                        {
                            // Rock example: a sqrMagnitude of 400 gives a speed of 20. Then 20 /
                            // 22.36 ≈ 0.89, and 9 × 0.89 rounds to 8 damage.
                            dmgPercent = Mathf.Clamp01(colliderVel / maxRockDamageVelSqrt);
                        }
                        else if (colliderSqrdVel > minDamageVel)//otherwise its either a subnpc or a thing that has already been blown apart
                        {
                            // Non-rocks also need a sqrMagnitude above 300. At 400, 20 / 34.64 ≈
                            // 0.58 gives 5 damage. Any hit that gets this far deals at least
                            // minDamage.
                            dmgPercent = Mathf.Clamp01(colliderVel / maxDamageVelSqrt);
                        }
                        else
                        {
                            return;
                        }

                        //apply some clamped damage from the collision to the other thing
                        int damage = Mathf.RoundToInt(Mathf.Clamp(maxDamage * dmgPercent, (float)minDamage, (float)maxDamage));

                        // Passes whether the local player is the server. Only the first contact
                        // point is used.
                        damageableResource.ApplyDamage(damage, NetworkManagerBehavior.myPlayerNetworking.isServer, col.contacts[0].point, this.gameObject, false);//hit the base resourc with dmg variable
                        mostRecentDmgAmount = damage;//for debugging
                    }
                }
            }
        }
	}

    bool DetermineIfRock(GameObject col)
    {
        // The result includes the root's own Transform, so a root on the rock layer also counts as
        // a rock.
        Transform[] colliderHolderSpriteRenderer = col.GetComponentsInChildren<Transform>();

        if (colliderHolderSpriteRenderer.Length > 0)
        {
            foreach (Transform spriteRenderer in colliderHolderSpriteRenderer)
            {
                if (spriteRenderer.gameObject.layer == rockLayer)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //ENGINEER SCIENCE
    void StartTurnOffRamForFinalBoss()
    {
        if (GameControllerBehavior.AIDM != null && GameControllerBehavior.AIDM.currentWaterType == 10)//trigger this script only at the final boss
        {
            // Stops any earlier run so two routines never toggle the collider at the same time.
            if (TurnOffRamRoutine != null)
            {
                StopCoroutine(TurnOffRamRoutine);
            }
            TurnOffRamRoutine = StartCoroutine(TurnOffRamForFinalBoss());
        }
    }

    IEnumerator TurnOffRamForFinalBoss()
    {
        //make sure the collider starts enabled
        myCollider.enabled = true;

        //find the object for the boss
        AncientOneBossBehavior aobb = null;
        while (aobb == null)
        {
            aobb = GameObject.FindObjectOfType<AncientOneBossBehavior>();//refresh every few seconds
            yield return new WaitForSeconds(1.1f);
        }
        // The collider stays off from when the boss is found until it wakes, plus one second.
        myCollider.enabled = false;

        //wait until boss is awake
        while (aobb != null && !(aobb.hasWoken))
        {
            // If the boss is destroyed before it wakes, this wait ends and the collider is turned
            // back on.
            yield return null;
        }

        //wait a few seconds in case player hit the accelerator during wake up
        yield return new WaitForSeconds(1.0f);

        //enable the collider
        myCollider.enabled = true;
    }
}
