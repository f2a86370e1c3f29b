/*
 * Pooled spark particle that shrinks, fades and shifts from white toward destR, destG and destB
 * each physics step, leaving a trail of tail particles. Initialization resets scale and color,
 * applies any force queued through AddForce before the rigidbody was fetched, computes per-step
 * color deltas and spawns a first tail. Each FixedUpdate lowers scale and alpha by fixed amounts,
 * clamps color at the destination, and fills the distance moved with evenly spaced tails. Once
 * scale or alpha reaches zero it calls AddToFactory, and its AddParticleToFactory override puts
 * the rigidbody to sleep and pools the spark as a spark body.
 */
using UnityEngine;

public class SparkBehavior : BasicParticle {
    private Vector3 tempScale;
    private Vector3 prevPosition;
    private Vector3 addedForce;
    public float particleTailTime;
    private float destR = (160.0f / 255.0f);
    private float destG = (41.0f / 255.0f);
    

    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Color tempColor;
    private float dr;
    private float dg;
    private float db;
    /// <summary>
    /// Never assigned, so the blue destination stays at zero.
    /// </summary>
    private float destB;
    public float d_scale = .035f;
    public float d_alpha = .03f;
    public int num_filler_particles = 4;


    protected override void InitializeParticle() {
        InitializePart();
    }

    // Use this for initialization
    public void InitializePart() {
        tempScale = new Vector3(.5f, .5f, .5f);
        transform.localScale = tempScale;
        spriteRenderer = GetComponent<SpriteRenderer>();
        tempColor.a = 1.0f;
        tempColor.r = 1.0f;
        tempColor.g = 1.0f;
        tempColor.b = 1.0f;
        spriteRenderer.color = tempColor;
        
        prevPosition = transform.position;
        rb = GetComponent<Rigidbody2D>();
        rb.WakeUp();
        rb.AddForce(addedForce);
        SetDeltaColor(transform.localScale.x,tempColor.a );
        CreateTailParticle();
        
    }
    void CreateTailParticle()
    {
        SparkTailBehavior spark = (SparkTailBehavior)ParticleFactory.GetParticle(transform.position, ParticleType.SPARK_TAIL);
        if (spark != null)
        {
            spark.SetScaleAndAlpha(transform.localScale.x, spriteRenderer.color);
        }
    }
    void CreateTailParticle( Vector3 position)
    {
        SparkTailBehavior spark = (SparkTailBehavior)ParticleFactory.GetParticle(position, ParticleType.SPARK_TAIL);
        if (spark != null)
        {
            spark.SetScaleAndAlpha(transform.localScale.x, spriteRenderer.color);
        }
    }
    void f_updte()
    {
        float distancex;
        // Splits the move since the last step into num_filler_particles+2 parts; with 4 fillers,
        // tails land at 1/6 through 4/6 of the way, and one more goes at the current position.
        distancex = (transform.position.x - prevPosition.x) / (this.num_filler_particles + 2);
        float distancey;
        distancey = (transform.position.y - prevPosition.y) / (this.num_filler_particles + 2);
        Vector3 position=new Vector3();
        position.x = prevPosition.x;
        position.y = prevPosition.y;

        for (int i = 0; i < num_filler_particles; ++i)
        {
            position.x += distancex;
            position.y += distancey;
            CreateTailParticle(position);
        }
        CreateTailParticle();
        prevPosition = transform.position;
    }
    void SetDeltaColor( float scale, float alpha)
    {
        // Estimates the spark's lifetime in steps: with scale 0.5, alpha 1 and the defaults,
        // min(33.3, 14.3) gives 14, and dividing by 1.5 gives 9, so each channel moves one ninth
        // of its distance to the destination per step.
        int num_partciles = (int)(Mathf.Min(alpha / d_alpha, scale / d_scale));
        num_partciles = (int)(num_partciles / 1.5f);
        dr = (tempColor.r - destR) / num_partciles;
        dg = (tempColor.g - destG) / num_partciles;
        db = (tempColor.b - destB) / num_partciles;
    }
    public void AddForce(Vector3 force)
    {
        // Before initialization, the force is stored and later applied in InitializePart.
        if (rb == null)
        {
            this.addedForce = force;
            return;
        }
        rb.AddForce(force);
    }
   
    void FixedUpdate() {
        if (tempScale.x <= 0 || tempColor.a <= 0)
        {
            AddToFactory();
            return;
        }

        tempScale.x -= d_scale;
        tempScale.y -= d_scale;
        transform.localScale = tempScale;


        tempColor.r -= dr;
        tempColor.g -= dg;
        tempColor.b -= db;
        tempColor.a -= d_alpha;
        tempColor.r = Mathf.Max(tempColor.r, destR);
        tempColor.g = Mathf.Max(tempColor.g, destG);
        tempColor.b = Mathf.Max(tempColor.b, destB);
        spriteRenderer.color = tempColor;
        f_updte();
        

    }
    protected override void AddParticleToFactory() {
        rb.Sleep();
        ParticleFactory.AddParticle(this, ParticleType.SPARK_BODY);
    }
}
