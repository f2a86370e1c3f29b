/*
 * Fires a short-range rivet that both repairs and damages. Each Action starts the inherited shoot
 * cooldown, schedules ResetReload after reloadTime, plays both sounds, and sends the network
 * command for the local player. It then kicks the arm and probes along the barrel until the first
 * tagged collider. Break and Dent targets receive repairDamage plus the repair booster, while
 * InteractableWall and InteriorEnemy targets receive damage plus the damage booster. Every hit
 * spawns reversed smoke, and terrain tags add sparks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Steamworks;

public class RivetGunBehavior : WeaponParent {

	public int damage = 1;
	/// <summary>
	/// Amount passed to ApplyDamage for Break and Dent targets, with GlobalStats.repairBooster
	/// added on top.
	/// </summary>
	public int repairDamage = 1;
    public int distance = 4;
    [Range(-360,360)]
    public float kickBackAmount = 7;
    public Transform flintlockEnd;
    public float delta_distance = .03f;
    public float sparkForceMagnitude = 5f;

    public AudioSource shootSound;
    public AudioSource reloadSound;


    private HashSet<string> sparkInteractableObjects = new HashSet<string>(){
        "InteractableWall", "InteractableGround", "Ground","Wall","GroundAngle"
    };

    /// <summary>
    /// Break and Dent count as hit targets here but are not in sparkInteractableObjects, so a
    /// repair stops the rivet with smoke only.
    /// </summary>
    protected override HashSet<string> SetInteractableObjects(){
        return new HashSet<string>(){
            "InteriorEnemy",
            "InteractableWall", "InteractableGround", "Ground", "Wall","GroundAngle",
            "Break","Dent",
        };
    }

    public override void Action(){
        if(shootReady){            
            // There is no magazine count: every shot that passes the shootReady check also
            // schedules ResetReload after reloadTime.
            ResetShoot();

            Invoke("ResetReload", reloadTime);
            shootSound.pitch = Random.Range(1.1f,.85f);
            shootSound.Play();
            reloadSound.pitch = Random.Range(1.05f,.9f);
            reloadSound.Play();

            //networking
            if(isMyPlayer){
                NetworkManagerBehavior.myPlayerNetworking.CallCmdShootRivetGun(NetworkManagerBehavior.myLocalPlayer); 
            }
            // Cos and sin of the z rotation give the barrel direction, and the sign of
            // localScale.x reverses it for a mirrored weapon. Normalize keeps each probe step at
            // delta_distance units.
            Vector3 shootDir = new Vector3(transform.localScale.x*Mathf.Cos(transform.rotation.eulerAngles.z*Mathf.Deg2Rad), transform.localScale.x*Mathf.Sin(transform.rotation.eulerAngles.z*Mathf.Deg2Rad),0);
            shootDir.Normalize();
            int numSmoke = 11;
            CreateSmoke(flintlockEnd.position,shootDir, numSmoke);
            ArmKickBack();
            

            Collider2D[] colls;

            // With the default distance of 4 and step of 0.03, this probes about 134 points.
            for(float d = 0; d <= distance; d += delta_distance){
                Vector2 pos = flintlockEnd.position+shootDir*d;
                colls = Physics2D.OverlapPointAll(pos);
                
                foreach(Collider2D coll in colls){
                    // Null colliders are skipped before their tag is read.
                    if(coll != null && coll.gameObject.activeSelf && cbs.Contains(coll.gameObject.tag)){

                        //repair dents on player controlled walls
                        if(coll.gameObject.tag == "Break"){
                            // Repair and damage here don't check isMyPlayer; the flag is passed on
                            // to ApplyDamage instead.
                            coll.gameObject.GetComponent<IDamageable>().ApplyDamage(repairDamage+GlobalStats.repairBooster, isMyPlayer, (Vector3)pos,gameObject,false);
                        }

                        if(coll.gameObject.tag == "Dent"){
                            coll.gameObject.GetComponent<IDamageable>().ApplyDamage(repairDamage+GlobalStats.repairBooster, isMyPlayer, (Vector3)pos,gameObject,false);

                        }
                    
                        
                        if(coll.gameObject.tag == "InteractableWall"){
                            coll.gameObject.GetComponent<IDamageable>().ApplyDamage(damage+GlobalStats.damageBooster, isMyPlayer, (Vector3)pos,gameObject,false);
                        }
                        

                        // Colliders attached to the shooter are ignored. When the hit child has no
                        // IDamageable, the root's component is used, and colliders whose name
                        // contains "door" are never damaged.
                        if(coll.gameObject.tag == "InteriorEnemy" && !IsAttachedToSelf(coll.gameObject)){
                            IDamageable iDamageable = coll.gameObject.GetComponent<IDamageable>();
                            if(iDamageable == null){
                                iDamageable = coll.transform.root.GetComponent<IDamageable>();
                            }
                            if(iDamageable != null  && !coll.name.Contains("door")){
                                iDamageable.ApplyDamage(damage+GlobalStats.damageBooster, isMyPlayer, (Vector3)pos,gameObject,false);
                            }
                        }
                        CreateSmoke(pos,shootDir*-1, 3);

                        if(sparkInteractableObjects.Contains(coll.gameObject.tag)){
                            CreateSparks(pos, shootDir*-1, 3,5);
                        }

                        // Stops the whole Action at the first accepted collider, so one rivet
                        // affects at most one object.
                        return;
                    }
                }
            }
        }
    }

    public void CreateSparks(Vector2 position, Vector2 direction,int numMin, int numMax){
        // The integer range excludes the upper bound, so (3,5) yields 3 or 4 sparks.
        int randomStat = Random.Range(numMin,numMax);
        for(int i=0; i<randomStat; i++) {
            

            
            SparkBehavior shad =  ParticleFactory.GetParticle((Vector3)position,ParticleType.SPARK_BODY) as SparkBehavior;
            if(shad != null){
                Vector2 randomImpellingVector = new Vector2(Random.Range(-70,70), Random.Range(-70,70));
                shad.AddForce((Vector3)randomImpellingVector+(Vector3)direction*sparkForceMagnitude);
            }
        }
    }

    public void CreateSmoke(Vector3 position, Vector2 direction, int num){
        for(int i = 0; i < num; i++){
            
            // Each smoke puff is offset by up to 0.15 units on each axis so the puffs don't stack.
            float wobbleX = Random.Range(-.15f, .15f);
            float wobbleY = Random.Range(-.15f,.15f);
            GameObject smokeParticleList = Instantiate(smokeParticle, new Vector2((position.x+wobbleX),(position.y+wobbleY)), transform.rotation);

            FlintlockSmokeParticleBehavior smk = smokeParticleList.GetComponent<FlintlockSmokeParticleBehavior>();
            
            smk.AddForceDirection(direction);

        }
    }

    
    void ArmKickBack(){
        Vector3 temp = arm.transform.localRotation.eulerAngles;
        
        // Adds kickBackAmount degrees to the arm's local z on each shot.
        Vector3 temp2 = new Vector3(temp.x,temp.y,(temp.z+kickBackAmount));
        arm.transform.localEulerAngles = temp2;
    }

    public override ArmInteraction GetArmInteraction() {
        return ArmInteraction.aim;
    }
}
