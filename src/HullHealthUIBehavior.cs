/*
 * Shows the sub's health as plain text, refreshed every frame while sub stats exist and left
 * unchanged otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HullHealthUIBehavior : MonoBehaviour {

    public Text myHealthText;

	private void Start () {
        myHealthText.GetComponentInChildren<Text>();
	}
	
	private void Update () {
        if (GameControllerBehavior.subStats != null) {
            myHealthText.text = GameControllerBehavior.subStats.subHealth.ToString();
        }
	}
}
