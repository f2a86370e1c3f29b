/*
 * Fades a screen image in and out. ShowOverlay, reached through GameControllerBehavior.oilOverlay
 * once Start sets it, restarts an 8-second timer. Alpha targets the timer clamped to 0..1, so it
 * holds near opaque for about 7 s, fades over the last second, and eases roughly 10% per frame at
 * 60 fps.
 */
using UnityEngine;
using UnityEngine.UI;

public class OilOverlayBehavior : MonoBehaviour {
    private float showTimer;
    private float showTime = 8f;

    private Image myImage;

    // Use this for initialization
    void Start() {
        myImage = GetComponent<Image>();
        GameControllerBehavior.oilOverlay = this;
    }

    public void ShowOverlay() {
        showTimer = showTime;
    }

    // Update is called once per frame
    void LateUpdate() {
        if (showTimer > 0) {
            showTimer -= Time.deltaTime;
        } else {
            showTimer = 0;
        }

        float target = showTimer;
        target = Mathf.Clamp(target, 0f, 1f);

        float newAlpha = Mathf.Lerp(myImage.color.a, target, 0.1f * Time.deltaTime * 60f);
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, newAlpha);
    }
}
