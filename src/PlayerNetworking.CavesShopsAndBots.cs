/*
 * Server-side command and client RPC handlers that a player object uses to act on shared game
 * state. Commands run on the server when the owning client calls them. They check their arguments,
 * change networked objects (ammo, shop cases, bot crates, bosses, cave chunks), then often fan the
 * result back out through a matching ClientRpc. The RPCs then update each client's local state,
 * usually only on the client whose local player is named. Cave chunk spawning is a coroutine that
 * spaces spawns out, then publishes the chunk number once every chunk has been processed.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

public partial class PlayerNetworking : NetworkBehaviour
{
	/// <summary>
	/// Spawned by CmdSpawnBanana; a null value makes that command log and return before anything is
	/// instantiated.
	/// </summary>
	public GameObject bananaPickupPrefab;
	/// <summary>
	/// Instantiated by CmdDropBattery; if unset, the drop aborts before the held battery is
	/// destroyed or any client is told to clear it.
	/// </summary>
	public GameObject batteryPickupPrefab;

	[Command]
	public void CmdChangeCannonAmmo(GameObject weaponsConsole, WeaponsConsoleBehavior.AmmoType ammoType)
	{
		if (weaponsConsole != null)
		{
			WeaponsConsoleBehavior behav = weaponsConsole.GetComponent <WeaponsConsoleBehavior>();
			if (behav != null)
			{
				// The ammo type is assigned through the Network-prefixed property before the sound
				// plays, so the sound call sees the new type.
				behav.NetworkcurrentAmmoType = ammoType;
				behav.PlaySoundForAmmoChange();
			} else
			{
				Debug.LogError("WeaponsConsoleBehavior not found when running PlayerNetworking.CmdChangeCannonAmmo");
			}
		} else
		{
			Debug.LogError("Weapons console not found when running PlayerNetworking.CmdChangeCannonAmmo");
		}
	}

	[Command]
	public void CmdSpawnBanana(Vector3 position, Vector2 force)
	{
		if (bananaPickupPrefab == null)
		{
			Debug.LogError("Prefab was null when spawning banana");
			return;
		}
		
			// The instance is positioned before NetworkServer.Spawn, so clients receive it at the
			// requested spot rather than at the prefab's default position.
			GameObject instance = Instantiate(bananaPickupPrefab);
			instance.transform.position = position;
			NetworkServer.Spawn(instance);
			// The force is not applied on the server here but through CallRpcAddForceToBanana
			// after spawning, since the instance must exist on clients before they can look up its
			// Rigidbody2D.
			CallRpcAddForceToBanana(instance, force);
	}

	[ClientRpc]
	public void RpcAddForceToBanana(GameObject instance, Vector2 force)
	{
		if (instance == null)
		{
			Debug.LogError("instance was null in RpcAddForceToBanana");
			return;
		}

		// A missing Rigidbody2D is ignored silently; the banana simply stays where it spawned.
		Rigidbody2D rb = instance.GetComponent <Rigidbody2D>();
		if (rb != null)
		{
			rb.AddForce(force);
		}
	}

	public void CallSpawnObjects()
	{
		NetworkServer.SpawnObjects();
	}

	/// <summary>
	/// Coroutine that spawns chunks one at a time with a 0.1 second pause after each entry, null or
	/// not; for 50 chunks the loop takes about 5 seconds. The chunk number is sent to clients only
	/// after the loop finishes, so it arrives after all chunk spawns have been issued.
	/// </summary>
	public IEnumerator SpawnAllCaveChunks(List <GameObject> chunkList)
	{
		for (int i = 0; i < chunkList.Count; i++)
		{
			if (chunkList[i] != null)
			{
				NetworkServer.Spawn(chunkList[i]);
			} else
			{
				Debug.LogError("Server tried to spawn a cave chunk from index " + i + " but the GameObject was null.");
			}
			yield return new WaitForSeconds(0.1f);
		}
		CallRpcSetChunkNumber(CaveGenerationAdvisorBehavior.syncChunkNumber);
	}

	/// <summary>
	/// Rejects null objects and objects without a NetworkIdentity before forwarding to
	/// CmdSpawnSingleObject, which does no checks of its own.
	/// </summary>
	public void ServerSpawnSingleObject(GameObject localObj)
	{
		if (localObj != null)
		{
			if (localObj.GetComponent <NetworkIdentity>() != null)
			{
				CallCmdSpawnSingleObject(localObj);
			} else
			{
				Debug.LogError("GameObject " + localObj + " had no NetworkIdentity component when running PlayerNetworking.ServerSpawnLocalObject()");
			}
		} else
		{
			Debug.LogError("GameObject localObj was null when running PlayerNetworking.ServerSpawnSingleObject()");
		}

	}

	[Command]
	public void CmdSpawnSingleObject(GameObject localObj)
	{
		// No null or NetworkIdentity check here; callers are expected to go through
		// ServerSpawnSingleObject.
		NetworkServer.Spawn(localObj);
	}

	/// <summary>
	/// Instantiates at the given pose and copies the rotation's z Euler angle into any IZRotation
	/// component before spawning, so the networked rotation value already matches when clients
	/// receive the object.
	/// </summary>
	public void ServerInstantiateAndSpawnArenaRiggedPrefab(GameObject myPrefab, Vector3 spawnPos, Quaternion spawnRotation)
	{
		GameObject createdObj = Instantiate(myPrefab, spawnPos, spawnRotation);
		IZRotation rotBehav = createdObj.GetComponent <IZRotation>();
		if (rotBehav != null)
		{
			rotBehav.NetworkzRotation = spawnRotation.eulerAngles.z;
		}
		// A missing DestroyOnLevelReset only logs; the object is still spawned.
		if (createdObj.GetComponent <DestroyOnLevelReset>() == null)
		{
			Debug.LogError("Prefab " + gameObject + "has no DestroyOnLevelResetComponent!!! This is VERY likely to cause level cleanup issues!");
		}
		NetworkServer.Spawn(createdObj);
	}

	/// <summary>
	/// Removes each chunk from the server and all clients; null entries are logged and skipped
	/// without stopping the loop.
	/// </summary>
	public void DestroyAllCaveChunks(List <GameObject> chunkList)
	{
		for (int i = 0; i < chunkList.Count; i++)
		{
			if (chunkList[i] != null)
			{
				NetworkServer.Destroy(chunkList[i]);
			} else
			{
				Debug.LogError("Server tried to destroy a cave chunk from index " + i + " but the gameObject was null.");
			}
		}
	}

	/// <summary>
	/// Decorations with a NetworkIdentity are destroyed across the network; those without one fall
	/// back to a plain local Destroy so they are still removed.
	/// </summary>
	public void DestroyAllCaveDecorations(List <GameObject> decorations)
	{
		for (int i = 0; i < decorations.Count; i++)
		{
			if (decorations[i] != null)
			{
				NetworkIdentity networkIdentity = decorations[i].GetComponent <NetworkIdentity>();
				if (networkIdentity != null)
				{
					NetworkServer.Destroy(decorations[i]);
				} else
				{
					Debug.LogError("Cave decoration " + decorations[i] + " did not have a NetworkIdentityComponent when running PlayerNetworking.DestroyAllCaveDecorations! Destroying object normally");
					Destroy(decorations[i]);
				}
			} else
			{
				Debug.LogError("Server tried to destroy a cave chunk from index " + i + " but the gameObject was null.");
			}
		}
	}

	[ClientRpc]
	public void RpcSyncTotalCaveChunkCount(int chunkCount)
	{
		// Writes a static field, so every client's CaveGenerationAdvisorBehavior code shares the
		// new total.
		CaveGenerationAdvisorBehavior.totalChunkCount = chunkCount;
	}

	[ClientRpc]
	public void RpcSetChunkNumber(int number)
	{
		// The advisor is located by a scene search on each call rather than through a stored
		// reference.
		CaveGenerationAdvisorBehavior advisor = FindObjectOfType <CaveGenerationAdvisorBehavior>();
		if (advisor != null)
		{
			advisor.SetChunkNumber(number);
		} else
		{
			Debug.LogError("CaveGenerationAdvisorBehavior advisor was null when running PlayerNetworking.RpcSetChunkNumber()");
		}
	}

	[Command]
	public void CmdRequestBotTask(CommandWheelBehavior.Commands requestedCommand)
	{
		NPC_ControllerBehavior botController = null;

		// The command wheel's stored controller is tried first; the scene-wide search below runs
		// only when that reference or the wheel itself is missing.
		if (GameControllerBehavior.commandWheel != null && GameControllerBehavior.commandWheel.npcController != null)
		{
			botController = GameControllerBehavior.commandWheel.npcController;
		}

		if (botController == null)
		{ // It really should be set, but let's take one more shot at getting it
			botController = FindObjectOfType <NPC_ControllerBehavior>();
		}

		if (botController != null)
		{
			// Any exception thrown by ForceTask is caught and logged, so a failing bot task does
			// not propagate out of the command.
			try
			{
				// Power-related wheel commands map to NPC_Module_PowerManagement.PowerCommands,
				// while Repair, Reload, ManWeapons, Fight and Heal map to
				// NPC_ControllerBehavior.Task values; any other command only logs.
				switch (requestedCommand)
				{
				
					case CommandWheelBehavior.Commands.MoreWeapons:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.MoreWeapons);
						break;
					case CommandWheelBehavior.Commands.LessWeapons:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.LessWeapons);
						break;
					case CommandWheelBehavior.Commands.MoreEngines:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.MoreEngines);
						break;
					case CommandWheelBehavior.Commands.LessEngines:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.LessEngines);
						break;
					case CommandWheelBehavior.Commands.MoreShields:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.MoreShields);
						break;
					case CommandWheelBehavior.Commands.LessShields:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.LessShields);
						break;
					case CommandWheelBehavior.Commands.MoreLights:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.MoreLights);
						break;
					case CommandWheelBehavior.Commands.LessLights:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.LessLights);
						break;
					case CommandWheelBehavior.Commands.Repair:
						botController.ForceTask(NPC_ControllerBehavior.Task.Fix);
						break;
					case CommandWheelBehavior.Commands.EMP:
						botController.ForceTask(NPC_Module_PowerManagement.PowerCommands.FireEMP);
						break;
					case CommandWheelBehavior.Commands.Reload:
						botController.ForceTask(NPC_ControllerBehavior.Task.LoadTorps);
						break;
					case CommandWheelBehavior.Commands.ManWeapons:
						botController.ForceTask(NPC_ControllerBehavior.Task.ManWeapons);
						break;
					case CommandWheelBehavior.Commands.Fight:
						botController.ForceTask(NPC_ControllerBehavior.Task.Attack);
						break;
					case CommandWheelBehavior.Commands.Heal:
						botController.ForceTask(NPC_ControllerBehavior.Task.HealPlayer);
						break;
					default:
						Debug.LogError("Tried to force an NPC commmand in PlayerNetworking.CmdRequestBotTask but no corresponding command could be found.");
						break;
				}
			} catch (System.Exception e) {
				Debug.LogError("Error assigning bot to task" + e);
			
				}
			} else
		{
			Debug.LogError("Failed to find NPC_ControllerBehavior when running PlayerNetworking.CmdRequestBotTask");
		}

	}

	[Command]
	public void CmdRequestHitBotCrate(GameObject botCrate)
	{
		if (botCrate != null)
		{
			BotCrateBehavior bot = botCrate.GetComponent <BotCrateBehavior>();
			if (bot != null)
			{
				// Each call lowers health by exactly one and then triggers the crate's own hit
				// RPC; the method itself does no bounds check on health.
				bot.Networkhealth = bot.health - 1;
				bot.CallRpcHitBotCrate();
			} else
			{
				Debug.LogError("Bot crate behavior was null in PlayerNetworking.CmdRequestHitBotCrate()");
			}
		} else
		{
			Debug.LogError("Couldn't find botCrate object in PlayerNetworking.CmdRequestHitBotCrate()");
		}
	}

	[Command]
	public void CmdSERVERONLYSpawnInstantiatedObject(GameObject readyToSpawn)
	{
		if (readyToSpawn != null)
		{
			if (readyToSpawn.GetComponent <NetworkIdentity>() != null)
			{
				NetworkServer.Spawn(readyToSpawn);
			} else
			{
				Debug.LogError("GameObject readyToSpawn did not have a NetworkIdentity component when running PlayerNetworking.CmdSERVERONLYSpawnInstantiatedObject()");
			}
		} else
		{
			Debug.LogError("GameObject readyToSpawn was null when running PlayerNetworking.CmdSERVERONLYSpawnInstantiatedObject()");
		}
	}

	[Command]
	public void CmdDropBattery(GameObject requestingPlayer, bool throwLeft, Vector3 dropPos, GameObject batteryToDestroy)
	{
		if (requestingPlayer != null)
		{
			if (batteryPickupPrefab == null)
			{
				Debug.LogError("Prefab batteryPickupPrefab was null when running PlayerNetworking.CmdDropBattery(). Exiting early!");
				return;
			}
			GameObject instance = Instantiate(batteryPickupPrefab, dropPos, Quaternion.identity);

			// Worked force: throwLeft gives dropForce -20, so finalForce is (-20, 20); Mathf.Abs
			// keeps the vertical part upward in both directions.
			float dropForce = 20.0f;
			if (throwLeft)
			{
				dropForce *= -1.0f;
			}

			Vector2 finalForce = new Vector2(dropForce, Mathf.Abs(dropForce));

			Rigidbody2D rb = instance.GetComponent <Rigidbody2D>();
			if (rb != null)
			{
				// The force is applied on the server's instance before NetworkServer.Spawn; a
				// missing Rigidbody2D only logs and the battery is still spawned.
				rb.AddForce(finalForce);
			}
			else
			{
				Debug.LogError("Rigidbody2D rb was null when running PlayerNetworking.CmdDropBattery()");
			}

			NetworkServer.Spawn(instance);

			if (batteryToDestroy != null)
			{
				// A null batteryToDestroy is skipped, so the new pickup still spawns and the
				// client RPC still runs.
				NetworkServer.Destroy(batteryToDestroy);
			}

			CallRpcDropBattery(requestingPlayer);


		}
		else
		{
			Debug.LogError("GameObject requestingPlayer was null when running PlayerNetworking.CmdDropBattery()");
		}
	}

	[ClientRpc]
	private void RpcDropBattery(GameObject requestingPlayer)
	{
		if (requestingPlayer != null)
		{
			HandleWeapons hw = requestingPlayer.GetComponent <HandleWeapons>();
			if (hw != null)
			{
				// Runs on every client, clearing both the reference and the flag so HandleWeapons
				// on all machines agrees the player holds nothing.
				hw.batteryHeld = null;
				hw.holdingBattery = false;
			} else
			{
				Debug.LogError("HandleWeapons hw was null when running PlayerNetworkng.RpcDropBattery()");
			}
		} else
		{
			Debug.LogError("GameObject requestingPlayer was null when running PlayerNetworking.RpcDropBattery()");
		}
	}

	[Command]
	public void CmdRequestShopCaseAccess(GameObject requestingPlayer, GameObject rCase)
	{
		if (requestingPlayer != null && rCase != null)
		{
			ShopCaseBehavior shopBehav = rCase.GetComponent <ShopCaseBehavior>();
			if (shopBehav != null)
			{
				// The first requester wins: when the case is already in use the request is ignored
				// with no log and no reply to the caller.
				if (!shopBehav.inUse)
				{
					// playerUsing is assigned before inUse is raised, so the case never shows as
					// in use without a user.
					shopBehav.NetworkplayerUsing = requestingPlayer;
					shopBehav.NetworkinUse = true;
				}
			} else
			{
				Debug.LogError("var shopBehav was null when running PlayerNetworking.CmdRequestShopCaseAccess()");
			}
		} else
		{
			Debug.LogError("Either GameObject requestingPlayer or rCase was null when running PlayerNetworking.CmdRequestShopCaseAccess()");
		}
	}

	[Command]
	public void CmdReleaseShopCaseAccess(GameObject rCase)
	{
		if (rCase != null)
		{
			ShopCaseBehavior behav = rCase.GetComponent <ShopCaseBehavior>();
			if (behav != null)
			{
				// Only the case is checked; the method does not compare the releasing player with
				// playerUsing.
				behav.NetworkinUse = false;
				behav.NetworkplayerUsing = rCase;
			} else
			{
				Debug.LogError("ShopCaseBehavior behav was null when running PlayerNetworking.CmdReleaseShopCaseAccess()");
			}
		} else
		{
			Debug.LogError("GameObject rCase was null when running PlayerNetworking.CmdReleaseShopCaseAccess()");
		}
	}

	[Command]
	public void CmdPayCase(GameObject player, GameObject rCase, int amount)
	{
		if (player != null && rCase != null)
		{
			ShopCaseBehavior caseBehav = rCase.GetComponent <ShopCaseBehavior>();
			if (caseBehav != null)
			{ // Make sure the player isnt awarded money wrongly
				// Payment is capped at the remaining price. Example: price 50 and amount 80 give
				// deltaMoney 50, price 0, CasePaid runs and clients deduct only 50. Amount 30
				// leaves price 20 and the case unpaid.
				int deltaMoney = Mathf.Min(amount, caseBehav.currentPrice);
				caseBehav.NetworkcurrentPrice = caseBehav.currentPrice - deltaMoney;
				if (caseBehav.currentPrice <= 0)
				{
					caseBehav.CasePaid();
				}
				// The deduction is sent after the price update, using the capped amount rather
				// than what the client offered.
				CallRpcReducePlayerMoney(player, deltaMoney);
			} else
			{
				Debug.LogError("var caseBehav was null when running PlayerNetworking.CmdPayCase()");
			}
		} else
		{
			Debug.LogError("Either GameObject player or rCase was null when running PlayerNetworking.CmdPayCase()");
		}
	}

	[ClientRpc]
	private void RpcReducePlayerMoney(GameObject player, int amount)
	{
		// Every client receives this, but only the client whose local player is the payer changes
		// its gold.
		if (player != null && NetworkManagerBehavior.myLocalPlayer != null && player == NetworkManagerBehavior.myLocalPlayer)
		{
			GameObject goldUIText = GameObject.Find("GoldText");
			// Both the session gold and the global gold total are reduced by the same amount.
			GoldControllerBehavior.gold -= amount;
			GlobalStats.globalGold -= amount;
			if (goldUIText != null)
			{
				// The UI is driven by SendMessage with method names as strings, so renaming
				// InvokeIncrease or ApplyValue on the gold text object breaks this call without a
				// compile error.
				goldUIText.SendMessage("InvokeIncrease");
				goldUIText.SendMessage("ApplyValue", -amount);
			} else
			{
				Debug.LogError("GameObject goldUIText was null when running PlayerNetworking.RpcReducePlayerMoney()");
			}
		}
	}

	[Command]
	public void CmdAttachEnemyToHead(GameObject playerRequesting, GameObject enemy)
	{
		if (playerRequesting != null && enemy != null)
		{
			InteriorEnemyWalkerBehavior wb = enemy.GetComponent <InteriorEnemyWalkerBehavior>();
			if (wb != null)
			{
				// The attach itself happens in the walker's own RPC; this command only validates
				// objects and forwards the requesting player.
				wb.CallRpcAttach(playerRequesting);
			} else
			{
				Debug.LogError("InteriorEnemyWalkerBehavior wb was null when running PlayerNetworking.CmdAttachEnemyToHead()");
			}
		} else
		{
			Debug.LogError("Either GameObject playerRequesting or enemy was null when running PlayerNetworking.CmdAttachEnemyToHead()");
		}
	}

	[Command]
	public void CmdContinueCivChat(GameObject civPerson)
	{
		// A null civPerson is ignored without a log, unlike the other commands in this class.
		if (civPerson != null)
		{
			CivilizationDialog cd = civPerson.GetComponent <CivilizationDialog>();
			if (cd != null)
			{
				cd.ServerSendNextDialoguePiece();
			} else
			{
				Debug.LogError("CivilizationDialog cd was null when running PlayerNetworking.CmdContinueCivChat()");
			}
		}
	}

	[Command]
	public void CmdRequestLairBossGrabPlayer(GameObject requestingPlayer, GameObject lairBoss, bool letGo)
	{
		if (requestingPlayer != null)
		{
			if (lairBoss != null)
			{
				LairGuardianBossBehavior lgbb = lairBoss.GetComponent <LairGuardianBossBehavior>();
				if (lgbb != null)
				{
					// letGo false sets the grabbed player; letGo true clears it regardless of who
					// is currently grabbed.
					if (!letGo)
					{
						lgbb.NetworkplayerBeingGrabbed = requestingPlayer;
						// The camera RPC is sent only when the grabbed player's y position is
						// below 70.0; above that, the grab happens with no camera change.
						if (requestingPlayer.transform.position.y < 70.0f)
						{
							CallRpcSetCameraForCave(requestingPlayer);
						}
					} else
					{
						lgbb.NetworkplayerBeingGrabbed = null;
					}
				} else
				{
					Debug.LogError("LairGuardianBossBehavior lgbb was null when running PlayerNetworking.CmdRequestLairBossGrabPlayer()");
				}
			} else
			{
				Debug.LogError("GameObject lairBoss was null when running PlayerNetworking.CmdRequestLairBossGrabPlayer()");
			}
		} else
		{
			Debug.LogError("GameObject requestingPlayer was null when running PlayerNetworking.CmdRequestLairBossGrabPlayer()");
		}
	}

	// If the player is grabbed into a cave by the "lair boss", freeze the camera on the sub's position until they arrive there
	[ClientRpc]
	public void RpcSetCameraForCave(GameObject player)
	{
		// Every client receives the call, but only the client owning the grabbed player moves its
		// camera through the hatch.
		if (player == NetworkManagerBehavior.myLocalPlayer)
		{
			SubmarineHatchBehavior hatch = FindObjectOfType <SubmarineHatchBehavior>();
			if (hatch != null)
			{
				hatch.MoveToCaveWithoutPosition();
			} else
			{
				Debug.LogError("SubmarineHatchBehavior hatch was null when running PlayerNetworking.RpcSetCameraForCave()");
			}
		}
	}

	[Command]
	public void CmdRequestAddPotionToXPHandler()
	{
		// The XP handler is a static reference on GameControllerBehavior, so this updates the
		// single shared handler held there.
		if (GameControllerBehavior.xpHandler != null)
		{
			GameControllerBehavior.xpHandler.AddPotion();
		} else
		{
			Debug.LogError("GameControllerBehavior.xpHandler was null when running PlayerNetworking.CmdRequestAddPotionToXPHandler()");
		}
	}

	[Command]
	public void CmdRequestAddHealingToXPHandler(int healing)
	{
		if (GameControllerBehavior.xpHandler != null)
		{
			GameControllerBehavior.xpHandler.AddHealed(healing);
		} else
		{
			Debug.LogError("GameControllerBehavior.xpHandler was null when running PlayerNetworking.CmdRequestAddHealingRToXPHandler()");
		}
	}

	[Command]
	public void CmdSendMyRank(int rank, int subRank)
	{
		// The server relays the values unchanged to every client; no range check is done on rank
		// or subRank.
		CallRpcReceiveMyRank(rank, subRank);
	}
			
	[ClientRpc]
	public void RpcReceiveMyRank(int rank, int subRank)
	{
		// Runs on this player's object on each client, so every machine updates the rank display
		// shown under this player.
		PlayerRankDisplayBehavior prdb = GetComponentInChildren <PlayerRankDisplayBehavior>();
		if (prdb != null)
		{
			prdb.SetRankDisplay(rank, subRank);
		} else
		{
			Debug.LogError("PlayerRankDisplayBehavior prdb was null when running PlayerNetworking.RpcReceiveMyRank()");
		}
	}

	[Command]
	public void CmdForceSubToPositionAndStop(Vector2 newPos)
	{
		CallRpcForceSubToPositionAndStop(newPos);
	}

	[ClientRpc]
	public void RpcForceSubToPositionAndStop(Vector2 newPos)
	{
		if (GameControllerBehavior.submarine != null)
		{
			// Position is set and velocity zeroed on every client's submarine, and lastKnownSubPos
			// is updated to match, so later movement code starts from the forced point at rest.
			GameControllerBehavior.submarine.transform.position = newPos;
			Rigidbody2D rb = GameControllerBehavior.submarine.GetComponent <Rigidbody2D>();
			if (rb != null)
			{
				rb.velocity = Vector2.zero;
			}
			MoveSubmarine.lastKnownSubPos = newPos;
		} else
		{
			Debug.LogError("GameControllerBehavior.submarine was null when running PlayerNetworking.RpcForceSubToPositionAndStop()");
		}
	}

	[Command]
	public void CmdRequestGetEatenByStargazer(GameObject stargazerObj, GameObject eatThisObj)
	{
		if (stargazerObj != null)
		{
			StargazerBehavior sgb = stargazerObj.GetComponent <StargazerBehavior>();
			if (sgb != null)
			{
				// Setting a victim is accepted only while nobody is being eaten, and clearing with
				// null is always accepted; a second victim while one is held only logs a warning
				// and the current one is kept.
				if (sgb.playerBeingEaten == null || eatThisObj == null)
				{
					sgb.NetworkplayerBeingEaten = eatThisObj;
				} else
				{
					Debug.LogWarning("Encountered a logic error when running PlayerNetworking.CmdRequestGetEatenByStargazer(): playerBeingEaten was not null and/or eatThisObj was not null.");
				}
			} else
			{
				Debug.LogError("StargazerBehavior sgb was null when running PlayerNetworking.CmdRequestGetEatenByStargazer()");
			}
		} else
		{
			Debug.LogError("GameObject stargazerObj was null when running PlayerNetworking.CmdRequestGetEatenByStargazer()");
		}
	}

	/// <summary>
	/// Validation runs in order: prefab present, NetworkIdentity, CrewMember, server instance, then
	/// a NetworkStartPosition in the scene; the first failing check logs and nothing is spawned.
	/// </summary>
	public void AddBotToGame(GameObject BotPrefab, int buttonIndex)
	{
		if (BotPrefab != null)
		{
			if (BotPrefab.GetComponent <NetworkIdentity>() != null)
			{
				if (BotPrefab.GetComponent <CrewMember>() != null)
				{
					if (isServer)
					{
						NetworkStartPosition startPos = FindObjectOfType <NetworkStartPosition>();
						if (startPos != null)
						{
							// The bot spawns at the first NetworkStartPosition that
							// FindObjectOfType returns.
							GameObject botInstance = Instantiate(BotPrefab, startPos.transform.position, Quaternion.identity);
							NetworkServer.Spawn(botInstance);
							if (GameControllerBehavior.playerListingsHandler != null)
							{
								// Indexes 0 to 7 fill the matching playerObj slot. Any other index
								// still leaves the bot spawned but in no slot, and
								// ArrangeOrderedCrew runs anyway.
								switch (buttonIndex)
								{
									case 0:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj0 = botInstance;
									break;
									case 1:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj1 = botInstance;
									break;
									case 2:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj2 = botInstance;
									break;
									case 3:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj3 = botInstance;
									break;
									case 4:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj4 = botInstance;
									break;
									case 5:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj5 = botInstance;
									break;
									case 6:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj6 = botInstance;
									break;
									case 7:
										GameControllerBehavior.playerListingsHandler.NetworkplayerObj7 = botInstance;
									break;
								}
								GameControllerBehavior.playerListingsHandler.ArrangeOrderedCrew();
							}
						} else
						{
							Debug.LogError("Tried to create a bot but no NetworkStartPosition could be found in the scene.");
						}
					} else
					{
						Debug.LogError("Tried to create bot but the instance of PlayerNetworking was not the server.");
					}
				} else
				{
					Debug.LogError("Tried to add bot to game but bot prefab did not carry a CrewMember component");
				}
			} else
			{
				Debug.LogError("Tried to add bot to game but bot prefab did not carry a NetworkIdentity component");
			}
		} else
		{
			Debug.LogError("Tried to add bot to game but bot prefab was null");
		}
	}

	[Command]
	public void CmdICheated()
	{
		// The session is marked custom on the networked GameSessionOptions if one exists; the
		// client RPC is sent even when none is found.
		GameSessionOptions gso = FindObjectOfType <GameSessionOptions>();
		if (gso != null)
		{
			gso.NetworkcustomGame = true;
		}
		CallRpcICheated();
	}

	[ClientRpc]
	public void RpcICheated()
	{
		// Every client, including the caller, sets both static flags so this session's results are
		// treated as custom.
		GameSessionOptions.customGameStatic = true;
		CheatCheckerBehavior.cheated = true;
		// isLocalPlayer is true only on the calling player's own client, so the notice appears on
		// every other client, with 180 passed as the display value.
		if (!isLocalPlayer)
		{
			TechLogCanvasBehavior.SetDisplayString("A player in this game has cheat software running. Gold, items, and depth from this session will not be saved.", 180);
		}
	}
}
