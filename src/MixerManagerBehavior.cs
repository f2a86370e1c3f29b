/*
 * Connects three UI sliders to exposed AudioMixer parameters through the static OptionsData
 * volumes. Awake loads saved data when all three volumes are zero, treating that as not yet
 * loaded. Start then copies the volumes onto the sliders and the mixer. Slider callbacks write
 * each new value to OptionsData and the mixer at once, and SaveMixerVolumes or ResetToDefaults
 * persists them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MixerManagerBehavior : MonoBehaviour {

	public AudioMixer masterMixer;
	public Slider musicSlider;
	public Slider FXSlider;
	public Slider MasterSlider;

	void Awake () {

		// If the saved volumes really are all zero, this load repeats on every Awake and yields
		// the same zeros.
		if (OptionsData.saveFXVolume == 0.0f && OptionsData.saveMusicVolume == 0.0f && OptionsData.saveMasterVolume == 0.0f) {
			OptionsData.LoadStatData ();
			Debug.Log ("Music volume: " + OptionsData.saveMusicVolume);
			Debug.Log ("Sound volume: " + OptionsData.saveFXVolume);
			Debug.Log ("Master volume: " + OptionsData.saveMasterVolume);
			StartSliders ();
			Debug.Log ("Music volume: " + OptionsData.saveMusicVolume);
			Debug.Log ("Sound volume: " + OptionsData.saveFXVolume);
			Debug.Log ("Master volume: " + OptionsData.saveMasterVolume);
		}
	}

	// Use this for initialization
	void Start () {
		Initialize ();
	}

	void Initialize () {
		StartSliders ();
		// With all three volumes at zero, the mixer keeps the values it already had rather than
		// being set to zero.
		if (OptionsData.saveFXVolume != 0.0f || OptionsData.saveMusicVolume != 0.0f || OptionsData.saveMasterVolume != 0.0f) {
			masterMixer.SetFloat ("MasterVolume", OptionsData.saveMasterVolume);
			masterMixer.SetFloat ("MusicVolume", OptionsData.saveMusicVolume);
			masterMixer.SetFloat ("SoundVolume", OptionsData.saveFXVolume);
		}
	}

	public void UpdateMusicVolume () {
		OptionsData.saveMusicVolume = musicSlider.value;
		masterMixer.SetFloat ("MusicVolume", OptionsData.saveMusicVolume);
	}

	public void UpdateFXVolume () {
		OptionsData.saveFXVolume = FXSlider.value;
		masterMixer.SetFloat ("SoundVolume", OptionsData.saveFXVolume);
	}

	public void UpdateMasterVolume () {
		OptionsData.saveMasterVolume = MasterSlider.value;
		masterMixer.SetFloat ("MasterVolume", OptionsData.saveMasterVolume);
	}

	public void StartSliders () {
		// Only musicSlider is checked, so a scene without the sliders skips the copy entirely.
		if (musicSlider != null) {
			musicSlider.value = OptionsData.saveMusicVolume;
			FXSlider.value = OptionsData.saveFXVolume;
			MasterSlider.value = OptionsData.saveMasterVolume;
		}
	}

	public void SaveMixerVolumes () {
		OptionsData.SaveStatData ();
	}

	public void ResetToDefaults () {
		// Resetting the sliders alone would not update OptionsData or the mixer, so the three
		// Update calls and a save follow.
		musicSlider.value = 0f;
		FXSlider.value = 0f;
		MasterSlider.value = 0f;

		UpdateMusicVolume ();
		UpdateFXVolume ();
		UpdateMasterVolume ();
		OptionsData.SaveStatData ();
	}

}
