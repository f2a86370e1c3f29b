/*
 * Spawns a water drop prefab at a fixed interval while not paused. Each drop is parented to the
 * emitter at its position and given a random velocity.
 */
using UnityEngine;
 
public partial class WaterEmitterBehavior : MonoBehaviour {

    public bool pause;

    [Range(0.0167f, 1.0f)]
    public float flowTime;
    private float timeSinceLastDrop;
    [Range(0.0f, 4.0f)]
    public float maxSpeed;
    public GameObject WaterDropPrefab;
 
    // Update is called once per frame
    void Update () {

        if (!pause)
        {
            timeSinceLastDrop += Time.deltaTime;

            // Subtracting flowTime keeps leftover time instead of dropping it. With flowTime 0.1
            // and a 0.25 s frame, one drop is made and 0.15 carries over, so the next frame emits
            // again. At most one drop is made per frame.
            if (timeSinceLastDrop - flowTime >= 0.0f)
            {
                EmitWaterDrop();
                timeSinceLastDrop -= flowTime;
            }
        }
	}
 
    void EmitWaterDrop()
    {
        var HitCloud = Instantiate(WaterDropPrefab);
        Rigidbody2D HitRidgidBody = (Rigidbody2D)HitCloud.GetComponent("Rigidbody2D");
        HitCloud.transform.position = new Vector2(transform.position.x, transform.position.y);
        HitCloud.transform.parent = transform;

        // Each axis is drawn independently in [-maxSpeed, maxSpeed].
        float randX = Random.Range(-maxSpeed, maxSpeed);
        float randY = Random.Range(-maxSpeed, maxSpeed);

        HitRidgidBody.velocity = new Vector2(randX, randY);
    }

    void Pause() {

        pause = true;
    }

    void Unpause() {

        pause = false;
    }
}
