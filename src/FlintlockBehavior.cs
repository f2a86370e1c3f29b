using System.Collections.Generic;
using UnityEngine;

public class FlintlockBehavior : WeaponParent
{
	// Damage of flintlock
	public int damage = 1;
	// Distance of flintlock
	public int distance = 4;
	public UnityEngine.Transform flintlockEnd;
	
	// every difference between each check creation
	public float delta_distance = 0.03f;

  // Angle (in degrees) that flintlock is kicked back upon firing
  [Range(-360, 360)]
  public float kickBackAmount = 10f;
  
  // force application on the angle
  public float sparkForceMagnitude = 5f;

  // sounds for shooting and reloading
  public AudioSource shootSound;
  public AudioSource reloadSound;
  public ShotBehavior myBulletTrail;
  
  Animator muzzleAnim;

  // hashset of interactable objects that spawn sparks
  HashSet<string> sparkInteractableObjects = new HashSet<string>(new string[] { "InteractableWall", "InteractableGround", "Ground", "Wall", "GroundAngle" });
  
  protected override HashSet<string> SetInteractableObjects()
	{
	// Same tags as sparkInteractableObjects plus InteriorEnemy, so enemies stop the shot but do
	// not spark.
	return new HashSet<string>(new string[] { "InteriorEnemy", "InteractableWall", "InteractableGround", "Ground", "Wall", "GroundAngle" });
         
	}
	
	// fires the given flintlock
	public override void Action()
	{
		// Calls made before the weapon is ready are ignored entirely.
		if (!shootReady)
		{
			return;
		}

		ResetShoot();
		// Unity accepts the bounds in either order, so the pitch lies between 0.85 and 1.1.
		shootSound.pitch = UnityEngine.Random.Range(1.1f, 0.85f);
    MuzzleFlash();
		shootSound.Play();
		reloadSound.pitch = UnityEngine.Random.Range(1.05f, 0.9f);
		reloadSound.Play();
		
		// Only the owning player sends the network command and applies damage. Sound and visual
		// effects play on every client.
		if (isMyPlayer)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdShootFlintlock(NetworkManagerBehavior.myLocalPlayer);
		}
		
		//perform a set number of checks
               
        // find the direction 
        Vector3 flintlockDirection = new Vector3(transform.localScale.x * Mathf.Cos(transform.rotation.eulerAngles.z * Mathf.Deg2Rad), transform.localScale.x * Mathf.Sin(transform.rotation.eulerAngles.z * Mathf.Deg2Rad), 0);
		// The sign of localScale.x flips the direction for mirrored sprites. Normalizing drops its
		// size: scale -2 at z = 0 gives (-2, 0), then (-1, 0).
		flintlockDirection.Normalize();

        
        // create the smoke effect and bullet trail (makes smoke in direction opposite to the bullet direction)
        int numSmokeParticles = 11;
        CreateSmokeAndTrail(flintlockEnd.position, flintlockDirection, numSmokeParticles);
        
        // apply the "kick back" (Rotate the flintlock by a certain amount upon firing, then slowly rotate back into position)
        ArmKickBack();

