using UnityEngine;

public class GoreProducerBehavior : BasicParticle
{
    public float tailScale = 2.5f;
    public float tailDeltaAlpha = 0.01f;
    public float tailDeltaScale = 0.1f;
    public float productionTime = 0.015f;

    public float maxInitialVelocity = 1f;
    public float alphaMultiplier = 1f;
    public float sizeMultiplier = 1f;

    public float maxInitialVelocityMultiplier = 1f;

    // Use this for initialization
    protected override void InitializeParticle()
    {
        velocity.x = UnityEngine.Random.Range(-maxInitialVelocity, maxInitialVelocity) * maxInitialVelocityMultiplier;
        velocity.y = UnityEngine.Random.Range(0f, maxInitialVelocity) * maxInitialVelocityMultiplier;
        alpha = 1f * alphaMultiplier;
        size = 1f * sizeMultiplier;
        // MakeTail reschedules itself, so tails keep coming until CancelInvoke.
        Invoke("MakeTail", productionTime);
        // After 2 seconds the producer returns to the pool.
        Invoke("AddParticleToFactory", 2f);
    }

    protected override void AddParticleToFactory()
    {
        // Stops the repeating MakeTail and any pending return call.
        CancelInvoke();
        ParticleFactory.AddParticle(this, ParticleType.GORE_PRODUCER);
    }

    // Create a "tail" blob at this location to make a leading trail.
    // This allows for one object to spit out blobs (to save overhead).
    private void MakeTail()
    {
        GoreTailInteriorBehavior tempTailParticle =
            ParticleFactory.GetParticle(transform.position, ParticleType.GORE_TAIL_INTERIOR)
            as GoreTailInteriorBehavior;
        // Skip this tail if the pool yields nothing usable; the loop continues.
        if (tempTailParticle != null)
        {
            // Carry over the current alpha and scale the tail from the current size.
            tempTailParticle.alpha = 1 * alpha;
            tempTailParticle.disappearRate = tailDeltaAlpha;
            tempTailParticle.shrinkRate = tailDeltaScale;
            // E.g. tailScale 2.5 with size 1 gives a tail of size 2.5.
            tempTailParticle.size = tailScale * size;
        }
        Invoke("MakeTail", productionTime);
    }
}
