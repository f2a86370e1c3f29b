/*
 * Shrinks a UI bar's width in proportion to the submarine's remaining boost fuel, using the size
 * captured at start as the full-tank width.
 */
using UnityEngine;

public partial class FuelBarBehavior : MonoBehaviour
{
    public RectTransform myRect;
    public float origWidth;
    public float origX;
    public float origY;
    public float origHeight;
    public Vector2 origSizeDelta;

    // Use this for initialization
    void Start()
    {
        myRect = GetComponent<RectTransform>();
        origWidth = myRect.rect.width;
        origHeight = myRect.rect.height;
        origX = myRect.rect.x;
        origY = myRect.rect.y;
        origSizeDelta = myRect.sizeDelta;
    }

    void LateUpdate()
    {
        if (GameControllerBehavior.subStats != null)
        {
            // Width is the fuel fraction times the starting width, clamped to 0..origWidth; e.g.
            // 30 of 60 fuel on a 200-wide bar gives 100.
            float newWidth = Mathf.Clamp((GameControllerBehavior.subStats.boostJuice / GameControllerBehavior.subStats.maxBoostJuice) * origWidth, 0, origWidth);
            Vector2 newSizeDelta = new Vector2(newWidth, origHeight);
            myRect.sizeDelta = newSizeDelta;
        }
    }
}
