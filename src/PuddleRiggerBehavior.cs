/*
 * Configures the puddle object held in myInstantiatedObject. It copies inspector flags and
 * maxYScale onto the object's PuddleBehavior and onto the PuddleTriggerBehavior in its children.
 * It also points that trigger at the PuddleBehavior of each neighbouring rigger's instance.
 * Neighbours are other riggers whose objects may not exist yet, so SetMyPuddleParameters
 * reschedules itself until every assigned neighbour has an instance. OnRigged runs on both
 * components only after all wiring is done.
 */
using UnityEngine;

public class PuddleRiggerBehavior : SubInteriorRigger
{
	[Header("Child properties which must be rigged")]
	public PuddleRiggerBehavior lowerLeftPuddle;

	public PuddleRiggerBehavior lowerRightPuddle;

	public PuddleRiggerBehavior upperLeftPuddle;

	public PuddleRiggerBehavior upperRightPuddle;

	public float maxYScale;

	public bool triggerDontCheckLowerLeft;

	public bool triggerDontCheckLowerRight;

	public bool triggerDontCheckUpperLeft;

	public bool triggerDontCheckUpperRight;

	public bool puddleDontSpawnLeft = true;

	public bool puddleDontSpawnRight = true;

	private void OnDisable()
	{
		// Cancels a pending SetMyPuddleParameters retry so it cannot fire on a disabled rigger.
		CancelInvoke();
	}

	public override void RigMyInstantiatedObject()
	{
		base.RigMyInstantiatedObject();
		SetMyPuddleParameters();
	}

	private void SetMyPuddleParameters()
	{
		if (CheckAllPuddleReferences())
		{
			PuddleBehavior component = myInstantiatedObject.GetComponent<PuddleBehavior>();
			PuddleTriggerBehavior componentInChildren = myInstantiatedObject.GetComponentInChildren<PuddleTriggerBehavior>();
			component.dontSpawnLeft = puddleDontSpawnLeft;
			component.dontSpawnRight = puddleDontSpawnRight;
			component.maxYScale = maxYScale;
			componentInChildren.dontCheckLowerLeft = triggerDontCheckLowerLeft;
			componentInChildren.dontCheckLowerRight = triggerDontCheckLowerRight;
			componentInChildren.dontCheckUpperLeft = triggerDontCheckUpperLeft;
			componentInChildren.dontCheckUpperRight = triggerDontCheckUpperRight;
			// Each link dereferences the neighbour's instance, which CheckAllPuddleReferences has
			// just confirmed is non-null.
			if (lowerLeftPuddle != null)
			{
				componentInChildren.lowerLeftPuddleBehavior = lowerLeftPuddle.myInstantiatedObject.GetComponent<PuddleBehavior>();
			}
			if (lowerRightPuddle != null)
			{
				componentInChildren.lowerRightPuddleBehavior = lowerRightPuddle.myInstantiatedObject.GetComponent<PuddleBehavior>();
			}
			if (upperLeftPuddle != null)
			{
				componentInChildren.upperLeftPuddleBehavior = upperLeftPuddle.myInstantiatedObject.GetComponent<PuddleBehavior>();
			}
			if (upperRightPuddle != null)
			{
				componentInChildren.upperRightPuddleBehavior = upperRightPuddle.myInstantiatedObject.GetComponent<PuddleBehavior>();
			}
			component.OnRigged();
			componentInChildren.OnRigged();
			// Set only on the successful path, so it stays false while the method is still
			// retrying.
			rigged = true;
		}
		else
		{
			// Retries after about one frame's worth of time. The retries have no limit and repeat
			// until every assigned neighbour has been instantiated.
			Invoke("SetMyPuddleParameters", Time.deltaTime);
		}
	}

	private bool CheckAllPuddleReferences()
	{
		if (upperLeftPuddle != null && upperLeftPuddle.myInstantiatedObject == null)
		{
			return false;
		}
		if (upperRightPuddle != null && upperRightPuddle.myInstantiatedObject == null)
		{
			return false;
		}
		if (lowerLeftPuddle != null && lowerLeftPuddle.myInstantiatedObject == null)
		{
			return false;
		}
		if (lowerRightPuddle != null && lowerRightPuddle.myInstantiatedObject == null)
		{
			return false;
		}
		return true;
	}
}
