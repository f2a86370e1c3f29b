/*
 * Each frame sets inCollision to whether any collider on collisionLayer overlaps a circle of the
 * given radius at this position.
 */
using UnityEngine;

public class CrouchCheckBehavior : MonoBehaviour
{
    public bool inCollision;
    public LayerMask collisionLayer;
    public float radius = 0.11f;

    // Update is called once per frame
    public void Update() {
        Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, radius, collisionLayer);
        inCollision = hit.Length == 0 ? false : true;
    }
}
