/*
 * Each frame sets this renderer's sprite to botSprite or humanSprite according to the linked
 * skeleton's isBot flag, and leaves the sprite as it is when no skeleton is linked.
 */
using UnityEngine;

public class SkeletonSpriteHandler : MonoBehaviour {
    public SkeletonBehavior skeletonBehavior;

    public Sprite humanSprite;
    public Sprite botSprite;
    private SpriteRenderer myRenderer;
    // Use this for initialization
    void Start() {
        myRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
	void Update () {
        if(skeletonBehavior != null)
        {
            if (!skeletonBehavior.isBot)
            {
                myRenderer.sprite = humanSprite;
            }
            else
            {
                myRenderer.sprite = botSprite;
            }
        }
	}
}
