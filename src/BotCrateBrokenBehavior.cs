/*
 * Debris from a broken crate. On start each child Rigidbody2D gets a random push, and every frame
 * each child sprite's alpha eases toward zero. On the server, a coroutine destroys the object
 * across the network after timeToDestroy seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BotCrateBrokenBehavior : NetworkBehaviour
{
	SpriteRenderer[] childRenderers;
	Rigidbody2D[] childRBs;
	public float timeToDestroy = 5f;
	public float fadeSpeed = 1f;
	public float initForce = 1f;



	void Start()
	{
		if (isServer)
		{
			StartCoroutine(DestroyAfterTimer());
		}

		childRenderers = GetComponentsInChildren<SpriteRenderer>();
		childRBs = GetComponentsInChildren<Rigidbody2D>();
		if (childRBs.Length > 0)
		{
			foreach (Rigidbody2D rb in childRBs)
			{
				// Each axis is drawn separately from -initForce to initForce, so with initForce 1
				// the push has x and y components each between -1 and 1.
				Vector2 dir = new Vector2(Random.Range(-initForce, initForce), Random.Range(-initForce, initForce));
				rb.AddForce(dir);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (childRenderers != null && childRenderers.Length > 0)
		{
			foreach (SpriteRenderer sr in childRenderers)
			{
				Color color = sr.color;
				// Lerp removes a fraction of the remaining alpha each frame, so it approaches zero
				// without reaching it: at 60 fps with fadeSpeed 1, about 1/60 of the remaining
				// alpha goes each frame.
				color.a = Mathf.Lerp(color.a, 0, (Time.deltaTime * fadeSpeed));
				sr.color = color;
			}
		}
	}


	IEnumerator DestroyAfterTimer()
	{
		yield return new WaitForSeconds(timeToDestroy);
		NetworkServer.Destroy(this.gameObject);
	}
}
