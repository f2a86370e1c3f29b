using UnityEngine;
using UnityEngine.Networking;

public class HealthElixerBehavior : PickupParent
{

    public int healAmount;

    private string sideEffectText;

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);

        CallRpcPickUpElixir(playerPickingUp);
    }

    [ClientRpc]
    void RpcPickUpElixir(GameObject playerPickingUp)
    {
        pickedUp = true;

        TurnInvisible();

        //Do the stat upgrade:
        if (NetworkManagerBehavior.myLocalPlayer != null && playerPickingUp == NetworkManagerBehavior.myLocalPlayer)
        {
            HealthBoost(playerPickingUp);
            ShowText();
        }
    }

    void HealthBoost(GameObject playerPickingUp)
    {
        IDamageable playerDamageable = playerPickingUp.GetComponent<IDamageable>();
        HandleWeapons playerWeapons = playerPickingUp.GetComponent<HandleWeapons>();


        if (playerDamageable != null && playerWeapons != null)
        {
            HealthController playerHealth = playerPickingUp.GetComponent<HealthController>();

            GlobalStats.healthBooster += healAmount;
            PlayerNetworking myPlayerNetworking = NetworkManagerBehavior.myPlayerNetworking;
            myPlayerNetworking.CallCmdRequestAddPotionToXPHandler();

            myPlayerNetworking.CallCmdRequestDestroyObject(gameObject);
            playerHealth.playerHealth = playerHealth.maxHealth + GlobalStats.healthBooster;
        }

    }

    public void ShowText()
    {
        GameControllerBehavior.activityLog.AddLog("Max Health Boosted!", Color.white, 10f);
    }

}
