/*
 * Sets its Text once, at start, to a sentence naming the vessel picked in the lobby, using
 * selectedVesselIndex to index submarineNames.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsCanvasSubmarineText : MonoBehaviour {
    private Text myText;
    public string[] submarineNames;

    // Use this for initialization
    void Start ()
    {
        myText = GetComponent<Text>();
        myText.text = "Credible sources estimate <i>" + submarineNames[LobbyManagerBehavior.selectedVesselIndex] +
                      "</i> crew traveled a";
    }
}
