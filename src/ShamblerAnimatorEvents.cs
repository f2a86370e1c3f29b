/*
 * Passes animation events on to ShamblerBehavior. Each event acts only when base layer 0 is in the
 * matching state, or in a transition for the drop, so stray events from other states do nothing.
 */
using UnityEngine;

public class ShamblerAnimatorEvents : MonoBehaviour
{
	public ShamblerBehavior shamblerBehavior;
	public Animator anim;
	
	public void CarryEventTeleportToDimension() {
		if(anim.GetCurrentAnimatorStateInfo(0).IsName("ShamblerCarry")){
			shamblerBehavior.MoveToShamblerDimension();
		}
	}
	
	public void ExitEventDropPlayer() {
		if(anim.IsInTransition(0)){
			shamblerBehavior.LetGo();
		}
	}
	
	public void ExitEventDestroySelf() {
		if(anim.GetCurrentAnimatorStateInfo(0).IsName("ShamblerExit")){
			shamblerBehavior.DeleteSelf();
		}
	}
}
