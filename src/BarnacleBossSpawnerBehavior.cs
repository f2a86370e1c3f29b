/*
 * Launches barnacle mines toward a child target while a collider is inside its checker's trigger.
 * Each frame it polls the checker and the boss's shared spawnTimer. When both allow, it asks the
 * boss to broadcast the spawn animation and resets the shared timer. Two seconds later only the
 * server creates a mine through the enemy networking component. A slow effect lengthens the
 * cooldown it sets.
 */
using UnityEngine;

public partial class BarnacleBossSpawnerBehavior : MonoBehaviour, IMoveSpeedEffects
{
    private GameObject attackTarget;
    public GameObject barnacleMinePrefab;
    [Header("Self-rigging properties")]
    private Animator myAnim;
    public BarnacleBossSubCheckerBehavior mySubChecker;
    public BarnacleBossBehavior myBossBehavior;

    [Range(0f, 1000f)]
    [Header("Adjustable settings")]
    public float mineEjectionSpeed;

    [Header("Properties to watch for debugging")]
    public ExteriorEnemyNetworking myEnemyNetworking;
    public bool subInTrigger;

    public float moveSpeedMultiplier = 1f;
    public float moveSpeedEffectTimer;

    void Start()
    {
        mySubChecker = transform.GetComponentInChildren<BarnacleBossSubCheckerBehavior>();
        attackTarget = transform.GetComponentInChildren<BarnacleBossAttackTargetBehavior>().gameObject;
        myAnim = GetComponent<Animator>();
        // myEnemyNetworking is not looked up here, so it must already be assigned in the
        // inspector.
        myBossBehavior = myEnemyNetworking.gameObject.GetComponent<BarnacleBossBehavior>();
    }

    private void OnDisable()
    {
        // Cancels a pending SpawnEnemy, so a disabled spawner does not fire after its animation.
        CancelInvoke();
    }

    void Update()
    {
        subInTrigger = mySubChecker.subInTrigger;

        if (myBossBehavior.spawnTimer <= 0f && subInTrigger)
        {
            TriggerSpawnEnemy();
            // The clamp avoids division by zero. Example: the cooldown is 4 / 0.75 ≈ 5.3 seconds
            // while slowed, and 4 seconds when the multiplier is 1.
            myBossBehavior.spawnTimer = myBossBehavior.minTimeBetweenSpawns / Mathf.Clamp(moveSpeedMultiplier, .01f, 100);
        }

        MoveSpeedFX();
    }

    void TriggerSpawnEnemy()
    {
        myBossBehavior.RequestAnimationRPC(this);
        Invoke("SpawnEnemy", 2);
    }

    void SpawnEnemy()
    {
        //Server spawns a barnacle mine.
        if (myEnemyNetworking.isServer)
        {
            float dist = Vector3.Distance(transform.position, attackTarget.transform.position);
            float xDir = attackTarget.transform.position.x - (transform.position).x;
            float yDir = (attackTarget.transform.position.y - (transform.position).y);

            // Adds mineEjectionSpeed along the unit direction to the raw offset. For an offset of
            // (3, 4), a distance of 5 and a speed of 10, the velocity is (3 + 6, 4 + 8) = (9, 12).
            float scale_x = Mathf.Abs(xDir) / dist;
            float scale_y = Mathf.Abs(yDir) / dist;
            xDir += Mathf.Sign(xDir) * scale_x * mineEjectionSpeed;
            yDir += Mathf.Sign(yDir) * scale_y * mineEjectionSpeed;
            
            Vector2 velocityVector = new Vector2(xDir, yDir);

            myEnemyNetworking.CreateObject(barnacleMinePrefab, transform.position, Quaternion.identity, velocityVector);
        }
    }

    public void TriggerSpawnAnimation()
    {
        myAnim.SetTrigger("Spawn");
    }

    public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
    {
        moveSpeedMultiplier = (newMultiplier + 1f) / 2f;
        moveSpeedEffectTimer = (timer / 2f);
    }

    /// <summary>
    /// Only times the slow out; unlike the boss, it changes no tint or animation.
    /// </summary>
    private void MoveSpeedFX()
    {
        if (moveSpeedEffectTimer > 0f) //If someone applied a MoveSpeed stat, that means the value was not 1.
        {
            moveSpeedEffectTimer -= Time.deltaTime;
        }
        else if (moveSpeedMultiplier != 1f) //Because the timer runs down at the normal rate, need to make sure we reverse the changed stats
        {
            moveSpeedMultiplier = 1f;
        }
    }
}
