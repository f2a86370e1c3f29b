/*
 * Blends the master AudioMixer between three listening states (interior, exterior and cave) in
 * response to static camera events, and fades the sound effect groups out on game over. Update
 * copies five exposed mixer parameters into public fields every frame. The coroutines read those
 * fields, step each parameter 5% toward its target and write it back, so each step builds on the
 * value Update last read. The changingTo flags are shared: each SetAudioTo method raises its own
 * flag and lowers the other two, so any older transition coroutine leaves its loop at its next
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/* Attach to master AudioManager gameObject in each level, and rig everything up.
 * Manages between the two filter settings: Exterior (camera zoomed out) and Interior (camera zoomed in).
 */ 
public class AudioManagerBehavior : MonoBehaviour 
{
	[Header("Properties which must be rigged")]
	public AudioMixer masterMixer;
	float musicVolume;

	[Header("Properties to watch for debugging")]
	public float interiorSoundsVol;
	public float exteriorSoundsVol;
	public float caveDelayVol;
	public float interiorSoundsLPCutoff;
	public float exteriorSoundsLPCutoff;
	public bool changingToExteriorAudio;
	public bool changingToInteriorAudio;
	public bool changingToCaveAudio;

	/// <summary>
	/// Cutoffs are low-pass frequencies in Hz and delay volumes are in dB, with -80 dB used as
	/// silence.
	/// </summary>
	[Header("Adjustable settings")]

	[Range(1f, 22000f)]
	public float interiorLPCutoffZoomIn = 22000f;

	[Range(1f, 22000f)]
	public float interiorLPCutoffZoomOut = 2000f;

	[Range(1f, 22000f)]
	public float interiorLPCutoffCave = 2500f;

	[Range(1f, 22000f)]
	public float exteriorLPCutoffZoomIn = 2000f;

	[Range(1f, 22000f)]
	public float exteriorLPCutoffZoomOut = 5000f;

	[Range(-80f, 0f)]
	public float delayVolumeInCave = -7f;

	[Range(-80f, 0f)]
	public float delayVolumeOutOfCave = -80f;


	void Start()
	{
		// Both fades hang off the same game-over event, and OnDestroy removes every handler added
		// here so that the static events stop calling into a destroyed object.
		NetworkManagerBehavior.OnGameOver += TurnOffInteriorSFX;
		NetworkManagerBehavior.OnGameOver += TurnOffExteriorSFX;

		//Subscribe to camera events.
		InteriorCameraBehavior.OnZoomIn += SetAudioToInterior;
		InteriorCameraBehavior.OnZoomOut += SetAudioToExterior;
		InteriorCameraBehavior.OnMyPlayerInCave += SetAudioToCave;
		// Leaving the cave and rising above the water level both return to the interior mix.
		InteriorCameraBehavior.OnMyPlayerOutOfCave += SetAudioToInterior;
		InteriorCameraBehavior.OnMyPlayerAboveWaterLevel += SetAudioToInterior;

		//Set audio values in scene.
		ResetAudioValues();
	}


	void OnDestroy()
	{
		NetworkManagerBehavior.OnGameOver -= TurnOffInteriorSFX;
		NetworkManagerBehavior.OnGameOver -= TurnOffExteriorSFX;		
		
		//Unsubscribe from camera events.
		InteriorCameraBehavior.OnZoomIn -= SetAudioToInterior;
		InteriorCameraBehavior.OnZoomOut -= SetAudioToExterior;
		InteriorCameraBehavior.OnMyPlayerInCave -= SetAudioToCave;
		InteriorCameraBehavior.OnMyPlayerOutOfCave -= SetAudioToInterior;
		InteriorCameraBehavior.OnMyPlayerAboveWaterLevel -= SetAudioToInterior;
	}


