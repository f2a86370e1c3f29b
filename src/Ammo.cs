/*
 * Holds a projectile's optional modifier flags and runs the per-frame modifier logic, while
 * subclasses supply AmmoImpact and LateUpdateAmmo. SetMods records the current speed as the base
 * speed, then sets the flag and shows the visual of each requested modifier. Update speeds up
 * rocket ammo toward a multiple of that base and turns homing ammo toward the nearest eligible
 * enemy it finds. Impact runs its body only once per projectile: it spawns LN2 or acid clouds on
 * the server, then passes the hit to the subclass.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class Ammo : NetworkBehaviour {
	/* This class contains variables for determining ammo modifier activity.
	 * This class needs to be checked to determine booleans for activity first. */
	
	public float moveSpeed = 40.5f;
    [Range(0, 5)]
    public float rocketSpeedMultiplier = 2;
    [Range(0, 1)]
    public float rocketLerpSpeed = 0.01f;
    protected float moveSpeedOrig = 40.5f;

    public LayerMask exteriorEnemyLayer;
    public float homingTargetRadius;
    public float homingRate;

    private bool impacted;

    // Active states of modifiers
    protected bool activeLN2Mod;
    protected bool activeRocketMod;
    protected bool activeHomingMod;
    protected bool activeAcidMod;
    protected bool activeLaserMod = false;
    protected bool activeDuplicatorMod;

    // Visuals of each modifier
    public GameObject ln2Mod;
    public GameObject rocketMod;
    public GameObject homingMod;
    public GameObject acidMod;
    public GameObject laserMod;
    public GameObject duplicatorMod;

    public GameObject ln2CloudPrefab;
    public GameObject acidPrefab;
    private GameObject homingTarget;

    // Activator method for all mods.
    public void SetMods(bool ln2, bool rocket, bool homing, bool acid, bool laser, bool duplicator) {
        // The base speed is captured here, so the rocket's speed target is relative to the speed
        // the projectile had when its mods were set.
        moveSpeedOrig = moveSpeed;

        if (ln2) {
            ActivateLN2();
        }
        if (rocket)
        {
            ActivateRocket();
        }
        if (homing)
        {
            ActivateHoming();
        }
        if (acid)
        {
            ActivateAcid();
        }
        if (laser) {
            ActivateLaser();
        }
        if (duplicator) {
            ActivateDuplicator();
        }
    }

    // Private Activators of each mod.
    private void ActivateLN2() {
        activeLN2Mod = true;
        ln2Mod.SetActive(true);
    }

    private void ActivateRocket()
    {
        activeRocketMod = true;
        rocketMod.SetActive(true);
    }

    private void ActivateHoming()
    {
        activeHomingMod = true;
        homingMod.SetActive(true);
    }

    private void ActivateAcid()
    {
        activeAcidMod = true;
        acidMod.SetActive(true);
    }

    private void ActivateLaser() {
        activeLaserMod = true;
        laserMod.SetActive(true);
    }

    private void ActivateDuplicator() {
        activeDuplicatorMod = true;
        duplicatorMod.SetActive(true);
    }

	protected virtual void AmmoImpact(GameObject obj, Vector2 relativeVel) {}

    protected virtual void LateUpdateAmmo() { }

    // Runs every frame to check if the modifiers are active. If so, it performs the modifier logic.
    private void Update() {
        if (activeRocketMod)
        {
            // With a base of 40.5 and a multiplier of 2, the target is 81. Each frame adds 40.5 *
            // 0.01 * deltaTime * 60, about 0.405 at 60 fps, so the target is reached in roughly
            // 100 frames. The last step can overshoot by up to one increment.
            float rocketMoveSpeed = moveSpeedOrig * rocketSpeedMultiplier;

            if (moveSpeed < rocketMoveSpeed)
            {
                // Multiplying by deltaTime * 60 makes rocketLerpSpeed a per-frame fraction at 60
                // fps, so the acceleration does not depend on the frame rate.
                float increment = moveSpeedOrig * rocketLerpSpeed * Time.deltaTime * 60;
                moveSpeed += increment;
            }
        }

        if (activeHomingMod)
        {
            // A search runs only while no target is held. A found target is kept until its object
            // is destroyed and compares equal to null.
            if (homingTarget == null)
            {
                Collider2D[] overlaps = Physics2D.OverlapCircleAll(transform.position, homingTargetRadius, exteriorEnemyLayer);
                if (overlaps.Length > 0)
                {
                    // The candidates are compared by squared distance, so no square roots are
                    // taken.
                    float closestDistance = float.MaxValue;

                    // Find closest target to our position
                    foreach (Collider2D overlap in overlaps)
                    {
                        NotHomingTarget nonHome = overlap.GetComponent<NotHomingTarget>();

                        if (nonHome != null) {
                            continue;
                        }

                        float sqrDistance = (transform.position - overlap.transform.position).sqrMagnitude;
                        // Besides objects with NotHomingTarget, any object whose name contains
                        // Torpedo, Explosion or Gore is skipped.
                        if (sqrDistance < closestDistance && !overlap.gameObject.name.Contains("Torpedo") && !overlap.gameObject.name.Contains("Explosion")
                            && !overlap.gameObject.name.Contains("Gore"))
                        {
                            homingTarget = overlap.gameObject;
                            closestDistance = sqrDistance;
                        }
                    }
                }
            }
            else
            {
                // Each frame the projectile turns about z by the remaining angle divided by
                // homingRate, in the direction given by the sign of the cross product. For
                // example, a target 90 degrees off with homingRate 10 gives a 9 degree turn, and
                // the turns shrink as the gap closes. A larger homingRate turns more slowly.
                Vector3 diff = homingTarget.transform.position - transform.position;

                // Angle of our ammo velocity to orient this ammo as its turning toward the target.
                float delta = Vector3.Angle(transform.right, diff);

                // (z) sign to determine rotation clockwise/counterclockwise to manuver to homing target.
                float rotationSign = Mathf.Sign(Vector3.Cross(transform.right, diff).z);

                // Rotates this ammo to orient towards target.
                transform.Rotate(0, 0, (delta / homingRate) * rotationSign);
            }
        }
    }

	public void Impact(GameObject obj, Vector2 relativeVel) {
        // The flag makes later calls do nothing, so a projectile that touches several colliders
        // spawns its clouds and runs AmmoImpact only once.
        if (!impacted) {
            impacted = true;

            // Only the server creates the clouds; NetworkServer.Spawn then replicates them to the
            // clients.
            if (activeLN2Mod && isServer)
            {
                GameObject ln2Cloud = Instantiate(ln2CloudPrefab, transform.position, Quaternion.identity);
                NetworkServer.Spawn(ln2Cloud);
            }

            if (activeAcidMod && isServer)
            {
                GameObject acidCloud = Instantiate(acidPrefab, transform.position, Quaternion.identity);
                NetworkServer.Spawn(acidCloud);
            }

			AmmoImpact (obj, relativeVel);
        }
	}

	/// <summary>
	/// Forwards Unity's late update to the virtual hook, so subclasses extend it by overriding
	/// LateUpdateAmmo.
	/// </summary>
	private void LateUpdate() {
		LateUpdateAmmo ();
	}
}
