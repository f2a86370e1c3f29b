/*
 * Shows the sub's total depth each frame. Until GameControllerBehavior.subStats exists, the lookup
 * is retried every frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class DepthMeterTextBehavior : MonoBehaviour {
    private SubStats mySubStats;
    private Text myText;
	// Use this for initialization
	void Start () {
        myText = GetComponent<Text>();
	}

    void OnDisable() {
        CancelInvoke();
    }

    // Update is called once per frame
    void Update () {
	    if (mySubStats != null) {
            // Each part is truncated before the two are added, so values of 2.7 and 3.6 display 5,
            // not 6.
            int totalDepth = (int)mySubStats.currentMaxDepthTraveled + (int)mySubStats.totalDepthTraveled;
            myText.text = totalDepth.ToString();
	    } else {
	        GetSubStats();
	    }
	}

    void GetSubStats() {
        if (GameControllerBehavior.subStats != null) {
            mySubStats = GameControllerBehavior.subStats;
        }
    }
}
