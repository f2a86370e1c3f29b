/*
 * Turns calls made on a player object into commands for the server: each public CallCmd method
 * either runs its matching Cmd method in place or serializes its arguments and sends them. Every
 * sender makes the same two checks in the same order. With no active network client it logs an
 * error and does nothing. When isServer is true it calls the Cmd method directly and writes
 * nothing. Otherwise it fills a new NetworkWriter with the same two-short header, the command's
 * static id, this object's netId and then the arguments in parameter order, and passes it to
 * SendCommandInternal on channel 0. The write order and the encoding chosen for each argument must
 * match the reading side, so both must change together.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class PlayerNetworking : NetworkBehaviour
{
	/// <summary>
	/// Sends the new crouch flag for CmdSetCrouch; the bool follows the netId as the only payload
	/// value.
	/// </summary>
	public void CallCmdSetCrouch(bool newCrouching)
	{
		// NetworkClient.active is false when this process has no client, for example a server
		// without a local player, so the call is logged and dropped and CmdSetCrouch does not run
		// at all.
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetCrouch called on server.");
			return;
		}

		// Past the first check a client is active, so isServer being true means this process is
		// host and client at once; the command runs here directly, with no bytes written or sent.
		if (isServer)
		{
			this.CmdSetCrouch(newCrouching);
			return;
		}

		// A new writer is made on every call, so bytes from an earlier command cannot end up in
		// this message.
		NetworkWriter networkWriter = new NetworkWriter();
		// These two short values open every sender in this class, with the same values in the same
		// order; keep them unchanged, because the header, id, netId and arguments must be written
		// in exactly this sequence.
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		// The static id tells the receiving side which command these bytes carry; the cast to uint
		// is needed because WritePackedUInt32 takes only unsigned values, and a negative id would
		// travel as its two's-complement bit pattern.
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetCrouch);
		// The netId names the networked object the command is meant for; GetComponent is looked up
		// again on every call rather than cached.
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(newCrouching);
		// The writer, channel 0 and the command name go to SendCommandInternal together; every
		// sender in this class uses channel 0.
		this.SendCommandInternal(networkWriter, 0, "CmdSetCrouch");
	}

	public void CallCmdSwitchItem(int itemNumber)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSwitchItem called on server.");
			return;
		}

		if (base.isServer)
		{
			this.CmdSwitchItem(itemNumber);
			return;
		}

		// Same shape as CallCmdSetCrouch; only the id and the payload differ.
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSwitchItem);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The int is cast to uint for packed encoding: 3 goes out as 3, while -1 becomes
		// 4294967295, which comes back as -1 only if the reader casts it back to int.
		networkWriter.WritePackedUInt32((uint)itemNumber);
		this.SendCommandInternal(networkWriter, 0, "CmdSwitchItem");
	}

	/// <summary>
	/// Sends the shooter's NetworkInstanceId for CmdShootRevolver, so two ids travel: this object's
	/// netId first, then playerShooting.
	/// </summary>
	public void CallCmdShootRevolver(NetworkInstanceId playerShooting)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdShootRevolver called on server.");
			return;
		}
		if (base.isServer)
		{
			this.CmdShootRevolver(playerShooting);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdShootRevolver);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// NetworkInstanceId has its own Write overload, so the id is written whole rather than
		// cast and packed like the int arguments.
		networkWriter.Write(playerShooting);
		this.SendCommandInternal(networkWriter, 0, "CmdShootRevolver");
	}

	/// <summary>
	/// Carries twenty values in one message: nine part names, nine indices, a display name and a
	/// pet type.
	/// </summary>
	public void CallCmdSetCustomization(string costumeName, string skinName, string noseName, string mouthName, string headName, string hairName, string facialHairName, string hatName, string genderName, int costumeInd, int skinInd, int noseInd, int mouthInd, int headInd, int hairInd, int facialHairInd, int hatInd, int genderInd, string newName, PetType petType)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetCustomization called on server.");
			return;
		}

		if (isServer)
		{
			// On the host all twenty arguments are passed straight through, so nothing here limits
			// or converts them before CmdSetCustomization sees them.
			this.CmdSetCustomization(costumeName, skinName, noseName, mouthName, headName, hairName, facialHairName, hatName, genderName, costumeInd, skinInd, noseInd, mouthInd, headInd, hairInd, facialHairInd, hatInd, genderInd, newName, petType);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetCustomization);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// All nine names go first, then the nine indices in the same part order (costume, skin,
		// nose, mouth, head, hair, facial hair, hat, gender); reordering one block without the
		// other shifts every later field on the reading side.
		networkWriter.Write(costumeName);
		networkWriter.Write(skinName);
		networkWriter.Write(noseName);
		networkWriter.Write(mouthName);
		networkWriter.Write(headName);
		networkWriter.Write(hairName);
		networkWriter.Write(facialHairName);
		networkWriter.Write(hatName);
		networkWriter.Write(genderName);
		// Each index is packed separately; a small index such as 4 costs less space than a fixed
		// int, and a negative one is carried as a large uint.
		networkWriter.WritePackedUInt32((uint)costumeInd);
		networkWriter.WritePackedUInt32((uint)skinInd);
		networkWriter.WritePackedUInt32((uint)noseInd);
		networkWriter.WritePackedUInt32((uint)mouthInd);
		networkWriter.WritePackedUInt32((uint)headInd);
		networkWriter.WritePackedUInt32((uint)hairInd);
		networkWriter.WritePackedUInt32((uint)facialHairInd);
		networkWriter.WritePackedUInt32((uint)hatInd);
		networkWriter.WritePackedUInt32((uint)genderInd);
		// newName is written after the indices rather than with the other strings, making it the
		// nineteenth argument value on the wire.
		networkWriter.Write(newName);
		// The enum goes through Write as a fixed-width int, not WritePackedUInt32, so the reader
		// must read a plain int here even though the indices before it are packed.
		networkWriter.Write((int)petType);
		this.SendCommandInternal(networkWriter, 0, "CmdSetCustomization");
	}

	public void CallCmdCreateChemistryCloud(int cloudColor, Vector3 cloudPosition)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdCreateChemistryCloud called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdCreateChemistryCloud(cloudColor, cloudPosition);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateChemistryCloud);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The colour is packed first and the position follows as a Vector3, so swapping the two
		// writes would change the message layout.
		networkWriter.WritePackedUInt32((uint)cloudColor);
		networkWriter.Write(cloudPosition);
		this.SendCommandInternal(networkWriter, 0, "CmdCreateChemistryCloud");
	}

	public void CallCmdSendLoadoutItems(int item1Type, int item2Type, int itemSlotActive)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSendLoadoutItems called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdSendLoadoutItems(item1Type, item2Type, itemSlotActive);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSendLoadoutItems);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Three packed ints in the order first item type, second item type, active slot; they
		// share one encoding, so nothing in the bytes marks which is which.
		networkWriter.WritePackedUInt32((uint)item1Type);
		networkWriter.WritePackedUInt32((uint)item2Type);
		networkWriter.WritePackedUInt32((uint)itemSlotActive);
		this.SendCommandInternal(networkWriter, 0, "CmdSendLoadoutItems");
	}
		
	/// <summary>
	/// Sends end-of-game or running totals for this player: a name, counts as ints and damage and
	/// healing as floats.
	/// </summary>
	public void CallCmdSyncStats(string name, int deaths, float damage, float healing, int revivals, int torpedoes)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSyncStats called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdSyncStats(name, deaths, damage, healing, revivals, torpedoes);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSyncStats);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The name comes first, then values interleaved exactly as in the parameter list: deaths
		// packed, damage and healing as fixed-width floats, then revivals and torpedoes packed.
		networkWriter.Write(name);
		networkWriter.WritePackedUInt32((uint)deaths);
		// Floats are written without a cast, so a damage of 12.5 keeps its fraction, unlike the
		// int counts around it.
		networkWriter.Write(damage);
		networkWriter.Write(healing);
		networkWriter.WritePackedUInt32((uint)revivals);
		networkWriter.WritePackedUInt32((uint)torpedoes);
		this.SendCommandInternal(networkWriter, 0, "CmdSyncStats");
	}

	/// <summary>
	/// Takes no arguments; this sender and CallCmdSetLoadoutNotReady differ only in the id and name
	/// they send.
	/// </summary>
	public void CallCmdSetLoadoutReady()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetLoadoutReady called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSetLoadoutReady();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetLoadoutReady);
		// With no payload the message ends right after the netId; which command id was written is
		// the only signal.
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSetLoadoutReady");
	}

	/// <summary>
	/// Counterpart of CallCmdSetLoadoutReady; the ready state is carried by which command is sent,
	/// not by a bool value.
	/// </summary>
	public void CallCmdSetLoadoutNotReady()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetLoadoutNotReady called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSetLoadoutNotReady();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetLoadoutNotReady);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSetLoadoutNotReady");
	}

	public void CallCmdMakeBreakOrDent(int breakOrDentConstant, bool cameraShake, string reason)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdMakeBreakOrDent called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdMakeBreakOrDent(breakOrDentConstant, cameraShake, reason);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdMakeBreakOrDent);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Order is packed constant, then the bool, then the reason string, following the parameter
		// list.
		networkWriter.WritePackedUInt32((uint)breakOrDentConstant);
		networkWriter.Write(cameraShake);
		networkWriter.Write(reason);
		this.SendCommandInternal(networkWriter, 0, "CmdMakeBreakOrDent");
	}

	public void CallCmdSendGameOver()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSendGameOver called on server.");
			return;
		}
		// On the host the command runs synchronously inside this call, so its effects are already
		// in place when the method returns; on a remote client the method returns once the message
		// is handed to SendCommandInternal.
		if (isServer)
		{
			this.CmdSendGameOver();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSendGameOver);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSendGameOver");
	}

	/// <summary>
	/// Red and yellow senders are identical apart from id and name, so the id is the only thing in
	/// the message that tells them apart.
	/// </summary>
	public void CallCmdTurnPlayerRed()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdTurnPlayerRed called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdTurnPlayerRed();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdTurnPlayerRed);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdTurnPlayerRed");
	}

	/// <summary>
	/// Mirrors CallCmdTurnPlayerRed with its own id and name.
	/// </summary>
	public void CallCmdTurnPlayerYellow()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdTurnPlayerYellow called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdTurnPlayerYellow();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdTurnPlayerYellow);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdTurnPlayerYellow");
	}

	public void CallCmdHitShields(int dmgAmount)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdHitShields called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdHitShields(dmgAmount);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdHitShields);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The damage amount is packed: 25 goes out as 25, while a negative amount travels as a
		// large uint.
		networkWriter.WritePackedUInt32((uint)dmgAmount);
		this.SendCommandInternal(networkWriter, 0, "CmdHitShields");
	}

	/// <summary>
	/// Only a position is sent, with no object id, so the receiving side has just these coordinates
	/// to find the spine.
	/// </summary>
	public void CallCmdRequestDestroyCaveSpine(Vector3 spinePosition)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdRequestDestroyCaveSpine called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdRequestDestroyCaveSpine(spinePosition);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestDestroyCaveSpine);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The Vector3 is written whole after the netId; it is the only payload value.
		networkWriter.Write(spinePosition);
		this.SendCommandInternal(networkWriter, 0, "CmdRequestDestroyCaveSpine");
	}

	/// <summary>
	/// Sends no payload beyond the header, id and netId, like the other argument-free senders here.
	/// </summary>
	public void CallCmdSendStartLoadout()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSendStartLoadout called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSendStartLoadout();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSendStartLoadout);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSendStartLoadout");
	}

	/// <summary>
	/// Set and unset are separate commands with no payload, so the new state is implied by which of
	/// the two ids is sent.
	/// </summary>
	public void CallCmdSetPlayerLoadedGame()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetPlayerLoadedGame called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSetPlayerLoadedGame();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetPlayerLoadedGame);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSetPlayerLoadedGame");
	}

	/// <summary>
	/// Counterpart of CallCmdSetPlayerLoadedGame; swapping the two ids would invert the meaning
	/// without any other change in the bytes.
	/// </summary>
	public void CallCmdUnSetPlayerLoadedGame()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdUnSetPlayerLoadedGame called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdUnSetPlayerLoadedGame();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdUnSetPlayerLoadedGame);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdUnSetPlayerLoadedGame");
	}

	public void CallCmdDropItem(int itemType, Vector3 spawnPos)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdDropItem called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdDropItem(itemType, spawnPos);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdDropItem);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Item type goes first, packed, then the spawn position as a Vector3.
		networkWriter.WritePackedUInt32((uint)itemType);
		networkWriter.Write(spawnPos);
		this.SendCommandInternal(networkWriter, 0, "CmdDropItem");
	}

	public void CallCmdSwitchLocalItem(bool ignoreLocal, ItemSlot slot)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSwitchLocalItem called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSwitchLocalItem(ignoreLocal, slot);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSwitchLocalItem);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(ignoreLocal);
		// ItemSlot is written as a fixed-width int, as are the other enums in this class, after
		// the ignoreLocal bool.
		networkWriter.Write((int)slot);
		this.SendCommandInternal(networkWriter, 0, "CmdSwitchLocalItem");
	}

	/// <summary>
	/// Sends only the ignoreLocal flag; no slot is chosen here, unlike CallCmdSwitchLocalItem.
	/// </summary>
	public void CallCmdDoubleSwitchLocalItem(bool ignoreLocal)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdDoubleSwitchLocalItem called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdDoubleSwitchLocalItem(ignoreLocal);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdDoubleSwitchLocalItem);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(ignoreLocal);
		this.SendCommandInternal(networkWriter, 0, "CmdDoubleSwitchLocalItem");
	}

	/// <summary>
	/// One amount is sent; no list of players travels with it, so the message names only the amount
	/// and the sender's object.
	/// </summary>
	public void CallCmdGiveAllPlayersGold(int goldAmount)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdGiveAllPlayersGold called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdGiveAllPlayersGold(goldAmount);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdGiveAllPlayersGold);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The amount is packed, so a value such as 100 stays small on the wire and a negative one
		// becomes a large uint.
		networkWriter.WritePackedUInt32((uint)goldAmount);
		this.SendCommandInternal(networkWriter, 0, "CmdGiveAllPlayersGold");
	}

	public void CallCmdCreateExplosion(Vector3 spawnPos, MoveCharacter.ExplosionType myExplosionType)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdCreateExplosion called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdCreateExplosion(spawnPos, myExplosionType);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateExplosion);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Here the position is written before the type, the reverse of CallCmdDropItem, so the two
		// messages cannot share one reading order.
		networkWriter.Write(spawnPos);
		// The explosion type enum is cast to int and written at fixed width.
		networkWriter.Write((int)myExplosionType);
		this.SendCommandInternal(networkWriter, 0, "CmdCreateExplosion");
	}

	/// <summary>
	/// Argument-free; as with every sender, calling it on the host runs CmdHostHitLobbyStartButton
	/// at once.
	/// </summary>
	public void CallCmdHostHitLobbyStartButton()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdHostHitLobbyStartButton called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdHostHitLobbyStartButton();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdHostHitLobbyStartButton);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdHostHitLobbyStartButton");
	}

	/// <summary>
	/// Reports a loaded state with no payload; the command id alone says which scene state it is.
	/// </summary>
	public void CallCmdSetLoadedSubInterior()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetLoadedSubInterior called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSetLoadedSubInterior();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetLoadedSubInterior);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSetLoadedSubInterior");
	}

	/// <summary>
	/// Same shape as CallCmdSetLoadedSubInterior with its own id and name.
	/// </summary>
	public void CallCmdSetLoadedStableMainScene()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSetLoadedStableMainScene called on server.");
			return;
		}
		if (isServer)
		{
			this.CmdSetLoadedStableMainScene();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetLoadedStableMainScene);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdSetLoadedStableMainScene");
	}

	public void CallCmdRequestPowerConsoleSwitchChange(int requestedState)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdRequestPowerConsoleSwitchChange called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdRequestPowerConsoleSwitchChange(requestedState);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestPowerConsoleSwitchChange);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The requested state is packed as a uint; any int, including negatives, is accepted here
		// without a range check.
		networkWriter.WritePackedUInt32((uint)requestedState);
		this.SendCommandInternal(networkWriter, 0, "CmdRequestPowerConsoleSwitchChange");
	}

	public void CallCmdCreateStaffProjectile(Vector3 pos, Vector3 direction, int damage, NetworkInstanceId playerId, string projectileId)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdCreateStaffProjectile called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdCreateStaffProjectile(pos, direction, damage, playerId, projectileId);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateStaffProjectile);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Order on the wire is position, direction, damage packed, shooter id, then the projectile
		// string; the reader must follow that order.
		networkWriter.Write(pos);
		networkWriter.Write(direction);
		networkWriter.WritePackedUInt32((uint)damage);
		networkWriter.Write(playerId);
		// The projectile id is a string written last, after the NetworkInstanceId of the shooter.
		networkWriter.Write(projectileId);
		this.SendCommandInternal(networkWriter, 0, "CmdCreateStaffProjectile");
	}

	public void CallCmdSpawnEldritchHorror(Vector3 spawnPos)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSpawnEldritchHorror called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdSpawnEldritchHorror(spawnPos);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSpawnEldritchHorror);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The spawn position is the only payload value; nothing else about the spawn is sent.
		networkWriter.Write(spawnPos);
		this.SendCommandInternal(networkWriter, 0, "CmdSpawnEldritchHorror");
	}

	public void CallCmdSpawnBanana(Vector3 position, Vector2 force)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSpawnBanana called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdSpawnBanana(position, force);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSpawnBanana);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(position);
		// force is a Vector2, so it takes two floats, unlike the three-float Vector3 position
		// before it.
		networkWriter.Write(force);
		this.SendCommandInternal(networkWriter, 0, "CmdSpawnBanana");
	}

	public void CallCmdRequestBotTask(CommandWheelBehavior.Commands requestedCommand)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdRequestBotTask called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdRequestBotTask(requestedCommand);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestBotTask);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The requested command enum is cast to int and written at fixed width, not packed.
		networkWriter.Write((int)requestedCommand);
		this.SendCommandInternal(networkWriter, 0, "CmdRequestBotTask");
	}

	/// <summary>
	/// No payload; the command id and this object's netId are all that is sent.
	/// </summary>
	public void CallCmdRequestAddPotionToXPHandler()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdRequestAddPotionToXPHandler called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdRequestAddPotionToXPHandler();
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestAddPotionToXPHandler);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdRequestAddPotionToXPHandler");
	}

	public void CallCmdRequestAddHealingToXPHandler(int healing)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdRequestAddHealingToXPHandler called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdRequestAddHealingToXPHandler(healing);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestAddHealingToXPHandler);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Healing here is an int and packed, unlike CallCmdSyncStats where healing travels as a
		// float.
		networkWriter.WritePackedUInt32((uint)healing);
		this.SendCommandInternal(networkWriter, 0, "CmdRequestAddHealingToXPHandler");
	}

	public void CallCmdSendMyRank(int rank, int subRank)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdSendMyRank called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdSendMyRank(rank, subRank);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSendMyRank);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// Rank then subRank, both packed; their order is fixed only by the sequence of these two
		// writes.
		networkWriter.WritePackedUInt32((uint)rank);
		networkWriter.WritePackedUInt32((uint)subRank);
		this.SendCommandInternal(networkWriter, 0, "CmdSendMyRank");
	}

	public void CallCmdForceSubToPositionAndStop(Vector2 newPos)
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdForceSubToPositionAndStop called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdForceSubToPositionAndStop(newPos);
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdForceSubToPositionAndStop);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		// The target position is a Vector2, written as two floats after the netId.
		networkWriter.Write(newPos);
		this.SendCommandInternal(networkWriter, 0, "CmdForceSubToPositionAndStop");
	}

	/// <summary>
	/// No payload; the command id and this object's netId are all the receiving side gets from this
	/// sender.
	/// </summary>
	public void CallCmdICheated()
	{
		if (!NetworkClient.active)
		{
			UnityEngine.Debug.LogError("Command function CmdICheated called on server.");
			return;
		}

		if (isServer)
		{
			this.CmdICheated();
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdICheated);
		networkWriter.Write(this.GetComponent<NetworkIdentity>().netId);
		this.SendCommandInternal(networkWriter, 0, "CmdICheated");
	}
}
