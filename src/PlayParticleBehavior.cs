/*
 * Caches its ParticleSystem on Start so PlayParticle can start it on demand.
 */
using UnityEngine;

public class PlayParticleBehavior : MonoBehaviour
{
    ParticleSystem myParticle;

	// Use this for initialization
	void Start ()
    {
        myParticle = GetComponent<ParticleSystem>();
	}

    public void PlayParticle()
    {
        myParticle.Play();
    }

}
