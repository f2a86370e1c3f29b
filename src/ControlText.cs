using UnityEngine;
using UnityEngine.UI;

public class ControlText : MonoBehaviour {

    TorpedoDispenserBehavior torpBehav;
    Text myText;

    // Use this for initialization
    void Start()
    {
        // The dispenser must sit exactly three parents up, or Update throws on null.
        torpBehav = transform.parent.parent.parent.GetComponent<TorpedoDispenserBehavior>();

        myText = GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
        myText.text = torpBehav.numTorpedoes.ToString();
	}
}
