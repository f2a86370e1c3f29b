/*
 * A burst of break particles. Each child is flung at a random velocity and fades out, and the
 * whole burst is destroyed once any child is nearly transparent, or after five seconds at the
 * latest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class VolcanicRockParticlesBehavior : MonoBehaviour
{
    public GameObject[] childParticles;
    public float maxVel = 2f;
    public float fadeOutSpeed = 1f;

    void Start()
    {
        Invoke("DestroySelfFailsafe", 5);
        if(childParticles != null && childParticles.Length > 0)
        {
            foreach (GameObject child in childParticles)
            {
                Rigidbody2D rb = child.GetComponent<Rigidbody2D>();
                // Each axis is picked on its own in [-maxVel, maxVel], so with the default 2 a
                // child can move up to about 2.83 units per second diagonally.
                float velX = Random.Range(-maxVel, maxVel);
                float velY = Random.Range(-maxVel, maxVel);
                Vector2 vel = new Vector2(velX, velY);
                rb.velocity = vel;
            }
        }
    }

    void Update()
    {
        if(childParticles != null && childParticles.Length > 0)
        {
            foreach (GameObject child in childParticles)
            {
                SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
                Color col = sr.color;
                // Alpha drops by fadeOutSpeed per second. Starting from 1 at the default speed, it
                // passes 0.025 after about 0.975 seconds.
                col.a = Mathf.MoveTowards(col.a, 0, Time.deltaTime * fadeOutSpeed);
                sr.color = col;

                if(col.a < 0.025f)
                {
                    // All children fade at the same rate, so the first one to pass the threshold
                    // ends the whole burst.
                    Destroy(gameObject);
                    break;
                }
            }
        }
    }

    void DestroySelfFailsafe()
    {
        Destroy(gameObject);
    }
}
