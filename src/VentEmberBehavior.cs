/*
 * A vent ember particle that caches its SpriteRenderer and hands itself back to ParticleFactory
 * under VENT_EMBER.
 */
using UnityEngine;

public class VentEmberBehavior : MonoBehaviour, IParticle
{
    private SpriteRenderer sr;

    // Use this for initialization
    void Start()
    {
        // Start calls the same Initialize that the IParticle interface exposes.
        Initialize();
    }

    public void Initialize()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    public void AddToFactory()
    {
        ParticleFactory.AddParticle(this, ParticleType.VENT_EMBER);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

}
