using UnityEngine.Networking;
using UnityEngine;

public class EelBossControllerBehavior : WormControllerBehavior
{
    [Header("For Debugging")]
    public int eelID = 1;

    public override void CreateWorm(Vector2 position)
    {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            wormSpawned = true;
            canSpawnWorm = false;
            myWorm = Instantiate(wormPrefab, position, Quaternion.identity);
            WormBehavior myWormScript = myWorm.GetComponent<WormBehavior>();
            myWormScript.myWormController = this;
            NetworkServer.Spawn(myWorm);
            recentlyDeletedWorm = false;
            myWormHealth = myWorm.GetComponent<ExteriorEnemyHealth>();
            if (wormHealth != -1)
            {
                myWormHealth.Networkhealth = wormHealth;
            } else
            {
                maxWormHealth = myWormHealth.health;
            }

            if (eelID != 1)
            {
                CallRpcSetEelHeadSprite2();
            }
        }
    }

    public void UseEelHead2()
    {
        eelID = 2;
    }

    [ClientRpc]
    void RpcSetEelHeadSprite2()
    {
        EelBossAnimationBehavior animationBehavior = myWorm.GetComponent<EelBossAnimationBehavior>();
        if(animationBehavior != null)
        {
            animationBehavior.UseHead2();
        }
    }
}
