/*
 * Plays the shoot sound when the cannon animation fires its event.
 */
using UnityEngine;

public class MechCannonPlayShootSound : MonoBehaviour {

	public AudioSource shootSound;

	public void AnimationEventPlayShootSound () {
		shootSound.Play ();
	}

}
