/*
 * Every frame, copies the first child Text under the local player's networking object into myText,
 * once that object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayPlayerName : MonoBehaviour {

    public Text myText;
	
	void Start () {
	
	}
	
	void Update () {
        if (NetworkManagerBehavior.myPlayerNetworking != null) {
            Text nameText = NetworkManagerBehavior.myPlayerNetworking.gameObject.GetComponentInChildren<Text>();
            myText.text = nameText.text;
        }
	}
}
