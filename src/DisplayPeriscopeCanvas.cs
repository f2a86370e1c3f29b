/*
 * Enables the canvas only while MoveCharacter.viewingSub is set, rechecked every frame. The legacy
 * UI option deactivates the object at Start.
 */
using UnityEngine;

public class DisplayPeriscopeCanvas : MonoBehaviour {

    Canvas myCanvas;

	void Start () {
	    myCanvas = GetComponent<Canvas>();

		if (OptionsData.enableLegacyUI) {
			gameObject.SetActive (false);
		}
	}
	
	void Update () {
        if (MoveCharacter.viewingSub) {
            myCanvas.enabled = true;
        } else {
            myCanvas.enabled = false;
        }
	}
}
