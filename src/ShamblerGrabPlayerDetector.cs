/*
 * Forwards each 2D trigger entry here to the shambler's grab overlap evaluation.
 */
using UnityEngine;


public class ShamblerGrabPlayerDetector : MonoBehaviour
{
    public ShamblerBehavior shamblerBehavior;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        shamblerBehavior.EvaluateShamblerGrabColliderOverlap(collision);
    }
}
