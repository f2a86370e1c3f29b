/*
 * Exposes one method that plays the assigned chewing audio source.
 */
using UnityEngine;

public class StargazerPlayChewingSound : MonoBehaviour
{
	public AudioSource chewingSound;

	public void PlayChewingSound()
	{
		chewingSound.Play();
	}
}
