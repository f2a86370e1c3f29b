/*
 * Flags whether any 2D trigger collider is touching. The flag is cleared on disable, and on exit
 * only when resetSubInTrigger is set.
 */
using UnityEngine;

public class ExteriorEnemyTriggerChecker : MonoBehaviour 
{
    public bool resetSubInTrigger = true;
	public bool subInTrigger;

	private void OnDisable()
	{
		subInTrigger = false;
	}

	private void OnTriggerStay2D(Collider2D col)
	{
		subInTrigger = true;
	}

	private void OnTriggerExit2D(Collider2D col)
	{
        if (resetSubInTrigger)
        {
            subInTrigger = false;
        }
	}
}
