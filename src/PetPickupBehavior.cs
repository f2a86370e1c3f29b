/*
 * Spawns a randomly chosen pet when the server starts this object. The server picks a pet type
 * from the pet factory list and tells every client to mark that pet as seen and save. It also
 * tells every client to instantiate the pet's prefab with this transform as the point it follows.
 * The object drifts upward each frame and is destroyed after lifetime seconds, and OnDestroy takes
 * the spawned pet with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class PetPickupBehavior : NetworkBehaviour 
{
	[Header("ControlOptions")]
	public float lifetime = 3f;
	public float movespeed = 1f;

	private GameObject pet;

	private void Start()
	{
		if (isServer)
		{
			PetType selectedPet = SetPet();
			RpcSetSeenPet(selectedPet);
			RpcCreatePet(selectedPet);

			// Only the server schedules destruction, so the pet floats for lifetime seconds before
			// both are removed.
			DestroySelf();
		}

		// Runs on every instance that starts, server or client.
		GameControllerBehavior.achievementManager.UnlockAchievement("UnlockPet");
	}

	private void Update()
	{
		transform.position = transform.position + new Vector3(0f, movespeed * Time.deltaTime);
	}

	private void DestroySelf()
	{
		Destroy(gameObject, lifetime);
	}

	private void OnDestroy()
	{
		if(pet != null)
		{
			Destroy(pet);
		}
	}

	public PetType SetPet()
	{
		List<PetFactory.PetInfo> petList = GameControllerBehavior.petFactory.petList;

		// The integer Random.Range excludes its maximum, so the index falls in 0 to Count-1.
		int randomIndex = Random.Range(0, petList.Count);

		return petList[randomIndex].petType;
	}

	// RPCs

	[ClientRpc]
	private void RpcSetSeenPet(PetType petType)
	{
		PetFactory petFactory = GameControllerBehavior.petFactory;

		if(petFactory != null)
		{
			PetFactory.PetInfo petInfo = petFactory.GetPetInfo(petType);
			if(petInfo != null)
			{
				PublicItemVariables.SetSeen(petInfo.petItemEnum, true);
                PublicItemVariables.SaveItemData(true);
			}
		}
	}

	[ClientRpc]
	private void RpcCreatePet(PetType petType)
	{
		PetFactory petFactory = GameControllerBehavior.petFactory;

		if(petFactory != null)
		{
			PetFactory.PetInfo petInfo = petFactory.GetPetInfo(petType);
			if(petInfo != null)
			{
				pet = Instantiate(petInfo.prefab);
				if(pet != null)
				{
					PetBehavior petBehaviorScript = pet.GetComponent<PetBehavior>();
					if(petBehaviorScript != null)
					{
						petBehaviorScript.playerPetPointToFollow = transform;
					}
				}
			}
		}
	}
}
