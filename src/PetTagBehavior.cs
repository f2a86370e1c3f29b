/*
 * Sets the shared CustomizationSceneBehavior.lookingAtPet flag true while the pointer is over this
 * object and false when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PetTagBehavior : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public void OnPointerEnter(PointerEventData e)
	{
		CustomizationSceneBehavior.lookingAtPet = true;
	}

	public void OnPointerExit(PointerEventData e)
	{
		CustomizationSceneBehavior.lookingAtPet = false;
	}
}
