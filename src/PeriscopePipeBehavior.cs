/*
 * Grows the object's y scale by growRate every frame while it is not grounded and below 50. On the
 * first grounded frame it resets the scale once to (1, y - 3.5, 0) and marks the pipe attached.
 * FixedUpdate recomputes isGrounded from the colliders overlapping its box bounds on each physics
 * step. OnDisable restores the scale to (1, 1, 0) and clears both flags, so a re-enabled pipe
 * grows and attaches again.
 */
using UnityEngine;

public partial class PeriscopePipeBehavior : MonoBehaviour
{
    public float collisionXOffset1;
    public float collisionXOffset2;
    public float collisionYOffset1;
    public float collisionYOffset2;
    private bool isAttached;
    public Collider2D[] stuffColliding;
    public BoxCollider2D myCollider;
    public float myYScale;
    public bool isGrounded;
    public float growRate;
    private Vector3 originalScale;
    private Vector2 upperLeftColliderPoint;
    private Vector2 bottomRightColliderPoint;

    public PeriscopePipeBehavior()
    {
        this.originalScale = new Vector3(1, 1, 0);
    }

    private void Awake()
    {
        myCollider = this.GetComponent<BoxCollider2D>();
    }
    void OnDisable()
    {
        StopAllCoroutines();
        CancelInvoke();
        transform.localScale = originalScale;
        isGrounded = false;
        isAttached = false;
    }
    void Start()
    {
        myYScale = transform.localScale.y;
    }

    // Update is called once per frame
    void Update()
    {
        myYScale = transform.localScale.y;
        if(this.isGrounded == false && myYScale < 50)
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + this.growRate, transform.localScale.z);
        if (isGrounded && isAttached == false)
        {
            // Besides shrinking y, this also forces x to 1 and z to 0.
            transform.localScale = new Vector3(1f, myYScale - 3.5f, 0f);
            isAttached = true;
        }
    }
    void FixedUpdate()
    {

        this.isGrounded = false;

        // Min and max are opposite corners of the bounds, which is all OverlapAreaAll needs.
        upperLeftColliderPoint = myCollider.bounds.min;
        bottomRightColliderPoint = myCollider.bounds.max;

        // No layer mask is passed, so any collider overlapping the bounds, possibly the pipe's
        // own, is returned; only the Ground tag counts.
        stuffColliding = Physics2D.OverlapAreaAll(upperLeftColliderPoint, bottomRightColliderPoint);
        Debug.DrawLine(upperLeftColliderPoint, bottomRightColliderPoint);
        if (stuffColliding.Length > 0)
        {
            foreach (Collider2D col in stuffColliding)
            {
                if (col.gameObject.tag == "Ground")
                {
                    this.isGrounded = true;
                }
            }
        }
    }
}
