/*
 * Drives a pooled rock particle that shrinks at decrementRate units per second and hands itself to
 * ParticleFactory's ROCK pool once either axis reaches zero. SetScaleAndForce sets the starting
 * size and pushes the Rigidbody2D. It fetches the body first when it is called before Start has
 * run.
 */
using UnityEngine;

public partial class BlastRockBehaviour : MonoBehaviour, IParticle
{
    private Vector3 scale;
    public Transform ParticleParent;

    // Other components of the particle.
	private Rigidbody2D physics;
    public float decrementRate;
    public bool active;

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (physics == null)
        {
            physics = GetComponent<Rigidbody2D>();
        }

    }

    public void SetScaleAndForce(Vector2 scale, Vector2 force)
    {
        transform.localScale = scale;
        if (physics == null)
        {
            Initialize();
        }
        physics.AddForce(force);
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    void Update()
    {
        // Both axes shrink by the same amount each second. For example, a scale of 1 with
        // decrementRate 2 reaches zero after half a second.
        scale.x = transform.localScale.x - decrementRate * Time.deltaTime;
        scale.y = transform.localScale.y - decrementRate * Time.deltaTime;
        transform.localScale = scale;

        // This check runs every frame, so AddToFactory is called again on any later frame in which
        // the object is still active with a non-positive scale.
        if (scale.x <= 0 || scale.y <= 0)
        {
             AddToFactory();
        }
    }

    public void AddToFactory() {
        ParticleFactory.AddParticle(this, ParticleType.ROCK);
    }
}