	void Update()
	{
		// These reads have to keep running, because the lerp coroutines take these fields as their
		// current values; each name must match a parameter exposed on the mixer.
		masterMixer.GetFloat("InteriorSoundsVolume", out interiorSoundsVol);
		masterMixer.GetFloat("ExteriorSoundsVolume", out exteriorSoundsVol);
		masterMixer.GetFloat("InteriorSoundsLPCutoff", out interiorSoundsLPCutoff);
		masterMixer.GetFloat("ExteriorSoundsLPCutoff", out exteriorSoundsLPCutoff);
		masterMixer.GetFloat("CaveDelayVolume", out caveDelayVol);
	}


	public void TurnOffInteriorSFX()
	{
		StartCoroutine("FadeOutInteriorSFX");
	}


	public void TurnOffExteriorSFX()
	{
		StartCoroutine("FadeOutExteriorSFX");
	}


	void SetAudioToInterior()
	{
		changingToInteriorAudio = true;
		changingToExteriorAudio = false;
		changingToCaveAudio = false;
		StartCoroutine("LerpCutoffToInterior");
	}


	void SetAudioToExterior()
	{
		changingToExteriorAudio = true;
		changingToInteriorAudio = false;
		changingToCaveAudio = false;
		StartCoroutine("LerpCutoffToExterior");
	}


	void SetAudioToCave()
	{
		changingToExteriorAudio = false;
		changingToInteriorAudio = false;
		changingToCaveAudio = true;
		StartCoroutine("LerpCutoffToCave");
	}


	IEnumerator FadeOutInteriorSFX()
	{
		// After a one-second hold, each frame moves the volume 5% of the remaining way toward -80
		// dB, for example 0 to -4 to -7.8 dB.
		yield return new WaitForSeconds(1f);

		while(interiorSoundsVol > -80f)
		{
			float desiredIntSoundsVol = Mathf.Lerp(interiorSoundsVol, -80f, 0.05f);
			masterMixer.SetFloat("InteriorSoundsVolume", desiredIntSoundsVol);
			yield return null;
		}
	}


	IEnumerator FadeOutExteriorSFX()
	{
		yield return new WaitForSeconds(1f);

		while(exteriorSoundsVol > -80f)
		{
			float desiredIntSoundsVol = Mathf.Lerp(exteriorSoundsVol, -80f, 0.05f);
			masterMixer.SetFloat("ExteriorSoundsVolume", desiredIntSoundsVol);
			yield return null;
		}
	}


	IEnumerator LerpCutoffToExterior()
	{
		// Loops until all three parameters are within tolerance (5 Hz for the cutoffs, 0.05 dB for
		// the delay) or another SetAudioTo call clears the flag. Each frame closes 5% of the
		// remaining gap, so with the defaults the exterior cutoff goes from 2000 to 2150 to about
		// 2292 Hz on its way to 5000.
		while(changingToExteriorAudio)
		{
			bool needsAnotherFrame = false;
			//ExteriorSFX
			if(Mathf.Abs(exteriorSoundsLPCutoff - exteriorLPCutoffZoomOut) > 5f)
			{
				float desiredExtCutoff = Mathf.Lerp(exteriorSoundsLPCutoff, exteriorLPCutoffZoomOut, 0.05f);
				masterMixer.SetFloat("ExteriorSoundsLPCutoff", desiredExtCutoff);
				needsAnotherFrame = true;
			}
			//InteriorSFX
			if(Mathf.Abs(interiorSoundsLPCutoff - interiorLPCutoffZoomOut) > 5f)
			{
				float desiredIntCutoff = Mathf.Lerp(interiorSoundsLPCutoff, interiorLPCutoffZoomOut, 0.05f);
				masterMixer.SetFloat("InteriorSoundsLPCutoff", desiredIntCutoff);
				needsAnotherFrame = true;
			}
			//DelayPlaySounds
			if(Mathf.Abs(delayVolumeOutOfCave - caveDelayVol) > 0.05f)
			{
				float desiredCaveDelayVol = Mathf.Lerp(caveDelayVol, delayVolumeOutOfCave, 0.05f);
				masterMixer.SetFloat("CaveDelayVolume", desiredCaveDelayVol);
				needsAnotherFrame = true;
			}
			// Clearing the flag here ends the loop after this frame's yield.
			if(!needsAnotherFrame)
			{
				changingToExteriorAudio = false;
			}

			yield return null;

		}
	}


