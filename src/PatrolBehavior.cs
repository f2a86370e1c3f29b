/*
 * Moves a networked patroller sideways by moveSpeed per physics step on the server, and reverses
 * the synced direction when a raycast finds a wall or a door ahead or no ground below. Every peer
 * compares the direction with the sign of scaleTransform's x scale; on a mismatch, it fires a flip
 * trigger and pauses movement for waitTimeAfterFlip seconds. Invoked ResetAnimating and
 * ResetCanMove calls clear those flags.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PatrolBehavior : NetworkBehaviour
{

    [Header("Needs to be Rigged")]
    public Animator myAnimator;
    public Transform groundFlipPoint;
    public Transform wallFLipPoint;
    public Transform startFlipPoint;
    public LayerMask groundLayer;
    public LayerMask doorLayer;

    //Control Options
    [Header("Control Options")]
    public float moveSpeed;
    public float waitTimeAfterFlip = 1f;

    //Debug
    [Header("Debug")]
    public bool canMove = true;

    /// <summary>
    /// Because this value is synced, clients see the server's reversals and play the same flip
    /// animation.
    /// </summary>
    [SyncVar]
    int direction = 1;

    bool animating;
    public Transform scaleTransform;
    float scale = 1;


    void FixedUpdate()
    {
        if (myAnimator != null)
        {
            scale = Mathf.Sign(scaleTransform.localScale.x);
            if (scale != Mathf.Sign(direction))
            {
                if (!animating)
                {
                    animating = true;
                    // The animating flag blocks a retrigger for 1.5 s while the scale still does
                    // not match the direction.
                    Invoke("ResetAnimating", 1.5f);
                    // For example, direction +1 against scale -1 fires FlipRight.
                    if (direction > scale)
                    {
                        myAnimator.SetTrigger("FlipRight");
                    }
                    else
                    {
                        myAnimator.SetTrigger("FlipLeft");
                    }
                    canMove = false;
                    Invoke("ResetCanMove", waitTimeAfterFlip);
                }
            }
        }


        //move
        if (isServer)
        {
            if (canMove)
            {
                Vector3 pos = transform.position;
                // The position moves by a fixed amount per FixedUpdate, not scaled by time.
                transform.position = new Vector3(pos.x + direction * moveSpeed, pos.y, pos.z);

                //Wall Flip or edge raycast
                Vector3 dirFG = groundFlipPoint.position - startFlipPoint.position;
                Vector3 dirFW = wallFLipPoint.position - startFlipPoint.position;
                RaycastHit2D[] groundHits = Physics2D.RaycastAll(startFlipPoint.position, dirFG, dirFG.magnitude, groundLayer);            
                RaycastHit2D[] wallHits = Physics2D.RaycastAll(startFlipPoint.position, dirFW, dirFW.magnitude, groundLayer);
                RaycastHit2D[] doorHits = Physics2D.RaycastAll(startFlipPoint.position, dirFW, dirFW.magnitude, doorLayer);
                // The ground ray runs from the start point to the ground point, while the wall ray
                // and the door ray both run to the wall point. A wall hit, a door hit or no ground
                // reverses the direction.
                if (wallHits.Length > 0 || groundHits.Length == 0 || doorHits.Length > 0)
                {
                    direction = direction * -1;
                }
            }
        }
    }

    void ResetCanMove()
    {
        canMove = true;
    }

    void ResetAnimating()
    {
        animating = false;
    }
}
