/*
 * A pooled bubble particle that turns its typeBubble string into a ParticleType when initialized
 * and returns itself to that type's ParticleFactory pool. Any string other than the two exact
 * names throws.
 */
using UnityEngine;

public class BubbleBehavior : BasicParticle
{
    public string typeBubble;
    private ParticleType type;
    
    protected override void InitializeParticle()
    {
        if (typeBubble.Equals("BUBBLE_EXTERIOR"))
        {
            type = ParticleType.BUBBLE_EXTERIOR;
        } else if (typeBubble.Equals("BUBBLE_INTERIOR"))
        {
            type = ParticleType.BUBBLE_INTERIOR;
        } else
        {
            throw new System.Exception("Didn't provide valid bubble type");
        }
    }

    protected override void AddParticleToFactory()
    {
        ParticleFactory.AddParticle(this, type);
    }
}
