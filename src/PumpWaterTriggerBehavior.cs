/*
 * Drains nearby puddles at a limited rate. FixedUpdate refreshes the list of water-layer colliders
 * within the trigger's radius. Update takes the first Puddle-tagged collider with a
 * PuddleBehavior, asks the pump to lower its volume, then blocks pumping for 0.2 seconds.
 */
using UnityEngine;

public class PumpWaterTriggerBehavior : MonoBehaviour
{
	public CircleCollider2D myTrigger;

	public LayerMask waterLayer;

	private Collider2D[] collisions;

	public WaterPumpBehavior myPumpBehavior;

	public bool touchingWater;

	public bool canPumpWater = true;

	private void OnEnable()
	{
		canPumpWater = true;
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	private void Update()
	{
		if (!canPumpWater || collisions.Length <= 0)
		{
			return;
		}
		Collider2D[] array = collisions;
		foreach (Collider2D collider2D in array)
		{
			if (!(collider2D != null) || !(collider2D.gameObject.tag == "Puddle"))
			{
				continue;
			}
			PuddleBehavior component = collider2D.gameObject.GetComponent<PuddleBehavior>();
			if (component != null)
			{
				// Cleared before the call and restored by ResetCanPumpWater, so at most one puddle
				// is drained per 0.2 seconds.
				canPumpWater = false;
				myPumpBehavior.DecreasePuddleVolume(component);
				Debug.Log("Pump trigger attempting to decrease puddle volume from " + component.gameObject);
				Invoke("ResetCanPumpWater", 0.2f);
				break;
			}
		}
	}

	private void FixedUpdate()
	{
		if (myTrigger.isActiveAndEnabled)
		{
			collisions = Physics2D.OverlapCircleAll(base.transform.position, myTrigger.radius, waterLayer);
		}
		else
		{
			// Uses an empty array rather than null, so the Length check in Update still works
			// while the trigger is off.
			collisions = new Collider2D[0];
		}
	}

	private void ResetCanPumpWater()
	{
		canPumpWater = true;
	}
}
