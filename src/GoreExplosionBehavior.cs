/*
 * Networked gore burst: each client, on start, places goreAmount gore producers from
 * ParticleFactory at random points in the rectangle between ULPoint and BRPoint. The server
 * destroys the object five seconds after it starts. OnStartClient passes goreAmount as the damage
 * value, which sets each producer's size, alpha and speed multipliers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public partial class GoreExplosionBehavior : NetworkBehaviour
{
    public Vector2 ULPoint;
    public Vector2 BRPoint;
    /// <summary>
    /// SyncVar, so clients build the burst from the server's value.
    /// </summary>
    [SyncVar]
    public int goreAmount = 10; //please set lower than 35 for performance

    public override void OnStartClient()
    {
        base.OnStartClient();
        CreateGore(transform.position, goreAmount);
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        StartCoroutine(ServerDestroySelf());
    }

    public void CreateGore(Vector3 location, int damage)
    {
        const float MAX_INITIAL_VELOCITY_MULTIPLIER_AT_LOW_DAMAGE = 0.6f;
        const float MAX_INITIAL_VELOCITY_MULTIPLIER_AT_HIGH_DAMAGE = 0.9f;

        const float ALPHA_MULTIPLIER_AT_LOW_DAMAGE = 0.85f;
        const float ALPHA_MULTIPLIER_AT_HIGH_DAMAGE = 1f;

        const float SIZE_MULTIPLIER_AT_LOW_DAMAGE = 1f;
        const float SIZE_MULTIPLIER_AT_HIGH_DAMAGE = 1.2f;

        const float DAMAGE_FOR_MINIMUM_GORE = 30f;
        const float DAMAGE_FOR_MAXIMUM_GORE = 5f;

        const float GORES_AT_MINIMUM_DAMAGE = 4f;
        const float GORES_AT_MAXIMUM_DAMAGE = 30f;

        // Limited to 4 to 30 producers: the default 10 is kept, and 50 becomes 30.
        goreAmount = (int)Mathf.Clamp(goreAmount, GORES_AT_MINIMUM_DAMAGE, GORES_AT_MAXIMUM_DAMAGE);

        float DirectionChange = UnityEngine.Random.Range(-1f, 1f);

        for (int i = 0; i < goreAmount; i++)
        {
            Vector3 randomLocation = new Vector3(
                UnityEngine.Random.Range(ULPoint.x, BRPoint.x),
                UnityEngine.Random.Range(BRPoint.y, ULPoint.y), 0);

            var goreProducer = ParticleFactory.GetParticle(randomLocation, ParticleType.GORE_PRODUCER) 
                as GoreProducerBehavior;
            // Sets each producer's horizontal velocity to the sign of DirectionChange, so the
            // whole burst drifts one way.
            goreProducer.velocity.x = Mathf.Sign(goreProducer.velocity.x) == Mathf.Sign(DirectionChange) ?
                goreProducer.velocity.x : -goreProducer.velocity.x;

            // Linear in damage with t = (damage - 5) / 25 and no clamp: damage 10 gives t = 0.2,
            // so size 1.04, alpha 0.88 and speed multiplier 0.66; damage 30 gives 1.2, 1 and 0.9.
            goreProducer.sizeMultiplier = SIZE_MULTIPLIER_AT_LOW_DAMAGE + (damage - DAMAGE_FOR_MAXIMUM_GORE) / (DAMAGE_FOR_MINIMUM_GORE - DAMAGE_FOR_MAXIMUM_GORE) * (SIZE_MULTIPLIER_AT_HIGH_DAMAGE - SIZE_MULTIPLIER_AT_LOW_DAMAGE);
            goreProducer.alphaMultiplier = ALPHA_MULTIPLIER_AT_LOW_DAMAGE + (damage - DAMAGE_FOR_MAXIMUM_GORE) / (DAMAGE_FOR_MINIMUM_GORE - DAMAGE_FOR_MAXIMUM_GORE) * (ALPHA_MULTIPLIER_AT_HIGH_DAMAGE - ALPHA_MULTIPLIER_AT_LOW_DAMAGE);
            goreProducer.maxInitialVelocityMultiplier = MAX_INITIAL_VELOCITY_MULTIPLIER_AT_LOW_DAMAGE + (damage - DAMAGE_FOR_MAXIMUM_GORE) / (DAMAGE_FOR_MINIMUM_GORE - DAMAGE_FOR_MAXIMUM_GORE) * (MAX_INITIAL_VELOCITY_MULTIPLIER_AT_HIGH_DAMAGE - MAX_INITIAL_VELOCITY_MULTIPLIER_AT_LOW_DAMAGE);
        }
    }

    private IEnumerator ServerDestroySelf()
    {
        yield return new WaitForSeconds(5f);
        NetworkServer.Destroy(gameObject);
    }
}
