/*
 * Animates a short-lived tinted particle: it starts with a random size, mirror, spin and upward
 * push, then each physics step lightens its colour, lowers its alpha and narrows it until the x
 * scale crosses zero and it destroys itself.
 */
using UnityEngine;

public partial class FireBehavior : MonoBehaviour
{
    private SpriteRenderer sr;
    private Rigidbody2D rb;
    private float dScale;
    private float dAlpha;

    private float a;
    private float r = 0.48f;
    private float g = 0.15f;
    private float b = 0.87f;
    private float dColor = 0.04f;
    private Vector3 tempScale;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        float scale = Random.Range(0.9f, 1.2f);
        tempScale = new Vector3(scale, scale, 1);
        if (Random.value < 0.5f)
        {
            tempScale.x *= -1;
        }
        transform.localScale = tempScale;
        dScale = Random.Range(0.015f, 0.02f);
        dAlpha = Random.Range(0.005f, 0.01f);
        rb.AddTorque(Random.value * 100);
        rb.AddForce(new Vector2((Random.value - 0.5f) * 2.5f, Random.Range(2f, 5f)));

        GameObject obj = GameObject.Find("Particles");
        // Parents itself under the scene object named Particles.
        transform.parent = obj.transform;

        a = Random.Range(0.45f, 0.75f);
        sr.color = new Color(r, g, b, a);
    }

    void FixedUpdate()
    {
        r += dColor;
        g += dColor;
        b += dColor;
        a -= dAlpha;
        int origSign = (int)Mathf.Sign(tempScale.x);
        sr.color = new Color(r, g, b, a);
        // Moves the width toward zero by dScale each step. Example: scale 1.0 with dScale 0.015
        // lasts about 67 steps.
        tempScale.x -= origSign * dScale;
        tempScale.y = Mathf.Abs(tempScale.x);
        transform.localScale = tempScale;

        // A sign change means the width has passed zero.
        if (Mathf.Sign(tempScale.x) != origSign)
        {

            Destroy(gameObject);
        }
    }
}
