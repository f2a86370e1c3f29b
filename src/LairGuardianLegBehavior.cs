/*
 * Damages players and NPC players whose colliders enter this leg's trigger. After any hit, a
 * single half-second cooldown blocks hits on every target.
 */
using UnityEngine;

public class LairGuardianLegBehavior : MonoBehaviour {
    bool canHit = true;
    public int damage = 1;

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "NPCPlayer") {
            if (canHit) {
                PlayerNetworking playerHit = col.gameObject.GetComponent<PlayerNetworking>();
                NPC_Module_Health npcHit = col.gameObject.GetComponent<NPC_Module_Health>();

                if (playerHit != null) {
                    // For players, isMyPlayer is true only for the local player; for NPCs, the
                    // server flag is passed instead.
                    col.gameObject.GetComponent<IDamageable>().ApplyDamage(damage, playerHit.isLocalPlayer, col.transform.position, gameObject);
                } else if (npcHit != null) {
                    col.gameObject.GetComponent<IDamageable>().ApplyDamage(damage, npcHit.isServer, col.transform.position, gameObject);
                }

                // The cooldown starts after any tagged contact, even if the object has neither
                // component and took no damage.
                canHit = false;
                Invoke("ResetCanHit", 0.5f);
            }
        }
    }

    void ResetCanHit() {
        canHit = true;
    }
}
