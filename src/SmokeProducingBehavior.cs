/*
 * Particle producer that takes vent smoke particles from the shared factory at the requested
 * position and caches its own SpriteRenderer on start.
 */
using UnityEngine;

public class SmokeProducingBehavior : BasicParticleProducer {
    public bool switchSpriteLayer;
    private SpriteRenderer mySR;

    protected override BasicParticle GetParticle(Vector3 position) {
        return (BasicParticle)ParticleFactory.GetParticle(position, ParticleType.VENT_SMOKE);
    }

    protected override void OnStart() {
        mySR = GetComponent<SpriteRenderer>();
    }
}
