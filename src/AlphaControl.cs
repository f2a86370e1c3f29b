/*
 * Replaces the attached Image's alpha with the alpha field at start, keeping its colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaControl : MonoBehaviour {

	public float alpha;

	// Use this for initialization
	void Start () {
		Image image = this.GetComponent<Image>();
		image.color = new Color(image.color.r, image.color.g, image.color.b, this.alpha);
	}
}