        // "ray trace" by performing several OverlapPointAlls and only proceeding once you see an enemy in the interactableObjects
        for (float rayTraceDistance = 0; rayTraceDistance <= distance; rayTraceDistance += delta_distance)
        {
        	
        	// determine position to check
            Vector2 posToCheck = (Vector2)(flintlockEnd.position + flintlockDirection * rayTraceDistance);
            	
            // find all colliders around the position defined
            Collider2D[] colliders = Physics2D.OverlapPointAll(posToCheck);
            
	 	    // foreach collider, determine if the target player is hit
	 	    foreach (Collider2D col in colliders)
	        {	
	        	// Inactive objects are skipped, so a disabled collider never stops the trace.
	        	if (col.gameObject.activeSelf && cbs.Contains(col.gameObject.tag))
	        	{
								if (isMyPlayer)
								{
									// Keeps the shooter from damaging its own colliders.
									if (!IsAttachedToSelf(col.gameObject))
									{
										//apply damage to the player associated with the object
										IDamageable target = col.gameObject.GetComponent<IDamageable>();
										
										// edge case: when div/sub hp, the localplayer will have colliders directly connected to the object, which will not be "recognized" by the code
										//			: in this case for now, we generalize to the root component of exterior enemy / interior enemy
										if ((target == null) && (col.gameObject.tag == "InteriorEnemy"))
										{
											target = col.gameObject.transform.root.GetComponent<IDamageable>();
										}
										
										// Objects whose name contains "door" stop the shot but
										// never take damage.
										if ((target != null) && !(col.name.Contains("door")))
										{
											
											target.ApplyDamage(damage + GlobalStats.damageBooster, isMyPlayer, posToCheck, gameObject);
										}
									}
								}

                //spawn the smoke & trail effects (reversed direction)
                CreateSmokeAndTrail(posToCheck, flintlockDirection * -1, 3);            	
	        		
	        		// if we hit a wall/ or something interactible, make a spark
	        		if (sparkInteractableObjects.Contains(col.gameObject.tag))
	        		{
	        			CreateSparks(posToCheck, flintlockDirection * -1, 3, 5);
	        		}
	        		
	        		// Only the first matching collider is handled. The shot stops there, so it
	        		// hits at most one target and never passes through walls. If nothing matches
	        		// within distance, no impact smoke or sparks appear.
	        		return;
	        	}
	        }
        }
		
	}
	
	private void ArmKickBack()
	{
        // apply the "kick back" (Rotate the flintlock by a certain amount upon firing, then slowly rotate back into position)
        Vector3 currentRotation = arm.transform.localRotation.eulerAngles;
        // Adds to the current angle, so rapid shots stack their kicks.
        Vector3 kickBackRotation = new Vector3(currentRotation.x, currentRotation.y, currentRotation.z + kickBackAmount);
        arm.transform.localEulerAngles = kickBackRotation;
	}
	
	
	/*
	* CreatesSparks: creates empty gameobjects, sparks, which go in direction of sparks launched, and also on the RIGHT of the smoke on the flintlock
	*
	*
	* position - position starting at
	* direction - main orientation (additional randomness applied)
	* numMin/Max - per batch
	*/
	public void CreateSparks(Vector2 position, Vector2 direction, int numMin, int numMax)
	{
		// The integer Random.Range excludes its max, so (3, 5) spawns 3 or 4 sparks.
		int randomNumObjToSpawn = Random.Range(numMin, numMax);
		for (int i = 0; i < randomNumObjToSpawn; i++)
		{
			SparkBehavior spark = ParticleFactory.GetParticle(position, ParticleType.SPARK_BODY)
				as SparkBehavior;
			
			if (spark != null)
			{
				// find a random direction away from the orientation
				Vector2 sparkRandomDirection = new Vector2(UnityEngine.Random.Range(-70, 70), UnityEngine.Random.Range(-70, 70));
				
				// With a unit direction the aimed part is only 5 against up to ±70 random per
				// axis, so the spread dominates.
				spark.AddForce(sparkRandomDirection + direction * sparkForceMagnitude);
			}
				
		}
	}
	
	/*
	* CreatesParticles: creates smoke particles with script FlintlockSmokeParticleBehavior attached, which go in the given direction,
	*						also ensures that the bullet trail animates
	*
	* position - position starting at
	* direction - main orientation (additional randomness applied)
	* num - number of smoke particles
	*/
	public void CreateSmokeAndTrail(Vector3 position, Vector2 direction, int num)
	{
    // This runs again at the impact point, so a hit animates the trail twice.
    myBulletTrail.Animate();
		for (int i = 0; i < num; i++)
		{
			float offset = UnityEngine.Random.Range(-0.15f, 0.15f);
			float offset2 = UnityEngine.Random.Range(-0.15f, 0.15f);
			
			GameObject smoke = Instantiate(smokeParticle, new Vector2(position.x + offset, position.y + offset2), transform.rotation);
			FlintlockSmokeParticleBehavior flsb = smoke.GetComponent<FlintlockSmokeParticleBehavior>();
			
			flsb.AddForceDirection(direction);
		}
	}
	
	public override ArmInteraction GetArmInteraction()
	{
		return ArmInteraction.aim;
	}

  public void MuzzleFlash()
  {
    muzzleAnim = GetComponentInChildren<Animator>();
    muzzleAnim.Play("MuzzleFlashFlash");
  }
}
