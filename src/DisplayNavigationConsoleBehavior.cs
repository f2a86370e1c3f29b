/*
 * Shows the canvas only while the local player occupies navigation, rechecked every frame. The
 * legacy UI option deactivates the object at Start.
 */
using UnityEngine;

public class DisplayNavigationConsoleBehavior : MonoBehaviour {

    Canvas myCanvas;

    void Awake() {
        myCanvas = GetComponent<Canvas>();
    }

    void Start () {
		if (OptionsData.enableLegacyUI) {
			gameObject.SetActive (false);
		}
    }
	
	void Update () {
        if (GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer) {
            myCanvas.enabled = true;
        } else {
            myCanvas.enabled = false;
        }
	}
}
