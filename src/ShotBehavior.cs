/*
 * Fades a line renderer's material from opaque to transparent after Animate is called, lowering
 * alpha by alphaChangeRate each physics step. It starts invisible unless already animating, and
 * when alpha reaches zero it stops and destroys its object only if stayAlive is false.
 */
using UnityEngine;

public class ShotBehavior : MonoBehaviour {
    private bool animating = false;

    public LineRenderer lr;
    public float alphaChangeRate = 0.001f;
    public bool stayAlive = true;

    // Use this for initialization
    void Start() {
        lr = GetComponent<LineRenderer>();
        lr.sortingOrder = 1;
        lr.sortingLayerID = SortingLayer.NameToID("Sub Exterior");

        if (!animating) {
            lr.material.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    void FixedUpdate() {
        if (animating) {
            Color currentColor = lr.material.color;
            // At the default rate of 0.001, a full fade from alpha 1 takes 1000 steps.
            lr.material.color = new Color(currentColor.r, currentColor.g, currentColor.b, lr.material.color.a - alphaChangeRate);

            if (lr.material.color.a <= 0) {
                animating = false;

                if (!stayAlive) {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Animate() {
        animating = true;
        Color currentColor = lr.material.color;
        lr.material.color = new Color(currentColor.r, currentColor.g, currentColor.b, 1);
    }
}
