/*
 * Shows the weapons canvas only while the local player is using the game controller's cannon,
 * rechecked every frame. The legacy UI option deactivates the object at Start.
 */
using UnityEngine;

public class DisplayWeaponsCanvasBehavior : MonoBehaviour {

    private CannonBehaviour myCannon;
    Canvas myCanvas;

    void Start()
    {
        myCanvas = GetComponent<Canvas>();

		if (OptionsData.enableLegacyUI) {
			gameObject.SetActive (false);
		}
    }

    void Update () {
	    // Looks up the CannonBehaviour on the controller's cannon when one is set.
	    if (GameControllerBehavior.cannon != null && GameControllerBehavior.cannon != myCannon) {
            myCannon = GameControllerBehavior.cannon.GetComponent<CannonBehaviour>();
        }
        if (myCannon != null && myCannon.GetPlayerUsing() == NetworkManagerBehavior.myLocalPlayer) {
            myCanvas.enabled = true;
        } else {
            myCanvas.enabled = false;
        }
	}
}
