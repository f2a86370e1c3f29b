using UnityEngine;

/// <summary>
/// While the sub is inside the trigger, the server sets its speed modifier to slowSpeed. It goes
/// back to 1 when the sub leaves.
/// </summary>
public class ExteriorEnemySlower : MonoBehaviour 
{
	public float slowSpeed;
	public bool subSlowed;

	public ExteriorEnemyTriggerChecker myTriggerChecker;
	public ExteriorEnemyNetworking myNetworkingScript;
	MoveSubmarine mySubScript;

	void Start()
	{
		// If this lookup fails, Update retries it every frame while mySubScript is null.
		mySubScript = GameControllerBehavior.submarine.GetComponent<MoveSubmarine>();
	}

	// Update is called once per frame
	void Update () 
	{
		//Check if the subscript exists in the scene
		if (mySubScript != null)
		{
			//Check for the trigger
			if (myTriggerChecker.subInTrigger && !subSlowed)
			{
				//Send the slow command to the sub
				if(myNetworkingScript.isServer)
				{
					subSlowed = true;
					mySubScript.SetSpeedModifier(slowSpeed);					
				}
			}
			//Check for the untrigger
			else if (!myTriggerChecker.subInTrigger && myNetworkingScript.isServer && subSlowed && mySubScript != null)
			{
				//Unslow the sub
				mySubScript.SetSpeedModifier(1);
				subSlowed = false;
			}
		}
		else
		{
			if (GameControllerBehavior.submarine != null)
			{
				mySubScript = GameControllerBehavior.submarine.GetComponent<MoveSubmarine> ();
			}
		}
	}

	//Disable functionality
	private void OnDisable()
	{
		// Restores speed 1 on any peer holding a sub reference, whether or not subSlowed was set.
		if (mySubScript != null) 
		{
			mySubScript.SetSpeedModifier (1);
			subSlowed = false;
		}
	}
}
