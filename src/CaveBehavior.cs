/*
 * A cave entrance in a networked game. When a collider enters its trigger on the server, it loads
 * a generated cave scene, holds the submarine in place, cuts power and locks the consoles, then
 * undoes most of that when the cave is left. The server flags the load in OnTriggerEnter2D and
 * runs it in Update, setting the synced currentlyInThisCave. Clients see that flag and run the
 * same LoadCaveNetworked path, seeded with the synced randomSeed. The
 * NetworkManagerBehavior.LeaveCave event drives the exit through OnLeaveCave and RpcOnLeaveCave.
 * Clearing the static AIDMBehavior.inCave flag there also ends HoldSubmarine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public partial class CaveBehavior : NetworkBehaviour
{
	/// <summary>
	/// Passed to CreateCaveScene. CIVILIZATION also sets AIDMBehavior.inCiv and keeps the entrance
	/// sprite from caving in on exit.
	/// </summary>
	public enum CaveType
	{
		CAVE,
		CIVILIZATION,
		BOSS,
		CRABSHACK,
		MUDGIANTCAVE,
		LUNARGUARDIAN,
		ANCIENTSCHOLARS,
		ANCIENTINTERIOR,
		UNASSIGNED
	}

	/// <summary>
	/// Copied into CaveGenerationAdvisorBehavior.waterType and passed to CreateCaveScene when the
	/// cave loads.
	/// </summary>
	[SyncVar]
	[Range(1f, 11f)]
	public int waterType;

	[SyncVar]
	public float zRotation;

	/// <summary>
	/// Extra delay before WaitThenEnterCave clears enemies and power. A client that joins while the
	/// cave is active gets 0.
	/// </summary>
	[Range(0f, 10f)]
	public float timeToWaitBeforeEnteringCave;

	public CaveType caveType;

	/// <summary>
	/// Per-peer, unsynced guard that makes each instance load its cave at most once.
	/// </summary>
	public bool loadedCave;

	/// <summary>
	/// Set by the server in Start and handed to CaveGenerationAdvisorBehavior.seed, so every peer
	/// generates from the same value.
	/// </summary>
	[SyncVar]
	public int randomSeed;

	public Sprite[] caveSprites;

	public Sprite cavedInSprite;

	/// <summary>
	/// Chosen on the server in Start from minLairIndex to maxLairIndex inclusive, then passed to
	/// CreateCaveScene.
	/// </summary>
	[SyncVar]
	public int lairIndex = 1;

	public int minLairIndex = 1;

	public int maxLairIndex = 6;

	/// <summary>
	/// Set true by the server on load. Clients poll it in Update to start their own load, and
	/// OnStartClient uses it to skip the entry delay.
	/// </summary>
	[SyncVar]
	public bool currentlyInThisCave;

	/// <summary>
	/// When true, the engine console stays locked until a boss is killed. Otherwise it is released
	/// after 5 seconds.
	/// </summary>
	public bool disableEngineOnEnter;

	private bool subscribedToOnBossKilled;

	/// <summary>
	/// Captured in Start so DeleteCaveEndGame unsubscribes DeleteCave only on the peer that
	/// subscribed it.
	/// </summary>
	private bool isServerOriginal;

	/// <summary>
	/// Set from the physics callback and consumed in the next Update.
	/// </summary>
	private bool scheduleLoadCave;

	public GameObject holdCavePosition;

	public GameObject leaveCavePosition;

	public GameObject entranceLight;

	public GameObject objectToSpawnOnLeaveCave;

	public int NetworkwaterType
	{
		get
		{
			return waterType;
		}
		set
		{
			// The 1u mask is this variable's dirty bit. zRotation uses 2u.
			SetSyncVar(value, ref waterType, 1u);
		}
	}

	public float NetworkzRotation
	{
		get
		{
			return zRotation;
		}
		set
		{
			SetSyncVar(value, ref zRotation, 2u);
		}
	}

	private void Start()
	{
		NetworkManagerBehavior.OnGameEnd += DeleteCaveEndGame;
		isServerOriginal = isServer;
		if (isServer)
		{
			ExteriorLevelGeneratorBehavior.ResetExteriorLevel += DeleteCave;
			// Range with ints excludes the upper bound, so this yields 0 to 99999.
			randomSeed = UnityEngine.Random.Range(0, 100000);
			// The +1 makes maxLairIndex reachable: with 1 and 6, results run 1 to 6.
			lairIndex = UnityEngine.Random.Range(minLairIndex, maxLairIndex + 1);
		}
		// Applies the synced angle so the entrance faces the same way on every peer.
		base.transform.rotation = Quaternion.Euler(0f, 0f, zRotation);
	}

	public override void OnStartClient()
	{
		base.OnStartClient();
		// A late joiner arriving mid-cave enters immediately rather than waiting out the delay.
		if (currentlyInThisCave)
		{
			timeToWaitBeforeEnteringCave = 0f;
		}
	}

	private void OnDisable()
	{
		try
		{
			// Stops any pending LoadScene retry scheduled with Invoke.
			CancelInvoke();
			NetworkManagerBehavior.OnGameEnd -= DeleteCaveEndGame;
			NetworkManagerBehavior.LeaveCave -= ReturnAllOverchargePower;
			if (subscribedToOnBossKilled)
			{
				ExteriorEnemyHealth.OnBossKilled -= UnlockEnginePowerConsole;
			}
		}
		catch (Exception)
		{
			Debug.LogWarning("Error when running OnDisable for CaveBehavior.");
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!loadedCave && isServer)
		{
			// Only flags the load. Update does the work on the main loop, and the loadedCave check
			// ignores later contacts.
			scheduleLoadCave = true;
		}
		// Unlocks the achievement for the local navigating player if the sub reaches the cave with
		// 10 health or less.
		if (GameControllerBehavior.playerInNavigation == NetworkManagerBehavior.myLocalPlayer && GameControllerBehavior.subStats.subHealth <= 10)
		{
			GameControllerBehavior.achievementManager.UnlockAchievement("GoodDriver");
		}
	}

	private void Update()
	{
		if (scheduleLoadCave && !loadedCave && isServer)
		{
			scheduleLoadCave = false;
			// Overcharge is stripped before ReturnAllOverchargePower is subscribed, so LeaveCave
			// gives it back once.
			RemoveAllOverchargePower();
			NetworkManagerBehavior.LeaveCave += ReturnAllOverchargePower;
			NetworkManagerBehavior.LeaveCave += OnLeaveCave;
			loadedCave = true;
			NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartCheckForLeaveCave();
			currentlyInThisCave = true;
			LoadCaveNetworked();
		}
		// Clients have no trigger path. They start loading once the server's currentlyInThisCave
		// arrives.
		if (!isServer && !loadedCave && currentlyInThisCave)
		{
			LoadCaveNetworked();
		}
	}

	/// <summary>
	/// The engine is cut and its console locked immediately. After the delay plus 0.02 seconds, the
	/// server clears enemies and power. Every peer then locks the remaining consoles and fires the
	/// local scene-loaded event.
	/// </summary>
	private IEnumerator WaitThenEnterCave()
	{
		if (isServer)
		{
			CutEnginePower();
		}
		LockAllPlayersFromEngineConsole();
		yield return new WaitForSeconds(timeToWaitBeforeEnteringCave + 0.02f);
		if (isServer)
		{
			DeleteExteriorEnemies();
			TurnOffAllPower();
			GameControllerBehavior.shieldBehavior.EnableShields();
			GameControllerBehavior.subStats.subIsBeingGrabbed = false;
			if (disableEngineOnEnter)
			{
				ExteriorEnemyHealth.OnBossKilled += UnlockEnginePowerConsole;
				subscribedToOnBossKilled = true;
			}
		}
		LockAllPlayersFromConsoles();
		GameControllerBehavior.caveScene.FireOnCaveSceneLoadedLocalEvent();
	}

	private void RemoveAllOverchargePower()
	{
		// Overcharge is removed only while the main power switch state is zero or more.
		if (GameControllerBehavior.mainPowerConsoleSwitch.switchState >= 0)
		{
			PowerConsole[] array = UnityEngine.Object.FindObjectsOfType<PowerConsole>();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].overChargeCount > 0)
				{
					for (int j = 0; j < array[i].overChargeCount; j++)
					{
						array[i].RemoveOverchargePower();
					}
				}
			}
		}
	}

	private void ReturnAllOverchargePower()
	{
		// Unsubscribes itself, so one LeaveCave event restores overcharge once per cave entry.
		NetworkManagerBehavior.LeaveCave -= ReturnAllOverchargePower;
		PowerConsole[] array = UnityEngine.Object.FindObjectsOfType<PowerConsole>();
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].overChargeCount > 0)
			{
				for (int j = 0; j < array[i].overChargeCount; j++)
				{
					array[i].AddOverchargePower();
				}
			}
		}
	}

	public void LoadScene()
	{
		if (GameControllerBehavior.caveScene != null)
		{
			GameControllerBehavior.caveScene.CreateCaveScene(caveType, waterType, lairIndex);
		}
		else
		{
			Debug.LogWarning("GameControllerBehavior.caveScene was null when running CaveBehavior.LoadScene(). Trying again in 0.15 sec.");
			// Retries by method name every 0.15 seconds until caveScene exists.
			Invoke("LoadScene", 0.15f);
		}
	}

	private void LoadCaveNetworked()
	{
		CaveGenerationAdvisorBehavior.waterType = waterType;
		AIDMBehavior.inCave = true;
		if (caveType == CaveType.CIVILIZATION)
		{
			AIDMBehavior.inCiv = true;
		}
		if (isServer)
		{
			CutEnginePower();
			NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartCheckAllPlayersLoadedCave();
		}
		// Setting this here stops a client's Update from calling this method again every frame.
		loadedCave = true;
		StartCoroutine(HoldSubmarine());
		CaveGenerationAdvisorBehavior.seed = randomSeed;
		Debug.Log("Random seed: " + randomSeed);
		LoadScene();
		StartCoroutine(WaitThenEnterCave());
	}

	public IEnumerator HoldSubmarine()
	{
		// Runs every frame until RpcOnLeaveCave clears AIDMBehavior.inCave. Each frame it pins the
		// sub one unit above holdCavePosition, facing right with no rotation or force.
		while (AIDMBehavior.inCave)
		{
			Vector3 desiredPosition = new Vector3(holdCavePosition.transform.position.x, holdCavePosition.transform.position.y + 1f);
			if (GameControllerBehavior.submarine != null)
			{
				GameControllerBehavior.submarine.transform.localRotation = Quaternion.identity;
				GameControllerBehavior.submarine.transform.position = desiredPosition;
				MoveSubmarine component = GameControllerBehavior.submarine.GetComponent<MoveSubmarine>();
				component.syncXScale = 1f;
				component.desiredXScale = 1f;
				component.horizDir = 1f;
				component.syncSubRotation = 0f;
				component.syncSubForce = 0f;
				component.subForce = 0f;
			}
			yield return null;
		}
	}

	public void LockAllPlayersFromEngineConsole()
	{
		EnginePowerConsoleBehavior enginePowerConsoleBehavior = UnityEngine.Object.FindObjectOfType<EnginePowerConsoleBehavior>();
		if (enginePowerConsoleBehavior != null)
		{
			// Disengaging and then engaging the console with its own GameObject drops any player
			// using it and keeps it occupied.
			enginePowerConsoleBehavior.Disengage();
			enginePowerConsoleBehavior.Engage(enginePowerConsoleBehavior.gameObject);
		}
		if (!disableEngineOnEnter)
		{
			StartCoroutine(UnlockEngineConsoleAfterWait(5f));
		}
	}

	public void LockAllPlayersFromConsoles()
	{
		Console[] array = UnityEngine.Object.FindObjectsOfType<Console>();
		EnginePowerConsoleBehavior enginePowerConsoleBehavior = UnityEngine.Object.FindObjectOfType<EnginePowerConsoleBehavior>();
		foreach (Console console in array)
		{
			// Beds, the main power switch and the engine console are left usable here. The engine
			// console has its own lock.
			if (console.gameObject.tag != "Bed" && console.gameObject.tag != "MainPowerConsoleSwitch" && console != enginePowerConsoleBehavior)
			{
				console.Disengage();
				console.Engage(console.gameObject);
			}
		}
	}

	private IEnumerator UnlockEngineConsoleAfterWait(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		UnlockEnginePowerConsole();
	}

	public void TurnOffAllPower()
	{
		GameControllerBehavior.subStats.subEnginePower = 0;
		GameControllerBehavior.subStats.subLightsPower = 0;
		GameControllerBehavior.subStats.subShieldsPower = 0;
		GameControllerBehavior.subStats.subWeaponsPower = 0;
		WeaponsPowerConsoleBehavior[] array = UnityEngine.Object.FindObjectsOfType<WeaponsPowerConsoleBehavior>();
		foreach (WeaponsPowerConsoleBehavior obj in array)
		{
			obj.powerAmount = 0;
		}
		// Every subsystem's power is zeroed and subPower is set to 4.
		GameControllerBehavior.subStats.subPower = 4;
	}

	public void CutEnginePower()
	{
		GameControllerBehavior.subStats.subEnginePower = 0;
	}

	private void UnlockEnginePowerConsole()
	{
		EnginePowerConsoleBehavior enginePowerConsoleBehavior = UnityEngine.Object.FindObjectOfType<EnginePowerConsoleBehavior>();
		// Disengage releases the self-engagement made by the lock methods.
		enginePowerConsoleBehavior.Disengage();
	}

	public void EnableAllConsoles()
	{
		Console[] array = UnityEngine.Object.FindObjectsOfType<Console>();
		EnginePowerConsoleBehavior component = UnityEngine.Object.FindObjectOfType<EnginePowerConsoleBehavior>();
		foreach (Console console in array)
		{
			// Unlike the lock, this also frees the main power switch but leaves the engine console
			// alone.
			if (console.gameObject.tag != "Bed" && console.gameObject != component.gameObject)
			{
				console.Disengage();
			}
		}
	}

	[ClientRpc]
	public void RpcOnLeaveCave()
	{
		currentlyInThisCave = false;
		AIDMBehavior.inCave = false;
		AIDMBehavior.inCiv = false;
		EnableAllConsoles();
		if (GameControllerBehavior.submarine != null)
		{
			// Moves the sub to leaveCavePosition. HoldSubmarine has already stopped because inCave
			// is false.
			GameControllerBehavior.submarine.transform.position = leaveCavePosition.transform.position;
		}
		else
		{
			Debug.LogError("GameControllerBehavior.submarine was null when running CaveBehavior.RpcOnLeaveCave()");
		}
		if (GameControllerBehavior.caveScene != null)
		{
			GameControllerBehavior.caveScene.DestroyCaveScene();
		}
		else
		{
			Debug.LogError("GameControllerBehavior.caveScene was null when running CaveBehavior.RpcOnLeaveCave()");
		}
		if (caveType != CaveType.CIVILIZATION)
		{
			if (cavedInSprite != null)
			{
				base.gameObject.GetComponent<SpriteRenderer>().sprite = cavedInSprite;
			}
			else
			{
				Debug.LogError("Sprite cavedInSprite was null when running CaveBehavior.RpcOnLeaveCave()");
			}
		}
		if (entranceLight != null)
		{
			entranceLight.SetActive(false);
		}
		else
		{
			Debug.LogError("GameObject entranceLight was null when running CaveBehavior.RpcOnLeaveCave()");
		}
		if (objectToSpawnOnLeaveCave != null)
		{
			// A prefab with a NetworkIdentity is spawned once by the server through
			// NetworkServer.Spawn. Other prefabs are instantiated locally on every peer.
			bool flag = objectToSpawnOnLeaveCave.GetComponentInChildren<NetworkIdentity>() != null;
			if (flag && isServer)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(objectToSpawnOnLeaveCave, base.transform.position, Quaternion.identity);
				NetworkServer.Spawn(gameObject);
			}
			else if (!flag)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(objectToSpawnOnLeaveCave, base.transform.position, Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Server-side LeaveCave handler. It broadcasts the exit RPC, then reactivates the hazards that
	/// DeleteExteriorEnemies hid.
	/// </summary>
	private void OnLeaveCave()
	{
		RpcOnLeaveCave();
		NetworkManagerBehavior.LeaveCave -= OnLeaveCave;
		GameObject[] array = GameControllerBehavior.AIDM.spawnedHazards.ToArray();
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(true);
		}
	}

	private void DeleteExteriorEnemies()
	{
		InteriorTentacleBehavior[] array = UnityEngine.Object.FindObjectsOfType<InteriorTentacleBehavior>();
		if (array.Length > 0)
		{
			foreach (InteriorTentacleBehavior interiorTentacleBehavior in array)
			{
				// Tentacles are killed by zeroing health rather than being destroyed directly.
				interiorTentacleBehavior.gameObject.GetComponent<InteriorEnemyDamageController>().health = 0;
			}
		}
		GameObject[] array3 = GameControllerBehavior.AIDM.spawnedEnemies.ToArray();
		foreach (GameObject gameObject in array3)
		{
			if (gameObject != null)
			{
				ExteriorEnemyNetworking component = gameObject.GetComponent<ExteriorEnemyNetworking>();
				ExteriorEnemyHealth component2 = gameObject.GetComponent<ExteriorEnemyHealth>();
				// Enemies flagged notDestroyedOnEnterCave survive entry into the cave.
				if (component2 != null && component2.notDestroyedOnEnterCave)
				{
					continue;
				}
				if (component != null)
				{
					component.DeleteEnemy(gameObject);
				}
			}
		}
		GameObject[] array5 = GameControllerBehavior.AIDM.spawnedHazards.ToArray();
		foreach (GameObject gameObject2 in array5)
		{
			if (gameObject2 != null)
			{
				// Hazards are deactivated, not deleted, so OnLeaveCave can turn them back on.
				gameObject2.SetActive(false);
			}
		}
		if (AIDMBehavior.myTimeDevourer != null)
		{
			AIDMBehavior.myTimeDevourer.GetComponent<ExteriorEnemyNetworking>().DeleteEnemy(AIDMBehavior.myTimeDevourer);
		}
	}

	/// <summary>
	/// Server-only handler for an exterior level reset. It destroys this entrance across the
	/// network.
	/// </summary>
	private void DeleteCave()
	{
		ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= DeleteCave;
		NetworkServer.Destroy(base.gameObject);
	}

	private void DeleteCaveEndGame()
	{
		if (isServerOriginal)
		{
			ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= DeleteCave;
		}
		// On game end every peer destroys its local instance.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
