/*
 * Carries PlayerNetworking commands between client and server as UNET messages built with
 * NetworkWriter and parsed with NetworkReader. On the server, each static Invoke method gets the
 * target behaviour and a reader already positioned at the command's arguments. It refuses to run
 * unless the server is active, then reads the arguments in a fixed order, converts them to their
 * parameter types and calls the matching Cmd method on that PlayerNetworking instance. On the
 * client, each public Call method runs its Cmd directly when this instance is also the server.
 * Otherwise it writes a message header, the command id, this object's net id and the arguments,
 * then hands the writer to SendCommandInternal on channel 0. The reads in an invoker must mirror
 * the writes made when that command is sent, because the payload carries no field names or types.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class PlayerNetworking : NetworkBehaviour
{
	/// <summary>
	/// Takes nothing from the reader, so the payload after the target's net id is empty for this
	/// command.
	/// </summary>
	protected static void InvokeCmdCmdSendStartLoadout(NetworkBehaviour obj, NetworkReader reader)
	{
		// Every invoker in this file starts with this guard: without an active server the message
		// is logged as an error and dropped, and the command body is not reached through this
		// path.
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSendStartLoadout called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSendStartLoadout();
	}

	/// <summary>
	/// Reads a string and then a GameObject; reversing the two reads would interpret the string's
	/// bytes as an object id and misparse the rest.
	/// </summary>
	protected static void InvokeCmdCmdCreateLobbyPlayerButton(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateLobbyPlayerButton called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateLobbyPlayerButton(reader.ReadString(), reader.ReadGameObject());
	}

	/// <summary>
	/// This invoker and the next form a set/unset pair; neither reads any argument.
	/// </summary>
	protected static void InvokeCmdCmdSetPlayerLoadedGame(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSetPlayerLoadedGame called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSetPlayerLoadedGame();
	}

	protected static void InvokeCmdCmdUnSetPlayerLoadedGame(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdUnSetPlayerLoadedGame called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdUnSetPlayerLoadedGame();
	}

	/// <summary>
	/// One GameObject is read, which ReadGameObject resolves from a network id to an object on the
	/// server side.
	/// </summary>
	protected static void InvokeCmdCmdHitUpgradeCrate(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdHitUpgradeCrate called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdHitUpgradeCrate(reader.ReadGameObject());
	}

	/// <summary>
	/// Two GameObjects are read back to back, and the first read becomes the first parameter; the
	/// sender must write them in the same order.
	/// </summary>
	protected static void InvokeCmdCmdGrabPickup(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdGrabPickup called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdGrabPickup(reader.ReadGameObject(), reader.ReadGameObject());
	}

	/// <summary>
	/// The int argument arrives as a packed unsigned value and is cast back in the default
	/// unchecked context, so a negative value round-trips: -1 is sent as 4294967295 and becomes -1
	/// again here. The Vector3 follows as three floats.
	/// </summary>
	protected static void InvokeCmdCmdDropItem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdDropItem called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdDropItem((int)reader.ReadPackedUInt32(), reader.ReadVector3());
	}

	/// <summary>
	/// Single GameObject argument, read exactly like the other object-only invokers.
	/// </summary>
	protected static void InvokeCmdCmdSetAltarPickup(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSetAltarPickup called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSetAltarPickup(reader.ReadGameObject());
	}

	/// <summary>
	/// Object first, then a packed int; mixing a packed read with a fixed-width write on the other
	/// side would shift every later byte.
	/// </summary>
	protected static void InvokeCmdCmdSetItemOnAltar(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSetItemOnAltar called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSetItemOnAltar(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// ItemSlot is read with ReadInt32, a fixed four-byte value rather than a packed one, so the
	/// sender has to use the matching Int32 write. Any int, including one that names no ItemSlot
	/// member, casts to the enum without error.
	/// </summary>
	protected static void InvokeCmdCmdSwitchLocalItem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSwitchLocalItem called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSwitchLocalItem(reader.ReadBoolean(), (ItemSlot)reader.ReadInt32());
	}

	/// <summary>
	/// Only a boolean is read, one byte on the wire.
	/// </summary>
	protected static void InvokeCmdCmdDoubleSwitchLocalItem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdDoubleSwitchLocalItem called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdDoubleSwitchLocalItem(reader.ReadBoolean());
	}

	/// <summary>
	/// This invoker and the several after it share one shape: read a single GameObject and pass it
	/// straight to the Cmd method.
	/// </summary>
	protected static void InvokeCmdCmdCreatePuke(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreatePuke called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreatePuke(reader.ReadGameObject());
	}

	protected static void InvokeCmdCmdCreatePhlegm(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreatePhlegm called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreatePhlegm(reader.ReadGameObject());
	}

	protected static void InvokeCmdCmdCreateBarnacleCrab(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateBarnacleCrab called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateBarnacleCrab(reader.ReadGameObject());
	}

	protected static void InvokeCmdCmdCreateTimeCough(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateTimeCough called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateTimeCough(reader.ReadGameObject());
	}

	protected static void InvokeCmdCmdCreateCursedGhost(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateCursedGhost called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateCursedGhost(reader.ReadGameObject());
	}

	/// <summary>
	/// One packed int is the whole payload; small non-negative amounts take fewer bytes than large
	/// or negative ones.
	/// </summary>
	protected static void InvokeCmdCmdGiveAllPlayersGold(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdGiveAllPlayersGold called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdGiveAllPlayersGold((int)reader.ReadPackedUInt32());
	}

	protected static void InvokeCmdCmdCreateMeat(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateMeat called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateMeat(reader.ReadGameObject());
	}

	/// <summary>
	/// Position first, then ExplosionType as a fixed-width Int32 cast to the enum, the same pattern
	/// as ItemSlot above.
	/// </summary>
	protected static void InvokeCmdCmdCreateExplosion(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateExplosion called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateExplosion(reader.ReadVector3(), (MoveCharacter.ExplosionType)reader.ReadInt32());
	}

	protected static void InvokeCmdCmdCreateGem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateGem called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateGem(reader.ReadGameObject());
	}

	/// <summary>
	/// No arguments; the command is identified only by its id and the target's net id.
	/// </summary>
	protected static void InvokeCmdCmdHostHitLobbyStartButton(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdHostHitLobbyStartButton called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdHostHitLobbyStartButton();
	}

	/// <summary>
	/// Three values in order: a GameObject, a four-byte float from ReadSingle, then a Vector3.
	/// </summary>
	protected static void InvokeCmdCmdRequestNewPuddleVolume(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestNewPuddleVolume called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestNewPuddleVolume(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadVector3());
	}

	/// <summary>
	/// This invoker and the next take no arguments and only forward the call.
	/// </summary>
	protected static void InvokeCmdCmdSetLoadedSubInterior(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSetLoadedSubInterior called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSetLoadedSubInterior();
	}

	protected static void InvokeCmdCmdSetLoadedStableMainScene(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSetLoadedStableMainScene called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSetLoadedStableMainScene();
	}

	/// <summary>
	/// A single packed int, cast back to int with the same wrap-around behaviour as the other
	/// packed reads.
	/// </summary>
	protected static void InvokeCmdCmdRequestPowerConsoleSwitchChange(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestPowerConsoleSwitchChange called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestPowerConsoleSwitchChange((int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// GameObject first, then a string.
	/// </summary>
	protected static void InvokeCmdCmdSetEldritchStaffProjectileTarget(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSetEldritchStaffProjectileTarget called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSetEldritchStaffProjectileTarget(reader.ReadGameObject(), reader.ReadString());
	}

	/// <summary>
	/// Five values in a fixed order: two Vector3s, a packed int, a NetworkInstanceId and a string.
	/// The id from ReadNetworkId is passed on as a raw id; it is not looked up as an object the way
	/// ReadGameObject does.
	/// </summary>
	protected static void InvokeCmdCmdCreateStaffProjectile(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCreateStaffProjectile called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdCreateStaffProjectile(reader.ReadVector3(), reader.ReadVector3(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId(), reader.ReadString());
	}

	/// <summary>
	/// A lone Vector3 position is the payload.
	/// </summary>
	protected static void InvokeCmdCmdSpawnEldritchHorror(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSpawnEldritchHorror called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSpawnEldritchHorror(reader.ReadVector3());
	}

	/// <summary>
	/// A GameObject followed by a float.
	/// </summary>
	protected static void InvokeCmdCmdForceMeToBrig(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdForceMeToBrig called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdForceMeToBrig(reader.ReadGameObject(), reader.ReadSingle());
	}

	/// <summary>
	/// Two GameObjects, with read order deciding which parameter each lands in.
	/// </summary>
	protected static void InvokeCmdCmdRequestAddBatteryToConsole(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestAddBatteryToConsole called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestAddBatteryToConsole(reader.ReadGameObject(), reader.ReadGameObject());
	}

	/// <summary>
	/// Two GameObjects then a packed int; the int comes last, so it is only correct if both object
	/// ids before it parsed.
	/// </summary>
	protected static void InvokeCmdCmdRequestZapPowerConsole(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestZapPowerConsole called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestZapPowerConsole(reader.ReadGameObject(), reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// AmmoType travels as a fixed Int32 and is cast without any range check.
	/// </summary>
	protected static void InvokeCmdCmdChangeCannonAmmo(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdChangeCannonAmmo called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdChangeCannonAmmo(reader.ReadGameObject(), (WeaponsConsoleBehavior.AmmoType)reader.ReadInt32());
	}

	/// <summary>
	/// A Vector3 then a Vector2: three floats followed by two.
	/// </summary>
	protected static void InvokeCmdCmdSpawnBanana(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSpawnBanana called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSpawnBanana(reader.ReadVector3(), reader.ReadVector2());
	}

	protected static void InvokeCmdCmdSpawnSingleObject(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSpawnSingleObject called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSpawnSingleObject(reader.ReadGameObject());
	}

	/// <summary>
	/// CommandWheelBehavior.Commands comes in as an Int32 and is cast directly to the enum.
	/// </summary>
	protected static void InvokeCmdCmdRequestBotTask(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestBotTask called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestBotTask((CommandWheelBehavior.Commands)reader.ReadInt32());
	}

	protected static void InvokeCmdCmdRequestHitBotCrate(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestHitBotCrate called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestHitBotCrate(reader.ReadGameObject());
	}

	/// <summary>
	/// Goes through the same server-active guard and dispatch as every other invoker here; its one
	/// argument is a GameObject.
	/// </summary>
	protected static void InvokeCmdCmdSERVERONLYSpawnInstantiatedObject(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSERVERONLYSpawnInstantiatedObject called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSERVERONLYSpawnInstantiatedObject(reader.ReadGameObject());
	}

	/// <summary>
	/// Four reads in order: GameObject, boolean, Vector3, GameObject. The two object reads sit on
	/// either side of the value types.
	/// </summary>
	protected static void InvokeCmdCmdDropBattery(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdDropBattery called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdDropBattery(reader.ReadGameObject(), reader.ReadBoolean(), reader.ReadVector3(), reader.ReadGameObject());
	}

	/// <summary>
	/// This invoker and the next two deal with the same case objects: request takes two
	/// GameObjects, release takes one, and pay adds a packed int after two.
	/// </summary>
	protected static void InvokeCmdCmdRequestShopCaseAccess(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestShopCaseAccess called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestShopCaseAccess(reader.ReadGameObject(), reader.ReadGameObject());
	}

	protected static void InvokeCmdCmdReleaseShopCaseAccess(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdReleaseShopCaseAccess called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdReleaseShopCaseAccess(reader.ReadGameObject());
	}

	protected static void InvokeCmdCmdPayCase(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdPayCase called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdPayCase(reader.ReadGameObject(), reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Two GameObjects, passed in read order.
	/// </summary>
	protected static void InvokeCmdCmdAttachEnemyToHead(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdAttachEnemyToHead called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdAttachEnemyToHead(reader.ReadGameObject(), reader.ReadGameObject());
	}

	/// <summary>
	/// One GameObject argument.
	/// </summary>
	protected static void InvokeCmdCmdContinueCivChat(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdContinueCivChat called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdContinueCivChat(reader.ReadGameObject());
	}

	/// <summary>
	/// Two GameObjects then a boolean; the grab request that follows later has the same layout.
	/// </summary>
	protected static void InvokeCmdCmdRequestLairBossGrabPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestLairBossGrabPlayer called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestLairBossGrabPlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
	}

	/// <summary>
	/// No arguments; the healing variant below adds one packed int.
	/// </summary>
	protected static void InvokeCmdCmdRequestAddPotionToXPHandler(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestAddPotionToXPHandler called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestAddPotionToXPHandler();
	}

	protected static void InvokeCmdCmdRequestAddHealingToXPHandler(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestAddHealingToXPHandler called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestAddHealingToXPHandler((int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Two packed ints are read one after another, so the first value written by the sender becomes
	/// the first parameter.
	/// </summary>
	protected static void InvokeCmdCmdSendMyRank(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSendMyRank called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSendMyRank((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Only a Vector2 is read.
	/// </summary>
	protected static void InvokeCmdCmdForceSubToPositionAndStop(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdForceSubToPositionAndStop called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdForceSubToPositionAndStop(reader.ReadVector2());
	}

	/// <summary>
	/// Two GameObjects in read order.
	/// </summary>
	protected static void InvokeCmdCmdRequestGetEatenByStargazer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestGetEatenByStargazer called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestGetEatenByStargazer(reader.ReadGameObject(), reader.ReadGameObject());
	}

	/// <summary>
	/// Takes no arguments.
	/// </summary>
	protected static void InvokeCmdCmdICheated(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdICheated called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdICheated();
	}

	/// <summary>
	/// Same three-value layout as the lair boss grab: two GameObjects, then a boolean.
	/// </summary>
	protected static void InvokeCmdCmdRequestGrabbedByShambler(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRequestGrabbedByShambler called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdRequestGrabbedByShambler(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
	}

	/// <summary>
	/// A single string makes up the payload.
	/// </summary>
	protected static void InvokeCmdCmdSendCustomData(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSendCustomData called on client.");
			return;
		}
		((PlayerNetworking)obj).CmdSendCustomData(reader.ReadString());
	}

	/// <summary>
	/// On a host, where this object is both client and server, the command runs immediately
	/// in-process and nothing is serialized. On a pure client the call is packed into a message and
	/// sent.
	/// </summary>
	public void CallCmdFireMidgameJoinEventForPlayer()
	{
		// Every Call method checks this first: with no active client there is no connection to
		// send on, so the call is logged and abandoned.
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdFireMidgameJoinEventForPlayer called on server.");
			return;
		}
		// isServer covers the host case; skipping the send here avoids a round trip to the same
		// process.
		if (base.isServer)
		{
			CmdFireMidgameJoinEventForPlayer();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		// A zero placeholder for the message length, written first so the header has a fixed
		// layout before the real length is known.
		networkWriter.Write((short)0);
		// 5 is UNET's message type for commands, which routes the message to the server's command
		// handling.
		networkWriter.Write((short)5);
		// This command's id constant, which the receiver uses to select the matching invoker;
		// sender and receiver must agree on it.
		networkWriter.WritePackedUInt32((uint)kCmdCmdFireMidgameJoinEventForPlayer);
		// The net id tells the server which networked object the command targets, so it reaches
		// this PlayerNetworking and not another player's.
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// Every Call method in this file sends on channel 0.
		base.SendCommandInternal(networkWriter, 0, "CmdFireMidgameJoinEventForPlayer");
	}

	/// <summary>
	/// Same flow as the previous method, with one string written after the net id, where the
	/// receiving reader expects arguments to start.
	/// </summary>
	public void CallCmdMakeLobbyMessage(string request_string)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdMakeLobbyMessage called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdMakeLobbyMessage(request_string);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdMakeLobbyMessage);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(request_string);
		base.SendCommandInternal(networkWriter, 0, "CmdMakeLobbyMessage");
	}

	/// <summary>
	/// Two arguments are written, the int first and the bool second; the server side must read them
	/// in that order.
	/// </summary>
	public void CallCmdRequestPowerChange(int powerType, bool increase)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdRequestPowerChange called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdRequestPowerChange(powerType, increase);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdRequestPowerChange);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// Packed writing uses fewer bytes for small non-negative values; a negative powerType is
		// reinterpreted as a large uint (-1 becomes 4294967295) and takes the longest encoding.
		networkWriter.WritePackedUInt32((uint)powerType);
		networkWriter.Write(increase);
		base.SendCommandInternal(networkWriter, 0, "CmdRequestPowerChange");
	}

	/// <summary>
	/// Three arguments follow the net id: the text, then messageType, then objId.
	/// </summary>
	public void CallCmdCreateMessage(string messageText, int messageType, int objId)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdCreateMessage called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdCreateMessage(messageText, messageType, objId);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCreateMessage);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// The string goes first, so the two packed ints after it are only read correctly once the
		// string's length prefix has been consumed.
		networkWriter.Write(messageText);
		networkWriter.WritePackedUInt32((uint)messageType);
		networkWriter.WritePackedUInt32((uint)objId);
		base.SendCommandInternal(networkWriter, 0, "CmdCreateMessage");
	}

	/// <summary>
	/// The float argument is written as a full four-byte value, unlike the packed ints above.
	/// </summary>
	public void CallCmdUpdatePlayerScale(float newXScale)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdUpdatePlayerScale called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdUpdatePlayerScale(newXScale);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdUpdatePlayerScale);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(newXScale);
		base.SendCommandInternal(networkWriter, 0, "CmdUpdatePlayerScale");
	}

	/// <summary>
	/// No arguments; the message is just the header, the command id and the net id.
	/// </summary>
	public void CallCmdHeavySwing()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdHeavySwing called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdHeavySwing();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdHeavySwing);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		base.SendCommandInternal(networkWriter, 0, "CmdHeavySwing");
	}

	/// <summary>
	/// Same layout as the heavy swing command, differing only in the command id constant.
	/// </summary>
	public void CallCmdQuickSwing()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdQuickSwing called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdQuickSwing();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdQuickSwing);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		base.SendCommandInternal(networkWriter, 0, "CmdQuickSwing");
	}

	/// <summary>
	/// Carries a player id and a swing state in addition to the sender's own net id.
	/// </summary>
	public void CallCmdChangeSwinging(NetworkInstanceId playerID, bool swingState)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdChangeSwinging called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdChangeSwinging(playerID, swingState);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdChangeSwinging);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// playerID is written as a raw NetworkInstanceId. It is separate from the net id written
		// just before, which names the object that receives the command.
		networkWriter.Write(playerID);
		networkWriter.Write(swingState);
		base.SendCommandInternal(networkWriter, 0, "CmdChangeSwinging");
	}
}