	IEnumerator LerpCutoffToInterior()
	{
		// When zoomed in, the interior group opens to its zoom-in cutoff (22000 Hz by default),
		// the exterior group is muffled to 2000 Hz and the cave delay is pulled to its out-of-cave
		// level.
		while(changingToInteriorAudio)
		{
			bool needsAnotherFrame = false;
			//ExteriorSFX
			if(Mathf.Abs(exteriorSoundsLPCutoff - exteriorLPCutoffZoomIn) > 5f)
			{
				float desiredExtCutoff = Mathf.Lerp(exteriorSoundsLPCutoff, exteriorLPCutoffZoomIn, 0.05f);
				masterMixer.SetFloat("ExteriorSoundsLPCutoff", desiredExtCutoff);
				needsAnotherFrame = true;
			}
			//InteriorSFX
			if(Mathf.Abs(interiorSoundsLPCutoff - interiorLPCutoffZoomIn) > 5f)
			{
				float desiredIntCutoff = Mathf.Lerp(interiorSoundsLPCutoff, interiorLPCutoffZoomIn, 0.05f);
				masterMixer.SetFloat("InteriorSoundsLPCutoff", desiredIntCutoff);
				needsAnotherFrame = true;
			}
			//DelayPlaySounds
			if(Mathf.Abs(delayVolumeOutOfCave - caveDelayVol) > 0.05f)
			{
				float desiredCaveDelayVol = Mathf.Lerp(caveDelayVol, delayVolumeOutOfCave, 0.05f);
				masterMixer.SetFloat("CaveDelayVolume", desiredCaveDelayVol);
				needsAnotherFrame = true;
			}
			if(!needsAnotherFrame)
			{
				changingToInteriorAudio = false;
			}

			yield return null;
		}
	}


	IEnumerator LerpCutoffToCave()
	{
		// The cave mix keeps the exterior group at its zoom-in cutoff, muffles the interior group
		// to interiorLPCutoffCave and raises the delay to delayVolumeInCave (-7 dB by default).
		while(changingToCaveAudio)
		{
			bool needsAnotherFrame = false;

			//ExteriorSFX
			if(Mathf.Abs(exteriorSoundsLPCutoff - exteriorLPCutoffZoomIn) > 5f)
			{
				float desiredExtCutoff = Mathf.Lerp(exteriorSoundsLPCutoff, exteriorLPCutoffZoomIn, 0.05f);
				masterMixer.SetFloat("ExteriorSoundsLPCutoff", desiredExtCutoff);
				needsAnotherFrame = true;
			}
			//InteriorSFX
			if(Mathf.Abs(interiorSoundsLPCutoff - interiorLPCutoffCave) > 5f)
			{
				float desiredIntCutoff = Mathf.Lerp(interiorSoundsLPCutoff, interiorLPCutoffCave, 0.05f);
				masterMixer.SetFloat("InteriorSoundsLPCutoff", desiredIntCutoff);
				needsAnotherFrame = true;
			}
			//DelayPlaySounds
			if(Mathf.Abs(delayVolumeInCave - caveDelayVol) > 0.05f)
			{
				float desiredCaveDelayVol = Mathf.Lerp(caveDelayVol, delayVolumeInCave, 0.05f);
				masterMixer.SetFloat("CaveDelayVolume", desiredCaveDelayVol);
				needsAnotherFrame = true;
			}
			if(!needsAnotherFrame)
			{
				changingToCaveAudio = false;
			}

			yield return null;
		}
	}


	void ResetAudioValues()
	{
		// Begins the interior transition, then puts both group volumes back at 0 dB, which clears
		// any earlier fade-out.
		SetAudioToInterior();
		masterMixer.SetFloat("InteriorSoundsVolume", 0f);
		masterMixer.SetFloat("ExteriorSoundsVolume", 0f);
	}
}
