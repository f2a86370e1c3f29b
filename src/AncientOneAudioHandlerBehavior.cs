/*
 * Plays the boss music from start, fades it out on game over, and plays the door sound on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AncientOneAudioHandlerBehavior : NetworkBehaviour {

	[Header("Rig these up")]
	public AudioSource musicSource;
	public AudioSource doorSoundSource;

	private AncientOneBossBehavior bossBehavior;

	// Use this for initialization
	void Start () {
		this.bossBehavior = this.GetComponent<AncientOneBossBehavior>();
		this.musicSource.Play();
		NetworkManagerBehavior.OnGameOver += StopMusic;
	}

	/// <summary>
	/// Stopping the fade and unsubscribing from the static event keeps callbacks off a destroyed
	/// object.
	/// </summary>
	void OnDestroy() {
		this.StopAllCoroutines();
		NetworkManagerBehavior.OnGameOver -= StopMusic;
	}

	public void StopMusic() {
		this.StartCoroutine(this.FadeOutMusic());
	}

	IEnumerator FadeOutMusic() {
		// Each frame takes a Time.deltaTime share of the remaining volume, e.g. 1.0 at 60 fps
		// becomes about 0.983, so the fade slows until below 0.02.
		while (musicSource.volume > 0.02f) {
			float newVol = Mathf.Lerp(musicSource.volume, 0.0f, Time.deltaTime);
			musicSource.volume = newVol;
			yield return null;
		}
		musicSource.Stop();
	}

	public void PlayDoorSound() {
		this.doorSoundSource.Play();
	}
}
