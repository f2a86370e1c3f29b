/*
 * A pooled gore blob: Initialize picks one of five sprites and applies any stored force plus a
 * random spin and scale. It also starts a chain of Invoke calls that drops a tail particle every
 * create_time seconds. FixedUpdate shrinks the blob each physics step and, once its scale reaches
 * zero, AddToFactory stops the chain and hands the object back to ParticleFactory.
 */
using UnityEngine;

public partial class GoreBodyBehavior : MonoBehaviour, IParticle
{
    private Vector3 addedForce;
    private Vector2 tempScale;
    public Sprite s1;
    public Sprite s2;
    public Sprite s3;
    public Sprite s4;
    public Sprite s5;

    private Rigidbody2D rb;
    private SpriteRenderer sr;

    public float d_scale = 0.035f;
    public float create_time = 0.03f;

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    public void AddToFactory()
    {
        rb.Sleep();
        // Clearing the stored force keeps a reused blob from getting this push again on its next
        // Initialize.
        addedForce = new Vector3(0, 0, 0);
        CancelInvoke();
        ParticleFactory.AddParticle(this, ParticleType.GORE_BODY);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void Initialize()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        if (sr == null)
        {
            sr = GetComponent<SpriteRenderer>();
        }

        // Integer Range excludes the upper bound, so num is 0 to 4 and every case sets a sprite.
        int num = UnityEngine.Random.Range(0, 5);
        switch (num)
        {
            case 0:
                sr.sprite = s1;
                break;
            case 1:
                sr.sprite = s2;
                break;
            case 2:
                sr.sprite = s3;
                break;
            case 3:
                sr.sprite = s4;
                break;
            case 4:
                sr.sprite = s5;
                break;
        }

        // Add the force and a random spin to the particle.
        rb.AddForce(addedForce);
        rb.AddTorque(UnityEngine.Random.Range(1, 400));

        float randomScale = Random.Range(10.0f, 13.5f);
        tempScale = new Vector2(randomScale, randomScale);
        transform.localScale = tempScale;

        Invoke("CreateTailParticle", create_time);
    }

    public void AddForce(Vector3 force)
    {
        // Before Initialize has fetched the Rigidbody2D, the force is kept and applied there.
        if(rb == null)
        {
            addedForce = force;
            return;
        }
        rb.AddForce(force);
    }

    // Create a new tail piece and schedule the next one.
    void CreateTailParticle()
    {
        GoreTailBehavior tempTailParticle = ParticleFactory.GetParticle(transform.position, ParticleType.GORE_TAIL) as GoreTailBehavior;
        if(tempTailParticle != null)
        {
            // Set the scale to be as twice as big as the current blob scale.
            tempTailParticle.SetScale(tempScale.x * 2);
        }
        Invoke("CreateTailParticle", create_time);
    }

    void FixedUpdate()
    {
        // With the default d_scale of 0.035, a blob starting at scale 12 reaches zero after about
        // 343 fixed steps.
        if(tempScale.x <= 0)
        {
            AddToFactory();
        }

        tempScale.x -= d_scale;
        tempScale.y -= d_scale;
        transform.localScale = tempScale;
    }
}
