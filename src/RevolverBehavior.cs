/*
 * Fires a hitscan revolver shot: each Action either spends a round or starts a timed reload, then
 * plays sound and smoke, kicks the arm, and steps along the barrel direction probing points until
 * it meets a tagged collider. The shot direction comes from the weapon's z rotation, and the sign
 * of localScale.x flips it when the weapon is mirrored. Only the owning player's copy sends the
 * network command and applies damage, while every copy spawns impact smoke and sparks. ResetReload
 * runs through Invoke, so shootReady_t stays false for reloadTime_t seconds.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Steamworks;

public class RevolverBehavior: WeaponParent
{
    public int damage;
    public int distance;
    [Range(-360,360)]
    public float kickBackAmount = 8;
    public Transform flintlockEnd;
    public float delta_distance = .03f;
    public float sparkForceMagnitude = 5f;
    public float reloadTime_t = 1.5f;
    
    
    public bool shootReady_t = true;
    /// <summary>
    /// Rounds left. Action spends one per shot while at least 2 remain, so from 6, five shots bring
    /// it to 1 and the sixth call starts a reload instead.
    /// </summary>
    int ammo = 6;
    
    public AudioSource shootSound;
    public AudioSource reloadSound;
    
    public ShotBehavior myShotTrail;

    Animator muzzleAnim;
    /// <summary>
    /// Tags that also throw sparks on impact. InteriorEnemy is not among them, so enemy hits only
    /// get smoke.
    /// </summary>
    private HashSet<string> sparkInteractableObjects = new HashSet<string>(){
        "InteractableWall", "InteractableGround", "Ground","Wall","GroundAngle"
    };

    protected override HashSet<string> SetInteractableObjects(){
        return new HashSet<string>(){
            "InteriorEnemy",
            "InteractableWall", "InteractableGround", "Ground", "Wall","GroundAngle"
        };
    }

    public override void Action(){
        if(shootReady_t){//is about to shoot
            if(ammo < 2){//and is about to reload
                shootReady_t = false; //then reload is activated
                Invoke("ResetReload", reloadTime_t);
                // Random.Range accepts its bounds in either order, giving a pitch between 0.9 and
                // 1.05.
                reloadSound.pitch = Random.Range(1.05f,.9f);
                reloadSound.Play();
            }
            else{//is just shooting
                ammo -= 1;
                shootSound.pitch = Random.Range(1.1f, .85f);
                shootSound.Play();
                MuzzleFlash();
            }
            
            //networking
            if(isMyPlayer){
                NetworkManagerBehavior.myPlayerNetworking.CallCmdShootRevolver(NetworkManagerBehavior.myPlayerID); 
            }
            // Example: a z rotation of 90 with localScale.x of -1 gives (0,-1,0), so the mirrored
            // weapon points down instead of up.
            Vector3 shootDir = new Vector3(transform.localScale.x*Mathf.Cos(transform.rotation.eulerAngles.z*Mathf.Deg2Rad), transform.localScale.x*Mathf.Sin(transform.rotation.eulerAngles.z*Mathf.Deg2Rad),0);
            shootDir.Normalize();
            int numSmoke = 11;
            CreateSmokeAndTrail(flintlockEnd.position,shootDir, numSmoke);
            ArmKickBack();
            

            Collider2D[] colls;

            // Probes a point every delta_distance units out to distance; with distance 10 and the
            // default 0.03, that is about 334 OverlapPointAll calls per shot.
            for(float d = 0; d <= distance; d += delta_distance){
                Vector2 pos = flintlockEnd.position+shootDir*d;
                colls = Physics2D.OverlapPointAll(pos);
                
                foreach(Collider2D coll in colls){
                    if(coll.gameObject.activeSelf && cbs.Contains(coll.gameObject.tag)){

                        // Damage is applied only on the owning player's instance and never to
                        // colliders attached to the shooter; other copies just show the effects.
                        if(isMyPlayer && !IsAttachedToSelf(coll.gameObject)){
                            IDamageable iDamageable = coll.gameObject.GetComponent<IDamageable>();
                            // An enemy collider may sit on a child without IDamageable, so the
                            // lookup falls back to the hierarchy root.
                            if(iDamageable == null && coll.gameObject.tag == "InteriorEnemy"){
                                iDamageable = coll.transform.root.GetComponent<IDamageable>();
                            }
                            if(iDamageable != null && !coll.name.Contains("door")){
                                iDamageable.ApplyDamage(damage+GlobalStats.damageBooster, isMyPlayer, (Vector3)pos,gameObject,true);
                            }
                        }
                        CreateSmokeAndTrail(pos,shootDir*-1, 3);

                        if(sparkInteractableObjects.Contains(coll.gameObject.tag)){
                            CreateSparks(pos, shootDir*-1, 3,5);
                        }

                        // Returning ends the whole Action at the first qualifying collider, so a
                        // shot never passes through anything.
                        return;
                    }
                }
            }
        }
    }

    void ResetReload(){
        shootReady_t = true;
        ammo = 6;
    }

    public void CreateSparks(Vector2 position, Vector2 direction,int numMin, int numMax){
        // Integer Random.Range excludes the maximum, so (3,5) spawns 3 or 4 sparks.
        int randomStat = Random.Range(numMin,numMax);
        for(int i=0; i<randomStat; i++) {
            

            
            SparkBehavior shad =  ParticleFactory.GetParticle((Vector3)position,ParticleType.SPARK_BODY) as SparkBehavior;
            if(shad != null){
                // Each component is an integer from -70 to 69, which outweighs the push of
                // sparkForceMagnitude times a unit direction.
                Vector2 randomImpellingVector = new Vector2(Random.Range(-70,70), Random.Range(-70,70));
                shad.AddForce((Vector3)randomImpellingVector+(Vector3)direction*sparkForceMagnitude);
            }
        }
    }

    public void CreateSmokeAndTrail(Vector3 position, Vector2 direction, int num){
        // The trail animates on every call, including the impact call made from Action.
        myShotTrail.Animate();


        for(int i = 0; i < num; i++){
            
            float wobbleX = Random.Range(-.15f, .15f);
            float wobbleY = Random.Range(-.15f,.15f);
            GameObject smokeParticleList = Instantiate(smokeParticle, new Vector2((position.x+wobbleX),(position.y+wobbleY)), transform.rotation);

            FlintlockSmokeParticleBehavior smk = smokeParticleList.GetComponent<FlintlockSmokeParticleBehavior>();
            
            smk.AddForceDirection(direction);

        }
    }

    void ArmKickBack(){
        // Adds kickBackAmount degrees to the arm's local z on each shot; nothing here rotates it
        // back.
        Vector3 temp = arm.transform.localRotation.eulerAngles;
        
        Vector3 temp2 = new Vector3(temp.x,temp.y,(temp.z+kickBackAmount));
        arm.transform.localEulerAngles = temp2;
    }

    public override ArmInteraction GetArmInteraction() {
        return ArmInteraction.aim;
    }

    public void MuzzleFlash(){
        // Looked up on each flash, taking the first Animator found on this object or its children.
        muzzleAnim = GetComponentInChildren<Animator>();
        muzzleAnim.Play("MuzzleFlashFlash");
    }
}
