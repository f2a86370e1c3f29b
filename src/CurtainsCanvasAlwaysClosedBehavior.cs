/*
 * Forces the curtains animator into its closed state as soon as this object awakens.
 */
using UnityEngine;

public class CurtainsCanvasAlwaysClosedBehavior : MonoBehaviour {

    public Animator curtainsAnimator;

    void Awake()
    {
        curtainsAnimator.SetBool("open", false);
        curtainsAnimator.Play("CurtainsClosed", 0);
    }
}
