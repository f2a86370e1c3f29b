/*
 * Shows one of four charge sprites, from empty to full, on its SpriteRenderer, with one public
 * setter per level.
 */
using UnityEngine;

public class EMPRechargeLightBehavior : MonoBehaviour {

	public Sprite emptySprite;
	public Sprite oneThirdSprite;
	public Sprite twoThirdsSprite;
	public Sprite fullSprite;
	SpriteRenderer myRenderer;

	void Awake () {
		myRenderer = GetComponent<SpriteRenderer>();
	}

	public void SetEmpty () {
		SetSprite(emptySprite);
	}

	public void SetOneThird () {
		SetSprite(oneThirdSprite);
	}

	public void SetTwoThirds () {
		SetSprite(twoThirdsSprite);
	}

	public void SetFull () {
		SetSprite(fullSprite);
	}

	void SetSprite (Sprite newSprite) {
		// Looks the renderer up again if a setter runs before Awake has cached it, so early calls
		// still work.
		if (myRenderer == null) {
			myRenderer = GetComponent<SpriteRenderer>();
		}
		if (myRenderer != null) {
			myRenderer.sprite = newSprite;
		} else {
			Debug.LogError ("SpriteRenderer myRenderer was null when running EMPRechargeLightBehavior.SetSprite()");
		}
	}
}
