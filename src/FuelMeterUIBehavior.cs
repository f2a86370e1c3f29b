/*
 * Shows the legacy fuel meter's child objects only to the player currently at the navigation
 * console, and turns the whole object off at start unless legacy UI is enabled.
 */
using UnityEngine;

public partial class FuelMeterUIBehavior : MonoBehaviour
{
    public GameObject[] childGos;

	// Use this for initialization
	void Start ()
	{
	    if (!OptionsData.enableLegacyUI) gameObject.SetActive(false);
	}

    private void LateUpdate()
    {
        // Until the local player exists nothing changes, so the children keep their rigged active
        // state.
        if (NetworkManagerBehavior.myLocalPlayer != null)
        {
            if (GameControllerBehavior.playerInNavigation != null && GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer)
            {
                foreach (GameObject childGo in childGos)
                {
                    childGo.SetActive(true);
                }
            }
            else
            {
                
                foreach (GameObject childGo in childGos)
                {
                    childGo.SetActive(false);
                }
            }
        }
    }
}
