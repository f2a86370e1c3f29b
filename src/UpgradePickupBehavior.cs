/*
 * Base class for upgrade pickups. It ties usability to HasUpgrade, logs a warning when a pickup is
 * refused, and reports every pickup to the XP handler. Subclasses override HasUpgrade with their
 * own limit and call base.PickUpObject before their own RPC.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UpgradePickupBehavior : PickupParent
{

    public bool stackable = true;
    protected GameObject upgradeText;

    public override bool IsUsable()
    {
        // A maxed-out upgrade makes the pickup unusable.
        return !HasUpgrade();
    }

    protected override void CannotPickupObject()
    {
        base.CannotPickupObject();
        GameObject upgradeText = GameObject.Find("UpgradeText");
        Animator upgradeTextAnim = upgradeText.GetComponent<Animator>();

        // The yellow warning stays for 5 seconds.
        GameControllerBehavior.activityLog.AddLog("Upgrade Already Active", Color.yellow, 5f);
    }

    protected virtual bool HasUpgrade()
    {
        // A stackable upgrade never counts as held. A non-stackable one must override this method,
        // or the call throws.
        if (stackable)
        {
            return false;
        }

        throw new System.NotImplementedException("Upgrade is not stackable but has not overriden HasUpgrade");
    }

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);
        if(GameControllerBehavior.xpHandler != null)
        {
            // Skipped silently when there is no XP handler.
            GameControllerBehavior.xpHandler.AddSubUpgrade();
        }
    }
}
