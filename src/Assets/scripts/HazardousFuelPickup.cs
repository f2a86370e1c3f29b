using UnityEngine;
using UnityEngine.Networking;

public class HazardousFuelPickup : UpgradePickupBehavior
{
    public string upgradeTextString;

    // Start is called before the first frame update
    void Start()
    {
        upgradeText = GameObject.Find("UpgradeText");
    }




    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);

        CallRpcPickUpUpgrade();
    }

    protected override bool HasUpgrade()
    {

        if (GameControllerBehavior.subStats != null)
        {
            return GameControllerBehavior.subStats.hazardousFuelMod;
        }

        return false;
    }

    [ClientRpc]
    public void RpcPickUpUpgrade()
    {
        pickedUp = true;

        TurnInvisible();

        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        if (isServer)
        {
            if (GameControllerBehavior.subStats != null)
            {
                GameControllerBehavior.subStats.hazardousFuelMod = true;
            }
            else
            {
                Debug.LogError("GameControllerBehavior.subStats was null when running HazardousFuelPickup.RpcPickupUpgrade()");
            }
        }
    }
}
