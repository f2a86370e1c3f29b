/*
 * Damages anything on the player layer inside a circle, each frame, with a per-object cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteriorEnemyPassiveAttack : MonoBehaviour {
    [Header("Control Options")]
    public int damage = 0;
    public float timeBetweenDamage = 0;
    public float damageRadius = 0;

    [Header("Needs to be Rigged")]
    public Transform damageCenter;
    public LayerMask playerLayer;

    /// <summary>
    /// Last hit time per object; entries are never removed, and new ones start at 0 so the first
    /// hit lands at once.
    /// </summary>
    Dictionary<GameObject, float> playersHit = new Dictionary<GameObject, float>();
	
	// Update is called once per frame
	void Update () {
        Collider2D[] touchingPlayer = Physics2D.OverlapCircleAll(damageCenter.position, damageRadius, playerLayer);
        foreach (Collider2D player in touchingPlayer) { //go over all players we are colliding with
            GameObject playerGo = player.gameObject;

            if (!playersHit.ContainsKey(playerGo)) {
                playersHit.Add(playerGo, 0f);
            }
            // With timeBetweenDamage 1 and a last hit at 5.0, fixedTime 5.8 is skipped and 6.1
            // hits; the cooldown restarts even if the object has neither component.
            if (Time.fixedTime - playersHit[playerGo] > timeBetweenDamage) { //if enough time has passed to deal damage again...
                playersHit[playerGo] = Time.fixedTime; //reset the cooldown
                PlayerNetworking pn = playerGo.GetComponent<PlayerNetworking>();
                NPC_Module_Health npcModHealth = playerGo.GetComponent<NPC_Module_Health>();
                if (pn != null) {
                    // Players pass their isLocalPlayer flag and NPCs their isServer flag as the
                    // second argument; both call the IDamageable found on the object.
                    player.gameObject.GetComponent<IDamageable>().ApplyDamage(damage, pn.isLocalPlayer, player.transform.position, this.gameObject, false);
                } else if (npcModHealth != null) {
                    player.gameObject.GetComponent<IDamageable>().ApplyDamage(damage, npcModHealth.isServer, player.transform.position, this.gameObject, false);
                }
            }
        }
    }
}
