/*
 * Keeps the swap switch animation in step with the cannon console's ammo type. usingMachineGun is
 * true for BULLET and false for any other type, and the Animator is written only on change.
 */
using UnityEngine;

public class WeaponsCanvasSwapSwitchBehavior : MonoBehaviour 
{
	private Animator anim;
	private int boolHash;
	private bool usingMachineGun = true;

	private void Start()
	{
		anim = GetComponent<Animator>();
		boolHash = Animator.StringToHash("usingMachineGun");
	}

	private void Update()
	{
		if (GameControllerBehavior.cannon != null && GameControllerBehavior.cannon.GetComponent<CannonBehaviour> ().myConsole != null) {
			usingMachineGun = GameControllerBehavior.cannon.GetComponent<CannonBehaviour> ().myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.BULLET;
			if (anim.GetBool (boolHash) != usingMachineGun) {
				anim.SetBool (boolHash, usingMachineGun);
			}
		}
	}
}
