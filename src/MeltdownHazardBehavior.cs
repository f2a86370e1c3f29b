using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class MeltdownHazardBehavior : NetworkBehaviour {

	/// <summary>
	/// The animator - to destroy the hazard once the animation has finished.
	/// </summary>
	private Animator myAnim;

	/// <summary>
	/// The interior enemy attack behavior - only the server is to damage players, so disable it on the client.
	/// </summary>
	private InteriorEnemyAttackBehavior ieab;
	
	/// <summary>
	/// When all components are ready and this object is spawned, begin listening for the end of the animation in order to self-destruct.
	/// </summary>
	public override void OnStartClient () {
		
		base.OnStartClient ();
		
		//Get the up-to-date Animator component
		myAnim = GetComponentInChildren<Animator> ();
		
		//Get the interior enemy attack behavior
		ieab = GetComponentInChildren<InteriorEnemyAttackBehavior> ();
		
		//Start waiting for the end of the animation
		StartCoroutine (StopOnAnimationEnd ());

		//Shake the cameras
		if  (GameControllerBehavior.exteriorCameraFollower != null) {
			// Either camera follower may be absent, so each is checked on its own.
			GameControllerBehavior.exteriorCameraFollower.ShakeGentle ();
		}
		if  (GameControllerBehavior.interiorCameraFollower != null) {
			GameControllerBehavior.interiorCameraFollower.ShakeGentle ();
		}
	}

	/// <summary>
	/// When the animation has finished playing, destroy yourself.
	/// </summary>
	IEnumerator StopOnAnimationEnd () {
		
		// normalizedTime reaches 1 at the end of the first play of the layer 0 state, so a looping
		// clip still ends the hazard after one pass.
		while (myAnim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1f) {
			yield return null;	//wait until the end of the frame
		}
		
		// Only the server may destroy a networked object. Clients just hide the hazard and stop
		// its attack until the server's destroy reaches them.
		if (isServer) {
			NetworkServer.Destroy (this.gameObject);
		} else { // if this is the client, stop listening to the players for collisions
			ieab.enabled = false;
			myAnim.enabled = false;
			GetComponentInChildren<SpriteRenderer> ().enabled = false;
		}
	}
}
