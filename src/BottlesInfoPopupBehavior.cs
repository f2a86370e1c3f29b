/*
 * Builds the bottles popup, adding one listing under listingObject for each unlocked
 * message-in-a-bottle relic. Each listing gets this popup and its relic through Initialize.
 * SetDescription writes into the single shared description text.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BottlesInfoPopupBehavior : MonoBehaviour
{
	public Text relicDescription;
	public GameObject messageBottlePrefab;
	public GameObject listingObject;


    void Start()
    {
		RelicsController.Relic[] messageInABottles = RelicsController.GetRelicByType(RelicsController.RELIC_TYPE.MessageInABottle);
		foreach(RelicsController.Relic r in messageInABottles)
		{
			if (r.unlocked)
			{
				GameObject newListing = Instantiate(messageBottlePrefab);
				newListing.transform.parent = listingObject.transform;
				MessageBottleListingBehavior mbCon = newListing.GetComponent<MessageBottleListingBehavior>();
				mbCon.Initialize(this, r);
			}
		}
    }

	public void SetDescription(string desc)
	{
		relicDescription.text = desc;
	}
}
