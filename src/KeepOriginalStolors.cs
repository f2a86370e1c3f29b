/*
 * Pins a sprite's color: LateUpdate runs after every Update, so any tint set during the frame is
 * replaced by the stored color.
 */
using UnityEngine;

public class KeepOriginalColor : MonoBehaviour
{
    private SpriteRenderer myRenderer;
    private Color c;
    public bool sampleColorEachFrame = false;

    // Use this for initialization
    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();
        c = myRenderer.color;
    }

    void FixedUpdate()
    {
        if(sampleColorEachFrame)
        {
            c = myRenderer.color;
        }
    }

    void LateUpdate()
    {
        myRenderer.color = c;
    }
}
