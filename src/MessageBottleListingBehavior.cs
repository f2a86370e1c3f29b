/*
 * A relic list entry that shows the relic's name and forwards its description to the popup given
 * in Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBottleListingBehavior : MonoBehaviour {

	public BottlesInfoPopupBehavior bottleInfoBehavior;
	public RelicsController.Relic myRelic;
	public Text myText;

	public void Initialize (BottlesInfoPopupBehavior b, RelicsController.Relic relic) {
		bottleInfoBehavior = b;
		myRelic = relic;
		myText.text = relic.name;
	}
	
	public void SetDescription () {
		if (bottleInfoBehavior != null) {
			bottleInfoBehavior.SetDescription (myRelic.description);
		}
	}
}
