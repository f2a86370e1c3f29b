/*
 * Simulates a water puddle in a doorway. While the door is open, it levels out with the puddles on
 * either side; while the door is shut, it drains toward minYScale. The neighbouring puddles and
 * the door come from riggers, so Start polls them through Invoke (every 0.33 s and 0.67 s) until
 * they exist, then swaps in the instantiated objects. SpawnWaterDropCenter, called by the surface
 * component, throws drops toward the lower neighbour through SpawnWaterDrop.
 */
using UnityEngine;

public partial class DoorPuddleBehavior : MonoBehaviour {

    public DoorBehaviorScript myDoor;
    public GameObject leftPuddle;
    public GameObject rightPuddle;
    public GameObject myDoorRigger;

    PolygonCollider2D myCollider;
    SpriteRenderer myRenderer;

    bool myDoorOpen;
    public float minYScale;
    public float maxYScale;

    /// <summary>
    /// Set while the door is open, this steers spawned drops toward the lower side.
    /// </summary>
    bool rightPuddleHigher;
    bool canInteractWithNeighboringPuddles;

	void Start () {
        myCollider = GetComponent<PolygonCollider2D>();
        myRenderer = GetComponent<SpriteRenderer>();
        GetPuddleObjects();
        GetDoorScript();
	}

    /// <summary>
    /// Stops any pending polling Invokes when the object is disabled.
    /// </summary>
    void OnDisable() {
        CancelInvoke();
    }

    void GetPuddleObjects() {
        // Both riggers must have finished; until then, leftPuddle and rightPuddle still point at
        // the rigger objects.
        if (leftPuddle.GetComponent<SubInteriorRigger>().rigged && rightPuddle.GetComponent<SubInteriorRigger>().rigged) {
            leftPuddle = leftPuddle.GetComponent<SubInteriorRigger>().myInstantiatedObject;
            rightPuddle = rightPuddle.GetComponent<SubInteriorRigger>().myInstantiatedObject;
            canInteractWithNeighboringPuddles = true;
        } else {
            Invoke("GetPuddleObjects", 0.33f);
        }
    }

    void GetDoorScript() {
        if (myDoorRigger.GetComponent<DoorRiggerBehavior>().myInstantiatedObject != null) {
            myDoor = myDoorRigger.GetComponent<DoorRiggerBehavior>().myInstantiatedObject.GetComponent<DoorBehaviorScript>();
        } else {
            Invoke("GetDoorScript", 0.67f);
        }
    }
	
	void Update () {
        // Keeps the last known door state while no door has been found.
        if (myDoor) {
            myDoorOpen = myDoor.doorOpen;
        }
        
        if (myDoorOpen && canInteractWithNeighboringPuddles) {
            float otherPuddleYScale = (leftPuddle.transform.localScale.y + rightPuddle.transform.localScale.y) / 2;
            // Moves 5% of the way toward the neighbours' average each frame; for example, a scale
            // of 1 with neighbours averaging 2 becomes 1.05.
            float avgYScale = Mathf.Lerp(transform.localScale.y, otherPuddleYScale, 0.05f);
            transform.localScale = new Vector2(transform.localScale.x, avgYScale);
            rightPuddleHigher = rightPuddle.transform.localScale.y > leftPuddle.transform.localScale.y;
        } else {
            // With the door shut or the neighbours unknown, closes 20% of the remaining gap to
            // minYScale each frame.
            float newYScale = Mathf.Lerp(transform.localScale.y, minYScale, 0.2f);
            transform.localScale = new Vector2(transform.localScale.x, newYScale);
        }

        myRenderer.enabled = true;
        // Hides the sprite once it is within 20% above minYScale; for example, a minYScale of 0.1
        // hides it below 0.12.
        if (transform.localScale.y < minYScale * 1.2f) {
            myRenderer.enabled = false;
        }
	}

    /// <summary>
    /// A drop starts at the collider's first point in world space, offset randomly within the given
    /// bounds, with an upward speed of up to 0.2.
    /// </summary>
    public void SpawnWaterDrop(int colliderArrayPosition, float lowVelocity, float highVelocity, float leftBound, float rightBound, float topBound, float bottomBound) {
        if (myDoorOpen) {
            // Needs the puddle to be above 110% of minYScale.
            if (transform.localScale.y > minYScale * 1.1f) {
                Vector2 spawnLocation = myCollider.points[0];
                spawnLocation = transform.TransformPoint(spawnLocation);

                spawnLocation = new Vector2(spawnLocation.x + Random.Range(leftBound,rightBound), spawnLocation.y + Random.Range(bottomBound,topBound));

                WaterDropBehavior tempWaterDrop = ParticleFactory.GetParticle(spawnLocation, ParticleType.WATER) as WaterDropBehavior;
                // If the factory returns null or a different particle type, no velocity is set.
                if (tempWaterDrop != null) {
                    Rigidbody2D tempWaterDropBody = tempWaterDrop.gameObject.GetComponent<Rigidbody2D>();
                    Vector2 tempVelocity = new Vector2(Random.Range(lowVelocity, highVelocity), Random.Range(0.0f, 0.2f));
                    tempWaterDropBody.velocity = tempVelocity;
                }
            }
        }
    }

    public void SpawnWaterDropCenter() {
        int colliderArrayPosition = 0;
        float highVelocity = 0.0f;
        float lowVelocity = 0.0f;

        if (rightPuddleHigher) {
            lowVelocity = 0.0f;
            highVelocity = 1.5f;
        } else {
            lowVelocity = -1.5f;
            highVelocity = 0.0f;
        }
        
        float leftBound = -0.3f;
        float rightBound = 0.3f;
        float topBound = 0.05f;
        float bottomBound = 0.02f;

        SpawnWaterDrop(colliderArrayPosition, lowVelocity, highVelocity, leftBound, rightBound, topBound, bottomBound);
    }
}
