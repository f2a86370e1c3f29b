/*
 * Handles picking up a toxic waste upgrade on the server. After the base pickup, the server
 * broadcasts an RPC that hides the item on every client. On the host side only, that RPC gives the
 * picking player a roll explosion of this item's configured type. The Call and Invoke pair and the
 * static constructor carry the picking player's GameObject across the network.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ToxicWasteUpgradeBehavior : PickupParent
{
    public MoveCharacter.ExplosionType myExplosionType;

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);

        CallRpcPickUpTox(playerPickingUp);
    }

    [ClientRpc]
    void RpcPickUpTox(GameObject playerPickingUp)
    {
        pickedUp = true;
        TurnInvisible();

        // Only the server copy writes the player's state, through the Network-prefixed setters
        // that replicate it, so plain clients skip this block.
        if (isServer && playerPickingUp != null)
        {
            MoveCharacter playerMoveInstance = playerPickingUp.GetComponent<MoveCharacter>();
            playerMoveInstance.NetworkhasRollExplosion = true;
            playerMoveInstance.NetworkmyExplosionType = myExplosionType;
        }
    }

    private static int kRpcRpcPickUpTox;

    protected static void InvokeRpcRpcPickUpTox(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPickUpTox called on server.");
            return;
        }
        ((ToxicWasteUpgradeBehavior)obj).RpcPickUpTox(reader.ReadGameObject());
    }

    public void CallRpcPickUpTox(GameObject playerPickingUp)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPickUpTox called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        // The header, RPC id and netId come before the argument, and InvokeRpcRpcPickUpTox reads
        // just the GameObject, so the write order here must match that read.
        networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpTox);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(playerPickingUp);
        SendRPCInternal(networkWriter, 0, "RpcPickUpTox");
    }

    static ToxicWasteUpgradeBehavior()
    {
        // Binds the RPC id to its invoke handler so incoming messages reach RpcPickUpTox on this
        // type.
        kRpcRpcPickUpTox = 452936396;
        RegisterRpcDelegate(typeof(ToxicWasteUpgradeBehavior), kRpcRpcPickUpTox, InvokeRpcRpcPickUpTox);
        NetworkCRC.RegisterBehaviour("ToxicWasteUpgradeBehavior", 0);
    }
}
