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
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"Command function CmdSendCustomData called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSendCustomData(customData);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)PlayerNetworking.kCmdCmdSendCustomData);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            writer.Write(customData);
            this.SendCommandInternal(writer, 0, "CmdSendCustomData");
        }
    }

	//RPC-Server->Client
    protected static void InvokeRpcRpcFireMidgameJoinEventForPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcFireMidgameJoinEventForPlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcFireMidgameJoinEventForPlayer();
        }
    }

    //RPC-Server->Client
    protected static void InvokeRpcRpcSetPlayerScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetPlayerScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetPlayerScale(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcSetEnemyScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetEnemyScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetEnemyScale(reader.ReadGameObject(), reader.ReadVector3());
        }
    }

    protected static void InvokeRpcRpcSetNewConsolePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetNewConsolePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetNewConsolePlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcReleaseTorpedoFromClient(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcReleaseTorpedoFromClient called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcReleaseTorpedoFromClient(reader.ReadGameObject());
        }
    }

	protected static void InvokeRpcRpcReleaseTorpedoAndDestroyFromClient(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcReleaseTorpedoAndDestroyFromClient called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcReleaseTorpedoAndDestroyFromClient(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcSetAlertParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetAlertParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetAlertParameters(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcSetSpeechBubbleParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetSpeechBubbleParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetSpeechBubbleParameters(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcSetMessageParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetMessageParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetMessageParameters(reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }
    protected static void InvokeRpcRpcSetSkeletonParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetSkeletonParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetSkeletonParameters(reader.ReadGameObject(), reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcRevivePlayerParameters(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcRevivePlayerParameters called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRevivePlayerParameters(reader.ReadGameObject(), reader.ReadVector3());
        }
    }

    protected static void InvokeRpcRpcSetRevivingPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetRevivingPlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetRevivingPlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcUpdatePlayerScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcUpdatePlayerScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcUpdatePlayerScale(reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcHeavySwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcHeavySwing called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcHeavySwing();
        }
    }

    protected static void InvokeRpcRpcQuickSwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcQuickSwing called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcQuickSwing();
        }
    }

    protected static void InvokeRpcRpcChangeSwinging(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcChangeSwinging called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcChangeSwinging(reader.ReadNetworkId(), reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcSetCrouch(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetCrouch called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetCrouch(reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcSwitchItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSwitchItem called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSwitchItem((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcProposePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcProposePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcProposePlayer(reader.ReadGameObject(), reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcRespondProposePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcRespondProposePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRespondProposePlayer(reader.ReadGameObject(), reader.ReadGameObject(), reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcRequestApplyDamagePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcRequestApplyDamagePlayer called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRequestApplyDamagePlayer(reader.ReadGameObject(), (int)reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcShootFlintlock(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcShootFlintlock called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcShootFlintlock(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcShootRevolver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcShootRevolver called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcShootRevolver(reader.ReadNetworkId());
        }
    }

    protected static void InvokeRpcRpcShootRivetGun(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcShootRivetGun called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcShootRivetGun(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcSetCustomization(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetCustomization called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetCustomization(reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadString(), (PetType)reader.ReadInt32());
        }
    }

    protected static void InvokeRpcRpcSetChemistryKitColor(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetChemistryKitColor called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetChemistryKitColor(reader.ReadGameObject(), (int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcThrowFlask(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcThrowFlask called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcThrowFlask(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcActionTeslaCrank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcActionTeslaCrank called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionTeslaCrank(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcActionUpTeslaCrank(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcActionUpTeslaCrank called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionUpTeslaCrank(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcActionTeslaAndRay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcActionTeslaAndRay called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionTeslaAndRay(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcActionUpTeslaAndRay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcActionUpTeslaAndRay called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcActionUpTeslaAndRay(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcThrowDynamite(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcThrowDynamite called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcThrowDynamite(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcSendLoadoutItems(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSendLoadoutItems called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSendLoadoutItems((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcSyncStats(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSyncStats called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSyncStats(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadSingle(), reader.ReadSingle(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcAddForceToSub(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcAddForceToSub called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcAddForceToSub(reader.ReadVector2());
        }
    }

    protected static void InvokeRpcRpcGameOver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcGameOver called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcGameOver();
        }
    }

    protected static void InvokeRpcRpcTurnPlayerRed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcTurnPlayerRed called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcTurnPlayerRed();
        }
    }

    protected static void InvokeRpcRpcTurnPlayerYellow(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcTurnPlayerYellow called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcTurnPlayerYellow();
        }
    }

    protected static void InvokeRpcRpcDestroyCaveSpine(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcDestroyCaveSpine called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcDestroyCaveSpine(reader.ReadVector3());
        }
    }

    protected static void InvokeRpcRpcSendStartLoadout(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSendStartLoadout called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSendStartLoadout();
        }
    }

    protected static void InvokeRpcRpcPickupObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcPickupObject called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcPickupObject(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcSetItemOnAltar(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetItemOnAltar called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetItemOnAltar(reader.ReadGameObject(), reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcSwitchLocalItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSwitchLocalItem called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSwitchLocalItem(reader.ReadBoolean(), (ItemSlot)reader.ReadInt32());
        }
    }

    protected static void InvokeRpcRpcDoubleSwitchLocalItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcDoubleSwitchLocalItem called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcDoubleSwitchLocalItem(reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcGiveAllPlayersGold(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcGiveAllPlayersGold called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcGiveAllPlayersGold((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcHostHitLobbyStartButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcHostHitLobbyStartButton called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcHostHitLobbyStartButton();
        }
    }

    protected static void InvokeRpcRpcForcePlayerToPostition(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcForcePlayerToPostition called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcForcePlayerToPostition(reader.ReadVector2());
        }
    }

    protected static void InvokeRpcRpcSetInteriorEnemyScale(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetInteriorEnemyScale called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetInteriorEnemyScale(reader.ReadGameObject(), reader.ReadVector3());
        }
    }

    protected static void InvokeRpcRpcSetEldritchStaffProjectileTarget(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetEldritchStaffProjectileTarget called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetEldritchStaffProjectileTarget(reader.ReadGameObject(), reader.ReadString());
        }
    }

    protected static void InvokeRpcRpcInitializeStaffProjectile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcInitializeStaffProjectile called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcInitializeStaffProjectile(reader.ReadVector3(), reader.ReadVector3(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId(), reader.ReadString());
        }
    }

    protected static void InvokeRpcRpcRequestPlayerToBrig(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcRequestPlayerToBrig called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRequestPlayerToBrig(reader.ReadGameObject(), reader.ReadSingle(), reader.ReadBoolean(), reader.ReadString());
        }
    }

    protected static void InvokeRpcRpcAddPlayerToBrig(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcAddPlayerToBrig called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcAddPlayerToBrig(reader.ReadGameObject(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcStartDinnerScene(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcStartDinnerScene called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcStartDinnerScene((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcStartGoodEnding(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcStartGoodEnding called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcStartGoodEnding();
        }
    }

    protected static void InvokeRpcRpcStartBadEnding(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcStartBadEnding called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcStartBadEnding();
        }
    }

    protected static void InvokeRpcRpcMoveToDinner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcMoveToDinner called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveToDinner(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadVector3());
        }
    }

    protected static void InvokeRpcRpcMoveToAncientOneInteriorTable(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcMoveToAncientOneInteriorTable called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveToAncientOneInteriorTable(reader.ReadGameObject(), reader.ReadVector3(), reader.ReadVector3());
        }
    }

	protected static void InvokeRpcRpcMoveBackFromDinner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcMoveBackFromDinner called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveBackFromDinner(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcMoveBackFromAncientInteriorScene(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcMoveBackFromAncientInteriorScene called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcMoveBackFromAncientInteriorScene(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcRemovePlayerFromBrig(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcRemovePlayerFromBrig called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcRemovePlayerFromBrig(reader.ReadGameObject());
        }
    }

    protected static void InvokeRpcRpcAddForceToBanana(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcAddForceToBanana called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcAddForceToBanana(reader.ReadGameObject(), reader.ReadVector2());
        }
    }

	protected static void InvokeRpcRpcSyncTotalCaveChunkCount(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSyncTotalCaveChunkCount called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSyncTotalCaveChunkCount((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcSetChunkNumber(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError((object)"RPC RpcSetChunkNumber called on server.");
        }
        else
        {
            ((PlayerNetworking)obj).RpcSetChunkNumber((int)reader.ReadPackedUInt32());
        }
    }
    #endregion
}
