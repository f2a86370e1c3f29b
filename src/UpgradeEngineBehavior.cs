/*
 * Turns a pickup into an engine upgrade. Picking it up runs the base pickup steps and then a
 * client RPC. On every client the RPC hides the pickup and logs the text, and only the server adds
 * upgradeRate to numEngineUpgrades. HasUpgrade blocks the pickup once the count reaches
 * maxEngineUpgrades.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UpgradeEngineBehavior : UpgradePickupBehavior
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

        RpcPickUpUpgrade();
    }

    [ClientRpc]
    public void RpcPickUpUpgrade()
    {
        pickedUp = true;
        TurnInvisible();
        // This log call runs without first checking for the UpgradeText object.
        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        // Only the server copy changes the shared count, which keeps clients from adding it again.
        if (isServer)
        {
            if(GameControllerBehavior.subStats != null)
            {
                GameControllerBehavior.subStats.numEngineUpgrades += GameControllerBehavior.subStats.upgradeRate;
            }
            else
            {
                Debug.LogError("GameControllerBehavior.subStats was null when running UpgradeEngineBehavior.RpcPickUpUpgrade()");
            }
        }
    }

    protected override bool HasUpgrade()
    {
        bool output = false;
        // The comparison is >=, so a count already past the maximum still blocks the pickup.
        if (GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.numEngineUpgrades >= GameControllerBehavior.subStats.maxEngineUpgrades)
        {
            output = true;
        }

        return output;
    }

}
