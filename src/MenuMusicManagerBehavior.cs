/*
 * Keeps a single menu music player alive across scene loads, fading its volume toward silence once
 * the main game scene loads and toward full otherwise.
 */
using UnityEngine;

public class MenuMusicManagerBehavior : MonoBehaviour {

	public static MenuMusicManagerBehavior singleton = null;

	public AudioSource myAudioSource;

	// Use this for initialization
	void Start () {
		if (MenuMusicManagerBehavior.singleton != null) {
			Destroy (this.gameObject);
			return;
		} else {
			MenuMusicManagerBehavior.singleton = this;
		}
		DontDestroyOnLoad (this.gameObject);
	}

	public void StartMusic () {
		myAudioSource.Play ();
	}
	
	// Update is called once per frame
	void Update () {
		if (NetworkManagerBehavior.loadedMainGameScene) {
			// Lerping 10% of the way each frame from 1 reaches 0.9, 0.81, and so on, dropping
			// under 0.01 after about 44 frames.
			myAudioSource.volume = Mathf.Lerp (myAudioSource.volume, 0f, 0.1f);
		} else {
			myAudioSource.volume = Mathf.Lerp (myAudioSource.volume, 1f, 0.1f);
		}

		if (myAudioSource.volume < .01f) {
			// Clearing the static reference lets a later instance become the player again instead
			// of destroying itself in Start.
			MenuMusicManagerBehavior.singleton = null;
			Destroy (this.gameObject);
		}
	}

}
