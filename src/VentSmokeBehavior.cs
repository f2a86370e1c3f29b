/*
 * A vent smoke particle that needs no setup and returns itself to ParticleFactory under
 * VENT_SMOKE.
 */
using UnityEngine;

public class VentSmokeBehavior : BasicParticle
{
    protected override void InitializeParticle()
    {
        
    }

    protected override void AddParticleToFactory()
    {
        ParticleFactory.AddParticle(this, ParticleType.VENT_SMOKE);
    }

}
