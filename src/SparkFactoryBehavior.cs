/*
 * Supplies spark body particles from the shared factory at the requested position, returning null
 * when the factory has none.
 */
using UnityEngine;

public class SparkFactoryBehavior : BasicParticleProducer {
    protected override BasicParticle GetParticle(Vector3 position) {
        IParticle particle = ParticleFactory.GetParticle(position, ParticleType.SPARK_BODY);
        if (particle != null) {
            return (BasicParticle)particle;
        } else {
            return null;
        }
    }
}
