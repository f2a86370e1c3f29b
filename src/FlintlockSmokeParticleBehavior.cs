/*
 * Runs one smoke puff. Start gives it a random size, one of four sprites, a spin and a push, and
 * parents it under the "Particle effects" object. Each FixedUpdate then raises the tint, lowers
 * alpha and shrinks the puff until a scale axis reaches zero, when it is destroyed.
 * AddForceDirection may run before Start while rb is unset; in that case the direction is stored
 * and Start applies it.
 */
using UnityEngine;

public partial class FlintlockSmokeParticleBehavior : MonoBehaviour
{
    private Vector3 tempScale;
    private Vector2 direction;

    public Sprite smoke1;
    public Sprite smoke2;
    public Sprite smoke3;
    public Sprite smoke4;
    private SpriteRenderer sr;
    private Rigidbody2D rb;
    private float dScale, dAlpha, r = 1f, g = 1f, b = 1f, dColor = .025f, a;

    public float direction_scale = 5f;
    public float random_scale = 5f;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        float lowScale = UnityEngine.Random.Range(.3f, .5f);
        // y is made slightly larger than x, so x always reaches zero first.
        tempScale = new Vector3(lowScale, lowScale + UnityEngine.Random.Range(.01f, .03f), 1);
        transform.localScale = tempScale;
        dScale = UnityEngine.Random.Range(.007f, .01f);
        dAlpha = UnityEngine.Random.Range(.007f, .01f);
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0: sr.sprite = smoke1; break;
            case 1: sr.sprite = smoke2; break;
            case 2: sr.sprite = smoke3; break;
            case 3: sr.sprite = smoke4; break;
        }
        rb.AddTorque(UnityEngine.Random.Range(-350, 350));
        AddForceDirection(direction);
        GameObject p = GameObject.Find("Particle effects");
        transform.parent = p.transform;
        a = UnityEngine.Random.Range(.6f, 1f);
        sr.color = new Color(r, g, b, a);
    }

    public void AddForceDirection(Vector2 direction)
    {
        if (rb != null)
        {

            // The force is direction × direction_scale plus jitter within ±random_scale/2 on each
            // axis. With direction (1, 0) and the defaults of 5, x falls in 2.5–7.5 and y in
            // −2.5–2.5.
            rb.AddForce(new Vector2(direction.x * direction_scale +
                                        (Random.value - 0.5f) * random_scale,
                                        direction.y * direction_scale + (Random.value - 0.5f) * random_scale));
        }
        else
        {
            this.direction = direction;
        }
    }

    void FixedUpdate()
    {
        r += dColor;
        g += dColor;
        b += dColor;
        a -= dAlpha;
        sr.color = new Color(r, g, b, a);
        tempScale.x -= dScale;
        tempScale.y -= dScale;
        transform.localScale = tempScale;
        // Starting scale 0.3–0.5 minus 0.007–0.01 per step gives a lifetime of about 30–71 physics
        // steps.
        if (tempScale.x <= 0 || tempScale.y <= 0)
        {
            Destroy(gameObject);
        }
    }
}
