/*
 * Jetpack pickup. Clients hide the pickup, and the server copy gives the picking player the
 * jetpack type and pushes jump stats.
 */
using UnityEngine;
using UnityEngine.Networking;

public class JetpackPickupBehavior : PickupParent
{
    public float jetForce;
    public float jetTimer;
    public MoveCharacter.JetPackType myJetpackType;

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);
        RpcPickUpJetpack(playerPickingUp);
    }

    [ClientRpc]
    void RpcPickUpJetpack(GameObject playerPickingUp) {
        pickedUp = true;
        TurnInvisible();
        // The RPC reaches every client, but only the host's server-side copy changes MoveCharacter
        // and sends the stat RPC.
        if (isServer && playerPickingUp != null) {
            var moveChar = playerPickingUp.GetComponent<MoveCharacter>();

            if (moveChar != null) {
                moveChar.hasJetpack = true;
                moveChar.myJetpackType = myJetpackType;
                moveChar.RpcAdjustJumpStatsForJetpack(jetForce, jetTimer);
            }
        }
    }
}
