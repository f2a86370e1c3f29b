/*
 * Fires the boss's shotgun blast: a fan of pellets spread across angleSpread, each stepped outward
 * from the arm tip until it hits a damageable object or a wall. Smoke and sparks appear at the
 * muzzle and at impacts. Pellet count, spread, range and damage are read from the linked boss when
 * it fires, and its xScale mirrors each direction.
 */
using Enums;
using UnityEngine;

public partial class GigerBossShootBehavior : MonoBehaviour
{

    public Animator muzzleFlashAnimator;
    public GigerBossBehavior bossBehavior;

    public LayerMask playerLayer;
    public LayerMask wallLayer;

    public float distBetweenDamageChecks;
    public ShotBehavior[] lineRenderers;
    public AudioSource shootSound;
    public GameObject smokeParticle;
    public float sparkForceMagnitude = 316.6f;

    void CreateShots()
    {
        int bulletCount = bossBehavior.numShotgunShots;
        float angleSpread = bossBehavior.angleSpread;

        // Angles start at half the spread and step down by spread/count while they stay above
        // minus half; e.g. 30° with 3 pellets gives 15, 5 and -5.
        float angleTracker = angleSpread / 2f;
        float angleToDecrement = angleSpread / bulletCount;

        CreateSmokeAndTrail(bossBehavior.armEndpoint.position, transform.right, 11);

        while (angleTracker > -angleSpread/2f)
        {
            CreateShot(angleTracker);
            angleTracker -= angleToDecrement;
        }
        shootSound.Play();
    }

    //The angle passed in is the local angle; the angle of the line with respect to 0 degrees on the boss's shooting arm
    void CreateShot(float angle)
    {
        float bulletDistance = bossBehavior.shotDistance;
        int localDamage = bossBehavior.damagePerShot;

        // Adds the arm's z rotation, signed by xScale, to the pellet's local angle and converts to
        // radians; x is then mirrored so a left-facing boss fires leftward.
        float angleRad =
            (Mathf.PI / 180f) * (angle + bossBehavior.xScale * transform.rotation.eulerAngles.z);
        Vector3 shootingDir =
            new Vector3(Mathf.Cos(angleRad), Mathf.Sin(angleRad))
            .normalized;

        shootingDir.x *= bossBehavior.xScale;

        Vector3 localEndPointPosition = bossBehavior.armEndpoint.position;

        // Samples points every distBetweenDamageChecks along the pellet, up to
        // bulletDistance/distBetweenDamageChecks of them rounded up; e.g. 5 and 0.5 check ten
        // points. A pellet that reaches neither a target nor a wall ends with no effect.
        for (int x = 0; x < bulletDistance / distBetweenDamageChecks; x++)
        {
            // At each point, targets are tested before walls, so something overlapping a wall
            // still takes the hit. Only the first collider found is used, and the pellet stops
            // there.
            Collider2D[] hit = Physics2D.OverlapPointAll(localEndPointPosition, playerLayer);
            if(hit.Length > 0)
            {
                Collider2D hitCollider = hit[0];
                GameObject hitObject = hit[0].gameObject;

                PlayerNetworking _playerNetworking = hitObject.GetComponent<PlayerNetworking>();
                NPC_Module_Health npcHealth = hitObject.GetComponent<NPC_Module_Health>();
                DoorBehaviorScript doorScript = hitObject.GetComponentInParent<DoorBehaviorScript>();

                //Factors in loop damage
                int loopDamage = localDamage;

                if (GameControllerBehavior.xpHandler != null)
                {
                    // Damage grows by one full base amount per completed loop: 10 base with 2
                    // loops deals 30.
                    loopDamage += localDamage * GameControllerBehavior.xpHandler.numLoops;
                }


                if (_playerNetworking != null)
                {
                    //Gives us our bool.
                    //The boss's are always on the server

                    hit[0].gameObject.GetComponent<IDamageable>().ApplyDamage(loopDamage, _playerNetworking.isLocalPlayer, hit[0].transform.position, gameObject);
                }
                else if (npcHealth != null)
                {
                    hit[0].gameObject.GetComponent<IDamageable>().ApplyDamage(loopDamage, npcHealth.isServer, hit[0].transform.position, gameObject);
                }
                else if (doorScript != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
                {
                    // Doors are damaged only when the local networking object is the server, and
                    // they also throw sparks back toward the boss.
                    CreateSparks(localEndPointPosition, -1f * shootingDir, 3, 5);
                    doorScript.ApplyDamage(loopDamage, true, hit[0].transform.position, gameObject);
                }

                // Smoke at a target impact drifts back along the pellet, while wall hits send
                // smoke onward and sparks back.
                CreateSmokeAndTrail(localEndPointPosition, -1f*shootingDir, 3);
                Debug.DrawLine(bossBehavior.armEndpoint.position, localEndPointPosition);
                return;
            }
            Collider2D[] wallHit = Physics2D.OverlapPointAll(localEndPointPosition, wallLayer);
            if (wallHit.Length > 0)
            {
                CreateSmokeAndTrail(localEndPointPosition, shootingDir, 3);
                CreateSparks(localEndPointPosition, -1f * shootingDir, 3, 5);
                Debug.DrawLine(bossBehavior.armEndpoint.position, localEndPointPosition);
                return;
            }

            Debug.DrawLine(bossBehavior.armEndpoint.position, localEndPointPosition);

            localEndPointPosition += shootingDir * distBetweenDamageChecks;
        }
    }

    //Creates a smokeAndTrail behind us like a boss. With how parenting is set up we don't need to worry about the shooting arm moving.
    public void CreateSmokeAndTrail(Vector3 position, Vector2 direction, int num)
    {
        //*I'm aware this should probably be written in the smokePooling controller, I just didn't do it because it was the cherry on top
        for (int x = 0; x < num; x++)
        {
            // Each particle is jittered up to 0.15 units on both axes, takes the shooter's
            // rotation and is pushed in the given direction.
            float offsetX = UnityEngine.Random.Range(-0.15f, 0.15f);
            float offsetY = UnityEngine.Random.Range(-0.15f, 0.15f);
            GameObject sp = Instantiate(smokeParticle, new Vector2(position.x + offsetX, position.y + offsetY), transform.rotation);
            FlintlockSmokeParticleBehavior fpb = sp.GetComponent<FlintlockSmokeParticleBehavior>();
            fpb.AddForceDirection(direction);
        }
    }

    public void CreateSparks(Vector2 position, Vector2 direction, int numMin, int numMax)
    {
        // Integer Range excludes the maximum, so (3, 5) spawns 3 or 4 sparks. Each spark's force
        // is the scaled direction plus a random offset of -70 to 69 on each axis, and a null from
        // the factory is skipped.
        int quantity = UnityEngine.Random.Range(numMin, numMax);
        for (int x = 0; x < quantity; x++)
        {
            SparkBehavior sparks = ParticleFactory.GetParticle(position, ParticleType.SPARK_BODY) as SparkBehavior;

            if (sparks != null)
            {
                Vector2 shootAngleOffset = new Vector2(UnityEngine.Random.Range(-70, 70), UnityEngine.Random.Range(-70, 70));
                sparks.AddForce(shootAngleOffset + (direction * sparkForceMagnitude));
            }
        }
    }

    private void MuzzleFlash()
    {
        this.muzzleFlashAnimator.Play("MuzzleFlashFlash");
    }

    private void RenderLines()
    {
        foreach(ShotBehavior line in lineRenderers)
        {
            line.Animate();
        }
    }
}
