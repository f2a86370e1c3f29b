/*
 * Shows the sprite and runs its animation only while the linked console reports it is shorting
 * out; both are switched off every frame first, so with no console they stay hidden.
 */
using UnityEngine;

public class ShortOutBehavior : MonoBehaviour {
    public Console myConsole;

    private SpriteRenderer myRenderer;
    private Animator myAnim;

    // Use this for initialization
    void Start() {
        myRenderer = GetComponent<SpriteRenderer>();
        myAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        myRenderer.enabled = false;
        myAnim.enabled = false;

        if (myConsole != null && myConsole.isShortingOut) {
            myRenderer.enabled = true;
            myAnim.enabled = true;
        }
    }
}
