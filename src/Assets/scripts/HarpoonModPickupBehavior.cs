using UnityEngine;
using UnityEngine.Networking;

public class HarpoonModPickupBehavior : UpgradePickupBehavior
{


    public string upgradeTextString;


    // Start is called before the first frame update
    void Start()
    {
        upgradeText = GameObject.Find("UpgradeText");

    }



    public override void PickUpObject(GameObject playerGrabbing)
    {
        base.PickUpObject(playerGrabbing);

        CallRpcPickUpUpgrade();
    }

    protected override bool HasUpgrade()
    {

        WeaponsConsoleBehavior[] wCons = FindObjectsOfType<WeaponsConsoleBehavior>();

        if (wCons != null && wCons.Length > 0)
        {
            foreach (WeaponsConsoleBehavior wCon in wCons)
            {
                if (wCon.currentAmmoType == WeaponsConsoleBehavior.AmmoType.HARPOON)
                {
                    return true;
                }
            }
        }

        return false;
    }

    [ClientRpc]
    public void RpcPickUpUpgrade()
    {
        pickedUp = true;

        TurnInvisible();

        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            WeaponsConsoleBehavior[] wCons = FindObjectsOfType<WeaponsConsoleBehavior>();

            if (wCons != null && wCons.Length > 0)
            {
                foreach (WeaponsConsoleBehavior wCon in wCons)
                {
                    if (wCon.currentAmmoType == wCon.ammoType1)
                    {
                        wCon.currentAmmoType = WeaponsConsoleBehavior.AmmoType.HARPOON;
                    }

                    wCon.ammoType1 = WeaponsConsoleBehavior.AmmoType.HARPOON;
                }
            }
        }
    }
}
