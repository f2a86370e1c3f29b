/*
 * Exposes parameterless methods that animation events can call to play or stop four audio sources
 * and to fade two of them. The fades never set AudioSource.volume directly: each frame they step
 * one entry of the linked AudioSourceHandler's volumeMultipliers array, index 0 for the first
 * source and 1 for the second, and the handler applies that multiplier to its own sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioAnimationEvent : MonoBehaviour 
{
	public AudioSource audioSource1;
	public AudioSource audioSource2;
	public AudioSource dingSound;
	public AudioSource burstSound;
	
	public AudioSourceHandler myHandler;

	//The max volumes of the audio sources, in case we need to fade them out with anim event.
	public float audioSource1MaxVolume = 1f;
	public float audioSource2MaxVolume = 1f;

	public float audioSource1FadeInSpeed = 1f;
	public float audioSource2FadeInSpeed = 1f;
	public float audioSource1FadeOutSpeed = 1f;
	public float audioSource2FadeOutSpeed = 1f;


	void Start() 
	{
		// Overwrites the inspector values with whatever volume each source has when Start runs,
		// and that becomes the fade-in target.
		audioSource1MaxVolume = audioSource1.volume;
		audioSource2MaxVolume = audioSource2.volume;
	}

    public void PlayAudioSource1()
    {
    	audioSource1.Play();
    }

    public void PlayAudioSource2()
    {
    	audioSource2.Play();
    }

    public void PlayDing()
    {
    	dingSound.Play();
    }

    public void PlayBurst()
    {
    	burstSound.Play();
    }

    public void StopAudioSource1()
    {
    	audioSource1.Stop();
    }

    public void StopAudioSource2()
    {
    	audioSource2.Stop();
    }
    
    public void FadeInAudioSource1()
    {
    	audioSource1.Play();
    	// Playback starts first so that the rising multiplier is heard.
    	StartCoroutine(FadeAudioSource(0, audioSource1MaxVolume, audioSource1FadeInSpeed));
    }

    public void FadeOutAudioSource1()
    {
    	StartCoroutine(FadeAudioSource(0, 0f, audioSource1FadeOutSpeed, true));
    }

    public void FadeOutAudioSource2()
    {
    	StartCoroutine(FadeAudioSource(1, 0f, audioSource2FadeOutSpeed, true));
    }

    IEnumerator FadeAudioSource(int volMultiplierInd, float desiredFinal, float fadeSpeed, bool stopOnEndCoroutine = false)
    {
    	float deltaVol = Mathf.Abs(myHandler.volumeMultipliers[volMultiplierInd] - desiredFinal);
    	while(deltaVol > 0.02f)
    	{
    		// t is deltaTime*60*fadeSpeed, which is about fadeSpeed at 60 fps, and Lerp clamps t
    		// to 1, so fadeSpeed 1 reaches the target in one frame; at 0.1 a fade-out goes 1, 0.9,
    		// 0.81 and so on, stopping once within 0.02.
    		float desiredVol = Mathf.Lerp(myHandler.volumeMultipliers[volMultiplierInd], desiredFinal, Time.deltaTime * 60f * fadeSpeed);
    		myHandler.volumeMultipliers[volMultiplierInd] = desiredVol;
    		deltaVol = Mathf.Abs(myHandler.volumeMultipliers[volMultiplierInd] - desiredFinal);
    		yield return null;
    	}
    	// The stop comes only after the loop, so a fade-out reaches near silence before the
    	// handler's source at the same index is cut.
    	if(stopOnEndCoroutine) myHandler.myAudioSources[volMultiplierInd].Stop();
    }
}
