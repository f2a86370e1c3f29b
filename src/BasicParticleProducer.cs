using UnityEngine;

public abstract partial class BasicParticleProducer : MonoBehaviour
{
    //Allows to spawn inside ellipse radius with given x and y values
    //and in particles in a range of angles
    [Header("Spawn Distance")]
    public float xRadius;
    public float yRadius;

    //range for size of particle
    [Header("Spawn Size and Alpha")]
    public float sizeMin;
    public float sizeMax;
    public float alphaMin;
    public float alphaMax;

    [Header("Initial Force")]
    public float forceXMin;
    public float forceXMax;
    public float forceYMin;
    public float forceYMax;

    [Header("Initial Velocity")]
    public float velXMin;
    public float velXMax;
    public float velYMin;
    public float velYMax;

    [Header("Initial Torque")]
    public float torqueMin;
    public float torqueMax;
    [Header("Initial Angular Velocity")]
    public float angularVelMin;
    public float angularVelMax;

    [Header("Spawn Time and Number")]
    public float spawnTime;
    public int spawnMin;
    public int spawnMax;

    [Header("Shrink Rate")]
    public float shrinkRateMin;
    public float shrinkRateMax;

    [Header("Disappear Rate (Alpha Change Rate)")]
    public float disappearMin;
    public float disappearMax;

    [Header("Max Particle Life Time (Seconds)")]
    public float lifeTime;

    [Header("How Long This Producer Should Stay Alive")]
    public bool alwaysAlive = false;

    public float producerLifetime = 10f;

    [Header("Whether or not to produce particles at this time")]
    public bool produceParticles = true;

    private GameObject parent;

    /// <summary>
    /// Subclasses supply a particle at the given position, or null when none is available; a null
    /// result skips that particle.
    /// </summary>
    protected abstract BasicParticle GetParticle(Vector3 position);

    protected BasicParticleProducer()
    {
        
    }

    /// <summary>
    /// OnStart runs before the Invokes are scheduled, so a subclass can still change spawnTime or
    /// producerLifetime there.
    /// </summary>
    protected void Start()
    {
        //Call's ParticleProducer's OnStart()
        OnStart();
        
        //Delete producer after producerLifetime seconds
        if (!alwaysAlive)
        {
            // Self-destruction is scheduled once here. DeleteProducer cancels every pending
            // Invoke, and that includes the MakeParticles loop.
            Invoke("DeleteProducer", producerLifetime);
        }

        //Set to Spawn new particles periodically
        Invoke("MakeParticles", spawnTime);
    }

    public virtual void CancelInvokes()
    {
        CancelInvoke();
    }

    protected virtual void OnStart()
    { }

    //Delete producer when disabled
    protected virtual void OnDisable()
    {
        // Disabling the object destroys it, so a producer can never be disabled and then
        // re-enabled.
        DeleteProducer();
    }

    //Destroy producer
    protected virtual void DeleteProducer()
    {
        CancelInvoke();
        Destroy(gameObject);
    }

    //Set transform position to follow parent. We want our particles
    //to spawn around our intended spawn point, but we had prefabs set
    //up in the inspector, not with instantiated prefabs. This is way
    //easier than actually instantiating.
    private void FixedUpdate()
    {
        // With no parent, the producer stays where it was placed.
        if (parent != null)
        {
            transform.position = parent.transform.position;
        }
    }

    //Add Parent GameObject. This is where the particles in the ellipse
    //will be spawned around
    protected virtual void AddParent(GameObject parent)
    {
        this.parent = parent;
    }

    //Find random properties within specified ranges public variables
    //and spawn a single particle with those properties. (One loop
    //iteration) The loop spawns between spawnMin and spawnMax particles.
    protected virtual void MakeParticles()
    {
        // Truncation means spawnMax is reached only when Random.value is exactly 1. For example,
        // spawnMin 2, spawnMax 5 and value 0.7 give 2 + 2.1 = 4.1, so 4 particles.
        int amount = (int)(spawnMin + Random.value * (spawnMax - spawnMin));

        // While production is off the spawn loop still reschedules itself; only the count drops to
        // zero.
        if (!(produceParticles))
        {
            amount = 0;
        }

        for (int i = 0; i < amount; i++)
        {
            Vector3 position = new Vector3();
            // Each property is drawn on its own, uniformly between its min and max. A min above
            // its max still works and just inverts the range.
            float size = sizeMin + Random.value * (sizeMax - sizeMin);
            float alpha = alphaMin + Random.value * (alphaMax - alphaMin);
            float forceX = forceXMin + Random.value * (forceXMax - forceXMin);
            float forceY = forceYMin + Random.value * (forceYMax - forceYMin);
            float velocityX = velXMin + Random.value * (velXMax - velXMin);
            float velocityY = velYMin + Random.value * (velYMax - velYMin);
            float angularVel = angularVelMin + Random.value * (angularVelMax - angularVelMin);
            float torque = torqueMin + Random.value * (torqueMax - torqueMin);
            float shrinkRate = shrinkRateMin + Random.value * (shrinkRateMax - shrinkRateMin);
            float disappear = disappearMin + Random.value * (disappearMax - disappearMin);

            // Each axis offset is drawn separately, between -xRadius and +xRadius (likewise for
            // y). The z value stays 0.
            position.x = transform.position.x + (Random.value - 0.5f) * xRadius * 2.0f;
            position.y = transform.position.y + (Random.value - 0.5f) * yRadius * 2.0f;

						// The particle is fetched at the producer's position; the randomized
						// position reaches it through SetVars.
						BasicParticle p = GetParticle(transform.position);

            if(p != null)
            {
							p.SetVars(lifeTime,
															size,
															position,
															alpha,
															forceX,
															forceY,
															velocityX,
															velocityY,
															angularVel,
															torque,
															shrinkRate,
															disappear);
            }
        }

        //Invoke this again in spawnTime seconds
        Invoke("MakeParticles", spawnTime);
    }
}
