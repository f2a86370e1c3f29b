/*
 * Caches this object's sprite renderer and the first one GetComponentInChildren finds, which may
 * be the same one.
 */
using UnityEngine;

public class InteractionHighlightBehavior : MonoBehaviour {
    SpriteRenderer myRenderer;
    SpriteRenderer childRenderer;
	
	void Start () {
        myRenderer = GetComponent<SpriteRenderer>();
        childRenderer = GetComponentInChildren<SpriteRenderer>();
    }
}
