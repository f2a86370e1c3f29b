/*
 * Shows the oil overlay when any 2D collider enters this trigger.
 */
using UnityEngine;

public class TurnOnOilOverlay : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        GameControllerBehavior.oilOverlay.ShowOverlay();
    }
}
