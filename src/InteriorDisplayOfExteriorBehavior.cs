/*
 * Draws this display behind the sub interior and slides it toward a left or right offset depending
 * on which way the submarine faces.
 */
using UnityEngine;

public partial class InteriorDisplayOfExteriorBehavior : MonoBehaviour {
    private Renderer myRenderer;
    public SortingLayer mySortingLayer;
    private float originalXScale;
    public Vector3 subLeftPos;
    public Vector3 subRightPos;

	// Use this for initialization
	void Start () {
        myRenderer = GetComponent<Renderer>();
        myRenderer.sortingLayerName = "Submarine Background";
        myRenderer.sortingOrder = -5000;

        originalXScale = transform.localScale.x;
	}

	void LateUpdate () {
        if (GameControllerBehavior.submarine != null) {
            if (GameControllerBehavior.submarine.transform.localScale.x < 0) {
                // A negative x scale means the sub is flipped; each frame covers 10% of the
                // remaining gap, so moving from 0 toward 10 goes 1, 1.9, 2.71.
                transform.localPosition = Vector3.Lerp(transform.localPosition, subLeftPos, 0.1f);
            } else {
                transform.localPosition = Vector3.Lerp(transform.localPosition, subRightPos, 0.1f);
            }
        }
	}
}
