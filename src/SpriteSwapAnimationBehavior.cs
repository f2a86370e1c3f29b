/*
 * Cycles animation frames on a timer: every animateSpeed seconds it advances one index and applies
 * it to whichever of the sprite renderer, line sprite, mask and UI image are set. The index wraps
 * to 0 after the last sprite, so myLines and myMasks need at least as many entries as mySprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteSwapAnimationBehavior : MonoBehaviour {
    public bool isUI;
    public Sprite[] mySprites;
    int mySpritePos = 0;

    public Sprite[] myMasks;
    public Sprite[] myLines;

    public float animateSpeed;

    public SpriteRenderer mySpriteRenderer;
    public SpriteRenderer myLineRenderer;
    public SpriteMask myMaskRenderer;
    public Image myUIImage;

    public bool customStartPoint = false;
    public int customStartFrame = 0;

    // Use this for initialization
    void Start() {
        if (!isUI && mySpriteRenderer == null) {
            mySpriteRenderer = GetComponent<SpriteRenderer>();
        }

        Invoke("Wiggling", animateSpeed);

        // The custom frame is shown at once, and the first Wiggling call then moves on to the next
        // frame.
        if (customStartPoint) {
            mySpritePos = customStartFrame;
            mySpriteRenderer.sprite = mySprites[mySpritePos];
        }
    }

    private void Wiggling() {
        // With 3 sprites the index runs 0, 1, 2, 0 and so on.
        if (mySpritePos >= mySprites.Length - 1) {
            mySpritePos = 0;
        } else {
            mySpritePos++;
        }

        if (mySpriteRenderer != null) {
            mySpriteRenderer.sprite = mySprites[mySpritePos];
        } 

        if (myLineRenderer != null) {
            myLineRenderer.sprite = myLines[mySpritePos];
        }
        
        if (myMaskRenderer != null) {
            myMaskRenderer.sprite = myMasks[mySpritePos];
        }

        if (myUIImage != null) {
            myUIImage.sprite = mySprites[mySpritePos];
        }

        Invoke("Wiggling", animateSpeed);
    }
}
