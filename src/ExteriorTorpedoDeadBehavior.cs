/*
 * Animates a destroyed torpedo. ApplyForce turns it by an angle, pushes it along the new heading,
 * adds a random spin and optionally scatters 4–9 rock particles. FixedUpdate then shrinks and
 * fades it each physics step and destroys it when scale or alpha reaches zero. Components are
 * cached in Awake, so ApplyForce works straight after the object is created.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ExteriorTorpedoDeadBehavior : MonoBehaviour
{
    public float minTorque;
    public float minRockForce;
    private Rigidbody2D myPhysics;
    private SpriteRenderer mySprite;
    public float scaleChangeRate = 0.005f;
    public float alphaChangeRate = 0.005f;
    public float maxAngleChange = 15f;
    public float maxTorque = 1f;
    public float initialForce = 1f;
    public float maxRockForce = 1000;

    void Awake()
    {
        myPhysics = GetComponent<Rigidbody2D>();
        mySprite = GetComponent<SpriteRenderer>();
    }


	// Update is called once per frame
	void FixedUpdate () {
        if (mySprite != null)
        {
            Vector3 tempScale = transform.localScale;
            Color tempColor = mySprite.color;
            transform.localScale = new Vector3(tempScale.x - scaleChangeRate, tempScale.y - scaleChangeRate, tempScale.z);
            mySprite.color = new Color(tempColor.r, tempColor.g, tempColor.b, tempColor.a - alphaChangeRate);
            
            // With the defaults of 0.005 per step, a scale and alpha of 1 reach zero after about
            // 200 steps, or 4 s at a 0.02 s fixed step.
            if (transform.localScale.x <= 0 || transform.localScale.y <= 0 || mySprite.color.a <= 0 )
            {
                Destroy(gameObject);
            }
        }
    }

    public void ApplyForce(float angle, bool createRocks)
    {
        if (myPhysics != null)
        {
            transform.Rotate(new Vector3(0f, 0f, angle));
            Vector3 rot = transform.rotation.eulerAngles;
            // Turns the z angle into a unit heading; for example, 90° gives (0, 1).
            Vector2 velocity = new Vector2(Mathf.Cos(Mathf.Deg2Rad * rot.z), Mathf.Sin(Mathf.Deg2Rad * rot.z));
            myPhysics.AddForce(velocity * initialForce);
            myPhysics.AddTorque(Random.Range(minTorque, maxTorque));

            // now create some rocks
            int rockNum = Random.Range(4, 10);
            if (!createRocks)
            {
                rockNum = 0;
            }
            for (int i = 0; i < rockNum; i++)
            {
                float x, y, z;
                x = transform.position.x;
                y = transform.position.y;
                z = transform.position.z;
                Vector3 spawnPosition = new Vector3(x, y, z);
                // Each rock turns the torpedo by angle again, so rocks fan out in equal steps.
                // With angle 30 and 5 rocks, rocks head at +60, +90, +120, +150 and +180 from the
                // start, and the torpedo ends turned by 180.
                transform.Rotate(new Vector3(0f, 0f, angle));
                rot = transform.rotation.eulerAngles;
                velocity = new Vector2(Mathf.Cos(Mathf.Deg2Rad * rot.z), Mathf.Sin(Mathf.Deg2Rad * rot.z));
                Vector2 rockForce = velocity;
                // x and y are scaled by separate random factors, so a rock's direction is skewed
                // away from the heading.
                rockForce.x *= Random.Range(minRockForce, maxRockForce);
                rockForce.y *= Random.Range(minRockForce, maxRockForce);
                Vector2 scale = new Vector2(Random.Range(.15f, .4f), Random.Range(.15f, .4f));

                // If the factory result is not a BlastRockBehaviour, the loop breaks and no
                // further rocks are spawned.
                BlastRockBehaviour rock = ParticleFactory.GetParticle(spawnPosition, ParticleType.ROCK) as BlastRockBehaviour;
                if(rock != null)
                    rock.SetScaleAndForce(scale, rockForce);
                else
                    break;
            }
        }
    }
}
