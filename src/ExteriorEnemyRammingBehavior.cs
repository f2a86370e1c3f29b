/*
 * Makes an enemy's head a ramming part whose Rigidbody2D mass follows the parent body's speed.
 * Update switches the head's collider with speed and, while charging near the submarine, raises
 * the mass in steps of 10 or eases it toward near zero. FixedUpdate sets the mass from the
 * parent's speed and copies it, clamped to 1 to 200, into swimmingBehavior.headMass. LateUpdate
 * pins the head to its starting local position, and any collision ends the charge early.
 */
using UnityEngine;

public partial class ExteriorEnemyRammingBehavior : MonoBehaviour
{
    [Header("Properties which MUST be rigged")]
    public ExteriorEnemySwimmingBehavior swimmingBehavior;
    [Header("Self-rigging Properties")]
    public Rigidbody2D myRB;
    public Rigidbody2D parentRB;
    public Collider2D myCollider;
    [Header("Properties to watch for debugging")]
    public float sqrDistanceToSub;
    [Header("Adjustable Settings")]
    public float distanceToEnableRigidbody = 100f;
    public float massWhenCollidingWithSub = 30f;
    public float speedThresholdForHit = 2000f;

    private GameObject submarine;
    private Vector3 originalHeadPosition;

    void Start()
    {
        myRB = GetComponent<Rigidbody2D>();
        parentRB = swimmingBehavior.gameObject.GetComponent<Rigidbody2D>();
        myCollider = GetComponent<Collider2D>();
        FindSubmarine();
        myRB.mass = 0;
        originalHeadPosition = transform.localPosition;
    }

    void Update()
    {
        TurnColliderOnOrOff();
        if (submarine != null)
        {
            // This distance is squared, so distanceToEnableRigidbody is compared with a squared
            // value; 100 means within 10 units.
            sqrDistanceToSub = Mathf.Pow(transform.position.x - submarine.transform.position.x, 2) + Mathf.Pow(transform.position.y - submarine.transform.position.y, 2);
            if (swimmingBehavior.charging && sqrDistanceToSub <= distanceToEnableRigidbody)
            {
                // speedThresholdForHit is compared with squared velocity, so 2000 means about 44.7
                // units per second.
                if (parentRB.velocity.sqrMagnitude >= speedThresholdForHit)
                {
                    if(myRB.mass < massWhenCollidingWithSub)
                        myRB.mass += 10;
                }
                else
                {
                    if (myRB.mass > 0)
                        myRB.mass = Mathf.Lerp(myRB.mass, 0.001f, Time.deltaTime * 2f);
                }
            }
            else
            {
                if (myRB.mass > 0)
                    myRB.mass = Mathf.Lerp(myRB.mass, 0.001f, Time.deltaTime * 2f);
            }
        }
        else
        {
            submarine = GameControllerBehavior.submarine;
        }
    }

    void FixedUpdate()
    {
        if (parentRB != null)
        {
            if (parentRB.velocity.sqrMagnitude >= speedThresholdForHit)
            {
                // Above the threshold, the mass shrinks as speed grows. At a squared speed of
                // 4000, the mass is 30 * 2000 / 4000 = 15.
                myRB.mass = massWhenCollidingWithSub * (speedThresholdForHit / parentRB.velocity.sqrMagnitude);
            }
            if (swimmingBehavior != null)
            {
                swimmingBehavior.headMass = Mathf.Clamp(myRB.mass, 1, 200);
            }
        }
    }

    void TurnColliderOnOrOff()
    {
        // The collider is on only above a tenth of the threshold, a squared speed of 200, about
        // 14.1 units per second.
        if (parentRB.velocity.sqrMagnitude <= speedThresholdForHit / 10)
        {
            myCollider.enabled = false;
        }
        else
        {
            myCollider.enabled = true;
        }
    }

    void LateUpdate()
    {
        // Resets the head to its starting local offset every frame, so physics cannot pull it off
        // the body.
        transform.localPosition = originalHeadPosition;
    }


    void OnCollisionEnter2D(Collision2D col)
    {
        swimmingBehavior.StopChargeEarly();
    }

    /// <summary>
    /// Retries every half second until GameControllerBehavior.submarine exists.
    /// </summary>
    void FindSubmarine()
    {
        submarine = GameControllerBehavior.submarine;
        if (submarine == null)
        {
            Invoke("FindSubmarine", 0.5f);
        }
    }
}
