/*
 * Turns a pickup into an EMP damage upgrade. The override of PickUpObject runs the base steps and
 * then a client RPC. On each client the RPC hides the pickup and logs the text, and only the
 * server copy adds upgradeRate to numEMPDamageUpgrades. HasUpgrade reports when that count has
 * reached maxEMPDamageUpgrades, so the base class refuses further pickups.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UpgradeEMPBehavior : UpgradePickupBehavior
{
    public string upgradeTextString;

    // Use this for initialization
    void Start()
    {
        upgradeText = GameObject.Find("UpgradeText");
    }

    public override void PickUpObject(GameObject playerGrabbing)
    {
        base.PickUpObject(playerGrabbing);

        // Sent as a client RPC, so every client runs the body.
        RpcPickUpUpgrade();
    }

    [ClientRpc]
    public void RpcPickUpUpgrade()
    {
        pickedUp = true;
        TurnInvisible();

        if (upgradeText != null)
        {
            GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);
        }
        else
        {
            Debug.LogError("GameObject upgradeText was null when running UpgradeEMPBehavior.RpcPickUpUpgrade()");
        }

        // Limits the stat change to the server copy, so each pickup adds upgradeRate once and not
        // once per client.
        if (isServer)
        {
            if(GameControllerBehavior.subStats != null)
            {
                GameControllerBehavior.subStats.numEMPDamageUpgrades += GameControllerBehavior.subStats.upgradeRate;
            }
            else
            {
                Debug.LogError("GameControllerBehavor.subStats was null when running UpgradeEMPBehavior.RpcPickUpUpgrade()");
            }
        }
    }

    protected override bool HasUpgrade()
    {
        bool output = false;
        // A null subStats returns false, which leaves the pickup usable.
        if(GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.numEMPDamageUpgrades >= GameControllerBehavior.subStats.maxEMPDamageUpgrades)
        {
            output = true;
        }

        return output;
    }
}
