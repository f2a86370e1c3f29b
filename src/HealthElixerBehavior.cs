/*
 * Pickup that raises the picking player's maximum health. On the server, PickUpObject broadcasts
 * RpcPickUpElixir with the player object. Every client hides the pickup, but only the client whose
 * local player matches applies HealthBoost and logs the message, so the boost runs once, on the
 * owner's machine.
 */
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
        // Both components must be present, which limits the boost to objects set up as players.
        IDamageable playerDamageable = playerPickingUp.GetComponent<IDamageable>();
        HandleWeapons playerWeapons = playerPickingUp.GetComponent<HandleWeapons>();


        if (playerDamageable != null && playerWeapons != null)
        {
            HealthController playerHealth = playerPickingUp.GetComponent<HealthController>();

            // GlobalStats.healthBooster is static and accumulates: with maxHealth 10 and
            // healAmount 2, the first elixir sets health to 12 and a second to 14.
            GlobalStats.healthBooster += healAmount;
            PlayerNetworking myPlayerNetworking = NetworkManagerBehavior.myPlayerNetworking;
            myPlayerNetworking.CallCmdRequestAddPotionToXPHandler();

            // Destruction and the XP update are requested through the local PlayerNetworking
            // commands, since this runs on the owning client.
            myPlayerNetworking.CallCmdRequestDestroyObject(gameObject);
            // Health is set to the boosted maximum, which also refills the player.
            playerHealth.playerHealth = playerHealth.maxHealth + GlobalStats.healthBooster;
        }

    }

    public void ShowText()
    {
        GameControllerBehavior.activityLog.AddLog("Max Health Boosted!", Color.white, 10f);
    }

    private static int kRpcRpcPickUpElixir;

    /// <summary>
    /// Reads back the player object that CallRpcPickUpElixir wrote after the netId.
    /// </summary>
    protected static void InvokeRpcRpcPickUpElixir(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPickUpElixir called on server.");
            return;
        }
        ((HealthElixerBehavior)obj).RpcPickUpElixir(reader.ReadGameObject());
    }

    public void CallRpcPickUpElixir(GameObject playerPickingUp)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPickUpElixir called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpElixir);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Serialized after the netId; InvokeRpcRpcPickUpElixir reads it with ReadGameObject.
        networkWriter.Write(playerPickingUp);
        SendRPCInternal(networkWriter, 0, "RpcPickUpElixir");
    }

    static HealthElixerBehavior()
    {
        kRpcRpcPickUpElixir = -1263587414;
        RegisterRpcDelegate(typeof(HealthElixerBehavior), kRpcRpcPickUpElixir, InvokeRpcRpcPickUpElixir);
        NetworkCRC.RegisterBehaviour("HealthElixerBehavior", 0);
    }

}
