/*
 * Sets a flag while any 2D collider stays in this trigger and clears it on any exit.
 */
using UnityEngine;

public class BarnacleBossSubCheckerBehavior : MonoBehaviour
{
    [Header("Properties to watch for debugging")]
    public bool subInTrigger;

    void OnTriggerStay2D()
    {
        subInTrigger = true;
    }

    void OnTriggerExit2D()
    {
        subInTrigger = false;
    }
}
