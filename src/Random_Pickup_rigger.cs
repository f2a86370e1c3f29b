/*
 * An item pickup rigger that, on the server only, chooses its prefab from the pickup manager. The
 * weapon chance grows with the share of players who carry no backpack. The base rigger's Awake
 * runs first.
 */
using UnityEngine;

public class RandomItemPickupRigger : CivilizationRigger
{

    public RandomItemPickupRigger()
    {

    }

    public override void Awake()
    {
        base.Awake();

        // Clients skip the roll and keep whatever myPrefab already holds.
        if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            int numHoldingBackpacks = 0;

            foreach (GameObject player in NetworkManagerBehavior.allPlayersInGame)
            {
                HandleWeapons hw = player.GetComponent<HandleWeapons>();
                if (hw != null && hw.hasBackpack)
                {
                    numHoldingBackpacks++;
                }
            }

            // This is the fraction of players without a backpack, then quartered: 4 players with 1
            // backpack give (4 − 1) / 4 × 0.25 = 0.1875.
            float chanceToSpawnWeapon = ((float)NetworkManagerBehavior.allPlayersInGame.Count - (float)numHoldingBackpacks) / NetworkManagerBehavior.allPlayersInGame.Count;
            chanceToSpawnWeapon *= 0.25f;
            myPrefab = GameControllerBehavior.pickupManager.GetRandomUsableHandheldItem(true, false, chanceToSpawnWeapon);
        }
    }

    public override void Start()
    {
        base.Start();
    }
}
