/*
 * While the watched animator's base layer is in the named state, this fires a trigger on a second
 * animator and disables the listed colliders. In any other state it re-enables them.
 */
using UnityEngine;

public class ExteriorEnemyTurtleBehavior : MonoBehaviour 
{
	public Animator animatorToCheck;
	public Animator animatorToSendTriggerTo;
	public string animationStateToCheck;
	public string triggerNameInOtherAnimator;
	public Collider2D[] collidersToTurnOff;

	AnimatorStateInfo stateInfo;

	// Update is called once per frame
	void Update () 
	{
		stateInfo = animatorToCheck.GetCurrentAnimatorStateInfo (0);

		if (stateInfo.IsName (animationStateToCheck))
		{
			if (animatorToSendTriggerTo != null) 
			{
				// The trigger is set again on every frame that the state lasts.
				animatorToSendTriggerTo.SetTrigger (triggerNameInOtherAnimator);
			}

			if (collidersToTurnOff.Length > 0) 
			{
				foreach(Collider2D c in collidersToTurnOff)
				{
					c.enabled = false;
				}
			}
		}
		else
		{
			if (collidersToTurnOff.Length > 0) 
			{
				foreach(Collider2D c in collidersToTurnOff)
				{
					c.enabled = true;
				}
			}
		}
	}
}
