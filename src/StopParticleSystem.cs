using UnityEngine;

/// <summary>
/// Gets rid of particle-system bursts that would begin the first instant you load in.
/// </summary>
public class StopParticleSystem : MonoBehaviour {

    // Use this for initialization
    void Start () {
		ParticleSystem myPartSys = GetComponent<ParticleSystem>();
		// true also stops child particle systems.
		myPartSys.Stop(true);
    }
	
}
