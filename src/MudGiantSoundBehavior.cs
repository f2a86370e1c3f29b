/*
 * Plays the mud giant's sounds. The suction sound starts only if it is not already playing, and it
 * is stopped before any sleep, wake-up or aggro sound plays.
 */
using UnityEngine;

public class MudGiantSoundBehavior : MonoBehaviour {

    public AudioSource sleepSound;
    public AudioSource wakeUpSound;
    public AudioSource suctionSound;
    public AudioSource aggroSound;

    public void PlaySleepSound()
    {
        if(suctionSound.isPlaying)
            suctionSound.Stop();
        sleepSound.Play();
    }

    public void PlaySuctionSound()
    {
        if(!suctionSound.isPlaying)
            suctionSound.Play();
    }

    public void PlayWakeUpSound()
    {
        if(suctionSound.isPlaying)
            suctionSound.Stop();
        wakeUpSound.Play();
    }

    public void PlayAggroSound()
    {
        if(suctionSound.isPlaying)
            suctionSound.Stop();
        aggroSound.Play();
    }
}
