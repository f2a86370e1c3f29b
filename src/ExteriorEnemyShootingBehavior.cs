using System.Collections.Generic;
using UnityEngine;

public partial class ExteriorEnemyShootingBehavior : MonoBehaviour, IMoveSpeedEffects 
{
    [Range(.1f, 30)]
    [Header("Adjustable Properties")]
    public float timeBetweenShots = 4f;

    [Range(0, 500)]
	public float projectileSpeed = 2.5f;
	public float timeInAnimationWhereProjectileGetsMade = .55f;
	public bool checkIfBitingFirst;

	
	[Header("Properties which MUST be rigged")]
	public ExteriorEnemyNetworking myEnemyNetworking;
	public ExteriorEnemyTriggerChecker subChecker;
	public ExteriorEnemyBitingBehavior optionalBitingBehaviorToCheck;
	public GameObject projectilePrefab;
	public GameObject projectileSpawnPoint;
	public GameObject targetPoint;

	public bool canShoot;
	public bool isShooting;
	[Header("Properties to watch for debugging")]
	public float shootTimer = 1;
	public float moveSpeedMultiplier = 1;
	public float moveSpeedEffectTimer;

	private void OnDestroy()
	{
		CancelInvoke ();
	}

	// Update is called once per frame
	void Update () 
	{
		// Only the server counts down and decides to shoot. MoveSpeedFX runs on every peer.
		if (myEnemyNetworking.isServer)
		{
			canShoot = false;
			if (shootTimer > 0)
			{
				shootTimer -= Time.deltaTime;
			}
			else
			{
				canShoot = subChecker.subInTrigger;
			}

			if (canShoot && !isShooting)
			{				
				// With checkIfBitingFirst set, a missing biting behavior prevents shooting
				// altogether.
				if (!checkIfBitingFirst || 
					(checkIfBitingFirst && optionalBitingBehaviorToCheck != null && !optionalBitingBehaviorToCheck.biting))
				{
					isShooting = true;
					myEnemyNetworking.RequestAnimatorTriggerSet ("ShootTrigger");
					// isShooting stays true until Shoot runs, so the trigger fires once per shot.
					Invoke ("Shoot", timeInAnimationWhereProjectileGetsMade);	
				}
			}
		}

		MoveSpeedFX ();
	}

	private void Shoot()
	{		
		// The cooldown scales inversely with the multiplier: 4 s at 0.5 becomes 8 s. A multiplier
		// of 0 gives an infinite timer.
		shootTimer = timeBetweenShots * (1 / moveSpeedMultiplier);
		isShooting = false;
		if(projectilePrefab != null)
		{
			//Find the distance between the spawnPoint and targetPoint
			float distance = Vector3.Distance(projectileSpawnPoint.transform.position, targetPoint.transform.position);

			//calculate the x and y distance between the spawn and target point.
			float xDist = targetPoint.transform.position.x - projectileSpawnPoint.transform.position.x;
			float yDist = targetPoint.transform.position.y - projectileSpawnPoint.transform.position.y;

			//calculate the x and y distance as a percentage of the total distance
			float xDistRatio = Mathf.Abs(xDist) / distance;
			// If the two points coincide, distance is 0 and both ratios are NaN.
			float yDistRatio = Mathf.Abs(yDist) / distance;

			//multiply the percentage by the desired speed falue, multiply that by the sign of the orignal distance, then add the original distance.
			//when you normalize this vector, you will get the same directional vector and equal percentage values.
			xDist += Mathf.Sign(xDist) * xDistRatio * projectileSpeed;
			// Example: offset (3, 4), distance 5, speed 2.5 gives ratios 0.6 and 0.8. The velocity
			// becomes (4.5, 6), the same direction with length 7.5.
			yDist += Mathf.Sign(yDist) * yDistRatio * projectileSpeed;

			//initialize a new vector with the new x and y values
			Vector2 veloc = new Vector2(xDist,yDist);

			// Shoot is only ever invoked from the server branch of Update, so this does not return
			// null here.
			myEnemyNetworking.CreateObject(projectilePrefab, projectileSpawnPoint.transform.position, Quaternion.identity, veloc);			
		}
	}

	//Rig to external methods to change/adjust the shooting behavior of this script.
	//All methods MUST implement this interface: IMoveSpeedEffects
	public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
	{
		moveSpeedMultiplier = newMultiplier;
		moveSpeedEffectTimer = timer;
	}

	private void MoveSpeedFX()
	{
		//If the move speed is modified, display visual FX
		if (moveSpeedEffectTimer > 0)
		{
			moveSpeedEffectTimer -= Time.deltaTime;
			//Get all suitable sprites which are not effected by lighting
			List<SpriteRenderer> mySprites = GetViableChildSprites();

			//Set them all to appear 'tainted'
			foreach (SpriteRenderer s in mySprites)
			{
				s.color = Color.blue;
			}
		}
		else
		{
			//If the move speed multiplier is not normal, it means this is the first time the timer expired.
			if (moveSpeedMultiplier != 1)
			{
				// Resetting to 1 makes the color restore happen once, not every frame.
				moveSpeedMultiplier = 1;

				//Get all suitable sprites which are not effected by lighting
				List<SpriteRenderer> mySprites = GetViableChildSprites();

				//Set them all back to their normal color
				foreach (SpriteRenderer s in mySprites)
				{
					s.color = Color.white;
				}
			}
		}
	}

	private List<SpriteRenderer> GetViableChildSprites()
	{
		List<SpriteRenderer> returnRenderers = new List<SpriteRenderer> ();
		SpriteRenderer[] checkedRenderers = GetComponentsInChildren<SpriteRenderer> ();

		foreach (SpriteRenderer c in checkedRenderers) 
		{
			// NameToLayer returns -1 if "Lights" is not defined, and then every renderer
			// qualifies.
			if (c.gameObject.layer != LayerMask.NameToLayer ("Lights")) 
			{
				returnRenderers.Add (c);
			}		
		}

		return returnRenderers;
	}
}
