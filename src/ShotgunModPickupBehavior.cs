/*
 * Pickup that gives the weapon consoles shotgun ammo. HasUpgrade reports it as already owned if
 * any console currently uses shotgun ammo. Picking it up runs the base pickup, then an RPC on
 * every client hides it and logs upgradeTextString, and only the copy where the local player is
 * server rewrites the consoles.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotgunModPickupBehavior : UpgradePickupBehavior {
    public string upgradeTextString;

    private void Start() {
        upgradeText = GameObject.Find("UpgradeText");
    }

    protected override bool HasUpgrade() {
        WeaponsConsoleBehavior[] allWeaponConsoles = GameObject.FindObjectsOfType<WeaponsConsoleBehavior>();
        if (allWeaponConsoles != null && allWeaponConsoles.Length > 0) {
            foreach (WeaponsConsoleBehavior behavior in allWeaponConsoles) {
                if (behavior.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SHOTGUN) {
                    return true;
                }
            }
        }
        return false;
    }

    public override void PickUpObject(GameObject playerGrabbing) {
        base.PickUpObject(playerGrabbing);
        RpcPickUpUpgrade();
    }

    [ClientRpc]
    public void RpcPickUpUpgrade() {
        pickedUp = true;
        TurnInvisible();
        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
            WeaponsConsoleBehavior[] allWeaponConsoles = GameObject.FindObjectsOfType<WeaponsConsoleBehavior>();
            if (allWeaponConsoles != null && allWeaponConsoles.Length > 0) {
                foreach (WeaponsConsoleBehavior behavior in allWeaponConsoles) {
                    // A console firing its first ammo type switches to shotgun at once; others
                    // keep their current type but get shotgun as their first slot.
                    if (behavior.currentAmmoType == behavior.ammoType1) {
                        behavior.currentAmmoType = WeaponsConsoleBehavior.AmmoType.SHOTGUN;
                    }
                    behavior.ammoType1 = WeaponsConsoleBehavior.AmmoType.SHOTGUN;
                }
            }
        }
    }
}
