/*
 * Interior gore tail particle with no setup of its own; it only registers with the particle
 * factory under GORE_TAIL_INTERIOR.
 */
using UnityEngine;

public class GoreTailInteriorBehavior : BasicParticle
{
    protected override void InitializeParticle()
    {

    }

    protected override void AddParticleToFactory()
    {
        ParticleFactory.AddParticle(this, ParticleType.GORE_TAIL_INTERIOR);
    }
}
