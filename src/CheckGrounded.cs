/*
 * Tracks ladder and ground contact from 2D trigger events. A layer counts as ground when its bit
 * is set in groundLayers. Overlapping colliders are counted, so each flag stays true until the
 * last one leaves.
 */
using UnityEngine;

public class CheckGrounded : MonoBehaviour
{
    public bool grounded;
    public bool touchingLadder;
    public LayerMask groundLayers;
    private int groundContacts;
    private int ladderContacts;

    void OnTriggerEnter2D(Collider2D other)
    {
        // The Ladder tag is checked first, so a ladder on a ground layer counts only as a ladder.
        if (other.gameObject.tag == "Ladder")
        {
            ladderContacts++;
            touchingLadder = true;
        }
        else if (((1 << other.gameObject.layer) & groundLayers.value) != 0)
        {
            groundContacts++;
            grounded = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ladder")
        {
            // The count is clamped at zero, so an exit without a matching enter cannot make it
            // negative.
            ladderContacts = Mathf.Max(ladderContacts - 1, 0);
            touchingLadder = ladderContacts > 0;
        }
        else if (((1 << other.gameObject.layer) & groundLayers.value) != 0)
        {
            groundContacts = Mathf.Max(groundContacts - 1, 0);
            grounded = groundContacts > 0;
        }
    }
}
