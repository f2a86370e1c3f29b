/*
 * Looks for a revivable ragdoll on the InteriorEnemy layer within reviveCheckRadius and starts its
 * revival. It then blocks further checks for timeBetweenRevive seconds. CheckForRagdollToRevive is
 * public and not called in this file.
 */
using UnityEngine;

public class InteriorEnemyRevivalBehavior : MonoBehaviour {
    public string targetTag;
    private bool canHit;
    private HealthController healthController;
    public float timeBetweenRevive = 10;
    public float reviveCheckRadius = 3;
    // Use this for initialization
    void Start () {
        canHit = true;
    }
    private void OnDestroy()
    {
        // Cancels the pending cooldown reset along with the object.
        CancelInvoke();
    }

    public void CheckForRagdollToRevive()
    {
        if (canHit)
        {
            // Converts the layer index into a single-bit mask for the overlap query.
            int myLayerMask = 1 << LayerMask.NameToLayer("InteriorEnemy");
            Collider2D[] ragdollsToRevive = Physics2D.OverlapCircleAll(transform.position, reviveCheckRadius, myLayerMask);
            if (ragdollsToRevive != null && ragdollsToRevive.Length > 0)
            {
                foreach(Collider2D ragdoll in ragdollsToRevive)
                {
                    InteriorEnemyRagDollBehavior ragdollBehavior = ragdoll.GetComponent<InteriorEnemyRagDollBehavior>();
                    // Takes only the first ragdoll that qualifies. The cooldown starts even if
                    // RevivalStart declines because that ragdoll was already revived or is fading.
                    if (ragdollBehavior != null && ragdollBehavior.livingBody != null && ragdollBehavior.revivable)
                    {
                        canHit = false;
                        Invoke("ResetCanHit", timeBetweenRevive);
                        ragdollBehavior.RevivalStart(gameObject);
                        return;
                    }
                }
            }
        }
    }

    void ResetCanHit()
    {
        canHit = true;
    }
}
