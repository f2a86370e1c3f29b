/*
 * Repairs broken or dented objects within a circle around this object, once. FixedUpdate collects
 * colliders on breakLayer, and the server's Update passes repairAmount plus
 * GlobalStats.repairBooster to each active one tagged Break or Dent through
 * IDamageable.ApplyDamage.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class RepairExplosionBehavior : NetworkBehaviour 
{
    public GameObject rightMostRadius;
    public int repairAmount;

    private bool hasRepaired;
    private Collider2D[] collisions;

    public LayerMask breakLayer;

    void Update()
    {
        if (isServer && !hasRepaired)
        {
            foreach (Collider2D coll in collisions)
            {
                if (coll != null && coll.gameObject.activeSelf)
                {
                    if (coll.gameObject.tag == "Break" || coll.gameObject.tag == "Dent")
                    {
                        coll.gameObject.GetComponent<IDamageable>().ApplyDamage(repairAmount + GlobalStats.repairBooster, isServer, transform.position, this.gameObject);
                        hasRepaired = true;
                    }
                }
            }
        }
    }

    public void FixedUpdate()
    {
        if (!hasRepaired)
        {
            // The radius is the horizontal distance to rightMostRadius; e.g. a centre at x 2 and a
            // marker at x 5 give 3. Scanning stops once a repair has happened.
            collisions = Physics2D.OverlapCircleAll(transform.position, rightMostRadius.transform.position.x - transform.position.x , (int)breakLayer);
        }
    }

}
