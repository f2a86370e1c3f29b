/*
 * Places this object at a random point inside a randomly chosen BreakZone-tagged object's
 * BoxCollider2D. The point keeps a margin from the edges. The object's Rigidbody2D is then frozen,
 * and its position and scale are re-asserted every physics step.
 */
using UnityEngine;

public partial class RandomInteriorPos : MonoBehaviour {
    private int randomSpawnObject;
    private GameObject[] spawnableObjects;
    private GameObject chosenSpawnObject;
    private Vector3 newPosition;
    private Vector3 myScale;


    // Use this for initialization
    void Awake () {

        
        spawnableObjects = GameObject.FindGameObjectsWithTag("BreakZone");
        // The int overload excludes the upper bound, so any BreakZone can be chosen.
        randomSpawnObject = Random.Range(0, spawnableObjects.Length);
        chosenSpawnObject = spawnableObjects[randomSpawnObject];

        BoxCollider2D platformCollider = chosenSpawnObject.GetComponent<BoxCollider2D>();

        float platXMin = platformCollider.bounds.min.x;
        float platYMin = platformCollider.bounds.min.y;
        float platXMax = platformCollider.bounds.max.x;
        float platYMax = platformCollider.bounds.max.y;

        float xDistance = (platXMax - platXMin);
        float yDistance = (platYMax - platYMin);

        // Keeps a 20% margin on each side, so bounds x from 0 to 10 give an x between 2 and 8.
        float xMin1 = Random.Range(platXMin + (0.2f * xDistance), platXMax - (0.2f * xDistance));
        float yMin1 = Random.Range(platYMin + (0.2f * yDistance), platYMax - (0.2f * yDistance));

        newPosition = new Vector3(xMin1, yMin1, 0);

        transform.position = newPosition;

        Rigidbody2D rb2D = GetComponent<Rigidbody2D>();
        rb2D.constraints = RigidbodyConstraints2D.FreezeAll;

        myScale = transform.localScale;

    }

	
	void FixedUpdate () {
        // Reapplied on each physics step so the object stays where Awake put it and keeps its
        // starting scale.
        transform.position = newPosition;
        transform.localScale = myScale;
    }
}
