using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using Enums;
using System;

/// <summary>
/// The script behind the flintlock boss from the first quest.
/// 
/// This guy has lots of public variables labeled by Headers.
///     The big one is needed to be rigged
/// </summary>
public partial class GigerBossBehavior : NetworkBehaviour
{
	//All in seconds
	[Header("Needs to be Rigged")]
	public Animator attackAnimator;
	public Transform armPoint1;
	public Transform armEndpoint;
	public GameObject shootingArm;
	public PathfindingWalkerBehavior myWalkerBehavior;
	public LayerMask wallLayer;
	public LayerMask doorLayer;

	[Header("Control Options")]
	public int damagePerShot;
	public float timeBetweenShots;
	public float distanceToStartShooting;
	public int numShotgunShots;
	public float shotDistance;
	public float armRotationRate;
	public float angleSpread;

	/// <summary>
	/// xScale drives facing on clients. armRot feeds ClientAimArm.
	/// </summary>
	[SyncVar] public float xScale = 1f;
	[SyncVar] float armRot;

	public bool canShoot = true;
	GameObject target;

	// Use of flintlock ------------------------------------------
	// Use this for initialization
	void Start()
	{
		// Target and arm coroutines run only on the server. UpdateTarget re-picks every 0.8 s even
		// while a target is alive, whereas Update picks only when the target is null.
		if (isServer)
		{
			StartCoroutine(UpdateArmAngle());
			StartCoroutine(UpdateTarget());
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
		CancelInvoke();
	}

	// Update is called once per frame
	void Update()
	{
		if (isServer)
		{
			if (target == null)
			{
				target = GetTarget();

				// Door targets are the "DoorCenter" child found in GetTarget, and its name matches
				// this case-insensitive "door" test.
				bool destinationIsDoor = target != null && target.name.IndexOf("door", StringComparison.OrdinalIgnoreCase) >= 0;
				if (target != null)
				{
					myWalkerBehavior.SetDestination(target.transform, !destinationIsDoor);
					//Gets the direction the boss is facing
					xScale = transform.position.x > target.transform.position.x ? -1 : 1;
				}
			}
			else
			{
				if (CheckTargetDied())
				{
					target = null;
					return;
				}

				//Gets the direction the boss is facing
				if (xScale > 0 && transform.position.x > target.transform.position.x ||
				    xScale < 0 && transform.position.x < target.transform.position.x)
				{
					xScale = transform.position.x > target.transform.position.x ? -1 : 1;
				}

				Aim();

				if (canShoot)
				{
					// distanceToStartShooting is compared with a squared distance. Example: 16
					// starts firing within 4 units.
					if ((target.transform.position - transform.position).sqrMagnitude < distanceToStartShooting)
					{
						// RpcShoot clears canShoot and schedules ResetCanShoot after
						// timeBetweenShots.
						RpcShoot();
					}
				}
			}
		}
		else
		{
			// Clients never run Aim. They ease the arm toward the synced armRot by at most 3
			// degrees per frame.
			ClientAimArm();
		}

		// This runs on server and clients alike. On clients xScale comes from the SyncVar.
		transform.localScale = new Vector3(xScale, transform.localScale.y);
	}

	/// <summary>
	/// Checks to see if the current target has died
	/// </summary>
	/// <returns>True if target died</returns>
	private bool CheckTargetDied()
	{
		HealthController targetHealthController = target.GetComponent<HealthController>();
		NPC_Module_Health npcHealth = target.GetComponent<NPC_Module_Health>();
		// Uses the parent lookup because a door target is its DoorCenter child, not the object
		// holding DoorBehaviorScript.
		DoorBehaviorScript doorController = target.GetComponentInParent<DoorBehaviorScript>();

		if ((targetHealthController != null && targetHealthController.dead) || (npcHealth != null && npcHealth.dead)
		    || (doorController != null && doorController.health <= 0))
		{
			return true;
		}
		return false;
	}

	void ClientAimArm()
	{
		shootingArm.transform.rotation = Quaternion.RotateTowards(shootingArm.transform.rotation, Quaternion.Euler(0, 0, armRot), 3f);
	}

	IEnumerator UpdateArmAngle()
	{
		while(true)
		{  
			armRot = shootingArm.transform.rotation.eulerAngles.z;

			// The arm angle is sampled every 0.7 s, so the client arm trails the server arm.
			yield return new WaitForSeconds(0.7f);
		}
	}
	IEnumerator UpdateTarget()
	{
		while (true)
		{
			target = GetTarget();

			bool destinationIsDoor = target != null && target.name.IndexOf("door", StringComparison.OrdinalIgnoreCase) >= 0;
			if (target != null)
			{
				myWalkerBehavior.SetDestination(target.transform, !destinationIsDoor);
				//Gets the direction the boss is facing
				xScale = transform.position.x > target.transform.position.x ? -1 : 1;
			}

			yield return new WaitForSeconds(0.8f);
		}
	}

	[ClientRpc]
	void RpcShoot()
	{
		canShoot = false;
		Invoke("ResetCanShoot", timeBetweenShots);
		attackAnimator.SetTrigger("Shoot");
	}

	void ResetCanShoot()
	{
		canShoot = true;
	}

	void Aim()
	{
		//Determines direcetion of rotation
		// Determine the angle between the arms and the target
		Vector3 armsUnit = armEndpoint.position - armPoint1.position;
		Vector3 targetUnit = target.transform.position - transform.position; //Direction from arms to target

		// Each call closes 1/armRotationRate of the remaining gap. Example: 40 degrees off with a
		// rate of 4 turns 10 degrees this frame, so turn speed depends on frame rate.
		float angle = Vector2.Angle(armsUnit, targetUnit) / armRotationRate;

		// Now we have the clockwise degree, we can determine the direction we must rotate by finding out if the cross product away from the camera
		// Note this is a 2D implementation, you'll need a different method for 3D
		float direction = Mathf.Sign(Vector3.Cross(armsUnit, targetUnit).z); // Returns 1 if anticlockwise

		//Rotates
		shootingArm.transform.Rotate(0, 0, direction * angle * xScale);
	}

	GameObject GetTarget()
	{
		GameObject closestObject = null;
		float closestDistance = float.MaxValue;
		bool hasTarget = false;

		/*First check the player.
        Check all distance. Then raycast. Once we have a ray, most the close player can be found. 
        Add the player to the target if it can raycast to the boss. If it can't, do that with the players
        who were closer.
        Then do the same with the doors to satisfy any remaining distance checks.
        */
		foreach (GameObject target in NetworkManagerBehavior.crewMembers)
		{
			Vector3 dir = target.transform.position - transform.position;
			float sqrMag = dir.sqrMagnitude;
			RaycastHit2D[] wallHit = Physics2D.RaycastAll(transform.position, dir, dir.magnitude, wallLayer);
			bool noObjectInWay = wallHit.Length == 0;
			if (hasTarget)
			{
				//The first player in sight stays the target
				continue;
			}
			else if (noObjectInWay)
			{
				//We want to target this one because there's a player.
				closestDistance = sqrMag;
				closestObject = target;
				hasTarget = true;
			}
			else if (sqrMag < closestDistance && !hasTarget)
			{
				closestDistance = sqrMag;
				closestObject = target;
			}
		}
		if (!hasTarget)
		{
			DoorBehaviorScript[] doorBehaviorScripts = FindObjectsOfType<DoorBehaviorScript>();
			foreach (DoorBehaviorScript dbs in doorBehaviorScripts)
			{
				// Every door needs a child named "DoorCenter", and that child becomes the target.
				// With no crew and no doors the result is null.
				Transform dirTransform = dbs.transform.Find("DoorCenter");
				float sqrDist = (dirTransform.transform.position - transform.position).sqrMagnitude;
				if (sqrDist < closestDistance && dbs.health > 0)
				{
					closestDistance = sqrDist;
					closestObject = dirTransform.gameObject;
				}
			}
		}

		return closestObject;
	}
}
