/*
 * After a random 5–20 s delay, or customTimeNumber when customTime is set, lowers every child
 * sprite's alpha by 0.01 per frame. It destroys the object once the first sprite is transparent.
 */
using UnityEngine;
using System.Collections;
using System;

public class FadeAwayBehavior : MonoBehaviour
{
    public bool customTime;
    public float customTimeNumber;
    private SpriteRenderer[] mySprite;
	// Use this for initialization
	void Start ()
	{
	    float randomFloat = UnityEngine.Random.Range(5f, 20f);
	    if (customTime)
	    {
	        randomFloat = customTimeNumber;
	        
	    }
        mySprite = GetComponentsInChildren<SpriteRenderer>();

	    Invoke("StartDisappear", randomFloat);

        // Any delay over 12 s also mirrors the object horizontally; that covers about 8/15 of the
        // random delays.
        if(randomFloat > 12)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
	}

	public void StartDisappear () 
	{
	    StartCoroutine(Disappear());
	}

    IEnumerator Disappear()
    {
        // Only the first renderer's alpha ends the loop. From an alpha of 1 this takes about 100
        // frames.
        while (mySprite[0].color.a > 0)
        {
            foreach (SpriteRenderer sprite in mySprite)
            {
                Color tmp = sprite.color;
                tmp.a -= .01f;
                sprite.color = tmp;
            }

            yield return null;
        }
        Destroy(this.gameObject);
    }
}
