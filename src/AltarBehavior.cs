/*
 * Altar pickup that registers itself as GameControllerBehavior.altar at start and can show its
 * phonograph and play its portal sound.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AltarBehavior : PickupParent {
	public Transform itemPlacement;
	public AudioSource portalSound;
	public GameObject phonograph;

	private void Start() {
		this.turnInvisibleAfterPickup = false;
		GameControllerBehavior.altar = this;
	}

	public override void PickUpObject(GameObject playerPickingUp) {
		// Only a server-side local player sends the pickup command, and only once; otherwise
		// nothing happens.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
			if (this.pickedUp == false) {
				NetworkManagerBehavior.myPlayerNetworking.CallCmdSetAltarPickup(playerPickingUp);
			}
		}
	}

	public void ShowPhonograph() {
		this.phonograph.SetActive(true);
	}

   public void PlayPortalSound() {
      this.portalSound.Play();
   }
}
