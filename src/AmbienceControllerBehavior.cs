/*
 * Sets the ambience AudioSource to full volume when the local player enters a cave, and back to
 * the starting volume when they leave the cave or rise above water level.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AmbienceControllerBehavior : MonoBehaviour {

	public AudioSource myAudioSource;
	public float originalVolume;

	// Use this for initialization
	void Start () {
		this.myAudioSource = this.GetComponent<AudioSource>();
		// TurnDownAmbience restores this value, so it must be read before any handler changes the
		// volume.
		this.originalVolume = this.myAudioSource.volume;
		InteriorCameraBehavior.OnMyPlayerInCave += TurnUpAmbience;
		InteriorCameraBehavior.OnMyPlayerOutOfCave += TurnDownAmbience;
		InteriorCameraBehavior.OnMyPlayerAboveWaterLevel += TurnDownAmbience;
	}

	/// <summary>
	/// Unsubscribing from the static events stops them calling into a disabled component.
	/// </summary>
	void OnDisable() {
		InteriorCameraBehavior.OnMyPlayerInCave -= TurnUpAmbience;
		InteriorCameraBehavior.OnMyPlayerOutOfCave -= TurnDownAmbience;
		InteriorCameraBehavior.OnMyPlayerAboveWaterLevel -= TurnDownAmbience;
	}

	public void TurnUpAmbience() {
		this.myAudioSource.volume = 1.0f;
	}

	public void TurnDownAmbience() {
		this.myAudioSource.volume = this.originalVolume;
	}

	public void TurnOffAmbience() {
		this.myAudioSource.volume = 0.0f;
	}
}
