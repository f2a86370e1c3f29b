/*
 * Runs a timed dinner scene. StartDinner sets the static runningDinnerScene flag and starts a
 * coroutine that fades out, seats the crew, shows the scene for twenty seconds, then fades out,
 * returns the crew and fades back in. Seating and returning happen only on the server: crew with
 * NPC_Module_Pathfinding are moved directly, and others through an RPC. The object registers
 * itself with GameControllerBehavior in Start.
 */
using System.Collections;
using UnityEngine;

public class DinnerSetBehavior : MonoBehaviour
{
	public Transform[] chairs;
	private const float dinnerDuration = 20f;
	public static bool runningDinnerScene;

	private void Start()
	{
		GameControllerBehavior.dinnerSetBehavior = this;
	}

	private void OnDestroy()
	{
		// If the object is destroyed mid-dinner, this keeps the static flag from staying true and
		// stops the pending coroutine steps.
		runningDinnerScene = false;
		CancelInvoke();
		StopAllCoroutines();
	}

	public void StartDinner(int day)
	{
		runningDinnerScene = true;
		StartCoroutine(_PerformDinner(day));
	}

	private IEnumerator _PerformDinner(int day)
	{
		Debug.Log("Starting the dinner of day " + day);
		InteriorCameraBehavior.FadeOut();
		yield return new WaitForSeconds(1f);
		MoveCharactersToTable();
		InteriorCameraBehavior.FadeIn();
		yield return new WaitForSeconds(dinnerDuration);
		InteriorCameraBehavior.FadeOut();
		yield return new WaitForSeconds(1f);
		ReturnCharacters();
		// The flag is cleared before the last fade in, so other code sees the dinner as over as
		// soon as the crew is back.
		runningDinnerScene = false;
		InteriorCameraBehavior.FadeIn();
	}

	private void MoveCharactersToTable()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			// Crew member i takes chair i, and any crew beyond the number of chairs stay where
			// they are.
			for (int i = 0; i < NetworkManagerBehavior.crewMembers.Count && i < chairs.Length; i++)
			{
				GameObject player = NetworkManagerBehavior.crewMembers[i];
				NPC_Module_Pathfinding playerNPC = player.GetComponent<NPC_Module_Pathfinding>();
				if (playerNPC != null)
				{
					player.transform.position = chairs[i].position;
					playerNPC.atDinner = true;
				}
				else
				{
					NetworkManagerBehavior.myPlayerNetworking.CallRpcMoveToDinner(player, chairs[i].position, transform.position);
				}
			}
		}
	}

	private void ReturnCharacters()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			for (int i = 0; i < NetworkManagerBehavior.crewMembers.Count && i < chairs.Length; i++)
			{
				GameObject player = NetworkManagerBehavior.crewMembers[i];
				NPC_Module_Pathfinding playerNPC = player.GetComponent<NPC_Module_Pathfinding>();
				if (playerNPC != null)
				{
					if (GameControllerBehavior.hatchBehavior != null)
					{
						player.transform.position = GameControllerBehavior.hatchBehavior.transform.position;
					}
					playerNPC.atDinner = false;
				}
				else
				{
					NetworkManagerBehavior.myPlayerNetworking.CallRpcMoveBackFromDinner(player);
				}
			}
		}
	}
}
