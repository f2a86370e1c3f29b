/*
 * Plays the traveller's exit. Two seconds after Start the particles grow and speed up. At four
 * seconds they stop, the object hides and the scene at build index 2 loads.
 */
using UnityEngine;

public class TimeTravellerDisappear : MonoBehaviour
{

    private ParticleSystem particles;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        Invoke("Disappear", 4.0f);
        Invoke("ParticleIncrease", 2.0f);
    }

    void Update()
    {
    }

    void ParticleIncrease()
    {
        particles.startSize = 1.0f;
        particles.startSpeed = 13.0f;
    }

    void Disappear()
    {
        particles.startSize = 10.0f;
        particles.Stop();
        gameObject.SetActive(false);
        Application.LoadLevel(2);
    }
}
