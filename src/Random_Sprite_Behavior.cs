/*
 * Gives the SpriteRenderer on this object a random entry from sprites, once, at Start.
 */
using UnityEngine;

public class RandomSpriteBehavior : MonoBehaviour {

    public Sprite[] sprites;

	// Use this for initialization
	void Start () {
        this.gameObject.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];

    }
	
}
