/*
 * A homing projectile from the eldritch shrine that spins, moves at a fixed step and seeks
 * submarines. The server picks the nearest networked submarine inside targetRadius as its target.
 * It damages the shields on contact and destroys itself on contact or when its lifetime runs out.
 * The direction is a SyncVar, and only the server ever sets a target. Clients therefore move the
 * projectile along the direction the server replicates, while the server also turns it toward the
 * target each frame. FixedUpdate refreshes the overlap results that Update reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public partial class EldritchShrineProjectileBehavior : NetworkBehaviour
{
    [Header("Radius to track targets")]
    public float targetRadius = 1.0f;
    [Header("How quickly the direction of the projectile can change")]
    public float maxDirectionChange = .1f;
    public bool initialized = false;
    public float radius = .25f;
    public int damage;

    public float velocity;
    private Collider2D[] colls;
    private Collider2D[] targetColls;

    public float lifetime = 3f;
    public float rotationalVelocity_min;
    public float rotationVelocity_max;
    public float rotationalVelocity;

    [SyncVar]
    public Vector3 direction;
    private GameObject target;

    private HashSet<string> interactableObjects = new HashSet<string>{
       "Submarine", "ExteriorColliders"
    };

    // Start is called before the first frame update
    void Start()
    {
        // Picks a random spin speed between rotationalVelocity_min and rotationVelocity_max.
        rotationalVelocity = rotationalVelocity_min + UnityEngine.Random.value * (rotationVelocity_max - rotationalVelocity_min);
        // Destroys the projectile after lifetime seconds. OnDestroy cancels the timer if the
        // projectile is removed earlier.
        Invoke("DeleteSelf", lifetime);
    }

    void DeleteSelf()
    {
        if (isServer) {
            NetworkServer.Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    public void Initialize(Vector3 direction)
    {
        // Setting this on the server updates the SyncVar, which sends the direction to clients.
        this.direction = direction;
        initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (colls != null)
        {
            foreach (Collider2D coll in colls)
            {
                // Only the server handles hits. Hitting an ExteriorColliders object destroys the
                // projectile without dealing damage.
                if (coll.gameObject.activeSelf && interactableObjects.Contains(coll.gameObject.tag) && isServer)
                {
                    if (coll.gameObject.tag == "Submarine")
                    {
                        int myDamage = damage;
                        if (GameControllerBehavior.xpHandler != null)
                        {
                            // The damage grows with the loop count as damage*(1+numLoops), capped
                            // at 240. For example, 50 damage with 3 loops gives 200; with 4 loops
                            // it would be 250, so 240 is used.
                            myDamage += myDamage * GameControllerBehavior.xpHandler.numLoops;
                            if (myDamage > 240)
                            {
                                myDamage = 240;
                            }
                        }
                        GameControllerBehavior.shieldBehavior.HitShields(myDamage);
                    }

                    NetworkServer.Destroy(gameObject);
                }
            }
        }

        if (target != null)
        {
            Vector3 differenceFromTarget = (target.transform.position - transform.position).normalized;
            // Turns the direction toward the target by no more than maxDirectionChange per frame.
            // This gives a curved homing path instead of a sudden snap.
            float directionChange = Mathf.Min(maxDirectionChange, Mathf.Abs(Vector3.Angle(differenceFromTarget, this.direction)));
            direction = Vector3.RotateTowards(direction, differenceFromTarget, directionChange, float.MaxValue);
        }

        // Looks for a target only on the server and only while none is set. Once chosen, the
        // target is kept.
        if (isServer && target == null)
        {
            GameObject closestSub = null;
            float minDistance = float.MaxValue;
            if (targetColls != null)
            {
                foreach (Collider2D coll in targetColls)
                {
                    NetworkIdentity isNetworked = coll.gameObject.GetComponent<NetworkIdentity>();
                    // Only submarines with a NetworkIdentity count. The nearest one wins.
                    if (isNetworked != null && coll.tag.Equals("Submarine"))
                    {
                        float collTargetDistance = Vector2.Distance(transform.position, coll.transform.position);
                        if (collTargetDistance < minDistance)
                        {
                            minDistance = collTargetDistance;
                            closestSub = coll.gameObject;
                        }
                    }
                }
            }

            if (closestSub != null)
            {
                target = closestSub;
            }
        }
    }

    void FixedUpdate()
    {
        colls = Physics2D.OverlapCircleAll(transform.position, radius);
        if (isServer)
        {
            // Only the server runs the wider target search, because only the server picks targets.
            targetColls = Physics2D.OverlapCircleAll(transform.position, targetRadius);
        }

        if (direction != Vector3.zero)
        {
            // Divides each part of the direction by |x|+|y|. For example, (3, 4) becomes (3/7,
            // 4/7). The projectile moves velocity times that vector each fixed step, so a diagonal
            // step is shorter in straight-line distance than a step along an axis.
            float xD = direction.x / (Mathf.Abs(direction.x) + Mathf.Abs(direction.y));
            float yD = direction.y / (Mathf.Abs(direction.x) + Mathf.Abs(direction.y));
            transform.position = new Vector2(transform.position.x + xD * velocity, transform.position.y + yD * velocity);
        }

        // Spins the sprite by rotationalVelocity degrees each fixed step, separate from the
        // direction of travel.
        transform.rotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.z + rotationalVelocity);
    }
}
