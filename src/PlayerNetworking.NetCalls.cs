 /*
  * Moves PlayerNetworking calls between machines. The CallCmd wrappers carry requests from a
  * client's copy of this component to the server. The CallRpc senders carry notices from the
  * server to clients, and the static InvokeRpc handlers unpack those notices on a client and run
  * the matching Rpc method. Each message is keyed by an integer held in a static kCmd or kRpc
  * field; the static constructor sets those integers and registers a handler delegate under each,
  * so sender and handler meet only through that shared value. Handlers must read the same types,
  * in the same order, that senders wrote. Any wrapper or handler that lacks the client or server
  * it needs only logs an error.
  */
 using UnityEngine;
 using UnityEngine.Networking;
 using UnityEngine.Events;
 using UnityEngine.SceneManagement;

//Class to contain and sync Player state between Clients and the Server.
public partial class PlayerNetworking : NetworkBehaviour
{
	#region NetCalls

	//CMD-Client->Server
    public void CallCmdSendCustomData(string customData)
    {
        // Three outcomes, tested in this order. With no active client the call only logs, so the
        // Cmd body never runs through this path. On a host, where isServer is true,
        // CmdSendCustomData runs directly. Otherwise the string is packed into a command message
        // for the server. Nothing is returned, so callers cannot tell which branch ran.
        if (!NetworkClient.active)
        {
            // Reached whenever no client is active. Only this log line results: nothing is sent,
            // no exception reaches the caller, and the caller carries on as if the request had
            // gone out.
            UnityEngine.Debug.LogError("Command function CmdSendCustomData called on server.");
        }
        else if (base.isServer)
        {
            // Host path. Server and client share this process, so the Cmd method runs immediately
            // with the original string and skips the writer and the network. Its effects are in
            // place before this wrapper returns, unlike the remote branch, where they happen later
            // on the server.
            this.CmdSendCustomData(customData);
        }
        else
        {
            // Each call builds a new writer, so nothing carries over from one send to the next.
            // The layout is a zero short, the short 5 that every command wrapper here writes in
            // the type slot (the RPC senders write 2 there), the packed call identifier, this
            // object's netId, then the arguments in parameter order.
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            // The identifier is cast to uint and packed. The static constructor sets
            // kCmdCmdSendCustomData and registers InvokeCmdCmdSendCustomData under the same value,
            // which is what ties this message to its handler. If the value changes in one place,
            // it has to change in both.
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSendCustomData);
            // The netId comes from the NetworkIdentity on this GameObject and tells the receiving
            // side which PlayerNetworking instance the command is for. GetComponent is looked up
            // again on every send rather than cached.
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            // The one argument follows the netId. A handler for this command has to read exactly
            // one string at this point; any other type or count would misalign everything after
            // it.
            writer.Write(customData);
            // Sends on channel 0, as every wrapper in this file does. The name string is passed to
            // SendCommandInternal alongside the message but is never written into the writer, so
            // matching on the receiving side rests on the packed identifier alone.
            this.SendCommandInternal(writer, 0, "CmdSendCustomData");
        }
    }

	//RPC-Server->Client
    protected static void InvokeRpcRpcFireMidgameJoinEventForPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        // Handler registered under kRpcRpcFireMidgameJoinEventForPlayer. It receives the component
        // the message was addressed to and a reader already past the header. This RPC has no
        // arguments, so the reader is not touched. Where no client is active, only the log runs
        // and the Rpc method is skipped.
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcFireMidgameJoinEventForPlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcFireMidgameJoinEventForPlayer();
        }
    }

    //RPC-Server->Client
    protected static void InvokeRpcRpcSetPlayerScale(NetworkBehaviour obj, NetworkReader reader)
    {
        // Reads a GameObject, a Vector3 and a float, matching CallRpcSetPlayerScale, which writes
        // player, scale and time. C# evaluates arguments left to right, so the three reads take
        // the stream in parameter order. The cast to PlayerNetworking holds because every
        // registration in the static constructor uses typeof(PlayerNetworking); a wrong type would
        // throw InvalidCastException.
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetPlayerScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetPlayerScale(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// Reads a GameObject then a Vector3, the layout CallRpcSetEnemyScale writes (its first
    /// parameter is named player). Whatever ReadGameObject yields is passed straight to
    /// RpcSetEnemyScale with no check here, so any null handling belongs in that method.
    /// </summary>
    protected static void InvokeRpcRpcSetEnemyScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetEnemyScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetEnemyScale(reader.ReadGameObject(), reader.ReadVector3());
        }
    }

    /// <summary>
    /// Reads console, player and the entering flag in the order CallRpcSetNewConsolePlayer writes
    /// consoleID, playerID, entering. Both references have the same type, so swapping them on one
    /// side would still decode without error and would show up only as console and player being
    /// mixed up.
    /// </summary>
    protected static void InvokeRpcRpcSetNewConsolePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetNewConsolePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetNewConsolePlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// One GameObject payload, matching the single playerID that CallRpcReleaseTorpedoFromClient
    /// writes after the header.
    /// </summary>
    protected static void InvokeRpcRpcReleaseTorpedoFromClient(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcReleaseTorpedoFromClient called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcReleaseTorpedoFromClient(reader.ReadGameObject());
        }
    }

	/// <summary>
	/// A separate message from RpcReleaseTorpedoFromClient with its own kRpc value, though both
	/// carry one GameObject. The identifier alone decides which Rpc method runs, so the two cannot
	/// be merged without changing registration.
	/// </summary>
	protected static void InvokeRpcRpcReleaseTorpedoAndDestroyFromClient(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcReleaseTorpedoAndDestroyFromClient called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcReleaseTorpedoAndDestroyFromClient(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Reads playerToFollow, alertArrowID and lifeTime in the order CallRpcSetAlertParameters
    /// writes them. The lifetime is a fixed-width single, so a value such as 2.5 arrives exactly as
    /// it was sent.
    /// </summary>
    protected static void InvokeRpcRpcSetAlertParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetAlertParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetAlertParameters(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// Same shape as the alert handler, two GameObjects and a float, but under a distinct
    /// identifier. CallRpcSetSpeechBubbleParameters writes it and reuses the parameter name
    /// alertArrowID for its second object.
    /// </summary>
    protected static void InvokeRpcRpcSetSpeechBubbleParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetSpeechBubbleParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetSpeechBubbleParameters(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// Decodes the text, then two ints stored as packed unsigned values and cast back. The cast
    /// runs unchecked by default, so a negative objId such as -1, sent as 4294967295, comes back as
    /// -1. The string is read first because CallRpcSetMessageParameters writes it first.
    /// </summary>
    protected static void InvokeRpcRpcSetMessageParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetMessageParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetMessageParameters(reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }
    /// <summary>
    /// Two GameObjects, dead player then ragdoll, as CallRpcSetSkeletonParameters writes them. As
    /// with every same-typed pair, the reader cannot notice if a sender swaps them.
    /// </summary>
    protected static void InvokeRpcRpcSetSkeletonParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetSkeletonParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetSkeletonParameters(reader.ReadGameObject(), reader.ReadGameObject());
        }
    }

    /// <summary>
    /// GameObject then Vector3, matching CallRpcRevivePlayerParameters (player, skeletonPosition).
    /// The position arrives as the vector the server wrote; nothing here recomputes it.
    /// </summary>
    protected static void InvokeRpcRpcRevivePlayerParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcRevivePlayerParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRevivePlayerParameters(reader.ReadGameObject(), reader.ReadVector3());
        }
    }

    /// <summary>
    /// Matches CallRpcSetRevivingPlayer: skeleton, reviving player, then the flag.
    /// CallCmdSetBeingRevived sends the same three kinds of field in the same order to the server,
    /// so the request and the broadcast share one layout.
    /// </summary>
    protected static void InvokeRpcRpcSetRevivingPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetRevivingPlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetRevivingPlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// One float, written by CallRpcUpdatePlayerScale as newXScale. Only that single component
    /// travels, not a whole scale vector as in RpcSetPlayerScale.
    /// </summary>
    protected static void InvokeRpcRpcUpdatePlayerScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcUpdatePlayerScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcUpdatePlayerScale(reader.ReadSingle());
        }
    }

    /// <summary>
    /// No payload. The header alone names the call, so RpcHeavySwing runs with no arguments on a
    /// receiving client that has a client active.
    /// </summary>
    protected static void InvokeRpcRpcHeavySwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcHeavySwing called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcHeavySwing();
        }
    }

    /// <summary>
    /// Carries no payload, like RpcHeavySwing, but is registered under kRpcRpcQuickSwing. The two
    /// swings differ only by identifier.
    /// </summary>
    protected static void InvokeRpcRpcQuickSwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcQuickSwing called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcQuickSwing();
        }
    }

    /// <summary>
    /// Reads a NetworkInstanceId rather than a GameObject, because CallRpcChangeSwinging writes the
    /// raw playerNetID; turning it into an object is left to RpcChangeSwinging. The new swing state
    /// follows as a bool.
    /// </summary>
    protected static void InvokeRpcRpcChangeSwinging(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcChangeSwinging called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcChangeSwinging(reader.ReadNetworkId(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// One bool, which CallRpcSetCrouch writes as crouchingValue after the header.
    /// </summary>
    protected static void InvokeRpcRpcSetCrouch(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetCrouch called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetCrouch(reader.ReadBoolean());
        }
    }

    /// <summary>
    /// The item number arrives as a packed unsigned value and is cast back to int.
    /// CallRpcSwitchItem writes (uint)itemNumber, so a small index such as 3 takes less space than
    /// a fixed four-byte int would.
    /// </summary>
    protected static void InvokeRpcRpcSwitchItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSwitchItem called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSwitchItem((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Reads two GameObjects, proposer then target, the same order CallCmdProposePlayer uses for
    /// its request. A sender of this RPC has to keep that order, since the reader cannot tell the
    /// two apart.
    /// </summary>
    protected static void InvokeRpcRpcProposePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcProposePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcProposePlayer(reader.ReadGameObject(), reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Proposer, target, then the accept flag: the layout CallCmdRespondProposePlayer writes for
    /// its own request.
    /// </summary>
    protected static void InvokeRpcRpcRespondProposePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcRespondProposePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRespondProposePlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// Four fields: player, damage as a packed int, then overrideCanHit and sentFromPartner.
    /// CallCmdRequestApplyDamagePlayer writes its command in this layout. The two bools share a
    /// type, so any sender of this RPC must keep them in this relative order.
    /// </summary>
    protected static void InvokeRpcRpcRequestApplyDamagePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcRequestApplyDamagePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRequestApplyDamagePlayer(reader.ReadGameObject(), (int)reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// One GameObject, the shooter, the same single reference CallCmdShootFlintlock sends to the
    /// server.
    /// </summary>
    protected static void InvokeRpcRpcShootFlintlock(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcShootFlintlock called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcShootFlintlock(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// This handler reads a NetworkInstanceId, where the flintlock and rivet-gun handlers read a
    /// GameObject. Any sender of this RPC therefore has to write a NetworkInstanceId in this slot.
    /// </summary>
    protected static void InvokeRpcRpcShootRevolver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcShootRevolver called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcShootRevolver(reader.ReadNetworkId());
        }
    }

    /// <summary>
    /// One GameObject, as CallCmdShootRivetGun sends for its server request.
    /// </summary>
    protected static void InvokeRpcRpcShootRivetGun(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcShootRivetGun called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcShootRivetGun(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Reads twenty values in a strict sequence: nine strings, nine ints stored as packed unsigned
    /// values, one more string, then a PetType read as a fixed four-byte int. The last int uses a
    /// different encoding from the nine before it, so a sender must write it with Write(int) and
    /// the others packed. Otherwise every later read shifts.
    /// </summary>
    protected static void InvokeRpcRpcSetCustomization(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetCustomization called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetCustomization(reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadString(), (PetType)reader.ReadInt32());
        }
    }

    /// <summary>
    /// GameObject then a packed int colour value, the layout CallCmdSetChemistryKitColor writes as
    /// playerRequesting and colorConstant.
    /// </summary>
    protected static void InvokeRpcRpcSetChemistryKitColor(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetChemistryKitColor called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetChemistryKitColor(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// A GameObject and two floats, the layout CallCmdThrowFlask writes as playerRequesting, mouseX
    /// and mouseY.
    /// </summary>
    protected static void InvokeRpcRpcThrowFlask(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcThrowFlask called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcThrowFlask(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// One GameObject. CallCmdActionTeslaCrank sends the same single reference as playerRequesting.
    /// </summary>
    protected static void InvokeRpcRpcActionTeslaCrank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcActionTeslaCrank called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionTeslaCrank(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// The same one-GameObject payload as RpcActionTeslaCrank, under its own identifier. The Up
    /// variant and the plain one differ only by that value.
    /// </summary>
    protected static void InvokeRpcRpcActionUpTeslaCrank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcActionUpTeslaCrank called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionUpTeslaCrank(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// One GameObject, matching the single playerRequesting that CallCmdActionTeslaAndRay sends.
    /// </summary>
    protected static void InvokeRpcRpcActionTeslaAndRay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcActionTeslaAndRay called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionTeslaAndRay(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// The Up counterpart of RpcActionTeslaAndRay. The payload is the same, so only the registered
    /// identifier decides which method runs.
    /// </summary>
    protected static void InvokeRpcRpcActionUpTeslaAndRay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcActionUpTeslaAndRay called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionUpTeslaAndRay(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Reads a GameObject and two separate floats. CallCmdThrowDynamite sends a GameObject and one
    /// Vector2, but that is a different message; whatever sends this RPC has to match the reads
    /// here.
    /// </summary>
    protected static void InvokeRpcRpcThrowDynamite(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcThrowDynamite called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcThrowDynamite(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// Three packed ints read in order. No names travel on the wire, so a sender has to pass the
    /// three items in the parameter order of RpcSendLoadoutItems.
    /// </summary>
    protected static void InvokeRpcRpcSendLoadoutItems(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSendLoadoutItems called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSendLoadoutItems((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Six fields in a fixed order: a string, a packed int, two floats, two packed ints. Floats are
    /// fixed width and ints are packed, so each slot's write method has to match, not just its
    /// position.
    /// </summary>
    protected static void InvokeRpcRpcSyncStats(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSyncStats called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSyncStats(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadSingle(), reader.ReadSingle(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// One Vector2, matching CallRpcAddForceToSub, which writes only the force after the header.
    /// </summary>
    protected static void InvokeRpcRpcAddForceToSub(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcAddForceToSub called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcAddForceToSub(reader.ReadVector2());
        }
    }

    /// <summary>
    /// No payload; RpcGameOver runs with no arguments.
    /// </summary>
    protected static void InvokeRpcRpcGameOver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcGameOver called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcGameOver();
        }
    }

    /// <summary>
    /// No payload. It is told apart from RpcTurnPlayerYellow only by identifier.
    /// </summary>
    protected static void InvokeRpcRpcTurnPlayerRed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcTurnPlayerRed called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcTurnPlayerRed();
        }
    }

    /// <summary>
    /// No payload. It is the counterpart of RpcTurnPlayerRed under its own kRpc value.
    /// </summary>
    protected static void InvokeRpcRpcTurnPlayerYellow(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcTurnPlayerYellow called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcTurnPlayerYellow();
        }
    }

    /// <summary>
    /// Only a Vector3 is read: no object reference is sent, so RpcDestroyCaveSpine receives just a
    /// position.
    /// </summary>
    protected static void InvokeRpcRpcDestroyCaveSpine(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcDestroyCaveSpine called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcDestroyCaveSpine(reader.ReadVector3());
        }
    }

    /// <summary>
    /// No payload; RpcSendStartLoadout takes no arguments.
    /// </summary>
    protected static void InvokeRpcRpcSendStartLoadout(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSendStartLoadout called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSendStartLoadout();
        }
    }

    /// <summary>
    /// One GameObject naming the object being picked up.
    /// </summary>
    protected static void InvokeRpcRpcPickupObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcPickupObject called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcPickupObject(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Two GameObjects, player then item, as CallRpcSetItemOnAltar writes them. The command
    /// CallCmdSetItemOnAltar sends a packed int itemType in the second place instead of an object.
    /// </summary>
    protected static void InvokeRpcRpcSetItemOnAltar(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetItemOnAltar called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetItemOnAltar(reader.ReadGameObject(), reader.ReadGameObject());
        }
    }

    /// <summary>
    /// A bool, then an ItemSlot read as a fixed four-byte int and cast. The cast does not check the
    /// value, so any int a sender writes arrives as an ItemSlot, named member or not.
    /// </summary>
    protected static void InvokeRpcRpcSwitchLocalItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSwitchLocalItem called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSwitchLocalItem(reader.ReadBoolean(), (ItemSlot)reader.ReadInt32());
        }
    }

    /// <summary>
    /// One bool for RpcDoubleSwitchLocalItem.
    /// </summary>
    protected static void InvokeRpcRpcDoubleSwitchLocalItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcDoubleSwitchLocalItem called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcDoubleSwitchLocalItem(reader.ReadBoolean());
        }
    }

    /// <summary>
    /// The amount is a packed int. A value such as 100 takes less space than a fixed int, and a
    /// negative amount comes back as the same int through the unchecked cast.
    /// </summary>
    protected static void InvokeRpcRpcGiveAllPlayersGold(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcGiveAllPlayersGold called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcGiveAllPlayersGold((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// No payload; RpcHostHitLobbyStartButton runs with no arguments.
    /// </summary>
    protected static void InvokeRpcRpcHostHitLobbyStartButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcHostHitLobbyStartButton called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcHostHitLobbyStartButton();
        }
    }

    /// <summary>
    /// One Vector2, matching the newPos that CallRpcForcePlayerToPostition writes.
    /// </summary>
    protected static void InvokeRpcRpcForcePlayerToPostition(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcForcePlayerToPostition called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcForcePlayerToPostition(reader.ReadVector2());
        }
    }

    /// <summary>
    /// The same GameObject and Vector3 layout as RpcSetEnemyScale, under a different identifier, so
    /// the two scale messages reach different methods.
    /// </summary>
    protected static void InvokeRpcRpcSetInteriorEnemyScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetInteriorEnemyScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetInteriorEnemyScale(reader.ReadGameObject(), reader.ReadVector3());
        }
    }

    /// <summary>
    /// GameObject then string, the same layout CallCmdSetEldritchStaffProjectileTarget writes as
    /// enemyId and projectileId. The projectile is named by a string, not by a network reference.
    /// </summary>
    protected static void InvokeRpcRpcSetEldritchStaffProjectileTarget(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetEldritchStaffProjectileTarget called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetEldritchStaffProjectileTarget(reader.ReadGameObject(), reader.ReadString());
        }
    }

    /// <summary>
    /// Five fields: two Vector3s, a packed int, a raw NetworkInstanceId and a string. The two
    /// vectors share a type, so their order between sender and reader is not checked; only the
    /// positions of the remaining types guard against misalignment.
    /// </summary>
    protected static void InvokeRpcRpcInitializeStaffProjectile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcInitializeStaffProjectile called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcInitializeStaffProjectile(reader.ReadVector3(), reader.ReadVector3(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId(), reader.ReadString());
        }
    }

    /// <summary>
    /// Reads playerObj, timeoutDuration, kickPlayer and message in the order
    /// CallRpcRequestPlayerToBrig writes them: reference, float, bool, string.
    /// </summary>
    protected static void InvokeRpcRpcRequestPlayerToBrig(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcRequestPlayerToBrig called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRequestPlayerToBrig(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadBoolean(), reader.ReadString());
        }
    }

    /// <summary>
    /// GameObject and float, matching CallRpcAddPlayerToBrig. CallCmdForceMeToBrig sends the same
    /// pair to the server.
    /// </summary>
    protected static void InvokeRpcRpcAddPlayerToBrig(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcAddPlayerToBrig called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcAddPlayerToBrig(reader.ReadGameObject(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// One packed int passed to RpcStartDinnerScene.
    /// </summary>
    protected static void InvokeRpcRpcStartDinnerScene(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcStartDinnerScene called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcStartDinnerScene((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// No payload.
    /// </summary>
    protected static void InvokeRpcRpcStartGoodEnding(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcStartGoodEnding called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcStartGoodEnding();
        }
    }

    /// <summary>
    /// No payload; it is separate from RpcStartGoodEnding only by identifier.
    /// </summary>
    protected static void InvokeRpcRpcStartBadEnding(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcStartBadEnding called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcStartBadEnding();
        }
    }

    /// <summary>
    /// A GameObject and two Vector3s, as CallRpcMoveToDinner writes player, position and
    /// cameraPosition. Swapping the two vectors on one side would go unnoticed by the reader.
    /// </summary>
    protected static void InvokeRpcRpcMoveToDinner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMoveToDinner called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveToDinner(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadVector3());
        }
    }

    /// <summary>
    /// The same layout as RpcMoveToDinner (player, position, camera position), matching
    /// CallRpcMoveToAncientOneInteriorTable.
    /// </summary>
    protected static void InvokeRpcRpcMoveToAncientOneInteriorTable(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMoveToAncientOneInteriorTable called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveToAncientOneInteriorTable(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadVector3());
        }
    }

	/// <summary>
	/// One GameObject, matching CallRpcMoveBackFromDinner.
	/// </summary>
	protected static void InvokeRpcRpcMoveBackFromDinner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMoveBackFromDinner called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveBackFromDinner(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// One GameObject, matching CallRpcMoveBackFromAncientInteriorScene.
    /// </summary>
    protected static void InvokeRpcRpcMoveBackFromAncientInteriorScene(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMoveBackFromAncientInteriorScene called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveBackFromAncientInteriorScene(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// One GameObject, matching CallRpcRemovePlayerFromBrig's playerObj.
    /// </summary>
    protected static void InvokeRpcRpcRemovePlayerFromBrig(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcRemovePlayerFromBrig called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRemovePlayerFromBrig(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// GameObject then Vector2, as CallRpcAddForceToBanana writes instance and force.
    /// </summary>
    protected static void InvokeRpcRpcAddForceToBanana(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcAddForceToBanana called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcAddForceToBanana(reader.ReadGameObject(), reader.ReadVector2());
        }
    }

	/// <summary>
	/// One packed int, written by CallRpcSyncTotalCaveChunkCount as chunkCount.
	/// </summary>
	protected static void InvokeRpcRpcSyncTotalCaveChunkCount(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSyncTotalCaveChunkCount called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSyncTotalCaveChunkCount((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// One packed int, written by CallRpcSetChunkNumber as number.
    /// </summary>
    protected static void InvokeRpcRpcSetChunkNumber(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetChunkNumber called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetChunkNumber((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Command identifiers, one field per command. They hold zero until the static constructor
    /// assigns them. C# runs that constructor before any static member is used or any instance is
    /// made, so wrappers never send an unset value. The numbers are keys only: a wrapper writes its
    /// field's value, and the delegate registered under that same value handles it.
    /// </summary>
    private static int kCmdCmdActionTeslaAndRay;
    private static int kCmdCmdActionTeslaCrank;
    private static int kCmdCmdActionUpTeslaAndRay;
    private static int kCmdCmdActionUpTeslaCrank;
    private static int kCmdCmdAttachEnemyToHead;
    private static int kCmdCmdChangeCannonAmmo;
    private static int kCmdCmdChangeSwinging;
    private static int kCmdCmdContinueCivChat;
    private static int kCmdCmdCreateAlert;
    private static int kCmdCmdCreateBarnacleCrab;
    private static int kCmdCmdCreateChemistryCloud;
    private static int kCmdCmdCreateCursedGhost;
    private static int kCmdCmdCreateExplosion;
    private static int kCmdCmdCreateGem;
    private static int kCmdCmdCreateLobbyPlayerButton;
    private static int kCmdCmdCreateMeat;
    private static int kCmdCmdCreateMessage;
    private static int kCmdCmdCreatePhlegm;
    private static int kCmdCmdCreatePuke;
    private static int kCmdCmdCreateReviveWheel;
    private static int kCmdCmdCreateSkeleton;
    private static int kCmdCmdCreateSpeechBubble;
    private static int kCmdCmdCreateStaffProjectile;
    private static int kCmdCmdCreateTimeCough;
    private static int kCmdCmdDoubleSwitchLocalItem;
    private static int kCmdCmdDropBattery;
    private static int kCmdCmdDropItem;
    private static int kCmdCmdFireMidgameJoinEventForPlayer;
    private static int kCmdCmdForceMeToBrig;
    private static int kCmdCmdForceSubToPositionAndStop;
    private static int kCmdCmdGiveAllPlayersGold;
    private static int kCmdCmdGrabPickup;
    private static int kCmdCmdGrabTorpedo;
    private static int kCmdCmdHeavySwing;
    private static int kCmdCmdHitShields;
    private static int kCmdCmdHitUpgradeCrate;
    private static int kCmdCmdHostHitLobbyStartButton;
    private static int kCmdCmdICheated;
    private static int kCmdCmdLoadTorpedo;
    private static int kCmdCmdLoadedCave;
    private static int kCmdCmdMakeBreakOrDent;
    private static int kCmdCmdMakeInteriorEnemyProjectile;
    private static int kCmdCmdMakeLobbyMessage;
    private static int kCmdCmdOpenNetworkedDoor;
    private static int kCmdCmdOpenTreasureChest;
    private static int kCmdCmdPayCase;
    private static int kCmdCmdProposePlayer;
    private static int kCmdCmdQuickSwing;
    private static int kCmdCmdReleaseShopCaseAccess;
    private static int kCmdCmdReleaseTorpedoAndDstroyFromClient;
    private static int kCmdCmdRequestAddBatteryToConsole;
    private static int kCmdCmdRequestAddHealingToXPHandler;
    private static int kCmdCmdRequestAddPotionToXPHandler;
    private static int kCmdCmdRequestAggro;
    private static int kCmdCmdRequestApplyDamageBreak;
    private static int kCmdCmdRequestApplyDamageDent;
    private static int kCmdCmdRequestApplyDamageDoor;
    private static int kCmdCmdRequestApplyDamageInteriorEnemyDamageController;
    private static int kCmdCmdRequestApplyDamageInteriorEnemyRagDoll;
    private static int kCmdCmdRequestApplyDamageLairGuardian;
    private static int kCmdCmdRequestApplyDamagePlayer;
    private static int kCmdCmdRequestApplyDamageShopCase;
    private static int kCmdCmdRequestBotTask;
    private static int kCmdCmdRequestConsoleAccess;
    private static int kCmdCmdRequestDestroyCaveSpine;
    private static int kCmdCmdRequestDestroyObject;
    private static int kCmdCmdRequestGetEatenByStargazer;
    private static int kCmdCmdRequestGrabbedByShambler;
    private static int kCmdCmdRequestHitBotCrate;
    private static int kCmdCmdRequestLairBossGrabPlayer;
    private static int kCmdCmdRequestNewPuddleVolume;
    private static int kCmdCmdRequestPowerChange;
    private static int kCmdCmdRequestPowerChangeConsole;
    private static int kCmdCmdRequestPowerConsoleSwitchChange;
    private static int kCmdCmdRequestShopCaseAccess;
    private static int kCmdCmdRequestSubmarineControl;
    private static int kCmdCmdRequestWeaponsControl;
    private static int kCmdCmdRequestZapPowerConsole;
    private static int kCmdCmdRespondProposePlayer;
    private static int kCmdCmdRevivePlayer;
    private static int kCmdCmdSERVERONLYSpawnInstantiatedObject;
    private static int kCmdCmdSendCustomData;
    private static int kCmdCmdSendGameOver;
    private static int kCmdCmdSendLoadoutItems;
    private static int kCmdCmdSendMyRank;
    private static int kCmdCmdSendStartLoadout;
    private static int kCmdCmdSetAltarPickup;
    private static int kCmdCmdSetBeingRevived;
    private static int kCmdCmdSetChemistryKitColor;
    private static int kCmdCmdSetCrouch;
    private static int kCmdCmdSetCustomization;
    private static int kCmdCmdSetEldritchStaffProjectileTarget;
    private static int kCmdCmdSetEnemyScale;
    private static int kCmdCmdSetItemOnAltar;
    private static int kCmdCmdSetLoadedStableMainScene;
    private static int kCmdCmdSetLoadedSubInterior;
    private static int kCmdCmdSetLoadoutNotReady;
    private static int kCmdCmdSetLoadoutReady;
    private static int kCmdCmdSetPlayerLoadedGame;
    private static int kCmdCmdSetPlayerScale;
    private static int kCmdCmdShootFlintlock;
    private static int kCmdCmdShootRevolver;
    private static int kCmdCmdShootRivetGun;
    private static int kCmdCmdSpawnBanana;
    private static int kCmdCmdSpawnEldritchHorror;
    private static int kCmdCmdSpawnObject;
    private static int kCmdCmdSpawnSingleObject;
    private static int kCmdCmdSwitchItem;
    private static int kCmdCmdSwitchLocalItem;
    private static int kCmdCmdSyncStats;
    private static int kCmdCmdThrowDynamite;
    private static int kCmdCmdThrowFlask;
    private static int kCmdCmdTurnPlayerRed;
    private static int kCmdCmdTurnPlayerYellow;
    private static int kCmdCmdUnSetPlayerLoadedGame;
    private static int kCmdCmdUpdatePlayerScale;
    /// <summary>
    /// RPC identifiers, set and registered with RegisterRpcDelegate in the static constructor.
    /// Command and RPC identifiers live in separate fields, so a Cmd and an Rpc with the same base
    /// name, such as SetCrouch, carry different values and never meet the other's handler.
    /// </summary>
    private static int kRpcRpcActionTeslaAndRay;
    private static int kRpcRpcActionTeslaCrank;
    private static int kRpcRpcActionUpTeslaAndRay;
    private static int kRpcRpcActionUpTeslaCrank;
    private static int kRpcRpcAddForceToBanana;
    private static int kRpcRpcAddForceToSub;
    private static int kRpcRpcAddPlayerToBrig;
    private static int kRpcRpcChangeSwinging;
    private static int kRpcRpcDestroyCaveSpine;
    private static int kRpcRpcDoubleSwitchLocalItem;
    private static int kRpcRpcDropBattery;
    private static int kRpcRpcFireMidgameJoinEventForPlayer;
    private static int kRpcRpcForcePlayerToPostition;
    private static int kRpcRpcForceSubToPositionAndStop;
    private static int kRpcRpcGameOver;
    private static int kRpcRpcGiveAllPlayersGold;
    private static int kRpcRpcHeavySwing;
    private static int kRpcRpcHostHitLobbyStartButton;
    private static int kRpcRpcICheated;
    private static int kRpcRpcInitializeStaffProjectile;
    private static int kRpcRpcMoveBackFromAncientInteriorScene;
    private static int kRpcRpcMoveBackFromDinner;
    private static int kRpcRpcMoveToAncientOneInteriorTable;
    private static int kRpcRpcMoveToDinner;
    private static int kRpcRpcPickupObject;
    private static int kRpcRpcProposePlayer;
    private static int kRpcRpcQuickSwing;
    private static int kRpcRpcReceiveMyRank;
    private static int kRpcRpcReducePlayerMoney;
    private static int kRpcRpcReleaseTorpedoAndDestroyFromClient;
    private static int kRpcRpcReleaseTorpedoFromClient;
    private static int kRpcRpcRemovePlayerFromBrig;
    private static int kRpcRpcRequestApplyDamagePlayer;
    private static int kRpcRpcRequestPlayerToBrig;
    private static int kRpcRpcRespondProposePlayer;
    private static int kRpcRpcRevivePlayerParameters;
    private static int kRpcRpcSendLoadoutItems;
    private static int kRpcRpcSendStartLoadout;
    private static int kRpcRpcSetAlertParameters;
    private static int kRpcRpcSetCameraForCave;
    private static int kRpcRpcSetChemistryKitColor;
    private static int kRpcRpcSetChunkNumber;
    private static int kRpcRpcSetCrouch;
    private static int kRpcRpcSetCustomization;
    private static int kRpcRpcSetEldritchStaffProjectileTarget;
    private static int kRpcRpcSetEnemyScale;
    private static int kRpcRpcSetInteriorEnemyScale;
    private static int kRpcRpcSetItemOnAltar;
    private static int kRpcRpcSetMessageParameters;
    private static int kRpcRpcSetNewConsolePlayer;
    private static int kRpcRpcSetPlayerScale;
    private static int kRpcRpcSetRevivingPlayer;
    private static int kRpcRpcSetSkeletonParameters;
    private static int kRpcRpcSetSpeechBubbleParameters;
    private static int kRpcRpcShootFlintlock;
    private static int kRpcRpcShootRevolver;
    private static int kRpcRpcShootRivetGun;
    private static int kRpcRpcStartBadEnding;
    private static int kRpcRpcStartDinnerScene;
    private static int kRpcRpcStartGoodEnding;
    private static int kRpcRpcSwitchItem;
    private static int kRpcRpcSwitchLocalItem;
    private static int kRpcRpcSyncStats;
    private static int kRpcRpcSyncTotalCaveChunkCount;
    private static int kRpcRpcThrowDynamite;
    private static int kRpcRpcThrowFlask;
    private static int kRpcRpcTurnPlayerRed;
    private static int kRpcRpcTurnPlayerYellow;
    private static int kRpcRpcUpdatePlayerScale;

    /// <summary>
    /// Sends playerRequesting under kCmdCmdActionTeslaAndRay, or on a host runs the Cmd inline. The
    /// RPC handler for the same action reads a single GameObject too, so request and broadcast
    /// carry the same field.
    /// </summary>
    public void CallCmdActionTeslaAndRay(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdActionTeslaAndRay called on server.");
        }
        else if (base.isServer)
        {
            this.CmdActionTeslaAndRay(playerRequesting);
        }
        else
        {
            // Header first, then the one reference. A handler registered for this identifier has
            // to read exactly one GameObject after the netId.
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdActionTeslaAndRay);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdActionTeslaAndRay");
        }
    }

    /// <summary>
    /// The single-GameObject crank request. Its Up counterpart, CallCmdActionUpTeslaCrank, uses the
    /// same layout with a different identifier.
    /// </summary>
    public void CallCmdActionTeslaCrank(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdActionTeslaCrank called on server.");
        }
        else if (base.isServer)
        {
            this.CmdActionTeslaCrank(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdActionTeslaCrank);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdActionTeslaCrank");
        }
    }

    /// <summary>
    /// Same payload as CallCmdActionTeslaAndRay. Only kCmdCmdActionUpTeslaAndRay sets the two apart
    /// on the wire.
    /// </summary>
    public void CallCmdActionUpTeslaAndRay(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdActionUpTeslaAndRay called on server.");
        }
        else if (base.isServer)
        {
            this.CmdActionUpTeslaAndRay(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdActionUpTeslaAndRay);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdActionUpTeslaAndRay");
        }
    }

    /// <summary>
    /// The Up crank request: one GameObject under its own identifier. On a host it calls
    /// CmdActionUpTeslaCrank directly.
    /// </summary>
    public void CallCmdActionUpTeslaCrank(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdActionUpTeslaCrank called on server.");
        }
        else if (base.isServer)
        {
            this.CmdActionUpTeslaCrank(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdActionUpTeslaCrank);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdActionUpTeslaCrank");
        }
    }

    /// <summary>
    /// Two references, player first and enemy second. They share a type, so the handler depends on
    /// this order alone to tell them apart.
    /// </summary>
    public void CallCmdAttachEnemyToHead(GameObject playerRequesting, GameObject enemy)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdAttachEnemyToHead called on server.");
        }
        else if (base.isServer)
        {
            this.CmdAttachEnemyToHead(playerRequesting, enemy);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdAttachEnemyToHead);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(enemy);
            this.SendCommandInternal(writer, 0, "CmdAttachEnemyToHead");
        }
    }

    /// <summary>
    /// Sends the console reference and an ammo type. The host path passes the enum through
    /// unchanged; the remote path converts it to int.
    /// </summary>
    public void CallCmdChangeCannonAmmo(GameObject weaponsConsole, WeaponsConsoleBehavior.AmmoType ammoType)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdChangeCannonAmmo called on server.");
        }
        else if (base.isServer)
        {
            this.CmdChangeCannonAmmo(weaponsConsole, ammoType);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdChangeCannonAmmo);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(weaponsConsole);
            // The enum is written with the fixed-width Write(int), not packed, so the receiver
            // needs a four-byte int read and a cast back to WeaponsConsoleBehavior.AmmoType.
            writer.Write((int)ammoType);
            this.SendCommandInternal(writer, 0, "CmdChangeCannonAmmo");
        }
    }

    /// <summary>
    /// One GameObject for the civilian being chatted with; on a host it calls CmdContinueCivChat at
    /// once.
    /// </summary>
    public void CallCmdContinueCivChat(GameObject civPerson)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdContinueCivChat called on server.");
        }
        else if (base.isServer)
        {
            this.CmdContinueCivChat(civPerson);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdContinueCivChat);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(civPerson);
            this.SendCommandInternal(writer, 0, "CmdContinueCivChat");
        }
    }

    /// <summary>
    /// A GameObject and a fixed-width float lifetime. RpcSetAlertParameters later carries the
    /// lifetime again together with an extra alert object.
    /// </summary>
    public void CallCmdCreateAlert(GameObject playerRequesting, float lifeTime)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateAlert called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateAlert(playerRequesting, lifeTime);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateAlert);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(lifeTime);
            this.SendCommandInternal(writer, 0, "CmdCreateAlert");
        }
    }

    /// <summary>
    /// One reference under kCmdCmdCreateBarnacleCrab. Like the other Create wrappers, it sends only
    /// the requesting player and no position.
    /// </summary>
    public void CallCmdCreateBarnacleCrab(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateBarnacleCrab called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateBarnacleCrab(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateBarnacleCrab);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreateBarnacleCrab");
        }
    }

    /// <summary>
    /// One reference, the requesting player, sent under kCmdCmdCreateCursedGhost.
    /// </summary>
    public void CallCmdCreateCursedGhost(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateCursedGhost called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateCursedGhost(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateCursedGhost);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreateCursedGhost");
        }
    }

    /// <summary>
    /// One reference under kCmdCmdCreateGem; on a host CmdCreateGem runs before this returns.
    /// </summary>
    public void CallCmdCreateGem(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateGem called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateGem(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateGem);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreateGem");
        }
    }

    /// <summary>
    /// Writes the string before the GameObject, the reverse of most wrappers here, so the handler
    /// must read the name first and the owner second.
    /// </summary>
    public void CallCmdCreateLobbyPlayerButton(string playerSteamName, GameObject ownerObj)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateLobbyPlayerButton called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateLobbyPlayerButton(playerSteamName, ownerObj);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateLobbyPlayerButton);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerSteamName);
            writer.Write(ownerObj);
            this.SendCommandInternal(writer, 0, "CmdCreateLobbyPlayerButton");
        }
    }

    /// <summary>
    /// Single player reference under kCmdCmdCreateMeat.
    /// </summary>
    public void CallCmdCreateMeat(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateMeat called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateMeat(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateMeat);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreateMeat");
        }
    }

    /// <summary>
    /// Single player reference under kCmdCmdCreatePhlegm.
    /// </summary>
    public void CallCmdCreatePhlegm(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreatePhlegm called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreatePhlegm(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreatePhlegm);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreatePhlegm");
        }
    }

    /// <summary>
    /// Single player reference under kCmdCmdCreatePuke.
    /// </summary>
    public void CallCmdCreatePuke(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreatePuke called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreatePuke(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreatePuke);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreatePuke");
        }
    }

    /// <summary>
    /// The player reference, then a Vector2 position written as two floats. The Vector3 position in
    /// CallCmdRevivePlayer is a different, wider encoding.
    /// </summary>
    public void CallCmdCreateSkeleton(GameObject playerRequesting, Vector2 skeletonPos)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateSkeleton called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateSkeleton(playerRequesting, skeletonPos);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateSkeleton);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(skeletonPos);
            this.SendCommandInternal(writer, 0, "CmdCreateSkeleton");
        }
    }

    /// <summary>
    /// The same layout as CallCmdCreateAlert, a GameObject and a float, but under
    /// kCmdCmdCreateSpeechBubble, so it reaches a different handler.
    /// </summary>
    public void CallCmdCreateSpeechBubble(GameObject playerRequesting, float lifeTime)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateSpeechBubble called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateSpeechBubble(playerRequesting, lifeTime);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateSpeechBubble);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(lifeTime);
            this.SendCommandInternal(writer, 0, "CmdCreateSpeechBubble");
        }
    }

    /// <summary>
    /// Single player reference under kCmdCmdCreateTimeCough.
    /// </summary>
    public void CallCmdCreateTimeCough(GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdCreateTimeCough called on server.");
        }
        else if (base.isServer)
        {
            this.CmdCreateTimeCough(playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdCreateTimeCough);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdCreateTimeCough");
        }
    }

    /// <summary>
    /// Four mixed fields: the player, a throw-direction bool, a Vector3 drop position and the
    /// battery object to remove. The handler must read them as reference, bool, vector, reference.
    /// </summary>
    public void CallCmdDropBattery(GameObject requestingPlayer, bool throwLeft, Vector3 dropPos, GameObject batteryToDestroy)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdDropBattery called on server.");
        }
        else if (base.isServer)
        {
            this.CmdDropBattery(requestingPlayer, throwLeft, dropPos, batteryToDestroy);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdDropBattery);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            // The wire order follows the parameter list. The two GameObjects sit first and last
            // with the bool and the Vector3 between them; moving either would misalign the reads
            // that follow.
            writer.Write(requestingPlayer);
            writer.Write(throwLeft);
            writer.Write(dropPos);
            writer.Write(batteryToDestroy);
            this.SendCommandInternal(writer, 0, "CmdDropBattery");
        }
    }

    /// <summary>
    /// Player and float timeout, the same pair RpcAddPlayerToBrig later reads.
    /// </summary>
    public void CallCmdForceMeToBrig(GameObject playerObj, float timeoutDuration)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdForceMeToBrig called on server.");
        }
        else if (base.isServer)
        {
            this.CmdForceMeToBrig(playerObj, timeoutDuration);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdForceMeToBrig);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerObj);
            writer.Write(timeoutDuration);
            this.SendCommandInternal(writer, 0, "CmdForceMeToBrig");
        }
    }

    /// <summary>
    /// The pickup comes first and the player second, the reverse of most two-reference wrappers
    /// here. Callers must pass them in this order.
    /// </summary>
    public void CallCmdGrabPickup(GameObject pickupObj, GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdGrabPickup called on server.");
        }
        else if (base.isServer)
        {
            this.CmdGrabPickup(pickupObj, playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdGrabPickup);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(pickupObj);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdGrabPickup");
        }
    }

    /// <summary>
    /// Despite the names playerID and dispenserNetworkId, both parameters are GameObjects and are
    /// written as object references, not as raw network ids.
    /// </summary>
    public void CallCmdGrabTorpedo(GameObject playerID, GameObject dispenserNetworkId)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdGrabTorpedo called on server.");
        }
        else if (base.isServer)
        {
            this.CmdGrabTorpedo(playerID, dispenserNetworkId);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdGrabTorpedo);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            writer.Write(dispenserNetworkId);
            this.SendCommandInternal(writer, 0, "CmdGrabTorpedo");
        }
    }

    /// <summary>
    /// One reference to the crate being hit.
    /// </summary>
    public void CallCmdHitUpgradeCrate(GameObject crateObj)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdHitUpgradeCrate called on server.");
        }
        else if (base.isServer)
        {
            this.CmdHitUpgradeCrate(crateObj);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdHitUpgradeCrate);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(crateObj);
            this.SendCommandInternal(writer, 0, "CmdHitUpgradeCrate");
        }
    }

    /// <summary>
    /// Three GameObjects in the order player, tube controller, torpedo. All three share a type, so
    /// only their position tells the handler which is which.
    /// </summary>
    public void CallCmdLoadTorpedo(GameObject playerID, GameObject tubeController, GameObject torpedoId)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdLoadTorpedo called on server.");
        }
        else if (base.isServer)
        {
            this.CmdLoadTorpedo(playerID, tubeController, torpedoId);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdLoadTorpedo);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            writer.Write(tubeController);
            writer.Write(torpedoId);
            this.SendCommandInternal(writer, 0, "CmdLoadTorpedo");
        }
    }

    /// <summary>
    /// One reference, the player reporting under kCmdCmdLoadedCave.
    /// </summary>
    public void CallCmdLoadedCave(GameObject playerID)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdLoadedCave called on server.");
        }
        else if (base.isServer)
        {
            this.CmdLoadedCave(playerID);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdLoadedCave);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            this.SendCommandInternal(writer, 0, "CmdLoadedCave");
        }
    }

    /// <summary>
    /// Four fields: a GameObject, two Vector3s and a Quaternion. The spawn position comes before
    /// the scale, and both are Vector3, so their order is the only thing that separates them.
    /// </summary>
    public void CallCmdMakeInteriorEnemyProjectile(GameObject projectilePrefab, Vector3 spawnPos, Vector3 desiredScale, Quaternion spawnRotation)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMakeInteriorEnemyProjectile called on server.");
        }
        else if (base.isServer)
        {
            this.CmdMakeInteriorEnemyProjectile(projectilePrefab, spawnPos, desiredScale, spawnRotation);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdMakeInteriorEnemyProjectile);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(projectilePrefab);
            writer.Write(spawnPos);
            writer.Write(desiredScale);
            // The rotation goes last as a Quaternion. The handler must read it after both vectors.
            writer.Write(spawnRotation);
            this.SendCommandInternal(writer, 0, "CmdMakeInteriorEnemyProjectile");
        }
    }

    /// <summary>
    /// One reference to the chest.
    /// </summary>
    public void CallCmdOpenTreasureChest(GameObject chest)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdOpenTreasureChest called on server.");
        }
        else if (base.isServer)
        {
            this.CmdOpenTreasureChest(chest);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdOpenTreasureChest);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(chest);
            this.SendCommandInternal(writer, 0, "CmdOpenTreasureChest");
        }
    }

    /// <summary>
    /// Player, case, and an amount packed as unsigned. On a host, CmdPayCase gets the int
    /// unchanged.
    /// </summary>
    public void CallCmdPayCase(GameObject player, GameObject rCase, int amount)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdPayCase called on server.");
        }
        else if (base.isServer)
        {
            this.CmdPayCase(player, rCase, amount);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdPayCase);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(rCase);
            // The int is cast to uint before packing. For example, 300 stays 300, while -5 becomes
            // 4294967291, which a receiver casting back to int in unchecked code recovers as -5.
            writer.WritePackedUInt32((uint)amount);
            this.SendCommandInternal(writer, 0, "CmdPayCase");
        }
    }

    /// <summary>
    /// Proposer then target, both GameObjects. The RPC handler for proposing reads the same order.
    /// </summary>
    public void CallCmdProposePlayer(GameObject playerProposing, GameObject playerProposedTo)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdProposePlayer called on server.");
        }
        else if (base.isServer)
        {
            this.CmdProposePlayer(playerProposing, playerProposedTo);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdProposePlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerProposing);
            writer.Write(playerProposedTo);
            this.SendCommandInternal(writer, 0, "CmdProposePlayer");
        }
    }

    /// <summary>
    /// Only the case reference is sent. The matching request, CallCmdRequestShopCaseAccess, also
    /// sends the requesting player.
    /// </summary>
    public void CallCmdReleaseShopCaseAccess(GameObject rCase)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdReleaseShopCaseAccess called on server.");
        }
        else if (base.isServer)
        {
            this.CmdReleaseShopCaseAccess(rCase);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdReleaseShopCaseAccess);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(rCase);
            this.SendCommandInternal(writer, 0, "CmdReleaseShopCaseAccess");
        }
    }

    /// <summary>
    /// Player and dispenser references under kCmdCmdReleaseTorpedoAndDstroyFromClient. The RPC that
    /// follows carries only one GameObject.
    /// </summary>
    public void CallCmdReleaseTorpedoAndDstroyFromClient(GameObject playerID, GameObject dispenserNetworkId)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdReleaseTorpedoAndDstroyFromClient called on server.");
        }
        else if (base.isServer)
        {
            this.CmdReleaseTorpedoAndDstroyFromClient(playerID, dispenserNetworkId);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdReleaseTorpedoAndDstroyFromClient);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            writer.Write(dispenserNetworkId);
            this.SendCommandInternal(writer, 0, "CmdReleaseTorpedoAndDstroyFromClient");
        }
    }

    /// <summary>
    /// An enemy reference and a bool that selects the walker type, written in that order.
    /// </summary>
    public void CallCmdRequestAggro(GameObject enemyID, bool walkerType)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestAggro called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestAggro(enemyID, walkerType);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestAggro);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(enemyID);
            writer.Write(walkerType);
            this.SendCommandInternal(writer, 0, "CmdRequestAggro");
        }
    }

    /// <summary>
    /// Enemy reference, then damage as a packed int.
    /// </summary>
    public void CallCmdRequestApplyDamageInteriorEnemyDamageController(GameObject enemyID, int damageAmount)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestApplyDamageInteriorEnemyDamageController called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestApplyDamageInteriorEnemyDamageController(enemyID, damageAmount);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestApplyDamageInteriorEnemyDamageController);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(enemyID);
            // A small positive damage such as 10 stays compact when packed; a negative one is
            // written as a large unsigned value.
            writer.WritePackedUInt32((uint)damageAmount);
            this.SendCommandInternal(writer, 0, "CmdRequestApplyDamageInteriorEnemyDamageController");
        }
    }

    /// <summary>
    /// Boss reference, then two packed ints: damage first, then bodyPartHash.
    /// </summary>
    public void CallCmdRequestApplyDamageLairGuardian(GameObject lairBoss, int dmgAmount, int bodyPartHash)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestApplyDamageLairGuardian called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestApplyDamageLairGuardian(lairBoss, dmgAmount, bodyPartHash);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestApplyDamageLairGuardian);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(lairBoss);
            writer.WritePackedUInt32((uint)dmgAmount);
            // The body-part hash is packed like any int. A negative hash turns into a large
            // unsigned value on the wire, and a receiver casting back with (int) gets the original
            // value.
            writer.WritePackedUInt32((uint)bodyPartHash);
            this.SendCommandInternal(writer, 0, "CmdRequestApplyDamageLairGuardian");
        }
    }

    /// <summary>
    /// Four fields: target player, packed damage, then the two flags. RpcRequestApplyDamagePlayer
    /// reads the same layout, so request and broadcast line up field for field.
    /// </summary>
    public void CallCmdRequestApplyDamagePlayer(GameObject playerID, int damageAmount, bool overrideCanHit, bool sentFromPartner)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestApplyDamagePlayer called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestApplyDamagePlayer(playerID, damageAmount, overrideCanHit, sentFromPartner);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestApplyDamagePlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            writer.WritePackedUInt32((uint)damageAmount);
            writer.Write(overrideCanHit);
            writer.Write(sentFromPartner);
            this.SendCommandInternal(writer, 0, "CmdRequestApplyDamagePlayer");
        }
    }

    /// <summary>
    /// Console, player, entering flag. This is the same order RpcSetNewConsolePlayer reads, so the
    /// server can pass them back out unchanged.
    /// </summary>
    public void CallCmdRequestConsoleAccess(GameObject consoleID, GameObject playerID, bool entering)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestConsoleAccess called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestConsoleAccess(consoleID, playerID, entering);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestConsoleAccess);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(consoleID);
            writer.Write(playerID);
            writer.Write(entering);
            this.SendCommandInternal(writer, 0, "CmdRequestConsoleAccess");
        }
    }

    /// <summary>
    /// One reference to the object to destroy. On a host, CmdRequestDestroyObject runs at once with
    /// the same reference.
    /// </summary>
    public void CallCmdRequestDestroyObject(GameObject obj)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestDestroyObject called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestDestroyObject(obj);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestDestroyObject);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(obj);
            this.SendCommandInternal(writer, 0, "CmdRequestDestroyObject");
        }
    }

    /// <summary>
    /// One reference to the bot crate.
    /// </summary>
    public void CallCmdRequestHitBotCrate(GameObject botCrate)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestHitBotCrate called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestHitBotCrate(botCrate);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestHitBotCrate);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(botCrate);
            this.SendCommandInternal(writer, 0, "CmdRequestHitBotCrate");
        }
    }

    /// <summary>
    /// Player, boss, then the letGo bool. Player and boss share a type, so their order is what
    /// tells them apart.
    /// </summary>
    public void CallCmdRequestLairBossGrabPlayer(GameObject requestingPlayer, GameObject lairBoss, bool letGo)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestLairBossGrabPlayer called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestLairBossGrabPlayer(requestingPlayer, lairBoss, letGo);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestLairBossGrabPlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(requestingPlayer);
            writer.Write(lairBoss);
            writer.Write(letGo);
            this.SendCommandInternal(writer, 0, "CmdRequestLairBossGrabPlayer");
        }
    }

    /// <summary>
    /// Puddle reference, a float volume, then a Vector3 scale.
    /// </summary>
    public void CallCmdRequestNewPuddleVolume(GameObject puddle, float newVolume, Vector3 puddleScale)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestNewPuddleVolume called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestNewPuddleVolume(puddle, newVolume, puddleScale);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestNewPuddleVolume);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(puddle);
            writer.Write(newVolume);
            writer.Write(puddleScale);
            this.SendCommandInternal(writer, 0, "CmdRequestNewPuddleVolume");
        }
    }

    /// <summary>
    /// Console reference and an increase flag.
    /// </summary>
    public void CallCmdRequestPowerChangeConsole(GameObject powerConsole, bool increase)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestPowerChangeConsole called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestPowerChangeConsole(powerConsole, increase);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestPowerChangeConsole);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(powerConsole);
            writer.Write(increase);
            this.SendCommandInternal(writer, 0, "CmdRequestPowerChangeConsole");
        }
    }

    /// <summary>
    /// Player first, then case. Releasing access with CallCmdReleaseShopCaseAccess sends only the
    /// case.
    /// </summary>
    public void CallCmdRequestShopCaseAccess(GameObject requestingPlayer, GameObject rCase)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestShopCaseAccess called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestShopCaseAccess(requestingPlayer, rCase);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestShopCaseAccess);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(requestingPlayer);
            writer.Write(rCase);
            this.SendCommandInternal(writer, 0, "CmdRequestShopCaseAccess");
        }
    }

    /// <summary>
    /// Player, weapon, entering. The player comes first here, whereas CallCmdRequestConsoleAccess
    /// puts the console first, so the two similar requests are not interchangeable.
    /// </summary>
    public void CallCmdRequestWeaponsControl(GameObject playerID, GameObject weapon, bool entering)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestWeaponsControl called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestWeaponsControl(playerID, weapon, entering);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestWeaponsControl);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            writer.Write(weapon);
            writer.Write(entering);
            this.SendCommandInternal(writer, 0, "CmdRequestWeaponsControl");
        }
    }

    /// <summary>
    /// Console, player, then the charge amount as a packed int.
    /// </summary>
    public void CallCmdRequestZapPowerConsole(GameObject powerConsole, GameObject playerRequesting, int chargeAmount)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestZapPowerConsole called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestZapPowerConsole(powerConsole, playerRequesting, chargeAmount);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestZapPowerConsole);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(powerConsole);
            writer.Write(playerRequesting);
            writer.WritePackedUInt32((uint)chargeAmount);
            this.SendCommandInternal(writer, 0, "CmdRequestZapPowerConsole");
        }
    }

    /// <summary>
    /// Proposer, target, accept flag: the layout RpcRespondProposePlayer reads.
    /// </summary>
    public void CallCmdRespondProposePlayer(GameObject playerProposing, GameObject playerProposedTo, bool accept)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRespondProposePlayer called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRespondProposePlayer(playerProposing, playerProposedTo, accept);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRespondProposePlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerProposing);
            writer.Write(playerProposedTo);
            writer.Write(accept);
            this.SendCommandInternal(writer, 0, "CmdRespondProposePlayer");
        }
    }

    /// <summary>
    /// Player, skeleton, then a Vector3 position. RpcRevivePlayerParameters later carries only the
    /// player and the position.
    /// </summary>
    public void CallCmdRevivePlayer(GameObject playerRequesting, GameObject skeleton, Vector3 skeletonPosition)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRevivePlayer called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRevivePlayer(playerRequesting, skeleton, skeletonPosition);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRevivePlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(skeleton);
            writer.Write(skeletonPosition);
            this.SendCommandInternal(writer, 0, "CmdRevivePlayer");
        }
    }

    /// <summary>
    /// On a host, the Cmd gets the object directly. On a remote client, only a reference to it is
    /// written after the netId.
    /// </summary>
    public void CallCmdSERVERONLYSpawnInstantiatedObject(GameObject readyToSpawn)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSERVERONLYSpawnInstantiatedObject called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSERVERONLYSpawnInstantiatedObject(readyToSpawn);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSERVERONLYSpawnInstantiatedObject);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(readyToSpawn);
            this.SendCommandInternal(writer, 0, "CmdSERVERONLYSpawnInstantiatedObject");
        }
    }

    /// <summary>
    /// One reference, the player picking up from the altar.
    /// </summary>
    public void CallCmdSetAltarPickup(GameObject playerPickingUp)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSetAltarPickup called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSetAltarPickup(playerPickingUp);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetAltarPickup);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerPickingUp);
            this.SendCommandInternal(writer, 0, "CmdSetAltarPickup");
        }
    }

    /// <summary>
    /// Skeleton, reviving player, flag: the same order RpcSetRevivingPlayer reads.
    /// </summary>
    public void CallCmdSetBeingRevived(GameObject skeletonID, GameObject revivingPlayerID, bool newBeingRevived)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSetBeingRevived called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSetBeingRevived(skeletonID, revivingPlayerID, newBeingRevived);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetBeingRevived);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(skeletonID);
            writer.Write(revivingPlayerID);
            writer.Write(newBeingRevived);
            this.SendCommandInternal(writer, 0, "CmdSetBeingRevived");
        }
    }

    /// <summary>
    /// Player reference and a packed colour value, matching the layout RpcSetChemistryKitColor
    /// reads.
    /// </summary>
    public void CallCmdSetChemistryKitColor(GameObject playerRequesting, int colorConstant)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSetChemistryKitColor called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSetChemistryKitColor(playerRequesting, colorConstant);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetChemistryKitColor);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.WritePackedUInt32((uint)colorConstant);
            this.SendCommandInternal(writer, 0, "CmdSetChemistryKitColor");
        }
    }

    /// <summary>
    /// Enemy reference, then the projectile's string key. RpcSetEldritchStaffProjectileTarget reads
    /// the same pair.
    /// </summary>
    public void CallCmdSetEldritchStaffProjectileTarget(GameObject enemyId, string projectileId)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSetEldritchStaffProjectileTarget called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSetEldritchStaffProjectileTarget(enemyId, projectileId);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetEldritchStaffProjectileTarget);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(enemyId);
            writer.Write(projectileId);
            this.SendCommandInternal(writer, 0, "CmdSetEldritchStaffProjectileTarget");
        }
    }

    /// <summary>
    /// The player reference, then the item type as a packed int, not a GameObject.
    /// RpcSetItemOnAltar, by contrast, carries an item object.
    /// </summary>
    public void CallCmdSetItemOnAltar(GameObject player, int itemType)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSetItemOnAltar called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSetItemOnAltar(player, itemType);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSetItemOnAltar);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.WritePackedUInt32((uint)itemType);
            this.SendCommandInternal(writer, 0, "CmdSetItemOnAltar");
        }
    }

    /// <summary>
    /// One reference, the shooter. RpcShootFlintlock reads one GameObject as well.
    /// </summary>
    public void CallCmdShootFlintlock(GameObject playerShooting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdShootFlintlock called on server.");
        }
        else if (base.isServer)
        {
            this.CmdShootFlintlock(playerShooting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdShootFlintlock);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerShooting);
            this.SendCommandInternal(writer, 0, "CmdShootFlintlock");
        }
    }

    /// <summary>
    /// One reference, the shooter, matching what RpcShootRivetGun reads.
    /// </summary>
    public void CallCmdShootRivetGun(GameObject playerShooting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdShootRivetGun called on server.");
        }
        else if (base.isServer)
        {
            this.CmdShootRivetGun(playerShooting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdShootRivetGun);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerShooting);
            this.SendCommandInternal(writer, 0, "CmdShootRivetGun");
        }
    }

    /// <summary>
    /// One reference under kCmdCmdSpawnObject.
    /// </summary>
    public void CallCmdSpawnObject(GameObject obj)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSpawnObject called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSpawnObject(obj);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSpawnObject);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(obj);
            this.SendCommandInternal(writer, 0, "CmdSpawnObject");
        }
    }

    /// <summary>
    /// One reference under kCmdCmdSpawnSingleObject. It is a separate identifier from
    /// CallCmdSpawnObject even though both send one GameObject.
    /// </summary>
    public void CallCmdSpawnSingleObject(GameObject localObj)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdSpawnSingleObject called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSpawnSingleObject(localObj);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSpawnSingleObject);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(localObj);
            this.SendCommandInternal(writer, 0, "CmdSpawnSingleObject");
        }
    }

    /// <summary>
    /// The player, then a Vector2. The RPC for dynamite reads two separate floats instead, so the
    /// two messages are encoded independently.
    /// </summary>
    public void CallCmdThrowDynamite(GameObject playerRequesting, Vector2 mouse)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdThrowDynamite called on server.");
        }
        else if (base.isServer)
        {
            this.CmdThrowDynamite(playerRequesting, mouse);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdThrowDynamite);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(mouse);
            this.SendCommandInternal(writer, 0, "CmdThrowDynamite");
        }
    }

    /// <summary>
    /// The player and two separate floats, the same layout RpcThrowFlask reads.
    /// </summary>
    public void CallCmdThrowFlask(GameObject playerRequesting, float mouseX, float mouseY)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdThrowFlask called on server.");
        }
        else if (base.isServer)
        {
            this.CmdThrowFlask(playerRequesting, mouseX, mouseY);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdThrowFlask);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerRequesting);
            writer.Write(mouseX);
            writer.Write(mouseY);
            this.SendCommandInternal(writer, 0, "CmdThrowFlask");
        }
    }

    /// <summary>
    /// Server-side sender. With no active server it only logs. Unlike the command wrappers there is
    /// no shortcut here: RpcAddForceToBanana is never called directly by this method, only
    /// serialized and handed to SendRPCInternal.
    /// </summary>
    public void CallRpcAddForceToBanana(GameObject instance, Vector2 force)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcAddForceToBanana called on client.");
        }
        else
        {
            // RPC header: a zero short, the 2 that every RPC sender here writes in the type slot,
            // the packed kRpc identifier, then this object's netId. Arguments follow: instance,
            // then force.
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcAddForceToBanana);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(instance);
            writer.Write(force);
            this.SendRPCInternal(writer, 0, "RpcAddForceToBanana");
        }
    }

    /// <summary>
    /// Only the force is sent, as a Vector2. InvokeRpcRpcAddForceToSub reads exactly that.
    /// </summary>
    public void CallRpcAddForceToSub(Vector2 force)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcAddForceToSub called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcAddForceToSub);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(force);
            this.SendRPCInternal(writer, 0, "RpcAddForceToSub");
        }
    }

    /// <summary>
    /// Writes a player and a float timeout, matching the reads in InvokeRpcRpcAddPlayerToBrig.
    /// </summary>
    public void CallRpcAddPlayerToBrig(GameObject playerObj, float timeoutDuration)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcAddPlayerToBrig called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcAddPlayerToBrig);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerObj);
            writer.Write(timeoutDuration);
            this.SendRPCInternal(writer, 0, "RpcAddPlayerToBrig");
        }
    }

    /// <summary>
    /// Sends a raw NetworkInstanceId rather than a GameObject. The handler reads it with
    /// ReadNetworkId, so the two encodings have to stay paired.
    /// </summary>
    public void CallRpcChangeSwinging(NetworkInstanceId playerNetID, bool newSwingState)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcChangeSwinging called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcChangeSwinging);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerNetID);
            writer.Write(newSwingState);
            this.SendRPCInternal(writer, 0, "RpcChangeSwinging");
        }
    }

    /// <summary>
    /// One GameObject, read back by InvokeRpcRpcDropBattery. The command CallCmdDropBattery sends
    /// four fields, but this broadcast carries only the player.
    /// </summary>
    public void CallRpcDropBattery(GameObject requestingPlayer)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcDropBattery called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcDropBattery);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(requestingPlayer);
            this.SendRPCInternal(writer, 0, "RpcDropBattery");
        }
    }

    /// <summary>
    /// Header only. The handler ignores the reader, so adding an argument here would also need a
    /// read there.
    /// </summary>
    public void CallRpcFireMidgameJoinEventForPlayer()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcFireMidgameJoinEventForPlayer called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcFireMidgameJoinEventForPlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcFireMidgameJoinEventForPlayer");
        }
    }

    /// <summary>
    /// One Vector2, read back by InvokeRpcRpcForcePlayerToPostition.
    /// </summary>
    public void CallRpcForcePlayerToPostition(Vector2 newPos)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcForcePlayerToPostition called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcForcePlayerToPostition);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(newPos);
            this.SendRPCInternal(writer, 0, "RpcForcePlayerToPostition");
        }
    }

    /// <summary>
    /// One Vector2, read back by InvokeRpcRpcForceSubToPositionAndStop near the end of the file.
    /// </summary>
    public void CallRpcForceSubToPositionAndStop(Vector2 newPos)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcForceSubToPositionAndStop called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcForceSubToPositionAndStop);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(newPos);
            this.SendRPCInternal(writer, 0, "RpcForceSubToPositionAndStop");
        }
    }

    /// <summary>
    /// Header only; InvokeRpcRpcHeavySwing reads nothing.
    /// </summary>
    public void CallRpcHeavySwing()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcHeavySwing called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcHeavySwing);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcHeavySwing");
        }
    }

    /// <summary>
    /// Header only. InvokeRpcRpcICheated calls RpcICheated with no arguments.
    /// </summary>
    public void CallRpcICheated()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcICheated called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcICheated);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcICheated");
        }
    }

    /// <summary>
    /// One GameObject, read by InvokeRpcRpcMoveBackFromAncientInteriorScene.
    /// </summary>
    public void CallRpcMoveBackFromAncientInteriorScene(GameObject player)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMoveBackFromAncientInteriorScene called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcMoveBackFromAncientInteriorScene);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            this.SendRPCInternal(writer, 0, "RpcMoveBackFromAncientInteriorScene");
        }
    }

    /// <summary>
    /// One GameObject, read by InvokeRpcRpcMoveBackFromDinner.
    /// </summary>
    public void CallRpcMoveBackFromDinner(GameObject player)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMoveBackFromDinner called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcMoveBackFromDinner);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            this.SendRPCInternal(writer, 0, "RpcMoveBackFromDinner");
        }
    }

    /// <summary>
    /// Player, position, camera position: the reference first, then the two Vector3s in that order,
    /// as InvokeRpcRpcMoveToAncientOneInteriorTable expects.
    /// </summary>
    public void CallRpcMoveToAncientOneInteriorTable(GameObject player, Vector3 position, Vector3 cameraPosition)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMoveToAncientOneInteriorTable called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcMoveToAncientOneInteriorTable);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(position);
            writer.Write(cameraPosition);
            this.SendRPCInternal(writer, 0, "RpcMoveToAncientOneInteriorTable");
        }
    }

    /// <summary>
    /// Same layout as the ancient-table move, but under kRpcRpcMoveToDinner, so it reaches
    /// RpcMoveToDinner.
    /// </summary>
    public void CallRpcMoveToDinner(GameObject player, Vector3 position, Vector3 cameraPosition)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMoveToDinner called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcMoveToDinner);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(position);
            writer.Write(cameraPosition);
            this.SendRPCInternal(writer, 0, "RpcMoveToDinner");
        }
    }

    /// <summary>
    /// Header only; it is told apart from the heavy swing only by kRpcRpcQuickSwing.
    /// </summary>
    public void CallRpcQuickSwing()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcQuickSwing called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcQuickSwing);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcQuickSwing");
        }
    }

    /// <summary>
    /// Two packed ints, rank then subRank. InvokeRpcRpcReceiveMyRank casts each back to int in the
    /// same order.
    /// </summary>
    public void CallRpcReceiveMyRank(int rank, int subRank)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcReceiveMyRank called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcReceiveMyRank);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)rank);
            writer.WritePackedUInt32((uint)subRank);
            this.SendRPCInternal(writer, 0, "RpcReceiveMyRank");
        }
    }

    /// <summary>
    /// Player reference and a packed amount. InvokeRpcRpcReducePlayerMoney reads the GameObject
    /// first, then the packed value.
    /// </summary>
    public void CallRpcReducePlayerMoney(GameObject player, int amount)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcReducePlayerMoney called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcReducePlayerMoney);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.WritePackedUInt32((uint)amount);
            this.SendRPCInternal(writer, 0, "RpcReducePlayerMoney");
        }
    }

    /// <summary>
    /// One GameObject, read by InvokeRpcRpcReleaseTorpedoAndDestroyFromClient.
    /// </summary>
    public void CallRpcReleaseTorpedoAndDestroyFromClient(GameObject playerID)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcReleaseTorpedoAndDestroyFromClient called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcReleaseTorpedoAndDestroyFromClient);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            this.SendRPCInternal(writer, 0, "RpcReleaseTorpedoAndDestroyFromClient");
        }
    }

    /// <summary>
    /// One GameObject, read by InvokeRpcRpcReleaseTorpedoFromClient.
    /// </summary>
    public void CallRpcReleaseTorpedoFromClient(GameObject playerID)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcReleaseTorpedoFromClient called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcReleaseTorpedoFromClient);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            this.SendRPCInternal(writer, 0, "RpcReleaseTorpedoFromClient");
        }
    }

    /// <summary>
    /// One GameObject, read by InvokeRpcRpcRemovePlayerFromBrig.
    /// </summary>
    public void CallRpcRemovePlayerFromBrig(GameObject playerObj)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcRemovePlayerFromBrig called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcRemovePlayerFromBrig);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerObj);
            this.SendRPCInternal(writer, 0, "RpcRemovePlayerFromBrig");
        }
    }

    /// <summary>
    /// Four fields of four different types: reference, float, bool, string.
    /// InvokeRpcRpcRequestPlayerToBrig reads them in this order.
    /// </summary>
    public void CallRpcRequestPlayerToBrig(GameObject playerObj, float timeoutDuration, bool kickPlayer, string message)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcRequestPlayerToBrig called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcRequestPlayerToBrig);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerObj);
            writer.Write(timeoutDuration);
            writer.Write(kickPlayer);
            writer.Write(message);
            this.SendRPCInternal(writer, 0, "RpcRequestPlayerToBrig");
        }
    }

    /// <summary>
    /// Player and a Vector3 position, read back as GameObject then Vector3.
    /// </summary>
    public void CallRpcRevivePlayerParameters(GameObject player, Vector3 skeletonPosition)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcRevivePlayerParameters called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcRevivePlayerParameters);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(skeletonPosition);
            this.SendRPCInternal(writer, 0, "RpcRevivePlayerParameters");
        }
    }

    /// <summary>
    /// Follow target, alert object, lifetime. The two references share a type, so this order must
    /// match InvokeRpcRpcSetAlertParameters exactly.
    /// </summary>
    public void CallRpcSetAlertParameters(GameObject playerToFollow, GameObject alertArrowID, float lifeTime)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetAlertParameters called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetAlertParameters);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerToFollow);
            writer.Write(alertArrowID);
            writer.Write(lifeTime);
            this.SendRPCInternal(writer, 0, "RpcSetAlertParameters");
        }
    }

    /// <summary>
    /// One GameObject, read by InvokeRpcRpcSetCameraForCave.
    /// </summary>
    public void CallRpcSetCameraForCave(GameObject player)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetCameraForCave called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetCameraForCave);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            this.SendRPCInternal(writer, 0, "RpcSetCameraForCave");
        }
    }

    /// <summary>
    /// One packed int. Chunk number 0 is written and read like any other value.
    /// </summary>
    public void CallRpcSetChunkNumber(int number)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetChunkNumber called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetChunkNumber);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)number);
            this.SendRPCInternal(writer, 0, "RpcSetChunkNumber");
        }
    }

    /// <summary>
    /// One bool, read by InvokeRpcRpcSetCrouch.
    /// </summary>
    public void CallRpcSetCrouch(bool crouchingValue)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetCrouch called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetCrouch);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(crouchingValue);
            this.SendRPCInternal(writer, 0, "RpcSetCrouch");
        }
    }

    /// <summary>
    /// A reference and a Vector3 scale, read by InvokeRpcRpcSetEnemyScale. The interior-enemy
    /// variant has its own identifier.
    /// </summary>
    public void CallRpcSetEnemyScale(GameObject player, Vector3 scale)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetEnemyScale called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetEnemyScale);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(scale);
            this.SendRPCInternal(writer, 0, "RpcSetEnemyScale");
        }
    }

    /// <summary>
    /// Player then item, both GameObjects, read in that order by InvokeRpcRpcSetItemOnAltar.
    /// </summary>
    public void CallRpcSetItemOnAltar(GameObject player, GameObject item)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetItemOnAltar called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetItemOnAltar);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(item);
            this.SendRPCInternal(writer, 0, "RpcSetItemOnAltar");
        }
    }

    /// <summary>
    /// The string, then two packed ints. For example, messageType 2 and objId -1 go out as 2 and
    /// 4294967295 and come back as 2 and -1.
    /// </summary>
    public void CallRpcSetMessageParameters(string messageText, int messageType, int objId)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetMessageParameters called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetMessageParameters);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(messageText);
            writer.WritePackedUInt32((uint)messageType);
            writer.WritePackedUInt32((uint)objId);
            this.SendRPCInternal(writer, 0, "RpcSetMessageParameters");
        }
    }

    /// <summary>
    /// Console, player, entering, the same order the console-access command uses.
    /// </summary>
    public void CallRpcSetNewConsolePlayer(GameObject consoleID, GameObject playerID, bool entering)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetNewConsolePlayer called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetNewConsolePlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(consoleID);
            writer.Write(playerID);
            writer.Write(entering);
            this.SendRPCInternal(writer, 0, "RpcSetNewConsolePlayer");
        }
    }

    /// <summary>
    /// Player, scale vector, then a float time, read back as GameObject, Vector3, Single.
    /// </summary>
    public void CallRpcSetPlayerScale(GameObject player, Vector3 scale, float time)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetPlayerScale called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetPlayerScale);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(player);
            writer.Write(scale);
            writer.Write(time);
            this.SendRPCInternal(writer, 0, "RpcSetPlayerScale");
        }
    }

    /// <summary>
    /// Skeleton, reviver, flag. The two references share a type, so this order must match the
    /// handler.
    /// </summary>
    public void CallRpcSetRevivingPlayer(GameObject skeletonID, GameObject revivingPlayerID, bool beingRevived)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetRevivingPlayer called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetRevivingPlayer);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(skeletonID);
            writer.Write(revivingPlayerID);
            writer.Write(beingRevived);
            this.SendRPCInternal(writer, 0, "RpcSetRevivingPlayer");
        }
    }

    /// <summary>
    /// Dead player first, then ragdoll. InvokeRpcRpcSetSkeletonParameters reads them in that order.
    /// </summary>
    public void CallRpcSetSkeletonParameters(GameObject deadPlayerID, GameObject ragdollID)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetSkeletonParameters called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetSkeletonParameters);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(deadPlayerID);
            writer.Write(ragdollID);
            this.SendRPCInternal(writer, 0, "RpcSetSkeletonParameters");
        }
    }

    /// <summary>
    /// Same layout as the alert sender, two references and a float, under
    /// kRpcRpcSetSpeechBubbleParameters.
    /// </summary>
    public void CallRpcSetSpeechBubbleParameters(GameObject playerToFollow, GameObject alertArrowID, float lifeTime)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSetSpeechBubbleParameters called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSetSpeechBubbleParameters);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerToFollow);
            writer.Write(alertArrowID);
            writer.Write(lifeTime);
            this.SendRPCInternal(writer, 0, "RpcSetSpeechBubbleParameters");
        }
    }

    /// <summary>
    /// Header only; it is told apart from the good ending only by identifier.
    /// </summary>
    public void CallRpcStartBadEnding()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcStartBadEnding called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcStartBadEnding);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcStartBadEnding");
        }
    }

    /// <summary>
    /// Header only; InvokeRpcRpcStartGoodEnding reads nothing.
    /// </summary>
    public void CallRpcStartGoodEnding()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcStartGoodEnding called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcStartGoodEnding);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcStartGoodEnding");
        }
    }

    /// <summary>
    /// The item number, packed. A small index such as 4 stays compact on the wire.
    /// </summary>
    public void CallRpcSwitchItem(int itemNumber)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSwitchItem called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSwitchItem);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)itemNumber);
            this.SendRPCInternal(writer, 0, "RpcSwitchItem");
        }
    }

    /// <summary>
    /// One packed int with the total chunk count.
    /// </summary>
    public void CallRpcSyncTotalCaveChunkCount(int chunkCount)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcSyncTotalCaveChunkCount called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcSyncTotalCaveChunkCount);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)chunkCount);
            this.SendRPCInternal(writer, 0, "RpcSyncTotalCaveChunkCount");
        }
    }

    /// <summary>
    /// One float, just the x component of the scale. InvokeRpcRpcUpdatePlayerScale reads a single
    /// Single.
    /// </summary>
    public void CallRpcUpdatePlayerScale(float newXScale)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcUpdatePlayerScale called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)PlayerNetworking.kRpcRpcUpdatePlayerScale);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(newXScale);
            this.SendRPCInternal(writer, 0, "RpcUpdatePlayerScale");
        }
    }

    /// <summary>
    /// Reads the single GameObject that CallRpcDropBattery writes.
    /// </summary>
    protected static void InvokeRpcRpcDropBattery(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcDropBattery called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcDropBattery(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Reads the Vector2 that CallRpcForceSubToPositionAndStop writes.
    /// </summary>
    protected static void InvokeRpcRpcForceSubToPositionAndStop(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcForceSubToPositionAndStop called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcForceSubToPositionAndStop(reader.ReadVector2());
        }
    }

    /// <summary>
    /// Nothing to read; CallRpcICheated sends only the header.
    /// </summary>
    protected static void InvokeRpcRpcICheated(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcICheated called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcICheated();
        }
    }

    /// <summary>
    /// Two packed ints cast back in left-to-right order, so the first read is rank and the second
    /// subRank, as CallRpcReceiveMyRank writes them.
    /// </summary>
    protected static void InvokeRpcRpcReceiveMyRank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcReceiveMyRank called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcReceiveMyRank((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// GameObject then packed amount, as CallRpcReducePlayerMoney writes them. A negative amount
    /// round-trips through the unchecked cast.
    /// </summary>
    protected static void InvokeRpcRpcReducePlayerMoney(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcReducePlayerMoney called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcReducePlayerMoney(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Reads the single GameObject that CallRpcSetCameraForCave writes.
    /// </summary>
    protected static void InvokeRpcRpcSetCameraForCave(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcSetCameraForCave called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetCameraForCave(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Console first, then player. The host path and the remote path both keep this argument order.
    /// </summary>
    public void CallCmdRequestAddBatteryToConsole(GameObject powerConsole, GameObject playerRequesting)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestAddBatteryToConsole called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestAddBatteryToConsole(powerConsole, playerRequesting);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestAddBatteryToConsole);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(powerConsole);
            writer.Write(playerRequesting);
            this.SendCommandInternal(writer, 0, "CmdRequestAddBatteryToConsole");
        }
    }

    /// <summary>
    /// A player reference and the entering flag, written in that order.
    /// </summary>
    public void CallCmdRequestSubmarineControl(GameObject playerID, bool entering)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdRequestSubmarineControl called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRequestSubmarineControl(playerID, entering);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdRequestSubmarineControl);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(playerID);
            writer.Write(entering);
            this.SendCommandInternal(writer, 0, "CmdRequestSubmarineControl");
        }
    }

    /// <summary>
    /// Runs once, before PlayerNetworking is first used. For each identifier it assigns the value,
    /// then registers the matching static handler for typeof(PlayerNetworking): commands with
    /// RegisterCommandDelegate, RPCs with RegisterRpcDelegate. Each value must equal what the
    /// senders write, and each handler's reads must match the sender's writes.
    /// </summary>
    static PlayerNetworking()
    {
        // Each assignment comes right before its registration, so the delegate is stored under the
        // value the field now holds, not under the default zero.
        PlayerNetworking.kCmdCmdActionTeslaAndRay = 1634564105;
        // Registers InvokeCmdCmdActionTeslaAndRay for this type under that value. A command
        // message carrying this identifier reaches that handler.
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdActionTeslaAndRay, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdActionTeslaAndRay));
        PlayerNetworking.kCmdCmdActionTeslaCrank = 1717260057;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdActionTeslaCrank, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdActionTeslaCrank));
        PlayerNetworking.kCmdCmdActionUpTeslaAndRay = 1059331758;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdActionUpTeslaAndRay, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdActionUpTeslaAndRay));
        PlayerNetworking.kCmdCmdActionUpTeslaCrank = 798146516;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdActionUpTeslaCrank, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdActionUpTeslaCrank));
        PlayerNetworking.kCmdCmdAttachEnemyToHead = 808819315;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdAttachEnemyToHead, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdAttachEnemyToHead));
        PlayerNetworking.kCmdCmdChangeCannonAmmo = 1223286086;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdChangeCannonAmmo, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdChangeCannonAmmo));
        PlayerNetworking.kCmdCmdChangeSwinging = 754016959;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdChangeSwinging, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdChangeSwinging));
        PlayerNetworking.kCmdCmdContinueCivChat = 717856822;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdContinueCivChat, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdContinueCivChat));
        PlayerNetworking.kCmdCmdCreateAlert = 1523422933;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateAlert, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateAlert));
        PlayerNetworking.kCmdCmdCreateBarnacleCrab = 1762419885;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateBarnacleCrab, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateBarnacleCrab));
        PlayerNetworking.kCmdCmdCreateChemistryCloud = 1961905816;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateChemistryCloud, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateChemistryCloud));
        PlayerNetworking.kCmdCmdCreateCursedGhost = 2085499478;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateCursedGhost, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateCursedGhost));
        PlayerNetworking.kCmdCmdCreateExplosion = 1694686222;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateExplosion, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateExplosion));
        PlayerNetworking.kCmdCmdCreateGem = 330082056;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateGem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateGem));
        PlayerNetworking.kCmdCmdCreateLobbyPlayerButton = 1058209890;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateLobbyPlayerButton, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateLobbyPlayerButton));
        PlayerNetworking.kCmdCmdCreateMeat = 1642787634;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateMeat, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateMeat));
        PlayerNetworking.kCmdCmdCreateMessage = 1298240320;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateMessage, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateMessage));
        PlayerNetworking.kCmdCmdCreatePhlegm = 407409598;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreatePhlegm, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreatePhlegm));
        PlayerNetworking.kCmdCmdCreatePuke = 1642892678;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreatePuke, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreatePuke));
        PlayerNetworking.kCmdCmdCreateReviveWheel = 960736703;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateReviveWheel, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateReviveWheel));
        PlayerNetworking.kCmdCmdCreateSkeleton = 1933102132;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateSkeleton, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateSkeleton));
        PlayerNetworking.kCmdCmdCreateSpeechBubble = 413237365;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateSpeechBubble, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateSpeechBubble));
        PlayerNetworking.kCmdCmdCreateStaffProjectile = 141794082;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateStaffProjectile, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateStaffProjectile));
        PlayerNetworking.kCmdCmdCreateTimeCough = 1371631190;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdCreateTimeCough, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdCreateTimeCough));
        PlayerNetworking.kCmdCmdDoubleSwitchLocalItem = 718352142;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdDoubleSwitchLocalItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdDoubleSwitchLocalItem));
        PlayerNetworking.kCmdCmdDropBattery = 2006424883;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdDropBattery, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdDropBattery));
        PlayerNetworking.kCmdCmdDropItem = 181947821;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdDropItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdDropItem));
        PlayerNetworking.kCmdCmdFireMidgameJoinEventForPlayer = 993899379;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdFireMidgameJoinEventForPlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdFireMidgameJoinEventForPlayer));
        PlayerNetworking.kCmdCmdForceMeToBrig = 1697365537;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdForceMeToBrig, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdForceMeToBrig));
        PlayerNetworking.kCmdCmdForceSubToPositionAndStop = 530055829;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdForceSubToPositionAndStop, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdForceSubToPositionAndStop));
        PlayerNetworking.kCmdCmdGiveAllPlayersGold = 1586384781;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdGiveAllPlayersGold, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdGiveAllPlayersGold));
        PlayerNetworking.kCmdCmdGrabPickup = 189153331;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdGrabPickup, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdGrabPickup));
        PlayerNetworking.kCmdCmdGrabTorpedo = 1009594432;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdGrabTorpedo, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdGrabTorpedo));
        PlayerNetworking.kCmdCmdHeavySwing = 1591503554;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdHeavySwing, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdHeavySwing));
        PlayerNetworking.kCmdCmdHitShields = 240508770;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdHitShields, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdHitShields));
        PlayerNetworking.kCmdCmdHitUpgradeCrate = 427605199;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdHitUpgradeCrate, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdHitUpgradeCrate));
        PlayerNetworking.kCmdCmdHostHitLobbyStartButton = 993250558;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdHostHitLobbyStartButton, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdHostHitLobbyStartButton));
        PlayerNetworking.kCmdCmdICheated = 1333217044;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdICheated, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdICheated));
        PlayerNetworking.kCmdCmdLoadTorpedo = 394966118;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdLoadTorpedo, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdLoadTorpedo));
        PlayerNetworking.kCmdCmdLoadedCave = 557137277;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdLoadedCave, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdLoadedCave));
        PlayerNetworking.kCmdCmdMakeBreakOrDent = 1781477424;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdMakeBreakOrDent, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdMakeBreakOrDent));
        PlayerNetworking.kCmdCmdMakeInteriorEnemyProjectile = 1307849992;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdMakeInteriorEnemyProjectile, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdMakeInteriorEnemyProjectile));
        PlayerNetworking.kCmdCmdMakeLobbyMessage = 1381156970;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdMakeLobbyMessage, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdMakeLobbyMessage));
        PlayerNetworking.kCmdCmdOpenNetworkedDoor = 373181382;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdOpenNetworkedDoor, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdOpenNetworkedDoor));
        PlayerNetworking.kCmdCmdOpenTreasureChest = 1390393533;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdOpenTreasureChest, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdOpenTreasureChest));
        PlayerNetworking.kCmdCmdPayCase = 478822285;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdPayCase, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdPayCase));
        PlayerNetworking.kCmdCmdProposePlayer = 630529300;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdProposePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdProposePlayer));
        PlayerNetworking.kCmdCmdQuickSwing = 1942453596;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdQuickSwing, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdQuickSwing));
        PlayerNetworking.kCmdCmdReleaseShopCaseAccess = 1986239238;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdReleaseShopCaseAccess, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdReleaseShopCaseAccess));
        PlayerNetworking.kCmdCmdReleaseTorpedoAndDstroyFromClient = 1861508488;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdReleaseTorpedoAndDstroyFromClient, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdReleaseTorpedoAndDstroyFromClient));
        PlayerNetworking.kCmdCmdRequestAddBatteryToConsole = 2007339212;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestAddBatteryToConsole, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestAddBatteryToConsole));
        PlayerNetworking.kCmdCmdRequestAddHealingToXPHandler = 1429800570;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestAddHealingToXPHandler, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestAddHealingToXPHandler));
        PlayerNetworking.kCmdCmdRequestAddPotionToXPHandler = 1200470823;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestAddPotionToXPHandler, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestAddPotionToXPHandler));
        PlayerNetworking.kCmdCmdRequestAggro = 243952442;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestAggro, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestAggro));
        PlayerNetworking.kCmdCmdRequestApplyDamageBreak = 936419526;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageBreak, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageBreak));
        PlayerNetworking.kCmdCmdRequestApplyDamageDent = 1069359456;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageDent, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageDent));
        PlayerNetworking.kCmdCmdRequestApplyDamageDoor = 1069369095;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageDoor, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageDoor));
        PlayerNetworking.kCmdCmdRequestApplyDamageInteriorEnemyDamageController = 1547680522;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageInteriorEnemyDamageController, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageInteriorEnemyDamageController));
        PlayerNetworking.kCmdCmdRequestApplyDamageInteriorEnemyRagDoll = 652580356;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageInteriorEnemyRagDoll, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageInteriorEnemyRagDoll));
        PlayerNetworking.kCmdCmdRequestApplyDamageLairGuardian = 1130376040;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageLairGuardian, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageLairGuardian));
        PlayerNetworking.kCmdCmdRequestApplyDamagePlayer = 1506888698;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamagePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamagePlayer));
        PlayerNetworking.kCmdCmdRequestApplyDamageShopCase = 638463519;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestApplyDamageShopCase, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestApplyDamageShopCase));
        PlayerNetworking.kCmdCmdRequestBotTask = 1490218280;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestBotTask, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestBotTask));
        PlayerNetworking.kCmdCmdRequestConsoleAccess = 1575947735;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestConsoleAccess, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestConsoleAccess));
        PlayerNetworking.kCmdCmdRequestDestroyCaveSpine = 342708288;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestDestroyCaveSpine, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestDestroyCaveSpine));
        PlayerNetworking.kCmdCmdRequestDestroyObject = 176746517;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestDestroyObject, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestDestroyObject));
        PlayerNetworking.kCmdCmdRequestGetEatenByStargazer = 1225352149;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestGetEatenByStargazer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestGetEatenByStargazer));
        PlayerNetworking.kCmdCmdRequestGrabbedByShambler = 897207168;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestGrabbedByShambler, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestGrabbedByShambler));
        PlayerNetworking.kCmdCmdRequestHitBotCrate = 132395563;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestHitBotCrate, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestHitBotCrate));
        PlayerNetworking.kCmdCmdRequestLairBossGrabPlayer = 318070236;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestLairBossGrabPlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestLairBossGrabPlayer));
        PlayerNetworking.kCmdCmdRequestNewPuddleVolume = 188632372;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestNewPuddleVolume, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestNewPuddleVolume));
        PlayerNetworking.kCmdCmdRequestPowerChange = 644871249;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestPowerChange, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestPowerChange));
        PlayerNetworking.kCmdCmdRequestPowerChangeConsole = 665074630;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestPowerChangeConsole, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestPowerChangeConsole));
        PlayerNetworking.kCmdCmdRequestPowerConsoleSwitchChange = 255810554;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestPowerConsoleSwitchChange, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestPowerConsoleSwitchChange));
        PlayerNetworking.kCmdCmdRequestShopCaseAccess = 1247303566;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestShopCaseAccess, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestShopCaseAccess));
        PlayerNetworking.kCmdCmdRequestSubmarineControl = 1801444671;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestSubmarineControl, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestSubmarineControl));
        PlayerNetworking.kCmdCmdRequestWeaponsControl = 1731620554;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestWeaponsControl, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestWeaponsControl));
        PlayerNetworking.kCmdCmdRequestZapPowerConsole = 2616983;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRequestZapPowerConsole, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRequestZapPowerConsole));
        PlayerNetworking.kCmdCmdRespondProposePlayer = 559037749;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRespondProposePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRespondProposePlayer));
        PlayerNetworking.kCmdCmdRevivePlayer = 655240737;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdRevivePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdRevivePlayer));
        PlayerNetworking.kCmdCmdSERVERONLYSpawnInstantiatedObject = 369515130;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSERVERONLYSpawnInstantiatedObject, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSERVERONLYSpawnInstantiatedObject));
        // The identifier that CallCmdSendCustomData writes at the top of the file; the handler
        // registered here receives its single string.
        PlayerNetworking.kCmdCmdSendCustomData = 1675639598;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSendCustomData, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSendCustomData));
        PlayerNetworking.kCmdCmdSendGameOver = 1916772633;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSendGameOver, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSendGameOver));
        PlayerNetworking.kCmdCmdSendLoadoutItems = 989348779;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSendLoadoutItems, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSendLoadoutItems));
        PlayerNetworking.kCmdCmdSendMyRank = 590657003;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSendMyRank, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSendMyRank));
        PlayerNetworking.kCmdCmdSendStartLoadout = 2085787033;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSendStartLoadout, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSendStartLoadout));
        PlayerNetworking.kCmdCmdSetAltarPickup = 1435656127;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetAltarPickup, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetAltarPickup));
        PlayerNetworking.kCmdCmdSetBeingRevived = 1205018631;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetBeingRevived, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetBeingRevived));
        PlayerNetworking.kCmdCmdSetChemistryKitColor = 2123563322;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetChemistryKitColor, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetChemistryKitColor));
        PlayerNetworking.kCmdCmdSetCrouch = 2008641297;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetCrouch, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetCrouch));
        PlayerNetworking.kCmdCmdSetCustomization = 397659804;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetCustomization, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetCustomization));
        PlayerNetworking.kCmdCmdSetEldritchStaffProjectileTarget = 1244961246;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetEldritchStaffProjectileTarget, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetEldritchStaffProjectileTarget));
        PlayerNetworking.kCmdCmdSetEnemyScale = 376321145;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetEnemyScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetEnemyScale));
        PlayerNetworking.kCmdCmdSetItemOnAltar = 1125575537;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetItemOnAltar, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetItemOnAltar));
        PlayerNetworking.kCmdCmdSetLoadedStableMainScene = 656015452;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetLoadedStableMainScene, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetLoadedStableMainScene));
        PlayerNetworking.kCmdCmdSetLoadedSubInterior = 229827860;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetLoadedSubInterior, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetLoadedSubInterior));
        PlayerNetworking.kCmdCmdSetLoadoutNotReady = 553965537;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetLoadoutNotReady, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetLoadoutNotReady));
        PlayerNetworking.kCmdCmdSetLoadoutReady = 182023666;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetLoadoutReady, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetLoadoutReady));
        PlayerNetworking.kCmdCmdSetPlayerLoadedGame = 308473839;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetPlayerLoadedGame, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetPlayerLoadedGame));
        PlayerNetworking.kCmdCmdSetPlayerScale = 1411278834;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSetPlayerScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSetPlayerScale));
        PlayerNetworking.kCmdCmdShootFlintlock = 136335232;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdShootFlintlock, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdShootFlintlock));
        PlayerNetworking.kCmdCmdShootRevolver = 1916473079;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdShootRevolver, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdShootRevolver));
        PlayerNetworking.kCmdCmdShootRivetGun = 1162478950;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdShootRivetGun, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdShootRivetGun));
        PlayerNetworking.kCmdCmdSpawnBanana = 1702021077;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSpawnBanana, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSpawnBanana));
        PlayerNetworking.kCmdCmdSpawnEldritchHorror = 1150701119;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSpawnEldritchHorror, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSpawnEldritchHorror));
        PlayerNetworking.kCmdCmdSpawnObject = 2075007919;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSpawnObject, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSpawnObject));
        PlayerNetworking.kCmdCmdSpawnSingleObject = 928588311;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSpawnSingleObject, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSpawnSingleObject));
        PlayerNetworking.kCmdCmdSwitchItem = 2073662642;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSwitchItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSwitchItem));
        PlayerNetworking.kCmdCmdSwitchLocalItem = 1446458079;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSwitchLocalItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSwitchLocalItem));
        PlayerNetworking.kCmdCmdSyncStats = 215205145;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdSyncStats, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdSyncStats));
        PlayerNetworking.kCmdCmdThrowDynamite = 1098505968;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdThrowDynamite, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdThrowDynamite));
        PlayerNetworking.kCmdCmdThrowFlask = 2124243192;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdThrowFlask, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdThrowFlask));
        PlayerNetworking.kCmdCmdTurnPlayerRed = 1935800776;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdTurnPlayerRed, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdTurnPlayerRed));
        PlayerNetworking.kCmdCmdTurnPlayerYellow = 1115784157;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdTurnPlayerYellow, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdTurnPlayerYellow));
        PlayerNetworking.kCmdCmdUnSetPlayerLoadedGame = 1083856726;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdUnSetPlayerLoadedGame, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdUnSetPlayerLoadedGame));
        PlayerNetworking.kCmdCmdUpdatePlayerScale = 865003445;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworking), PlayerNetworking.kCmdCmdUpdatePlayerScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeCmdCmdUpdatePlayerScale));
        // RPC registrations start here. They use RegisterRpcDelegate but the same CmdDelegate
        // signature, a NetworkBehaviour plus a NetworkReader, that the InvokeRpc methods in this
        // file have.
        PlayerNetworking.kRpcRpcActionTeslaAndRay = 2016837609;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcActionTeslaAndRay, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcActionTeslaAndRay));
        PlayerNetworking.kRpcRpcActionTeslaCrank = 274844473;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcActionTeslaCrank, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcActionTeslaCrank));
        PlayerNetworking.kRpcRpcActionUpTeslaAndRay = 1204465294;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcActionUpTeslaAndRay, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcActionUpTeslaAndRay));
        PlayerNetworking.kRpcRpcActionUpTeslaCrank = 1911206900;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcActionUpTeslaCrank, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcActionUpTeslaCrank));
        PlayerNetworking.kRpcRpcAddForceToBanana = 730077909;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcAddForceToBanana, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcAddForceToBanana));
        PlayerNetworking.kRpcRpcAddForceToSub = 74721488;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcAddForceToSub, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcAddForceToSub));
        PlayerNetworking.kRpcRpcAddPlayerToBrig = 1370250880;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcAddPlayerToBrig, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcAddPlayerToBrig));
        PlayerNetworking.kRpcRpcChangeSwinging = 1755866847;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcChangeSwinging, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcChangeSwinging));
        PlayerNetworking.kRpcRpcDestroyCaveSpine = 1525624359;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcDestroyCaveSpine, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcDestroyCaveSpine));
        PlayerNetworking.kRpcRpcDoubleSwitchLocalItem = 605243118;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcDoubleSwitchLocalItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcDoubleSwitchLocalItem));
        PlayerNetworking.kRpcRpcDropBattery = 2084310291;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcDropBattery, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcDropBattery));
        PlayerNetworking.kRpcRpcFireMidgameJoinEventForPlayer = 878308179;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcFireMidgameJoinEventForPlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcFireMidgameJoinEventForPlayer));
        PlayerNetworking.kRpcRpcForcePlayerToPostition = 1614811329;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcForcePlayerToPostition, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcForcePlayerToPostition));
        PlayerNetworking.kRpcRpcForceSubToPositionAndStop = 2018191989;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcForceSubToPositionAndStop, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcForceSubToPositionAndStop));
        PlayerNetworking.kRpcRpcGameOver = 1023708945;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcGameOver, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcGameOver));
        PlayerNetworking.kRpcRpcGiveAllPlayersGold = 551961517;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcGiveAllPlayersGold, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcGiveAllPlayersGold));
        PlayerNetworking.kRpcRpcHeavySwing = 1039826658;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcHeavySwing, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcHeavySwing));
        PlayerNetworking.kRpcRpcHostHitLobbyStartButton = 1817144542;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcHostHitLobbyStartButton, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcHostHitLobbyStartButton));
        PlayerNetworking.kRpcRpcICheated = 1363927860;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcICheated, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcICheated));
        PlayerNetworking.kRpcRpcInitializeStaffProjectile = 819997550;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcInitializeStaffProjectile, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcInitializeStaffProjectile));
        PlayerNetworking.kRpcRpcMoveBackFromAncientInteriorScene = 1668781649;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcMoveBackFromAncientInteriorScene, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcMoveBackFromAncientInteriorScene));
        PlayerNetworking.kRpcRpcMoveBackFromDinner = 276421791;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcMoveBackFromDinner, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcMoveBackFromDinner));
        PlayerNetworking.kRpcRpcMoveToAncientOneInteriorTable = 521691129;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcMoveToAncientOneInteriorTable, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcMoveToAncientOneInteriorTable));
        PlayerNetworking.kRpcRpcMoveToDinner = 1087662953;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcMoveToDinner, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcMoveToDinner));
        PlayerNetworking.kRpcRpcPickupObject = 1577196166;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcPickupObject, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcPickupObject));
        PlayerNetworking.kRpcRpcProposePlayer = 316478708;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcProposePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcProposePlayer));
        PlayerNetworking.kRpcRpcQuickSwing = 1390776700;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcQuickSwing, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcQuickSwing));
        PlayerNetworking.kRpcRpcReceiveMyRank = 1268246640;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcReceiveMyRank, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcReceiveMyRank));
        PlayerNetworking.kRpcRpcReducePlayerMoney = 1969698382;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcReducePlayerMoney, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcReducePlayerMoney));
        PlayerNetworking.kRpcRpcReleaseTorpedoAndDestroyFromClient = 1421638451;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcReleaseTorpedoAndDestroyFromClient, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcReleaseTorpedoAndDestroyFromClient));
        PlayerNetworking.kRpcRpcReleaseTorpedoFromClient = 2131121776;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcReleaseTorpedoFromClient, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcReleaseTorpedoFromClient));
        PlayerNetworking.kRpcRpcRemovePlayerFromBrig = 1652193928;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcRemovePlayerFromBrig, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcRemovePlayerFromBrig));
        PlayerNetworking.kRpcRpcRequestApplyDamagePlayer = 1277798426;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcRequestApplyDamagePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcRequestApplyDamagePlayer));
        PlayerNetworking.kRpcRpcRequestPlayerToBrig = 1458970862;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcRequestPlayerToBrig, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcRequestPlayerToBrig));
        PlayerNetworking.kRpcRpcRespondProposePlayer = 763210069;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcRespondProposePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcRespondProposePlayer));
        PlayerNetworking.kRpcRpcRevivePlayerParameters = 944913163;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcRevivePlayerParameters, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcRevivePlayerParameters));
        PlayerNetworking.kRpcRpcSendLoadoutItems = 1694416843;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSendLoadoutItems, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSendLoadoutItems));
        PlayerNetworking.kRpcRpcSendStartLoadout = 643371449;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSendStartLoadout, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSendStartLoadout));
        PlayerNetworking.kRpcRpcSetAlertParameters = 1276293391;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetAlertParameters, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetAlertParameters));
        PlayerNetworking.kRpcRpcSetCameraForCave = 1795720186;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetCameraForCave, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetCameraForCave));
        PlayerNetworking.kRpcRpcSetChemistryKitColor = 180251994;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetChemistryKitColor, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetChemistryKitColor));
        PlayerNetworking.kRpcRpcSetChunkNumber = 1335422271;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetChunkNumber, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetChunkNumber));
        PlayerNetworking.kRpcRpcSetCrouch = 813192945;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetCrouch, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetCrouch));
        PlayerNetworking.kRpcRpcSetCustomization = 1102727868;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetCustomization, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetCustomization));
        PlayerNetworking.kRpcRpcSetEldritchStaffProjectileTarget = 83809790;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetEldritchStaffProjectileTarget, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetEldritchStaffProjectileTarget));
        PlayerNetworking.kRpcRpcSetEnemyScale = 62270553;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetEnemyScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetEnemyScale));
        PlayerNetworking.kRpcRpcSetInteriorEnemyScale = 496155433;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetInteriorEnemyScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetInteriorEnemyScale));
        PlayerNetworking.kRpcRpcSetItemOnAltar = 2127425425;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetItemOnAltar, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetItemOnAltar));
        PlayerNetworking.kRpcRpcSetMessageParameters = 32212922;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetMessageParameters, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetMessageParameters));
        PlayerNetworking.kRpcRpcSetNewConsolePlayer = 890896847;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetNewConsolePlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetNewConsolePlayer));
        PlayerNetworking.kRpcRpcSetPlayerScale = 265645074;
        // Binds kRpcRpcSetPlayerScale to InvokeRpcRpcSetPlayerScale, the handler that reads the
        // GameObject, Vector3 and float CallRpcSetPlayerScale writes.
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetPlayerScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetPlayerScale));
        PlayerNetworking.kRpcRpcSetRevivingPlayer = 1416097930;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetRevivingPlayer, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetRevivingPlayer));
        PlayerNetworking.kRpcRpcSetSkeletonParameters = 979706062;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetSkeletonParameters, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetSkeletonParameters));
        PlayerNetworking.kRpcRpcSetSpeechBubbleParameters = 913305551;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSetSpeechBubbleParameters, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSetSpeechBubbleParameters));
        PlayerNetworking.kRpcRpcShootFlintlock = 1138185120;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcShootFlintlock, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcShootFlintlock));
        PlayerNetworking.kRpcRpcShootRevolver = 1602422487;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcShootRevolver, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcShootRevolver));
        PlayerNetworking.kRpcRpcShootRivetGun = 848428358;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcShootRivetGun, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcShootRivetGun));
        PlayerNetworking.kRpcRpcStartBadEnding = 778430005;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcStartBadEnding, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcStartBadEnding));
        PlayerNetworking.kRpcRpcStartDinnerScene = 552035747;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcStartDinnerScene, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcStartDinnerScene));
        PlayerNetworking.kRpcRpcStartGoodEnding = 413541563;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcStartGoodEnding, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcStartGoodEnding));
        PlayerNetworking.kRpcRpcSwitchItem = 1521985746;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSwitchItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSwitchItem));
        PlayerNetworking.kRpcRpcSwitchLocalItem = 291549887;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSwitchLocalItem, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSwitchLocalItem));
        PlayerNetworking.kRpcRpcSyncStats = 1167240441;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSyncStats, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSyncStats));
        PlayerNetworking.kRpcRpcSyncTotalCaveChunkCount = 295610701;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcSyncTotalCaveChunkCount, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcSyncTotalCaveChunkCount));
        PlayerNetworking.kRpcRpcThrowDynamite = 784455376;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcThrowDynamite, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcThrowDynamite));
        PlayerNetworking.kRpcRpcThrowFlask = 1572566296;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcThrowFlask, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcThrowFlask));
        PlayerNetworking.kRpcRpcTurnPlayerRed = 1621750184;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcTurnPlayerRed, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcTurnPlayerRed));
        PlayerNetworking.kRpcRpcTurnPlayerYellow = 1820852221;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcTurnPlayerYellow, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcTurnPlayerYellow));
        PlayerNetworking.kRpcRpcUpdatePlayerScale = 1247276949;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PlayerNetworking), PlayerNetworking.kRpcRpcUpdatePlayerScale, new NetworkBehaviour.CmdDelegate(PlayerNetworking.InvokeRpcRpcUpdatePlayerScale));

        // Registers this behaviour's name with NetworkCRC after all delegates are in place.
        NetworkCRC.RegisterBehaviour("PlayerNetworking", 0);
    }
    #endregion
}
