/*
 * Hurts and pushes the submarine while it stays in the vent's trigger. On the server, each contact
 * deals random shield damage and sends a push directed away from the vent. A two second cooldown
 * keeps the damage from repeating every physics step. Update counts the cooldown down and clears
 * the block when it expires.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VentTriggerBehavior : MonoBehaviour
{
    [Header("Properties which MUST be rigged")]
    public ExteriorEnemyNetworking enemyNetworking;
    public float canHurtSubTimer;

    [Header("Adjustable Settings")]
    public float subPushForce = 2500f;
    [Range(0,240)]
    public int minDamage = 30;
    [Range(0,240)]
    public int maxDamage = 60;

    [Header("Properties to watch for debugging")]
    public bool canHurtSub = true;
	
	// Update is called once per frame
	void Update ()
    {
        // The timer may end slightly below zero. Any value at or below zero allows the next hit.
        if(canHurtSubTimer <= 0)
        {
            canHurtSub = true;
        }
        else
        {
            canHurtSubTimer -= Time.deltaTime;
        }
	}

    private void OnTriggerStay2D(Collider2D col)
    {
        // The server check runs first, so clients never deal damage or push.
        if (enemyNetworking.isServer && canHurtSub && col.gameObject.tag == "Submarine")
        {
            // deal damage to ship provided you are the server AND can hurt the sub
            canHurtSub = false;
            canHurtSubTimer = 2f;

            // Random.Range with ints excludes its upper bound, so the +1 makes maxDamage
            // reachable. With the defaults the damage is 30 to 60.
            int damageAmount = Random.Range(minDamage, maxDamage + 1);
            // Deal damage to the shields
            GameControllerBehavior.shieldBehavior.HitShields(damageAmount);

            // Also push the ship!
            GameObject submarine = GameControllerBehavior.submarine;
            float distance = Vector2.Distance(transform.position, GameControllerBehavior.submarine.transform.position);
            // Unit vector from the vent toward the sub. A sub 3 units right and 4 units up gives a
            // distance of 5 and a direction of (0.6, 0.8). With a force of 2500 the push is (1500,
            // 2000).
            float xForce = (submarine.transform.position.x - transform.position.x) / distance;
            float yForce = (submarine.transform.position.y - transform.position.y) / distance;

            xForce *= subPushForce;
            yForce *= subPushForce;

            Vector2 totalForce = new Vector2(xForce, yForce);

            // The force is applied through an RPC on the local player's networking object.
            NetworkManagerBehavior.myPlayerNetworking.RpcAddForceToSub(totalForce);
        }
    }
}
