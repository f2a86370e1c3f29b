using UnityEngine;

/// <summary>
/// myParticleSystem must be assigned before PlayParticle or StopParticle runs.
/// </summary>
public class ParticleAnimationEvent : MonoBehaviour {
    public ParticleSystem myParticleSystem;

    public void PlayParticle() {
        myParticleSystem.Play();
    } // end of PlayParticle method

    public void StopParticle() {
        myParticleSystem.Stop();
    } // end of StopParticle method
} // end of ParticleAnimationEvent Class
