/*
 * Turns a pickup into a hull upgrade. Picking it up runs the base pickup steps and then a client
 * RPC. On every client the RPC hides the pickup and logs the text. On the server it calls
 * ApplyHullUpgrade once for each unit of upgradeRate instead of adding to a counter. The Update
 * and trigger overrides only pass through to the base class.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UpgradeHullBehavior : UpgradePickupBehavior
{
    public string upgradeTextString;

    // Use this for initialization
    void Start ()
    {
        upgradeText = GameObject.Find("UpgradeText");
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnTriggerStay2D(Collider2D col)
    {
        base.OnTriggerStay2D(col);
    }

    protected override void OnTriggerExit2D(Collider2D col)
    {
        base.OnTriggerExit2D(col);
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

        if (upgradeText != null)
        {
            GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);
        }
        else
        {
            Debug.LogError("GameObject upgradeText was null when running UpgradeHullBehavior.RpcPickUpUpgrade()");
        }

        if (isServer)
        {
            if (GameControllerBehavior.subStats != null)
            {
                // Each upgrade is applied through the method, one call per unit. An upgradeRate of
                // 2 makes two calls, and 0 or less makes none.
                for(int i = 0; i < GameControllerBehavior.subStats.upgradeRate; i++)
                {
                    GameControllerBehavior.subStats.ApplyHullUpgrade();
                }
            }
            else
            {
                Debug.LogError("GameControllerBehavior.subStats was null when running UpgradeHullBehavior.RpcPickUpUpgrade()");
            }
        }
    }

    protected override bool HasUpgrade()
    {
        bool output = false;
        // The limit check reads numHullUpgrades, so it relies on ApplyHullUpgrade to advance that
        // count.
        if (GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.numHullUpgrades >= GameControllerBehavior.subStats.maxHullUpgrades)
        {
            output = true;
        }

        return output;
    }
}
