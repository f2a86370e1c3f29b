/*
 * Handles picking up a repair elixir over the network. The pickup is broadcast to every client so
 * each one hides the object. Only the client whose local player picked it up raises the shared
 * repair booster, asks the server to record the potion and destroy the object, and logs a message.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RepairElixirBehavior : PickupParent 
{
    public int repairBoostAmount;

    private string sideEffectText;

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);
        RpcPickUpElixir(playerPickingUp);
    }

    [ClientRpc]
    private void RpcPickUpElixir(GameObject playerPickingUp)
    {
        pickedUp = true;
        TurnInvisible();
        //only the local player will trigger the result of the elixir
        if (NetworkManagerBehavior.myLocalPlayer != null && playerPickingUp == NetworkManagerBehavior.myLocalPlayer)
        {
            RepairBoost();
            ShowText();
        }
    }

    public void RepairBoost()
    {
        PlayerNetworking player = NetworkManagerBehavior.myPlayerNetworking;
        GlobalStats.repairBooster += repairBoostAmount;
        player.CallCmdRequestAddPotionToXPHandler();

        player.CallCmdRequestDestroyObject(this.gameObject);
    }

    public void ShowText()
    {
        GameControllerBehavior.activityLog.AddLog("Repair Boosted!", Color.white, 10);
    }
}
