/*
 * Drives the volume and stereo pan of one or more audio sources from their position relative to an
 * orthographic camera, which is interior or exterior depending on SourceType. FindMyCamera polls
 * until the matching static camera exists. Once it does, two coroutines recompute a target volume
 * and a target pan every 0.05 s from the camera size and offset. Update refreshes the camera size
 * each frame and eases every source toward those targets, scaling the volume per source by
 * volumeMultipliers, which other scripts can also change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Put on each gameObject with an Audio Source. Will handle the volume, pan, etc. of the Audio Source based on various characteristics.
 */
public class AudioSourceHandler : MonoBehaviour 
{
	[Header("Properties which MUST be rigged")]
	public SourceType mySourceType;

	[Header("Each audio source must have an accompanying volume multiplier between 0 and 1")]
	public AudioSource[] myAudioSources;
	public float[] volumeMultipliers;

	[Header("Self-Rigging Properties")]
	public Camera listenerCamera;
	public float cameraSize;
	private float desiredVolume;
	private float desiredPitch;
	private float desiredPan;
	private float distSquaredToCamera;
	private float xDistToCamera;

	[Header("Debug tools")]
	public bool playSourceClipNow;

	void Awake()
	{
		// If the counts differ, the multiplier array is rebuilt with one entry per source, each at
		// 1, so the per-source indexing in SetAudioSourceParameters stays in range.
		if(volumeMultipliers.Length != myAudioSources.Length)
		{
			Debug.LogError("AudioSourceHandler for " + gameObject + " does not have same number of volume multipliers as it does audio sources. Setting volume multiplier to 1");
			volumeMultipliers = new float[myAudioSources.Length];
			for(int i = 0; i < volumeMultipliers.Length; i++)
			{
				volumeMultipliers[i] = 1f;
			}
		}
		foreach(AudioSource source in myAudioSources)
		{
			// Starting at silence lets the per-frame lerp fade the sources in once targets exist.
			source.volume = 0f;
		}
	}


	void Start()
	{
		FindMyCamera();
	}


	void OnDisable()
	{
		CancelInvoke();
		StopAllCoroutines();
	}


	void Update()
	{
		if(myAudioSources.Length > 0)
		{
			SetCamSize();
			SetAudioSourceParameters();

		if(playSourceClipNow)
		{
			myAudioSources[0].Play();
			playSourceClipNow = false;
		}
		}
	}


	void SetAudioSourceParameters()
	{
		for(int i = 0; i < myAudioSources.Length; i++)
			{
				// Each frame closes 25% of the gap, so a volume moving from 0 toward 0.8 goes 0.2,
				// 0.35, about 0.46.
				myAudioSources[i].volume = Mathf.Lerp(myAudioSources[i].volume, desiredVolume* volumeMultipliers[i], 0.25f);
				myAudioSources[i].panStereo = Mathf.Lerp(myAudioSources[i].panStereo, desiredPan, 0.25f);
			}
	}

	void SetCamSize()
	{
		if(listenerCamera != null)
		{
			cameraSize = listenerCamera.orthographicSize;
		}
	}


	IEnumerator SetDesiredVolume()
	{
		while(listenerCamera != null)
		{
			distSquaredToCamera = ((listenerCamera.transform.position.x - transform.position.x)) * ((listenerCamera.transform.position.x - transform.position.x)) 
									+ ((listenerCamera.transform.position.y - transform.position.y)) * ((listenerCamera.transform.position.y - transform.position.y));
			// Falloff is inverse-square, scaled by the camera size: size 5 at 10 units gives
			// 25/100 = 0.25. At zero distance the float division gives infinity, which clamps to
			// 1.
			float preClampVolume = ((cameraSize/1f) * (cameraSize/1f)) / (distSquaredToCamera);
			desiredVolume = Mathf.Clamp(preClampVolume, 0f, 1f);
			yield return new WaitForSeconds(0.05f);
		}
	}

	
	IEnumerator SetDesiredPan()
	{
		while(listenerCamera != null)
		{
			xDistToCamera = transform.position.x - listenerCamera.transform.position.x;
			// Full pan is reached at a horizontal offset of four camera sizes; with size 5 and the
			// source 10 units to the right, pan is 10/20 = 0.5.
			float preClampPan = xDistToCamera/(cameraSize * 4f);
			desiredPan = Mathf.Clamp(preClampPan, -1f, 1f);
			yield return new WaitForSeconds(0.05f);	
		}
	}


	void FindMyCamera()
	{
		if(mySourceType == SourceType.INTERIOR)
		{
			if(InteriorCameraBehavior.interiorCamera != null)
			{
				listenerCamera = InteriorCameraBehavior.interiorCamera;
				StartHandlingAudio();
			}
			else
			{
				// Retries every 0.3 s until the camera is registered; the CancelInvoke in
				// OnDisable stops this retry.
				Invoke("FindMyCamera", 0.3f);
			}
		}
		else
		{
			if(ExteriorCameraVariables.extCamera != null)
			{
				listenerCamera = ExteriorCameraVariables.extCamera;
				StartHandlingAudio();
			}
			else
			{
				Invoke("FindMyCamera", 0.3f);
			}
		}
	}


	void StartHandlingAudio()
	{
		cameraSize = listenerCamera.orthographicSize;
		StartCoroutine("SetDesiredVolume");
		StartCoroutine("SetDesiredPan");
	}


	public enum SourceType {INTERIOR, EXTERIOR};
}
