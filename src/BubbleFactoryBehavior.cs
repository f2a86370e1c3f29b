/*
 * A bubble producer that, on start, turns the inspector enum into the matching ParticleType and
 * schedules MakeBubbles after spawnTime. Each bubble is taken from ParticleFactory's pool for that
 * type.
 */
using UnityEngine;

public class BubbleFactoryBehavior : BasicParticleProducer
{
    public enum BubbleType { INTERIOR, EXTERIOR }

    [Header("Bubble Type")]
    public BubbleType bubbleTypeValue;
    private ParticleType bubbleType;

    // Use this for initialization
    protected override void OnStart()
    {
        if (bubbleTypeValue == BubbleType.EXTERIOR)
        {
            bubbleType = ParticleType.BUBBLE_EXTERIOR;
        } else if (bubbleTypeValue == BubbleType.INTERIOR)
        {
            bubbleType = ParticleType.BUBBLE_INTERIOR;
        } else
        {
            throw new System.Exception("Didn't provide valid bubble type");
        }
        Invoke("MakeBubbles", spawnTime);
    }

    protected override BasicParticle GetParticle(Vector3 position)
    {
        // The cast expects every object in the bubble pools to be a BasicParticle; any other type
        // fails here.
        return (BasicParticle)ParticleFactory.GetParticle(position, bubbleType);
    }
}
