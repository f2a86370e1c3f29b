using UnityEngine;
using UnityEngine.UI;

public class CaveNameCanvasBehavior : MonoBehaviour {

	Text myText;

	void Start(){
		// The title is set once at Start, so later waterType changes never update it.
		myText = GetComponentInChildren<Text>();

		//if this is the mud giant cave, use a special title:
		if (CaveGenerationAdvisorBehavior.waterType == 11) {
			myText.text = "Belly of the Giant";
		}
	}

}
