/*
 * Keeps this light sprite's opacity matched to its parent sprite's opacity each frame, after the
 * other updates, while its own color channels stay unchanged.
 */
using UnityEngine;

public class ExplosionLightBehavior : MonoBehaviour
{
    private SpriteRenderer parentSpriteRenderer;
    private SpriteRenderer mySpriteRenderer;

    void Start()
    {
        parentSpriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        // Skips when the parent has no sprite renderer.
        if(parentSpriteRenderer != null)
        {
            Color currCol = mySpriteRenderer.color;
            currCol.a = parentSpriteRenderer.color.a;
            mySpriteRenderer.color = currCol;
        }
    }
}
