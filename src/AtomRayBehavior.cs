/*
 * An aiming weapon that shows a ray object while the action is held, and on each ready tick of the
 * parent's shot timer casts a 2D ray from weaponEnd toward weaponEndDirection. It damages every
 * active hit whose tag is in cbs. Action and ActionUp each toggle firing once, and for the local
 * player they also send the press and release over the network.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtomRayBehavior : WeaponParent
{
	public Transform weaponEnd;
	public Transform weaponEndDirection;
	public GameObject ray;
	public int damage = 1;
	public float range = 10f;

	private bool firing;

	public override ArmInteraction GetArmInteraction()
	{
		return ArmInteraction.aim;
	}

	protected override HashSet<string> SetInteractableObjects()
	{
		return new HashSet<string>()
		{
			"InteriorEnemy",
			"InteractableWall", "InteractableGround"
		};
	}

	public override void Action()
	{
		// The firing guard turns repeated presses without a release into no-ops, so the network
		// call and the ray activation happen once per press.
		if (!firing)
		{
			firing = true;

			if (isMyPlayer)
			{
				NetworkManagerBehavior.myPlayerNetworking.CallCmdActionTeslaAndRay(NetworkManagerBehavior.myLocalPlayer);
			}

			if (ray != null)
			{
				ray.SetActive(true);
			}
		}
	}

	protected override void ItemUpdate()
	{
		if (firing && shootReady)
		{
			ResetShoot();

			// The offset between the two transforms is normalized, so range is measured in world
			// units whatever their spacing.
			Vector2 direction = (weaponEndDirection.position - weaponEnd.position).normalized;
			// RaycastAll does not stop at the first collider, so one tick can damage several
			// targets in a line.
			RaycastHit2D[] hits = Physics2D.RaycastAll(weaponEnd.position, direction, range);
			foreach (RaycastHit2D hit in hits)
			{
				if (hit.collider != null && hit.collider.gameObject.activeSelf && cbs.Contains(hit.collider.gameObject.tag))
				{
					IDamageable damageable = hit.collider.gameObject.GetComponent<IDamageable>();
					// When the hit collider sits on a child without an IDamageable, the root
					// object's component is used instead.
					if (damageable == null)
					{
						damageable = hit.collider.transform.root.GetComponent<IDamageable>();
					}
					if (damageable != null)
					{
						// GlobalStats.damageBooster is added on each hit: with damage 1 and a
						// booster of 2, each target takes 3.
						damageable.ApplyDamage(damage + GlobalStats.damageBooster, isMyPlayer, hit.point, gameObject);
					}
				}
			}
		}
	}

	public override void ActionUp()
	{
		if (firing)
		{
			firing = false;

			if (isMyPlayer)
			{
				NetworkManagerBehavior.myPlayerNetworking.CallCmdActionUpTeslaAndRay(NetworkManagerBehavior.myLocalPlayer);
			}

			if (ray != null)
			{
				ray.SetActive(false);
			}
		}
	}
}
