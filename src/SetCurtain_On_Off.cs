/*
 * Hides a relic slot's cover image once its relic is unlocked, and lets unlocked slots open the
 * relic menu popup with that relic's sprite, name and description. Start fixes the unlocked flag,
 * so BringUpInfo uses the unlock state as it stood at Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class SetCurtain_On_Off : MonoBehaviour
{
	public RelicsController.RELICS myRelic;
	public bool initiallyUnlocked;
	public bool unlocked;
	
	private Image myImage;
	private RelicMenuCanvasBehavior relicMenu;
    // Start is called before the first frame update
    void Start()
    {
        myImage = GetComponent<Image>();
		relicMenu = GameObject.Find("RelicMenuCanvas").GetComponent<RelicMenuCanvasBehavior>();
		
		if (initiallyUnlocked) {
			RelicsController.SetUnlocked(myRelic, true);
		}
		
		// This is read after the optional SetUnlocked call above, so a slot marked
		// initiallyUnlocked always counts as unlocked.
		if (RelicsController.GetRelic(myRelic).unlocked) {
			if (myImage != null) { myImage.enabled = false; }
			
			unlocked = true;
		}
		else {
			unlocked = false;
		}
    }
	
	public void BringUpInfo() {
		RelicsController.Relic me = RelicsController.GetRelic(myRelic);
		
		if (unlocked) {
			RelicInfoPopupController popupController = relicMenu.relicPopupWindow.GetComponent<RelicInfoPopupController>();
			
			relicMenu.OpenRelicPopup();
			
			popupController.SetInfo(me.inGameSprite, me.name, me.description);
		}
	}
}
