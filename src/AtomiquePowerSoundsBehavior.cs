/*
 * Plays four assigned audio sources for a power system: a looping running sound, a looping alarm
 * that can be stopped, and two single blasts. Each method logs an error instead of playing when
 * its source is unassigned.
 */
using UnityEngine;

public class AtomiquePowerSoundsBehavior : MonoBehaviour {

	public AudioSource runningSound;
	public AudioSource alarmSound;
	public AudioSource meltdownBlastSound;
	public AudioSource purgeBlastSound;

	public void StartRunningAtomiqueSounds () {
		if (runningSound != null) {
			// Loop is set on every call, so the sound repeats even if the source was configured
			// without looping.
			runningSound.loop = true;
			runningSound.Play ();
		} else {
			Debug.LogError ("AudioSource runningSound was null when running AtomiquePowerSoundsBehavior.StartRunningAtomiqueSounds()");
		}
	}

	public void PlayAlarm () {
		if (alarmSound != null) {
			alarmSound.loop = true;
			alarmSound.Play ();
		} else {
			Debug.LogError ("AudioSource alarmSound was null when running AtomiquePowerSoundsBehavior.PlayAlarm()");
		}
	}

	public void StopAlarm () {
		if (alarmSound != null) {
			alarmSound.Stop ();
		} else {
			Debug.LogError ("AudioSource alarmSound was null when running AtomiquePowerSoundsBehavior.StopAlarm()");
		}
	}

	/// <summary>
	/// The blasts keep whatever loop setting their sources already have.
	/// </summary>
	public void PlayMeltdownBlast () {
		if (meltdownBlastSound != null) {
			meltdownBlastSound.Play ();
		} else {
			Debug.LogError ("AudioSource meltdownBlastSound was null when running AtomiquePowerSoundsBehavior.PlayMeltdownBlast()");
		}
	}

	public void PlayPurgeBlast () {
		if (purgeBlastSound != null) {
			purgeBlastSound.Play ();
		} else {
			Debug.LogError ("AudioSource purgeBlastSound was null when running AtomiquePowerSoundsBehavior.PlayPurgeBlast()");
		}
	}
}
