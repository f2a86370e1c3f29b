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

        if (isServer && playerPickingUp != null)
        {
            MoveCharacter playerMoveInstance = playerPickingUp.GetComponent<MoveCharacter>();
            playerMoveInstance.NetworkhasRollExplosion = true;
            playerMoveInstance.NetworkmyExplosionType = myExplosionType;
        }
    }
}
