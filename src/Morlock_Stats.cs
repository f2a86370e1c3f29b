using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Class for updating the winning textbox with the info required for the screen shot
/// </summary>
public class Morlock_DeathStatsText : MonoBehaviour {
    Text myText;

    // Use this for initialization
    void Start () {
        myText = GetComponent<Text>();
        // Set only once in Start, so later changes to deaths are not shown.
        myText.text = "Times Died: " + Morlock_StatsController.deaths;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
