/*
 * Moves a spinning projectile along a direction that can bend toward a target and damages what it
 * touches. It removes itself after lifetime seconds or on touching any listed tag. FixedUpdate
 * refreshes the overlap arrays and steps the position, while Update reads those arrays, so hits
 * are judged on the last physics step's results. Only the instance whose playerId matches the
 * local player applies damage and picks targets, but every instance destroys itself on contact.
 * Each projectile carries a string id, and GetStaffProjectileWithId uses it to find a given copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class eldritchStaffProjectileBehavior : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize and bent by homing; only its proportions matter, since FixedUpdate
    /// rescales it.
    /// </summary>
    private Vector3 direction;
    private GameObject target;



    [Header("Radius to track targets")]
    public float targetRadius = 1;
    [Header("How quickly the direction of the projectile can change")]
    public float maxDirectionChange = .1f;
    [Header("The GUID used to identify this projectile. Viewable in editor for debug purposes")]
    public string myId;

    public bool initialized = false;

    public float radius = 0.25f;
    public int damage;
    public float velocity;
    public float lifetime = 3;

    public float rotationalVelocity_min;
    public float rotationVelocity_max;
    public float rotationalVelocity;

    private Collider2D[] colls;
    private Collider2D[] targetColls;

    /// <summary>
    /// Identifies the shooter; comparing it with the local player ID decides which instance applies
    /// damage and searches for targets.
    /// </summary>
    private NetworkInstanceId playerId;

    // list of tags this projectile should trigger on
    private HashSet<string> interactableObjects = new HashSet<string>
    {
        "InteractableWall",
        "InteractableGround",
        "Ground",
        "Wall",
        "GroundAngle",
        "InteriorEnemy"
    };


    void Start()
    {
        // The spin rate is picked once, uniformly between the min and max fields, and is added in
        // degrees on every physics step.
        rotationalVelocity = (rotationalVelocity_min + (Random.value * (rotationVelocity_max - rotationalVelocity_min)));
        // The projectile is destroyed after lifetime seconds even if it never touches anything.
        Invoke("DeleteSelf", lifetime);
    }

    private void DeleteSelf()
    {
        Destroy(gameObject);
    }

    // set target to follow / home in on
    public void SetTarget(GameObject targ)
    {
        target = targ;
    }

    /// <summary>
    /// The staff calls this in the same step as Instantiate, so the first FixedUpdate already has a
    /// direction and an owner.
    /// </summary>
    public void Initialize(Vector3 direction, int damage, NetworkInstanceId playerId, string id)
    {
        this.direction = direction;
        this.damage = damage;
        this.playerId = playerId;
        this.myId = id;
        this.initialized = true;
    }

    /// <summary>
    /// Searches every object tagged EldritchStaffProjectile and returns the first whose id equals
    /// projectileId, or null when none matches, so the prefab must carry that tag to be found.
    /// </summary>
    public static eldritchStaffProjectileBehavior GetStaffProjectileWithId(string projectileId)
    {
        GameObject[] projectileList = GameObject.FindGameObjectsWithTag("EldritchStaffProjectile");
        foreach (GameObject projectile in projectileList)
        {
            eldritchStaffProjectileBehavior eldritchProjectile = projectile.GetComponent<eldritchStaffProjectileBehavior>();
            if (eldritchProjectile != null)
            {
                if (eldritchProjectile.myId.Equals(projectileId))
                {
                    return eldritchProjectile;
                }
            }
        }
        return null;
    }

    void Update()
    {
        // go through all detected colliders in our detection radius
        if (colls != null)
        {
            foreach (Collider2D c in colls)
            {
                // try find collisions with interactable objects (destroy those objects)
                if (c.gameObject.activeSelf)
                {
                    // Touching any listed tag ends the projectile, whether or not the collider can
                    // take damage.
                    if (interactableObjects.Contains(c.gameObject.tag))
                    {
                        // do the damage with the player who spawned this projectile
                        if (playerId == NetworkManagerBehavior.myPlayerID)
                        {
                            IDamageable r = c.GetComponent<IDamageable>();
                            // for numerically more complicated interiorenemy sprites
                            if (r == null && c.tag == "InteriorEnemy")
                            {
                                // Interior enemies may carry IDamageable on the root rather than
                                // on the hit collider, so the root is tried as a fallback.
                                r = c.transform.root.GetComponent<IDamageable>();
                            }
                            // weird projectile randomly collides with client station doors and destroys them
                            if (r != null && !(c.name.Contains("door")))
                            {
                                // Damage adds the global damageBooster to the value from
                                // Initialize; for example, a base of 1 with a booster of 2 deals
                                // 3.
                                r.ApplyDamage(damage + GlobalStats.damageBooster, true, transform.position, gameObject, false);
                            }
                        }
                        // Destroy takes effect at the end of the frame, so the loop continues and
                        // several overlapping colliders can be damaged in the same Update.
                        Destroy(gameObject);
                    }
                }
            }
        }

        // A destroyed target compares equal to null under Unity's operator, so homing stops and
        // the owner searches again.
        if (target != null)
        {
            Vector3 targetDirection = (target.transform.position - this.transform.position).normalized;
            // The turn step is the smaller of maxDirectionChange and the angle between the current
            // and desired directions.
            float frameMaxDirChange = Mathf.Min(maxDirectionChange, Mathf.Abs(Vector3.Angle(targetDirection,direction)));
            // float.MaxValue lets the vector's length change freely, which does not matter because
            // FixedUpdate rescales the direction.
            direction = Vector3.RotateTowards(direction, targetDirection, frameMaxDirChange, float.MaxValue);
        }
        
        // if we don't have a target, let's try to find one first and send it to server
        if (playerId == NetworkManagerBehavior.myPlayerID && target == null)
        {
            GameObject closestObj = null;
            float minDistance = float.MaxValue;
            // for each object in our target check list
            if (targetColls != null)
            { 
                // Picks the nearest collider that is tagged InteriorEnemy and has a
                // NetworkIdentity; the identity is what allows the target to be passed through the
                // command.
                foreach (Collider2D collider in targetColls)
                {
                    // if it has a network component and is a w/e enemy, check distance
                    if (collider.gameObject.GetComponent<NetworkIdentity>() != null && collider.tag.Equals("InteriorEnemy"))
                    {
                        float distance = Vector2.Distance(transform.position, collider.transform.position);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            closestObj = collider.gameObject;
                        }
                    }
                }
            }

            if (closestObj != null)
            {
                target = closestObj;
                // myId is sent with the target so the command identifies which projectile the
                // target belongs to.
                NetworkManagerBehavior.myPlayerNetworking.CallCmdSetEldritchStaffProjectileTarget(target, myId);
            }
        }



    }

    void FixedUpdate()
    {
        colls = Physics2D.OverlapCircleAll(transform.position, radius);
        if (playerId == NetworkManagerBehavior.myPlayerID)
        {
            // Only the owner fills targetColls, so other copies keep it null and never acquire
            // targets themselves.
            targetColls = Physics2D.OverlapCircleAll(transform.position, targetRadius);
        }

        // Dividing by |x|+|y| makes the absolute values of the components sum to 1. For (3,4) this
        // gives (3/7, 4/7), a step of 5/7 of velocity, while shots along an axis move the full
        // velocity.
        float xDir = (direction.x / (Mathf.Abs(direction.x) + Mathf.Abs(direction.y)));
        float yDir = (direction.y / (Mathf.Abs(direction.x) + Mathf.Abs(direction.y)));

        // move along our current direction
        transform.position = new Vector2(
            transform.position.x + xDir * velocity,
            transform.position.y + yDir * velocity);

        // The sprite spins on its own; the rotation has no effect on the flight direction.
        transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + rotationalVelocity);
    }
}
