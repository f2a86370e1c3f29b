/*
 * Loads saved stats once at start and shows the deepest recorded depth, in fathoms, on this Text.
 */
using UnityEngine;
using UnityEngine.UI;


public class DeepestDepthTextBehavior : MonoBehaviour {
    private Text myText;
	// Use this for initialization
	void Start () {
        GlobalStats.LoadStatData();
        myText = GetComponent<Text>();
        myText.text = GlobalStats.globalDepth.ToString() + " Fathoms";
        
	}
	
}
