using UnityEngine;
using UnityEngine.UI;

public class StatsCanvasGoldText : MonoBehaviour
{
	public string[] submarineNames;
	private Text myText;

	// Use this for initialization
	void Start ()
	{
		myText = GetComponent<Text>();
		// selectedVesselIndex must be a valid index into submarineNames; the name is italicised by
		// rich text.
		myText.text = "Less credible sources estimate <i>" + submarineNames[LobbyManagerBehavior.selectedVesselIndex] +
		              "</i> crew uncovered a";
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
