using UnityEngine;
using UnityEngine.UI;


public class DepthStatTextBehavior : MonoBehaviour {
    private Text myText;
	// Use this for initialization
	void Start () {
        myText = GetComponent<Text>();
        // Set once in Start, so later depth changes are not shown; depth is truncated.
        myText.text = "TOTAL DEPTH of " + 
            ((int) GameControllerBehavior.submarine.GetComponent<MoveSubmarine>().subStats.GetComponent<SubStats>().totalDepthTraveled).ToString() + " Fathoms.";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
