/*
 * Switches a Rigidbody2D's gravity scale each LateUpdate, using gravityScaleAtSurface above
 * surfaceYPosition and the body's starting gravity scale at or below it.
 */
using UnityEngine;

public class WaterSurfaceGravityControl : MonoBehaviour
{
    private Rigidbody2D rb;
    private float originalGravity;   

    public float surfaceYPosition;
    public float gravityScaleAtSurface = 10f;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        originalGravity = rb.gravityScale;
    }

    void LateUpdate()
    {
        if(transform.position.y > surfaceYPosition)
        {
            rb.gravityScale = gravityScaleAtSurface;
        }
        else
        {
            rb.gravityScale = originalGravity;
        }
    }
}
