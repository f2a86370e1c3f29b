/*
 * Gore tail particle that registers with the particle factory under GORE_TAIL and can be resized
 * through SetScale.
 */
using UnityEngine;

public class GoreTailBehavior : BasicParticle
{
    protected override void InitializeParticle()
    {

    }

    public float lifeTime = 0.5f;

    public void SetScale(float scale)
    {
        size = scale;
        // Scale 1 with lifeTime 0.5 gives shrinkRate 2, so the shrink speed grows with size and
        // falls as lifeTime grows.
        shrinkRate = scale / lifeTime;
        transform.localScale = new Vector3(scale, scale, 1);
    }

    protected override void AddParticleToFactory()
    {
        ParticleFactory.AddParticle(this, ParticleType.GORE_TAIL);
    }
}
