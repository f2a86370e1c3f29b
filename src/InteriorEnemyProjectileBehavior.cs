/*
 * Runs a networked enemy projectile. On Start it applies the synced scale and pushes itself left
 * or right by the sign of that scale. It also schedules three timed calls: one lowers gravity, one
 * lets it hit enemies, and one destroys it. Each frame it can turn to face its velocity or spin at
 * a fixed rate. Trigger contacts damage players, NPC players and interior enemies, and may slow or
 * afflict the player. Terrain contacts destroy it unless stayAliveDuringInteractions is set.
 * Destruction only happens on the server.
 */
using UnityEngine;
using UnityEngine.Networking;

public class InteriorEnemyProjectileBehavior : NetworkBehaviour {

    public int damage;
    public float speed;
    public float ySpeed;
    public float dropOff;
    public bool canSlow;
    public float slowSpeed;
    public float slowDuration;
    public float lifetime = 0.5f;
    public bool stayAliveDuringInteractions;
    public bool ignoreAngleTransforms;
    public float rotateSpeed = 1;
    public bool rotate;
    public bool ancientAffliction;
    /// <summary>
    /// Synced scale set before spawn; the sign of its x picks the launch direction and flips the
    /// facing angle in Update.
    /// </summary>
    [SyncVar] public Vector3 starterScale;

    public Vector3 NetworkstarterScale {
        get {
            return starterScale;
        }
        set {
            // Dirty bit 1u identifies this field to SetSyncVar.
            SetSyncVar(value, ref starterScale, 1u);
        }
    }

    private Rigidbody2D myRigidBody;
    /// <summary>
    /// Stays false for the first 0.2 seconds after Start, so contacts with interior enemies are
    /// ignored until then.
    /// </summary>
    private bool canHitEnemy;
    
    // Use this for initialization
    void Start () {

        myRigidBody = GetComponent<Rigidbody2D>();
        // After dropOff seconds gravityScale becomes 0.5; before that the rigidbody keeps whatever
        // gravity it was set up with.
        Invoke("DropOffGravity", dropOff);
        Invoke("CanHitEnemy", 0.2f);
        // A lifetime of 0 falls back to 0.5 seconds.
        Invoke("DeleteProjectile", lifetime == 0 ? 0.5f : lifetime);
        // The scale is applied before the force below, so the direction test reads the synced
        // value. An x scale of exactly 0 gets no force.
        transform.localScale = starterScale;
        if (transform.localScale.x > 0)
        {
            myRigidBody.AddForce(new Vector2(speed, ySpeed));
        } else
        {
            if (transform.localScale.x < 0)
            {
                myRigidBody.AddForce(new Vector2(-speed, ySpeed));
            }
        } 
    }

    void OnDisable()
    {
        // Pending timed calls are cancelled so they cannot fire on a disabled projectile.
        CancelInvoke();
    }

    public void Update()
    {
        if (!ignoreAngleTransforms)
        {
            // Converts the velocity heading from radians to degrees; a velocity of (1, 1) gives
            // 45.
            float angle = 57.29578f * Mathf.Atan2(myRigidBody.velocity.y, myRigidBody.velocity.x);
            if (transform.localScale.x < 0)
            {
                // A mirrored sprite points backwards, so 180 is added; moving along (-1, 0) gives
                // 180 + 180 = 360, which faces the flipped sprite along its travel.
                angle += 180;
            }
            // Rotates by the difference from the current z angle, which leaves z equal to the
            // computed angle.
            transform.Rotate(new Vector3(0, 0, angle - transform.rotation.eulerAngles.z));
            
        }

    }

    public void FixedUpdate()
    {
        if (rotate)
        {
            // Runs per physics step, so rotateSpeed is degrees per fixed step.
            transform.Rotate(new Vector3(0, 0, rotateSpeed));
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "NPCPlayer")
        {
            IDamageable damageable = col.GetComponent<IDamageable>();
            damageable.ApplyDamage(damage, false, col.transform.position, gameObject) ;
            if (col.gameObject.tag == "Player" && ancientAffliction)
            {
                col.GetComponent<DrownBehavior>().AncientSick(true);
            }
            if (canSlow)
            {
                MoveCharacter otherMove = col.GetComponent<MoveCharacter>();
                // Slows only when the target is faster than slowSpeed; the effect passed is the
                // negative gap, e.g. speedFactor 1 and slowSpeed 0.4 give -0.6 for slowDuration.
                if (otherMove != null && otherMove.speedFactor > slowSpeed)
                {
                    otherMove.AddSpeedEffect(slowSpeed - otherMove.speedFactor, slowDuration);
                }
            }

            if (!stayAliveDuringInteractions)
            {
                DeleteProjectile();
            }
        }

        // Enemy hits always destroy the projectile, even with stayAliveDuringInteractions set.
        if (col.gameObject.tag == "InteriorEnemy" && canHitEnemy)
        {
            IDamageable damageable = col.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.ApplyDamage(damage, false, col.transform.position, gameObject);
                DeleteProjectile();
            }
        }

        if (!stayAliveDuringInteractions)
        {
            if (col.gameObject.tag == "Ground" || col.gameObject.tag == "Door" || col.gameObject.tag == "GroundAngle" || col.gameObject.tag == "InteractableWall" || col.gameObject.tag == "Wall")
            {
                DeleteProjectile();
            }
        }
    }

    private void DropOffGravity()
    {
        myRigidBody.gravityScale = 0.5f;
    }

    private void CanHitEnemy()
    {
        canHitEnemy = true;
    }
    private void DeleteProjectile()
    {
        // Clients never remove the projectile themselves; the server's destroy removes it
        // everywhere.
        if (isServer)
        {
            NetworkServer.Destroy(gameObject);
        }
    }

}
