/*
 * A pickup that, when collected, sends an RPC to every client. Only the client whose local player
 * picked it up passes healAmount to its HealthController's ApplyDamage with the second argument
 * true. A healAmount of exactly 10 also unlocks the "Poison" achievement. Start gives the meat a
 * small random sideways push.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FishMeatBehavior : PickupParent
{
    public int healAmount;

    private Rigidbody2D myRigidBody;

    void Start()
    {
        myRigidBody = GetComponent<Rigidbody2D>();
        myRigidBody.AddForce(new Vector2(UnityEngine.Random.Range(-15f, 15f), UnityEngine.Random.Range(-1f, 1f)));
    }

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);
        RpcPickUpFishMeat(playerPickingUp);
    }
    /// <summary>
    /// ClientRpc runs on every client, hence the comparison with the local player.
    /// </summary>
    [ClientRpc]
    void RpcPickUpFishMeat(GameObject playerPickingUp)
    {
        if (playerPickingUp != null && NetworkManagerBehavior.myLocalPlayer != null && playerPickingUp == NetworkManagerBehavior.myLocalPlayer)
        {
            HealthController healthController = NetworkManagerBehavior.myLocalPlayer.GetComponent<HealthController>();
            if (healthController != null)
            {
                healthController.ApplyDamage(healAmount,true,transform.position,gameObject,false);
                if (healAmount == 10)
                {
                    GameControllerBehavior.achievementManager.UnlockAchievement("Poison");
                }
            }
        }
    }
}
