/*
 * Watches the area around the door puddle's surface for colliders and uses the count to decide
 * when the puddle sheds a drop. FixedUpdate rebuilds the query box from two points of the parent
 * puddle's polygon collider plus the offsets, stores the overlaps in dropsColliding, and may call
 * the parent's SpawnWaterDropCenter. Update reads that array to add surface time to water drops.
 */
using UnityEngine;

public partial class DoorPuddleSurfaceBehavior : MonoBehaviour {

    public float collisionXOffset1;
    public float collisionXOffset2;
    public float collisionYOffset1;
    public float collisionYOffset2;

    public Collider2D[] dropsColliding;

    PolygonCollider2D myPuddleCollider;
    DoorPuddleBehavior myPuddleBehavior;
    PuddleTriggerBehavior myPuddleTriggerBehavior;
    GameObject myPuddle;
    Vector2 upperLeftColliderPoint;
    Vector2 bottomRightColliderPoint;

    public float chanceToSpawnDrop;

	void Start () {
        myPuddle = transform.parent.gameObject;
        myPuddleCollider = myPuddle.GetComponent<PolygonCollider2D>();
        myPuddleBehavior = myPuddle.GetComponent<DoorPuddleBehavior>();
	}
	
	void Update () {
        // Calculate surface time of nearby falling drops
        if (dropsColliding.Length > 2) {
            foreach (Collider2D dropCollider in dropsColliding) {
                if (dropCollider != null && dropCollider.gameObject.tag == "Water Drop") {
                    WaterDropBehavior temp = dropCollider.gameObject.GetComponent<WaterDropBehavior>();
                    temp.surfaceTime += Time.deltaTime;
                }
            }
        }
	}

    void FixedUpdate() {
        // Polygon points 4 and 1 serve as the corners, so the collider needs at least five points;
        // they are converted with this object's transform.
        upperLeftColliderPoint = myPuddleCollider.points[4];
        bottomRightColliderPoint = myPuddleCollider.points[1];
        upperLeftColliderPoint = transform.TransformPoint(upperLeftColliderPoint);
        bottomRightColliderPoint = transform.TransformPoint(bottomRightColliderPoint);
        float tempX1 = upperLeftColliderPoint.x - collisionXOffset1;
        float tempY1 = upperLeftColliderPoint.y + collisionYOffset1;
        float tempX2 = bottomRightColliderPoint.x + collisionXOffset2;
        float tempY2 = bottomRightColliderPoint.y - collisionYOffset2;
        upperLeftColliderPoint = new Vector2(tempX1, tempY1);
        bottomRightColliderPoint = new Vector2(tempX2, tempY2);
        dropsColliding = Physics2D.OverlapAreaAll(upperLeftColliderPoint, bottomRightColliderPoint);

        Debug.DrawLine(upperLeftColliderPoint, bottomRightColliderPoint);

        // Rolls a random value from 0 to the overlap count plus one; for example, 5 overlaps gives
        // 0–6.
        chanceToSpawnDrop = Random.Range(0.0f, dropsColliding.Length + 1);

        float puddleWidth = myPuddle.transform.localScale.x;
        // How many drops hit the door relative to puddle size
        float numberOfDropsHitRelativeToSize = Mathf.Clamp(dropsColliding.Length - (puddleWidth * 0.5f), 0.0f, dropsColliding.Length);
        // Only puddles taller than twice minYScale shed drops.
        if (myPuddleBehavior.transform.localScale.y > myPuddleBehavior.minYScale * 2) {
            if (chanceToSpawnDrop >= numberOfDropsHitRelativeToSize) {
                myPuddleBehavior.SpawnWaterDropCenter();
            }
        }
    }
}
