/*
 * Drives a networked torpedo projectile: each late update it moves along its right axis and casts
 * a line between two corner transforms to find hits, and the server also reacts to physics
 * collisions. A hit on a shielded target spawns recoiling debris, shoves the target away and
 * removes the torpedo. Other targets, except torpedoes, blast radii, rams and submarines, go
 * through Impact, and the AmmoImpact override spawns a networked explosion and damages the enemy's
 * root object. The server schedules Explode after five seconds and owns all destruction. The z
 * rotation is hand-serialized with a one-bit dirty mask so clients face the same way as the
 * server.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class ExternalTorpedoBehavior : Ammo
{//bullet

    /// <summary>
    /// Two corners of the torpedo; the linecast between them spans its diagonal, so any collider
    /// crossing that line counts as a hit.
    /// </summary>
    public Transform upperLeft;
    public Transform bottomRight;
    public Rigidbody2D rb;

    public float forceRange;
    public float subPushForce = 625;
    /// <summary>
    /// Multiplied by the target's mass and the hit direction, so heavier enemies get a
    /// proportionally larger shove; bosses get a third of it.
    /// </summary>
    private float enemyPushForce = 1500;
    [HideInInspector]
    public int enemyLayer;

    /// <summary>
    /// Set once an impact has been handled; AmmoImpact ignores further hits while it is true.
    /// </summary>
    public bool exploded;
    private bool explodedOnClient=false;//If exploded =true, this = false. exploded=false, this = true after running the explosion code

    public int damage;
    public GameObject deadTorpedo;
    public GameObject explosionPrefab;
    /// <summary>
    /// Angle in degrees that the server records in Start; every instance rotates to it.
    /// </summary>
    [SyncVar] public float zRotation;
    
    /// <summary>
    /// Layer names, not tags, that the linecast reacts to; each hit is checked with
    /// LayerMask.LayerToName.
    /// </summary>
    public HashSet<string> bulletInteractableObjects = new HashSet<string> { "ExteriorEnemy", "ExteriorColliders"};
    // Start is called before the first frame update
    void Start()
    {
        // Only the server arms the five-second self-destruct and captures the spawn angle, so
        // timing and orientation have one source.
        if (isServer)//only run on the server;
        {
            Invoke("Explode", 5);
            zRotation = transform.localRotation.eulerAngles.z;
        }
        // Layer index that AmmoImpact compares against to decide whether to deal damage.
        enemyLayer = LayerMask.NameToLayer("ExteriorEnemy");
        // Runs on every instance after the server branch and rebuilds the rotation from zRotation
        // alone, discarding x and y tilt.
        transform.rotation = Quaternion.Euler(0, 0, zRotation);
    }
    public override void OnStartClient() //Corresponds with the spawning of the object
    {
        base.OnStartClient();
        
        // Modifiers come from a static stats object; when it is null, SetMods is not called and
        // the torpedo keeps its current modifiers.
        SubStats stats = GameControllerBehavior.subStats;
        
        if (stats != null)
        {
            SetMods(stats.ln2Mod, stats.rocketMod, stats.homingMod, stats.acidMod, stats.laserMod, stats.duplicatorMod);
        }
    }
    protected override void LateUpdateAmmo()
    {
        // Moves moveSpeed world units per second along the local right axis, independent of the
        // rigidbody velocity.
        transform.position += Time.deltaTime * transform.right* moveSpeed;

        // Collects every collider crossing the line, not just the first, so one frame can process
        // several targets.
        RaycastHit2D[] hits = Physics2D.LinecastAll(upperLeft.position, bottomRight.position);
        foreach (RaycastHit2D hit in hits)//go through each raycasted object hit by the bullet
        {

            Collider2D col = hit.collider;
            
            // Skips inactive objects and anything whose layer name is not in
            // bulletInteractableObjects.
            if (col.gameObject.activeSelf && bulletInteractableObjects.Contains(LayerMask.LayerToName(col.gameObject.layer)))
            {
                if (col != null && col.gameObject.tag.Equals("Shielded"))
                {
                    Debug.Log("Hit target that was shielded");
                    
                    if (deadTorpedo != null)
                    {
                        // Debris spawns at the torpedo's position and is pushed at the heading
                        // plus 180 degrees, back the way the torpedo came.
                        GameObject dead = Instantiate(deadTorpedo, transform.position, Quaternion.identity);
                        ExteriorTorpedoDeadBehavior deadTorpBehavior = dead.GetComponent<ExteriorTorpedoDeadBehavior>();
                        deadTorpBehavior.ApplyForce(transform.rotation.eulerAngles.z + 180,true);
                        Transform parent = col.gameObject.transform;
                        // Climbs to the hierarchy root so the rigidbody lookup starts from the
                        // enemy's top object rather than from the shield collider.
                        while (parent.parent != null)
                        {
                            parent = parent.parent;
                        }
                        Rigidbody2D otherRB = parent.gameObject.GetComponentInParent<Rigidbody2D>();
                        if (otherRB != null) //push back shielded enemy
                        {
                            // Unit direction from the torpedo to the hit collider's transform.
                            // Example: torpedo at (0,0) and collider at (3,4) give radius 5, cos
                            // 0.6 and sin 0.8; with mass 2 the push is (1800, 2400), or (600, 800)
                            // for a boss.
                            float otherRadius = Vector2.Distance(transform.position, col.gameObject.transform.position);
                            float cosFactor = (col.gameObject.transform.position.x - transform.position.x) / otherRadius;
                            float sinFactor = (col.gameObject.transform.position.y - transform.position.y) / otherRadius;
                            float pushX = enemyPushForce * cosFactor * otherRB.mass;
                            float pushY = enemyPushForce * sinFactor * otherRB.mass;
                            if (otherRB.gameObject.GetComponent<ExteriorEnemyHealth>().isBoss)
                            {
                                pushX /= 3;
                                pushY /= 3;
                            }
                            Vector2 finalPush = new Vector2(pushX, pushY);
                            
                            // The force is sent through the enemy's swimming behaviour; enemies
                            // without that component are not pushed.
                            ExteriorEnemySwimmingBehavior enemy = otherRB.GetComponent<ExteriorEnemySwimmingBehavior>();
                            if (enemy != null)
                            {
                                enemy.CallRpcAddQuickForce(finalPush);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Torpedo did not have instance of deadTorpedo to create");
                    }
                    // Reached whether or not debris could be spawned, so a shielded hit always
                    // ends in a destroy call, which acts only on the server.
                    DestroyTorpedo();
                }
                else
                {
                    if (col != null)
                    {
                        // Returning here leaves the whole method, so hits later in the array are
                        // not processed this frame.
                        if (col.gameObject.tag.Equals("TorpedoExterior") ||col.gameObject.tag.Equals("BlastRadius") || col.gameObject.tag.Equals("Ram") || col.gameObject.tag.Equals("Submarine"))
                        { //if the object is another torpedo or a ram or a submarine
                            return;
                        }
                    }
                    //If hit object wasn't the above, explode
                    Impact(col.gameObject, rb.velocity);
                    exploded = true;
                }
            }
        }
        return;
    }

    /// <summary>
    /// Server-only path for physics contacts; it mirrors the linecast's shielded and ignored-tag
    /// handling but passes the collision's relative velocity.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (isServer)//only run on the server;
        {
            if (col != null && col.collider.gameObject.tag.Equals("Shielded"))
            {
                Debug.Log("Hit target that was shielded");
                
                if (deadTorpedo != null)
                {
                    GameObject dead = Instantiate(deadTorpedo, transform.position, Quaternion.identity);
                    ExteriorTorpedoDeadBehavior deadTorpBehavior = dead.GetComponent<ExteriorTorpedoDeadBehavior>();
                    // The second ApplyForce argument is false when the hit object's name contains
                    // Ephyra, whereas the linecast path always passes true.
                    deadTorpBehavior.ApplyForce(transform.rotation.eulerAngles.z + 180, !col.gameObject.name.Contains("Ephyra"));
                    Transform parent = col.gameObject.transform;
                    while (parent.parent != null)
                    {
                        parent = parent.parent;
                    }
                    Rigidbody2D otherRB = parent.gameObject.GetComponentInParent<Rigidbody2D>();
                    if (otherRB != null) //push back shielded enemy
                    {
                        float otherRadius = Vector2.Distance(transform.position, col.gameObject.transform.position);
                        float cosFactor = (col.gameObject.transform.position.x - transform.position.x) / otherRadius;
                        float sinFactor = (col.gameObject.transform.position.y - transform.position.y) / otherRadius;
                        float pushX = enemyPushForce * cosFactor * otherRB.mass;
                        float pushY = enemyPushForce * sinFactor * otherRB.mass;
                        if (otherRB.gameObject.GetComponent<ExteriorEnemyHealth>().isBoss)
                        {
                            pushX /= 3;
                            pushY /= 3;
                        }
                        Vector2 finalPush = new Vector2(pushX, pushY);

                        ExteriorEnemySwimmingBehavior enemy = otherRB.GetComponent<ExteriorEnemySwimmingBehavior>();
                        if (enemy != null)
                        {
                            enemy.CallRpcAddQuickForce(finalPush);
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("Torpedo did not have instance of deadTorpedo to create");
                }
                DestroyTorpedo();
            }
            else
            {
                if (col != null)
                {
                    if (col.gameObject.tag.Equals("TorpedoExterior") || col.gameObject.tag.Equals("BlastRadius") || col.gameObject.tag.Equals("Ram") || col.gameObject.tag.Equals("Submarine"))
                    { //if the object is another torpedo or a ram or a submarine
                        return;
                    }
                }

                Impact(col.gameObject, col.relativeVelocity);
                exploded = true;
            }
        }
    }

    

    /// <summary>
    /// With a null object, AmmoImpact skips the explosion and damage and only schedules the
    /// destroy, so the timeout removes the torpedo without a blast.
    /// </summary>
    public void Explode()
    {
        Impact(null,new Vector2(0,0));
    }

    protected override void AmmoImpact(GameObject obj, Vector2 relativeVel)
    {
        // The explosion and damage run once, on the server, and only for a real object; every
        // other call only schedules destruction below.
        if (!exploded && obj != null && isServer)
        { //only run on the server

            // ExplodeOnClients sets exploded, so a second impact in the same frame is ignored.
            ExplodeOnClients(relativeVel.x, relativeVel.y);

            if (obj.layer == enemyLayer)//only run for exterior enemy collisions
            {
                Transform parent = obj.transform;

                // Climbs at most 20 parents toward the root and stops early at the top.
                for (int n=0; n < 20; n++)
                {

                    if (parent.parent != null)
                    {
                        parent = parent.parent;
                    }
                    else
                    {
                        break;
                    }
                }
                try
                {
                    // Looks for IDamageable on the root and then its parents; if neither has one,
                    // dmg is null and the call below throws, which the catch logs.
                    IDamageable dmg = parent.gameObject.GetComponent<IDamageable>();
                    if (dmg == null)
                    {
                        dmg = parent.gameObject.GetComponentInParent<IDamageable>();
                    }

                    // Damage scales with current speed relative to the original, and the +1 keeps
                    // the divisor non-zero. Example: damage 10 with moveSpeed 20 and moveSpeedOrig
                    // 20 gives 10*20/21 = 9.52, rounded to 10; moveSpeed 0 gives 0.
                    int appliedDamage = Mathf.RoundToInt(damage*(moveSpeed/(moveSpeedOrig+1)));

                    dmg.ApplyDamage(appliedDamage, isServer, obj.transform.position, gameObject, true);
                    
                    Debug.Log("Damaged " + obj);
                }
                catch(System.Exception)
                {
                    Debug.LogError("Tried to damage an exterior enemy but threw an exception.");
                }
            }
        }
        // Scheduled on every call, even when the guard above skipped the explosion; DestroyTorpedo
        // does nothing off the server.
        Invoke("DestroyTorpedo",.1f);
    }


    void ExplodeOnClients(float relativeVelocityX, float relativeVelocityY)
    {
        // explodedOnClient limits this to at most one spawned explosion per torpedo.
        if (!explodedOnClient)
        {
            exploded = true;
            explodedOnClient = true;
            if (explosionPrefab != null)
            {
                var clone = Instantiate(explosionPrefab);
                clone.transform.position = transform.position;
                TorpedoExplosionBehavior clonetorp = clone.GetComponent<TorpedoExplosionBehavior>();
                clonetorp.relativeVelForPush = new Vector2(relativeVelocityX, relativeVelocityY);
                NetworkServer.Spawn(clone);
            }
            else
            {
                Debug.LogError("Prefab explosionPrefab was null when running ExternalTorpedoBehavior.RpcExplodeOnClients()");
            }

        }
    }

    public void DestroyTorpedo()
    {
        if (isServer)
        {
            // The network destroy removes the object on the server and its clients; calls on a
            // client are ignored.
            NetworkServer.Destroy(gameObject);
        }
    }

    private void UNetVersion()
    {
    }

    public float NetworkzRotation
    {
        get
        {
            return zRotation;
        }
        set
        {
            // Mask bit 1u marks zRotation dirty, and OnSerialize and OnDeserialize test the same
            // bit.
            SetSyncVar(value, ref zRotation, 1u);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Full state writes the float alone with no mask, which matches the initialState branch of
        // OnDeserialize.
        if (forceAll)
        {
            writer.Write(zRotation);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(zRotation);
        }
        // On delta updates the mask is written even when it is zero, because OnDeserialize always
        // reads it first; the return value reports whether zRotation was included.
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            zRotation = reader.ReadSingle();
            return;
        }
        // Delta updates begin with the packed mask, and zRotation follows only when bit 0 is set,
        // so reader and writer must keep this order.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            zRotation = reader.ReadSingle();
        }
    }
}
