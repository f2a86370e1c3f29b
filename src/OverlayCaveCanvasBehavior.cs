using UnityEngine;
using UnityEngine.UI;

public class OverlayCaveCanvasBehavior : MonoBehaviour {
    private Image myImage;
    private Color defaultColor;
    private HandleCaves myHandleCaves;


    private void Awake() {
        // Set Game Controller Ref
        GameControllerBehavior.caveOverlayCanvas = gameObject;
        myImage = GetComponentInChildren<Image>();
        GameControllerBehavior.caveOverlayImage = GetComponentInChildren<Image>();
        // Captured once so later alpha changes start from the original color.
        defaultColor = myImage.color;
    }

    // LateUpdate is called once per frame
    void LateUpdate() {
        if (myImage != null && myHandleCaves != null) {
            // Only change color if is in a cave
            if (myHandleCaves.inCave) {
                // If is in a cave, but is in surface, halve the alpha of the overlay so the background can show
                if (AIDMBehavior.inCiv) {
                    // Alpha is halved from the stored default, not the current color, so repeated
                    // frames never compound, e.g. 0.8 gives 0.4.
                    myImage.color = new Color(defaultColor.r, defaultColor.g, defaultColor.b, defaultColor.a / 2);
                }
                // Set back to normal color if is in deepest depths of caves
                else {
                    myImage.color = defaultColor;
                }
            }

        } else if (myHandleCaves == null && NetworkManagerBehavior.myLocalPlayer != null) {
            // The local player may not exist yet, so this lookup is retried each frame until
            // found.
            myHandleCaves = NetworkManagerBehavior.myLocalPlayer.GetComponentInChildren<HandleCaves>();

        }
    } // end of LateUpdate method
} // end of OverlayCaveCanvasBehavior
