/*
 * Pre-spawns numParticles copies of blastRock at (-1000, -1000, 0) during Start and hands them out
 * one per SetRock call. Each queued RockData bundles the instance with its BlastRockBehaviour and
 * Rigidbody2D, so SetRock can use the components without looking them up again.
 */
using UnityEngine;
using System.Collections;

public partial class RockParticles : MonoBehaviour {
    //Fields
    public Queue blastRocks;
    public GameObject blastRock;
    public int numParticles = 100;
    //Methods
    //AWAKE & START METHODS
    void Start() {
        blastRocks = new Queue();
        float x = -1000f;
        float y = -1000f;
        float z = 0;
        Vector3 startPos = new Vector3(x, y, z);
        // With the default 100, Start creates 100 rocks in a single frame.
        for (int i = 0; i < numParticles; i++)
        {
            GameObject rock = Instantiate(blastRock, startPos, transform.rotation);
            //PARAMETERS NEED TO BE SET BY THE RPC
            BlastRockBehaviour behavior = rock.GetComponent<BlastRockBehaviour>();
            Rigidbody2D rb = rock.GetComponent<Rigidbody2D>();
            blastRocks.Enqueue(new RockData(rock, behavior, rb));
        }
    }
    //CLASS METHODS
    public void SetRock(Vector3 pos, Vector2 force, Vector2 scale)
    {
        // Once all numParticles rocks have been dequeued, further calls do nothing.
        if (blastRocks.Count > 0)
        {
            RockData obj = blastRocks.Dequeue() as RockData;
            GameObject rock = obj.rock;
            Rigidbody2D rb = obj.rb;
            BlastRockBehaviour behavior = obj.behavior;
            behavior.active = true;
            rock.transform.position = pos;
            rb.WakeUp();
            rb.AddForce(force);
            rock.transform.localScale = scale;
        }
    }
    public partial class RockData
    {
        public GameObject rock;
        public BlastRockBehaviour behavior;
        public Rigidbody2D rb;
        public RockData(GameObject rock, BlastRockBehaviour behavior, Rigidbody2D rb)
        {
            this.rock = rock;
            this.behavior = behavior;
            this.rb = rb;
        }
    }
}
