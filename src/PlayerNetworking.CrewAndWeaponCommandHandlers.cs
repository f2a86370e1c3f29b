/*
 * Receives commands on the server for a player object and hands each one to the matching
 * PlayerNetworking method. Every InvokeCmd handler follows one pattern. It refuses to run unless
 * NetworkServer.active is true, logging an error and returning before it reads anything. Otherwise
 * it casts the behaviour to PlayerNetworking and reads the command's arguments from the
 * NetworkReader. C# evaluates call arguments left to right, so the order of the Read calls is the
 * wire format, and it must match the order and encoding the values were written in. Two small
 * static helpers test an item for null and add one to an index.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking.Types;

public partial class PlayerNetworking : NetworkBehaviour
{

    /// <summary>
    /// Returns false only when item is null and true otherwise; it does not check anything inside
    /// the item.
    /// </summary>
    private static bool CheckItem(CustomizationItem item)
    {
        if(item == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns i plus one, so 4 gives 5. The += writes only to the local copy of the value
    /// parameter, so the caller's variable keeps its old value.
    /// </summary>
    private static int GetIndex(int i)
    {
        return i += 1;
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Takes no arguments, so this handler never reads from the reader; only the server check and
    /// the dispatch remain.
    /// </summary>
    protected static void InvokeCmdCmdFireMidgameJoinEventForPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        // The server check comes before any read or cast, so a call made where no server is
        // running stops here with a log entry and the command body never runs.
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdFireMidgameJoinEventForPlayer called on client.");
            // Returning here skips every Read call, so none of the command's arguments are
            // consumed from the reader.
            return;
        }
        ((PlayerNetworking)obj).CmdFireMidgameJoinEventForPlayer();
    }

    /// <summary>
    /// Reads one GameObject reference and passes it on exactly as ReadGameObject returns it; no
    /// null check happens in this handler.
    /// </summary>
    protected static void InvokeCmdCmdSpawnObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSpawnObject called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSpawnObject(reader.ReadGameObject());
    }

    /// <summary>
    /// Same single-GameObject layout as CmdSpawnObject above.
    /// </summary>
    protected static void InvokeCmdCmdOpenNetworkedDoor(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdOpenNetworkedDoor called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdOpenNetworkedDoor(reader.ReadGameObject());
    }

    /// <summary>
    /// Reads two GameObject references and then a bool. Both references have the same type, so if
    /// the writer swapped them the command would silently get them reversed.
    /// </summary>
    protected static void InvokeCmdCmdRequestConsoleAccess(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestConsoleAccess called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestConsoleAccess(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// The wire order is GameObject, Vector3, then float. CmdSetEnemyScale below reads the same
    /// first two fields without the trailing float.
    /// </summary>
    protected static void InvokeCmdCmdSetPlayerScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetPlayerScale called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetPlayerScale(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadSingle());
    }

    protected static void InvokeCmdCmdSetEnemyScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetEnemyScale called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetEnemyScale(reader.ReadGameObject(), reader.ReadVector3());
    }

    /// <summary>
    /// The one string is the whole payload; this handler does not check its length or content.
    /// </summary>
    protected static void InvokeCmdCmdMakeLobbyMessage(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdMakeLobbyMessage called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdMakeLobbyMessage(reader.ReadString());
    }

    /// <summary>
    /// The packed unsigned value is cast to int in the default unchecked context, so values above
    /// int.MaxValue wrap around. For example, 4294967295 arrives as -1, while 0 through 2147483647
    /// pass through unchanged.
    /// </summary>
    protected static void InvokeCmdCmdRequestPowerChange(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestPowerChange called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestPowerChange((int)reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    /// <summary>
    /// Unlike CmdRequestPowerChange, which takes an int, this variant names its target by a
    /// GameObject, which is read before the bool.
    /// </summary>
    protected static void InvokeCmdCmdRequestPowerChangeConsole(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestPowerChangeConsole called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestPowerChangeConsole(reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// A GameObject then a bool, the same layout as CmdRequestPowerChangeConsole.
    /// </summary>
    protected static void InvokeCmdCmdRequestSubmarineControl(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestSubmarineControl called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestSubmarineControl(reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// Two GameObjects then a bool, the same shape as CmdRequestConsoleAccess. Again only their
    /// position tells the two objects apart.
    /// </summary>
    protected static void InvokeCmdCmdRequestWeaponsControl(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestWeaponsControl called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestWeaponsControl(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// Reads three GameObject references in a row. Their order is the only thing that tells them
    /// apart, so the writer must keep the same sequence.
    /// </summary>
    protected static void InvokeCmdCmdLoadTorpedo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdLoadTorpedo called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdLoadTorpedo(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadGameObject());
    }

    /// <summary>
    /// Two GameObject references, in order, form the whole payload.
    /// </summary>
    protected static void InvokeCmdCmdReleaseTorpedoAndDstroyFromClient(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdReleaseTorpedoAndDstroyFromClient called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdReleaseTorpedoAndDstroyFromClient(reader.ReadGameObject(), reader.ReadGameObject());
    }

    /// <summary>
    /// Same two-GameObject layout as the torpedo release handler above.
    /// </summary>
    protected static void InvokeCmdCmdGrabTorpedo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdGrabTorpedo called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdGrabTorpedo(reader.ReadGameObject(), reader.ReadGameObject());
    }

    /// <summary>
    /// A GameObject then a float; CmdCreateSpeechBubble below uses the identical layout.
    /// </summary>
    protected static void InvokeCmdCmdCreateAlert(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateAlert called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdCreateAlert(reader.ReadGameObject(), reader.ReadSingle());
    }

    protected static void InvokeCmdCmdCreateSpeechBubble(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateSpeechBubble called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdCreateSpeechBubble(reader.ReadGameObject(), reader.ReadSingle());
    }

    /// <summary>
    /// Reads a string and then two packed ints. The reader is consumed strictly in sequence, so the
    /// string must have been written first.
    /// </summary>
    protected static void InvokeCmdCmdCreateMessage(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateMessage called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdCreateMessage(reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// The position is read as a Vector2, while CmdRevivePlayer below reads a Vector3, so the
    /// writer must use the matching width for each.
    /// </summary>
    protected static void InvokeCmdCmdCreateSkeleton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateSkeleton called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdCreateSkeleton(reader.ReadGameObject(), reader.ReadVector2());
    }

    /// <summary>
    /// Reads two GameObjects and then a Vector3.
    /// </summary>
    protected static void InvokeCmdCmdRevivePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRevivePlayer called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRevivePlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadVector3());
    }

    /// <summary>
    /// A single GameObject is the whole payload.
    /// </summary>
    protected static void InvokeCmdCmdCreateReviveWheel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateReviveWheel called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdCreateReviveWheel(reader.ReadGameObject());
    }

    /// <summary>
    /// Two GameObjects then a bool, the same layout as CmdRespondProposePlayer further down.
    /// </summary>
    protected static void InvokeCmdCmdSetBeingRevived(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetBeingRevived called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetBeingRevived(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// Only a float is read. Unlike CmdSetPlayerScale, this command names no target object.
    /// </summary>
    protected static void InvokeCmdCmdUpdatePlayerScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdUpdatePlayerScale called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdUpdatePlayerScale(reader.ReadSingle());
    }

    /// <summary>
    /// No payload; CmdQuickSwing below has the same empty layout.
    /// </summary>
    protected static void InvokeCmdCmdHeavySwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdHeavySwing called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdHeavySwing();
    }

    protected static void InvokeCmdCmdQuickSwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdQuickSwing called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdQuickSwing();
    }

    /// <summary>
    /// Reads a NetworkInstanceId rather than a GameObject, so turning the id into an object is left
    /// to CmdChangeSwinging.
    /// </summary>
    protected static void InvokeCmdCmdChangeSwinging(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdChangeSwinging called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdChangeSwinging(reader.ReadNetworkId(), reader.ReadBoolean());
    }

    /// <summary>
    /// The single bool is the whole payload.
    /// </summary>
    protected static void InvokeCmdCmdSetCrouch(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetCrouch called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetCrouch(reader.ReadBoolean());
    }

    /// <summary>
    /// The item value arrives as a packed unsigned number cast to int. It can only come out
    /// negative when the sent value exceeds int.MaxValue.
    /// </summary>
    protected static void InvokeCmdCmdSwitchItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSwitchItem called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSwitchItem((int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// The five damage handlers from here through CmdRequestApplyDamageShopCase each read one
    /// GameObject and then one packed int, in that order.
    /// </summary>
    protected static void InvokeCmdCmdRequestApplyDamageBreak(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageBreak called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageBreak(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmdRequestApplyDamageDent(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageDent called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageDent(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmdRequestApplyDamageInteriorEnemyDamageController(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageInteriorEnemyDamageController called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageInteriorEnemyDamageController(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmdRequestApplyDamageInteriorEnemyRagDoll(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageInteriorEnemyRagDoll called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageInteriorEnemyRagDoll(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmdRequestApplyDamageShopCase(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageShopCase called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageShopCase(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Two GameObjects; CmdRespondProposePlayer below adds a trailing bool to the same layout.
    /// </summary>
    protected static void InvokeCmdCmdProposePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdProposePlayer called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdProposePlayer(reader.ReadGameObject(), reader.ReadGameObject());
    }

    protected static void InvokeCmdCmdRespondProposePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRespondProposePlayer called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRespondProposePlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// Reads a GameObject, a packed int and two bools. The two bools can be told apart only by
    /// their position.
    /// </summary>
    protected static void InvokeCmdCmdRequestApplyDamagePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamagePlayer called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamagePlayer(reader.ReadGameObject(), (int)reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadBoolean());
    }

    /// <summary>
    /// Reads a GameObject and two packed ints, one more int than the other damage handlers.
    /// </summary>
    protected static void InvokeCmdCmdRequestApplyDamageLairGuardian(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageLairGuardian called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageLairGuardian(reader.ReadGameObject(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// A GameObject then a packed int, matching the earlier damage handlers.
    /// </summary>
    protected static void InvokeCmdCmdRequestApplyDamageDoor(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestApplyDamageDoor called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestApplyDamageDoor(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// One GameObject, the same as the rivet gun handler below.
    /// </summary>
    protected static void InvokeCmdCmdShootFlintlock(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdShootFlintlock called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdShootFlintlock(reader.ReadGameObject());
    }

    /// <summary>
    /// Takes a NetworkInstanceId, unlike the flintlock and rivet gun handlers, which read a
    /// GameObject.
    /// </summary>
    protected static void InvokeCmdCmdShootRevolver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdShootRevolver called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdShootRevolver(reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmdShootRivetGun(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdShootRivetGun called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdShootRivetGun(reader.ReadGameObject());
    }

    /// <summary>
    /// Reads twenty values: nine strings, nine packed ints, one more string, and finally the pet
    /// type. The pet type is read with ReadInt32, a fixed four-byte int, not the packed form used
    /// for the other ints. The writer must send that last value at fixed width; a packed write
    /// there would be misread and give a wrong PetType.
    /// </summary>
    protected static void InvokeCmdCmdSetCustomization(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetCustomization called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetCustomization(reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadString(), (PetType)reader.ReadInt32());
    }

    /// <summary>
    /// A GameObject then a packed int.
    /// </summary>
    protected static void InvokeCmdCmdSetChemistryKitColor(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetChemistryKitColor called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetChemistryKitColor(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads a GameObject and then two floats; the floats can be told apart only by their position.
    /// </summary>
    protected static void InvokeCmdCmdThrowFlask(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdThrowFlask called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdThrowFlask(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadSingle());
    }

    /// <summary>
    /// Each of the four tesla handlers reads one GameObject. The Up variants are separate commands,
    /// and this dispatcher keeps no state linking a press to its release.
    /// </summary>
    protected static void InvokeCmdCmdActionTeslaCrank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdActionTeslaCrank called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdActionTeslaCrank(reader.ReadGameObject());
    }

    protected static void InvokeCmdCmdActionUpTeslaCrank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdActionUpTeslaCrank called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdActionUpTeslaCrank(reader.ReadGameObject());
    }

    protected static void InvokeCmdCmdActionTeslaAndRay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdActionTeslaAndRay called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdActionTeslaAndRay(reader.ReadGameObject());
    }

    protected static void InvokeCmdCmdActionUpTeslaAndRay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdActionUpTeslaAndRay called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdActionUpTeslaAndRay(reader.ReadGameObject());
    }

    /// <summary>
    /// The GameObject comes first, then a Vector2.
    /// </summary>
    protected static void InvokeCmdCmdThrowDynamite(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdThrowDynamite called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdThrowDynamite(reader.ReadGameObject(), reader.ReadVector2());
    }

    /// <summary>
    /// The packed int comes before the Vector3 on the wire.
    /// </summary>
    protected static void InvokeCmdCmdCreateChemistryCloud(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateChemistryCloud called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdCreateChemistryCloud((int)reader.ReadPackedUInt32(), reader.ReadVector3());
    }

    /// <summary>
    /// One GameObject is the whole payload.
    /// </summary>
    protected static void InvokeCmdCmdLoadedCave(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdLoadedCave called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdLoadedCave(reader.ReadGameObject());
    }

    /// <summary>
    /// A GameObject then a bool.
    /// </summary>
    protected static void InvokeCmdCmdRequestAggro(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestAggro called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestAggro(reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// Three packed ints read in a row, each cast to int the same way as the other packed reads.
    /// </summary>
    protected static void InvokeCmdCmdSendLoadoutItems(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSendLoadoutItems called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSendLoadoutItems((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads a string, an int, two floats and two ints, in that order. The floats and the trailing
    /// ints are told apart only by position.
    /// </summary>
    protected static void InvokeCmdCmdSyncStats(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSyncStats called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSyncStats(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadSingle(), reader.ReadSingle(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// No payload. Ready and not-ready are two separate commands rather than one command with a
    /// bool.
    /// </summary>
    protected static void InvokeCmdCmdSetLoadoutReady(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetLoadoutReady called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetLoadoutReady();
    }

    protected static void InvokeCmdCmdSetLoadoutNotReady(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetLoadoutNotReady called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSetLoadoutNotReady();
    }

    /// <summary>
    /// Reads a packed int, then a bool, then a string.
    /// </summary>
    protected static void InvokeCmdCmdMakeBreakOrDent(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdMakeBreakOrDent called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdMakeBreakOrDent((int)reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadString());
    }

    /// <summary>
    /// Reads a GameObject, two Vector3 values and a Quaternion. The two vectors share a type, so
    /// only their order tells them apart.
    /// </summary>
    protected static void InvokeCmdCmdMakeInteriorEnemyProjectile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdMakeInteriorEnemyProjectile called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdMakeInteriorEnemyProjectile(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadVector3(), reader.ReadQuaternion());
    }

    /// <summary>
    /// One GameObject, the same as CmdRequestDestroyObject below.
    /// </summary>
    protected static void InvokeCmdCmdOpenTreasureChest(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdOpenTreasureChest called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdOpenTreasureChest(reader.ReadGameObject());
    }

    protected static void InvokeCmdCmdRequestDestroyObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestDestroyObject called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestDestroyObject(reader.ReadGameObject());
    }

    /// <summary>
    /// Carries no arguments.
    /// </summary>
    protected static void InvokeCmdCmdSendGameOver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSendGameOver called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdSendGameOver();
    }

    /// <summary>
    /// No payload; the yellow variant below has the same empty layout.
    /// </summary>
    protected static void InvokeCmdCmdTurnPlayerRed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTurnPlayerRed called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdTurnPlayerRed();
    }

    protected static void InvokeCmdCmdTurnPlayerYellow(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTurnPlayerYellow called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdTurnPlayerYellow();
    }

    /// <summary>
    /// The single packed int is cast to int the same way as the other packed reads.
    /// </summary>
    protected static void InvokeCmdCmdHitShields(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdHitShields called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdHitShields((int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Names the target by a Vector3 position rather than by an object reference or network id.
    /// </summary>
    protected static void InvokeCmdCmdRequestDestroyCaveSpine(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRequestDestroyCaveSpine called on client.");
            return;
        }
        ((PlayerNetworking)obj).CmdRequestDestroyCaveSpine(reader.ReadVector3());
    }
}
