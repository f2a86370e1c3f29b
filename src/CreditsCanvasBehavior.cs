/*
 * Registers itself with GameControllerBehavior on start so the credits scroll and music can be
 * triggered elsewhere; starting the music silences the audio manager's exterior and interior
 * effects, and stopping it fades the volume out before halting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsCanvasBehavior : MonoBehaviour {

    public Animator creditsAnim;
    public AudioSource creditsMusic;

    // Use this for initialization
    void Start()
    {
        GameControllerBehavior.credits = this;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void RunCreditsAnimation()
    {
        creditsAnim.SetTrigger("ScrollUp");
    }

    public void PlayCreditsMusic()
    {
        creditsMusic.Play();
        AudioManagerBehavior aManager = FindObjectOfType<AudioManagerBehavior>();
        aManager.TurnOffExteriorSFX();
        aManager.TurnOffInteriorSFX();
    }

    public void StopCreditsMusic()
    {
        StartCoroutine(FadeOutCredits());
    }

    IEnumerator FadeOutCredits()
    {
        while(creditsMusic.volume > 0.02f)
        {
            // Each frame the volume closes a deltaTime fraction of the gap to zero, so the fade
            // slows as it nears the 0.02 cutoff.
            creditsMusic.volume = Mathf.Lerp(creditsMusic.volume, 0f, Time.deltaTime);
            yield return null;
        }

        creditsMusic.Stop();
    }
}
