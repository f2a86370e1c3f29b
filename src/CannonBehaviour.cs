/*
 * Drives a networked submarine cannon that stays pinned to a weapon point on the submarine and
 * turns from console input with damped angular velocity. It fires torpedoes or hitscan bullets,
 * shotgun spreads, sniper shots and harpoons, depending on the linked weapons console's ammo type.
 * Local input goes through Shoot or HoldShoot, which check power and a cooldown before calling
 * CmdShoot on the server. The server spawns torpedoes or relays ClientRpc calls, so every client
 * draws the shot while only the server applies damage. Rotation is shared by a coroutine that
 * sends angle and velocity up a Command and back down a ClientRpc. The links to the torpedo
 * controller and both consoles arrive as synced GameObjects, and hooks, RigSyncedRefs and
 * RequestSetAllRefs turn them into component references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

[NetworkSettings(channel = 1, sendInterval = 0.1f)]
public partial class CannonBehaviour : NetworkBehaviour, IExteriorWeapon
{
    /// <summary>
    /// Raised from OnDisable with this cannon's netId, but only while the game is still running and
    /// the client is connected. AllEventsNull and ClearAllStatics reset the event to null when the
    /// game ends.
    /// </summary>
    public delegate void CannonDestructionEvent(uint cannonNetID);
    public static event CannonDestructionEvent OnCannonDestroyed;

    /// <summary>
    /// Damage and knockback for each hitscan ammo type. The submarine push values are recoil forces
    /// that CmdShoot applies to the submarine's Rigidbody2D opposite to the cannon's facing.
    /// </summary>
    [Header("Shooting Options")]
    public int shootDamage = 5;
    public int sniperShootDamage = 12;
    public int harpoonShootDamage = 8;
    public float enemyPushForce = 700.0f;
    public float sniperEnemyPushForce = 1400.0f;
    public float harpoonEnemyPushForce = 1100.0f;
    /// <summary>
    /// Has no initializer, so basic bullets cause no recoil unless a value is set in the inspector.
    /// </summary>
    public float basicBulletSubmarinePushForce;
    public float sniperBulletSubmarinePushForce = 0.1f;
    public float shotgunBulletSubmarinePushForce = 0.1f;
    public float harpoonBulletSubmarinePushForce = 0.1f;
    /// <summary>
    /// Degrees between neighbouring shotgun pellets, centred on the cannon's facing.
    /// </summary>
    [Range(0, 360)]
    public float shotgunAngleSpread = 5;
    /// <summary>
    /// Degrees each duplicated torpedo is turned away from the facing: the first by minus this
    /// value, the second by plus it.
    /// </summary>
    [Range(0, 360)]
    public float duplicatorAngleSpread = 5;
    /// <summary>
    /// Half-width of the random velocity range given to rock particles spawned where a shot hits.
    /// </summary>
    public float forceRange = 125f;

    /// <summary>
    /// Length of a basic or shotgun hitscan path in world units. The sniper uses 1.7 times this
    /// value.
    /// </summary>
    public float shootDistance = 3.0f;
    /// <summary>
    /// Step length of the hitscan march. With the defaults 3.0 / 0.05, a basic shot tests 60 steps
    /// and leaves a bubble at each step it passes.
    /// </summary>
    public float checkDistance = 0.05f;

    /// <summary>
    /// Values copied onto every bubble particle that ShootOnPath leaves along a shot's path.
    /// </summary>
    public float bubbleDisappearRate = 0.4f;
    public float bubbleShrinkRate = 1.0f;
    public float bubbleVerticalVelocity = 0.5f;
    public float bubbleMinSize = 0.35f;

    /// <summary>
    /// Layer names, not tags, that stop a shot. ShootOnPath looks each hit collider's layer up with
    /// LayerMask.LayerToName.
    /// </summary>
    public HashSet<string> bulletInteractableObjects = new HashSet<string>
    {
        "ExteriorEnemy",
        "ExteriorColliders"
    };

    /// <summary>
    /// Base cooldowns in seconds for each hitscan ammo type. CalculateAdjustedWaitTime shortens
    /// them with upgrades and power.
    /// </summary>
    [Header("How long you must wait between shots")]
    public float fireBulletWaitTime = 0.5f;
    public float fireShotgunWaitTime = 1.0f;
    public float fireSniperWaitTime = 1.0f;
    public float fireHarpoonWaitTime = 0.65f;
    /// <summary>
    /// Number of pellets per shotgun blast. RpcShootShotgunBullet loops over this count.
    /// </summary>
    [Range(1, 10)]
    public int numShotgunShots = 3;

    public TorpedoTubeController torpedoController;
    public WeaponsPowerConsoleBehavior powerConsole;
    public WeaponsConsoleBehavior myConsole;
    private Rigidbody2D submarinePhys;
    /// <summary>
    /// Cooldown gate for hitscan ammo. Shoot and HoldShoot clear it after firing, and an Invoke of
    /// ResetCanFireBasicBullet sets it again after the adjusted wait.
    /// </summary>
    private bool canFireBullet = true;

    /// <summary>
    /// Base rotation acceleration. GetNewVelocity multiplies it by the frame delta.
    /// </summary>
    [SyncVar]
    public float AngularAccel = 4.09f;
    /// <summary>
    /// Degrees the cannon turns each physics step. ApplyUp and ApplyDown change it, and FixedUpdate
    /// damps it.
    /// </summary>
    public float angularVel = 0.0f;
    /// <summary>
    /// Last velocity received from the authoritative side. Non-authority copies drive their
    /// rotation from it while a player is on the console.
    /// </summary>
    private float syncAngularVel = 0.0f;

    /// <summary>
    /// Damping divisor. Each fixed step removes angularVel / divideAmount, so with 32 the velocity
    /// keeps 31/32 of itself per step.
    /// </summary>
    [SyncVar]
    public float divideAmount = 32;

    /// <summary>
    /// Distance from the cannon's pivot to the muzzle, where torpedoes spawn and hitscan paths
    /// start.
    /// </summary>
    public float rad = 4.8f;
    /// <summary>
    /// Recoil force applied to the submarine for each torpedo volley.
    /// </summary>
    public float force = 85000.0f;
    public float currAngle = 0f;
    public float parentAngle = 0f;
    private float prevScale = 1f;

    /// <summary>
    /// Polar offset of the cannon from the submarine: r is the distance and angle0 is the Atan2
    /// angle in radians. Both are set in SetStartDifsAndAngles.
    /// </summary>
    [SyncVar]
    public float r;
    [SyncVar]
    private float angle0;
    /// <summary>
    /// Index into GameControllerBehavior.ExteriorWeaponPoints. GetPosition snaps the cannon to that
    /// point every frame.
    /// </summary>
    [SyncVar]
    public int indexOfWeaponPoint;
    /// <summary>
    /// The hooks run on clients when these synced objects change, and turn each GameObject into the
    /// matching component reference.
    /// </summary>
    [SyncVar(hook = "SetTorpedoController")]
    public GameObject syncTorpedoController;
    [SyncVar(hook = "SetPowerConsole")]
    public GameObject syncPowerConsole;
    [SyncVar(hook = "SetMyConsole")]
    public GameObject syncMyConsole;
    /// <summary>
    /// Network ids read in the initial state for the three synced GameObjects. PreStartClient
    /// resolves them once the client's objects exist.
    /// </summary>
    private NetworkInstanceId ___syncTorpedoControllerNetId;
    private NetworkInstanceId ___syncPowerConsoleNetId;
    private NetworkInstanceId ___syncMyConsoleNetId;
    private GameObject submarine;
    private GameObject bulletPath;
    private Vector3 rotateVector;
    public GameObject torpedo;
    public GameObject harpoonPrefab;
    /// <summary>
    /// Default offsets from the submarine. SetStartDifsAndAngles overwrites them with the measured
    /// offset once the submarine exists.
    /// </summary>
    public float xDif0 = 5.3f;
    public float yDif0 = -3.3f;

    public AudioSource rotationSound;
    public AudioSource bulletSound;
    public AudioSource sniperBulletSound;
    public AudioSource shotgunBulletSound;
    public AudioSource harpoonSound;

    /// <summary>
    /// A child object that serves as the template for shot visuals. ShootOnPath instantiates copies
    /// of it at its current position and rotation.
    /// </summary>
    private ShotBehavior myShotRenderer; //The bullet prefab
    private Animator myAnimator;

    /// <summary>
    /// Cached in Start so OnDisable can report which cannon was destroyed.
    /// </summary>
    private uint myNetId;

    /// <summary>
    /// Scene UI element that shows a spent bullet for every non-harpoon hitscan shot.
    /// </summary>
    private BulletSpawn bulletUISpawn;

    void Awake()
    {
        // Throws if no ShotBehavior child exists, because the gameObject of the result is read at
        // once.
        myShotRenderer = GetComponentInChildren<ShotBehavior>();
        bulletPath = myShotRenderer.gameObject;
        myAnimator = GetComponent<Animator>();
        bulletUISpawn = FindObjectOfType<BulletSpawn>();
    }

    void Start()
    {
        // If the submarine is not known yet, FindSubmarine keeps retrying through Invoke until
        // GameControllerBehavior.submarine is set.
        if (submarine != null)
        {
            submarinePhys = submarine.GetComponent<Rigidbody2D>();
        }
        else
        {
            FindSubmarine();
        }

        rotateVector = new Vector3(0, 0, 0);

        SetStartDifsAndAngles();

        // These subscriptions are removed in OnDisable. Mid-game joins re-send the references, and
        // a game end clears the static destruction event.
        PlayerNetworking.PlayerJoinedMidgame += RequestSetAllRefs;
        NetworkManagerBehavior.OnGameEndEarly += AllEventsNull;
        NetworkManagerBehavior.OnGameOver += AllEventsNull;

        // Started by name, so the StopAllCoroutines call in OnDisable can end its infinite loop.
        StartCoroutine("SyncAngleAndVel");

        myNetId = GetComponent<NetworkIdentity>().netId.Value;
    }

    private void AllEventsNull()
    {
        ClearAllStatics();
    }

    public static void ClearAllStatics()
    {
        OnCannonDestroyed = null;
    }

    /// <summary>
    /// Runs every frame and fills any missing component reference from its synced GameObject. This
    /// covers copies where a hook did not run or a reference was lost.
    /// </summary>
    private void RigSyncedRefs()
    {
        if(torpedoController == null && syncTorpedoController != null)
        {
            torpedoController = syncTorpedoController.GetComponent<TorpedoTubeController>();
        }
        if(powerConsole == null && syncPowerConsole != null)
        {
            powerConsole = syncPowerConsole.GetComponent<WeaponsPowerConsoleBehavior>();
        }
        if(myConsole == null && syncMyConsole != null)
        {
            myConsole = syncMyConsole.GetComponent<WeaponsConsoleBehavior>();
        }
    }

    /// <summary>
    /// Hook for syncTorpedoController. Writing through the Network property stores the object, and
    /// the setter's guard keeps it from calling this hook again. A null object or one without the
    /// component is only logged.
    /// </summary>
    private void SetTorpedoController(GameObject go)
    {
        if(go != null)
        {
            NetworksyncTorpedoController = go;
            TorpedoTubeController tempTTubeController = go.GetComponent<TorpedoTubeController>();
            if (tempTTubeController != null)
            {
                torpedoController = tempTTubeController;
                return;
            }
        }
        Debug.LogError("Failed to rig torpedoController in CannonBehavior.SetTorpedoController()");
    }

    /// <summary>
    /// Same pattern as SetTorpedoController, for the power console reference.
    /// </summary>
    private void SetPowerConsole(GameObject go)
    {
        if (go != null)
        {
            NetworksyncPowerConsole = go;
            WeaponsPowerConsoleBehavior tempWpcBehavior = go.GetComponent<WeaponsPowerConsoleBehavior>();
            if (tempWpcBehavior != null)
            {
                powerConsole = tempWpcBehavior;
                return;
            }
        }
        Debug.LogError("Failed to rig powerConsole in CannonBehavior.SetPowerConsole()");
    }

    /// <summary>
    /// Same pattern as SetTorpedoController, for the weapons console that supplies ammo type and
    /// occupant.
    /// </summary>
    private void SetMyConsole(GameObject go)
    {
        if (go != null)
        {
            NetworksyncMyConsole = go;
            WeaponsConsoleBehavior tempWcBehavior = go.GetComponent<WeaponsConsoleBehavior>();
            if (tempWcBehavior != null)
            {
                myConsole = tempWcBehavior;
                return;
            }
        }
        Debug.LogError("Failed to rig myConsole in CannonBehavior.SetMyConsole()");
    }

    /// <summary>
    /// Measures the cannon's offset from the submarine. Example: an offset of (3, 4) gives r = 5
    /// and angle0 ≈ 0.927 radians. While the submarine is missing, it retries every 0.1 seconds.
    /// </summary>
    private void SetStartDifsAndAngles()
    {
        if (GameControllerBehavior.submarine != null)
        {
            xDif0 = this.transform.position.x - GameControllerBehavior.submarine.transform.position.x;
            yDif0 = this.transform.position.y - GameControllerBehavior.submarine.transform.position.y;
            angle0 = Mathf.Atan2(yDif0, xDif0);
            r = Mathf.Sqrt(sqr(xDif0) + sqr(yDif0));
        }
        else
        {
            Invoke("SetStartDifsAndAngles", 0.1f);
        }
    }

    /// <summary>
    /// Looks the tube controller up by object name and retries every 0.5 seconds until it is found.
    /// </summary>
    private void FindTorpedoController()
    {
        GameObject tempGameObject = GameObject.Find("obj_TorpedoTubeController");
        if (tempGameObject != null)
        {
            torpedoController = tempGameObject.GetComponent<TorpedoTubeController>();
        }
        else
        {
            Invoke("FindTorpedoController", 0.5f);
        }
    }

    /// <summary>
    /// Teardown. The whole body is wrapped in a try, so if any step throws, the remaining steps are
    /// skipped and the exception is discarded.
    /// </summary>
    private void OnDisable()
    {
        try
        {
            // Skips the event during game end or game over, and when the client is not connected,
            // so listeners do not react to scene teardown.
            if (OnCannonDestroyed != null && !NetworkManagerBehavior.firedOnGameEndEvent && !NetworkManagerBehavior.gameOverFired &&
            NetworkManager.singleton.IsClientConnected())
            {
                OnCannonDestroyed(myNetId);
            }
            GameControllerBehavior.cannon = null;

            // Stops the pending retry loops (FindSubmarine, SetStartDifsAndAngles,
            // FindTorpedoController) and any pending cooldown reset.
            CancelInvoke();
            StopAllCoroutines();

            PlayerNetworking.PlayerJoinedMidgame -= RequestSetAllRefs;
            NetworkManagerBehavior.OnGameEndEarly -= AllEventsNull;
            NetworkManagerBehavior.OnGameOver -= AllEventsNull;
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Retries every 0.298 seconds until the game controller exposes the submarine, then caches its
    /// Rigidbody2D for recoil.
    /// </summary>
    private void FindSubmarine()
    {
        if (GameControllerBehavior.submarine != null)
        {
            submarine = GameControllerBehavior.submarine;
            submarinePhys = submarine.GetComponent<Rigidbody2D>();
        }
        else
        {
            Invoke("FindSubmarine", 0.298f);
        }
    }

    private static float sqr(float x) { return x * x; }

    /// <summary>
    /// Order matters here: references are rigged first, so SetAnimation and the chat check can read
    /// the console in the same frame.
    /// </summary>
    void Update()
    {
        RigSyncedRefs();
        // While the local player operating the weapons is typing in chat, any rotation sound is
        // cut. ApplyUp and ApplyDown also ignore input in that state.
        if (hasAuthority && GameControllerBehavior.playerInWeapons == NetworkManagerBehavior.myLocalPlayer && ChatBoxSwitch.isChatting)
        {
            if (rotationSound.isPlaying)
            {
                rotationSound.Stop();
            }
        }
        GetPosition();
        SetAnimation();
    }

    /// <summary>
    /// Sets exactly one of six animator bools to match the console's ammo type, and clears the
    /// others. SNIPER maps to the RIFLE parameter. An ammo type not listed leaves the bools
    /// unchanged.
    /// </summary>
    private void SetAnimation()
    {
        if(myConsole != null)
        {
            switch (myConsole.currentAmmoType)
            {
                case WeaponsConsoleBehavior.AmmoType.BULLET:
                    myAnimator.SetBool("BULLET", true);
                    myAnimator.SetBool("TORPEDO", false);
                    myAnimator.SetBool("HARPOON", false);
                    myAnimator.SetBool("MINE", false);
                    myAnimator.SetBool("SHOTGUN", false);
                    myAnimator.SetBool("RIFLE", false);
                    break;
                case WeaponsConsoleBehavior.AmmoType.TORPEDO:
                    myAnimator.SetBool("BULLET", false);
                    myAnimator.SetBool("TORPEDO", true);
                    myAnimator.SetBool("HARPOON", false);
                    myAnimator.SetBool("MINE", false);
                    myAnimator.SetBool("SHOTGUN", false);
                    myAnimator.SetBool("RIFLE", false);
                    break;
                case WeaponsConsoleBehavior.AmmoType.HARPOON:
                    myAnimator.SetBool("BULLET", false);
                    myAnimator.SetBool("TORPEDO", false);
                    myAnimator.SetBool("HARPOON", true);
                    myAnimator.SetBool("MINE", false);
                    myAnimator.SetBool("SHOTGUN", false);
                    myAnimator.SetBool("RIFLE", false);
                    break;
                case WeaponsConsoleBehavior.AmmoType.MINE:
                    myAnimator.SetBool("BULLET", false);
                    myAnimator.SetBool("TORPEDO", false);
                    myAnimator.SetBool("HARPOON", false);
                    myAnimator.SetBool("MINE", true);
                    myAnimator.SetBool("SHOTGUN", false);
                    myAnimator.SetBool("RIFLE", false);
                    break;
                case WeaponsConsoleBehavior.AmmoType.SHOTGUN:
                    myAnimator.SetBool("BULLET", false);
                    myAnimator.SetBool("TORPEDO", false);
                    myAnimator.SetBool("HARPOON", false);
                    myAnimator.SetBool("MINE", false);
                    myAnimator.SetBool("SHOTGUN", true);
                    myAnimator.SetBool("RIFLE", false);
                    break;
                case WeaponsConsoleBehavior.AmmoType.SNIPER:
                    myAnimator.SetBool("BULLET", false);
                    myAnimator.SetBool("TORPEDO", false);
                    myAnimator.SetBool("HARPOON", false);
                    myAnimator.SetBool("MINE", false);
                    myAnimator.SetBool("SHOTGUN", false);
                    myAnimator.SetBool("RIFLE", true);
                    break;
            }
        }
    }

    /// <summary>
    /// Every frame, moves the cannon onto its assigned weapon point. The bounds and null checks
    /// leave the cannon where it is if the list or index is not ready. If the submarine is unknown,
    /// it only tries to fetch it this frame.
    /// </summary>
    void GetPosition()
    {
        if (submarine != null)
        {
            if (GameControllerBehavior.ExteriorWeaponPoints != null && indexOfWeaponPoint >= 0 && indexOfWeaponPoint < GameControllerBehavior.ExteriorWeaponPoints.Count && GameControllerBehavior.ExteriorWeaponPoints[indexOfWeaponPoint] != null)
            {
                GameObject weaponPoint = (GameObject)GameControllerBehavior.ExteriorWeaponPoints[indexOfWeaponPoint];
                this.transform.position = weaponPoint.transform.position;
            }
        }
        else
        {
            submarine = GameControllerBehavior.submarine;
            if (submarine != null)
            {
                submarinePhys = submarine.GetComponent<Rigidbody2D>();
            }
        }
    }

    /// <summary>
    /// When the current state on layer 0 is past 95% of its normalized time and not in a
    /// transition, copies the absolute x scale of the submarine. This keeps the cannon sized with
    /// the submarine without mirroring it.
    /// </summary>
    void LateUpdate()
    {
        if (submarine != null && myAnimator != null)
        {
            AnimatorStateInfo animatorInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
            if (!myAnimator.IsInTransition(0) && myAnimator.speed > 0)
            {
                if (animatorInfo.normalizedTime > 0.95f)
                {
                    float subXScale = Mathf.Abs(submarine.transform.localScale.x);
                    Vector3 newScale = new Vector3(subXScale, transform.localScale.y, 1);
                    transform.localScale = newScale;
                }
            }
        }
    }

    /// <summary>
    /// Damping runs before the sync overwrite. On a non-authority copy with a player on the
    /// console, the received velocity replaces the local one outright.
    /// </summary>
    void FixedUpdate()
    {
        angularVel -= angularVel / divideAmount;

        if (!hasAuthority)
        {
            if (myConsole != null)
            {
                if (myConsole.playerOnConsole != null)
                {
                    angularVel = syncAngularVel;
                }
            }
        }

        // angularVel is in degrees per physics step. Example: 1.0 damps to 0.96875 and the cannon
        // turns by that amount this step.
        transform.Rotate(0, 0, angularVel);
    }

    /// <summary>
    /// Runs on the server. A torpedo volley is chosen whenever the tube controller reports it can
    /// shoot or infinite ammo is on. Otherwise, hitscan ammo fires if there is power and the
    /// cooldown flag is set.
    /// </summary>
    [Command]
    public void CmdShoot()
    {
        if (torpedoController.CanShoot() || GlobalStats.infiniteAmmo)
        {
            int numTorpedoesToShoot = 1;
            // The duplicator upgrade doubles the volley to two torpedoes, turned by minus and plus
            // duplicatorAngleSpread degrees.
            if (GameControllerBehavior.subStats.duplicatorMod) numTorpedoesToShoot = 2;
            for(int i = 0; i < numTorpedoesToShoot; i++)
            {
                float tempCannonRotation = transform.localEulerAngles.z;

                float angleSpread = 0f;
                if(numTorpedoesToShoot > 1)
                {
                    if(i == 0)
                    {
                        angleSpread = -duplicatorAngleSpread;
                    }
                    else
                    {
                        angleSpread = duplicatorAngleSpread;
                    }
                }

                // Spawns the torpedo rad units out along the turned angle. Example: a rotation of
                // 90 with no spread puts it 4.8 units straight above the pivot.
                float newTorpX = transform.position.x + rad * Mathf.Cos((Mathf.PI / 180.0f) * (tempCannonRotation + angleSpread));
                float newTorpY = transform.position.y + rad * Mathf.Sin((Mathf.PI / 180.0f) * (tempCannonRotation + angleSpread));
                float newTorpZ = transform.position.z;

                Vector3 torpPosition = new Vector3(newTorpX, newTorpY, newTorpZ);

                GameObject tempTorpedoObject = Instantiate(torpedo, torpPosition, Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + angleSpread));
                // The torpedo's own behaviour is given its z angle, including the spread, and the
                // object is then spawned on all clients.
                tempTorpedoObject.GetComponent<ExternalTorpedoBehavior>().zRotation = transform.rotation.eulerAngles.z + angleSpread;
                NetworkServer.Spawn(tempTorpedoObject);
            }
            // Recoil points opposite the facing. Example: a rotation of 0 gives a push of (-85000,
            // 0) with the default force.
            float pushAngle = transform.localEulerAngles.z + 180;

            Vector2 pushVector = new Vector2(force * Mathf.Cos((Mathf.PI / 180.0f) * pushAngle), force * Mathf.Sin((Mathf.PI / 180.0f) * pushAngle));
            submarinePhys.AddForce(pushVector);

            // The server has already pushed its own Rigidbody2D. RpcPushSubmarine skips the
            // server, so a host does not push twice.
            RpcPushSubmarine(pushVector); //push player back
        }
        else if(torpedoController.powerConsole.powerAmount > 0 && canFireBullet)
        {
            // Each hitscan ammo type picks its recoil strength and sends a matching ClientRpc, so
            // every client draws the shot and runs the hit test.
            if (myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.BULLET || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SHOTGUN || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SNIPER || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.HARPOON)
            {
                float pushAngle = transform.localEulerAngles.z + 180;
                float pushForceMod = 0f;
                switch (myConsole.currentAmmoType)
                {
                    case (WeaponsConsoleBehavior.AmmoType.BULLET):
                        pushForceMod = basicBulletSubmarinePushForce;
                        RpcShootBullet();
                        break;
                    case (WeaponsConsoleBehavior.AmmoType.SNIPER):
                        pushForceMod = sniperBulletSubmarinePushForce;
                        RpcShootSniperBullet();
                        break;
                    case (WeaponsConsoleBehavior.AmmoType.SHOTGUN):
                        pushForceMod = shotgunBulletSubmarinePushForce;
                        RpcShootShotgunBullet();
                        break;
                    case (WeaponsConsoleBehavior.AmmoType.HARPOON):
                        pushForceMod = harpoonBulletSubmarinePushForce;
                        RpcShootHarpoon();
                        break;
                }
                
                // Hitscan recoil is applied only to the server's Rigidbody2D. Unlike the torpedo
                // branch, no Rpc follows.
                Vector2 pushVector = new Vector2(pushForceMod * Mathf.Cos((Mathf.PI / 180.0f) * pushAngle), pushForceMod * Mathf.Sin((Mathf.PI / 180.0f) * pushAngle));
                submarinePhys.AddForce(pushVector);
            }
        }
    }

    /// <summary>
    /// Runs on every client. Each one instantiates its own harpoon locally at the cannon's pose and
    /// gives it the harpoon damage and knockback values.
    /// </summary>
    [ClientRpc]
    private void RpcShootHarpoon()
    {
        GameObject newHarpoon = Instantiate(harpoonPrefab, transform.position, transform.rotation);
        newHarpoon.transform.position = transform.position;
        HarpoonBehavior harpoonBehavior = newHarpoon.GetComponent<HarpoonBehavior>();
        if (harpoonBehavior != null)
        {
            harpoonBehavior.Initialize(harpoonEnemyPushForce, harpoonShootDamage);
        }
        PlayHarpoonSound();
    }

    /// <summary>
    /// All three hitscan Rpcs use the cannon's current z rotation as the aim. The sniper shot
    /// reaches 1.7 times as far with stronger damage and push.
    /// </summary>
    [ClientRpc]
    private void RpcShootBullet()
    {
        PlayBulletSound();
        float angle = transform.localEulerAngles.z;
        ShootOnPath(angle, shootDamage, enemyPushForce, shootDistance);
    }

    [ClientRpc]
    private void RpcShootSniperBullet()
    {
        PlaySniperBulletSound();
        float angle = transform.localEulerAngles.z;
        ShootOnPath(angle, sniperShootDamage, sniperEnemyPushForce, shootDistance * 1.7f);
    }

    /// <summary>
    /// Fires numShotgunShots pellets centred on the facing. Example: 3 shots give offsets of -1, 0
    /// and 1 times shotgunAngleSpread, that is -5, 0 and +5 degrees. An even count is lopsided: 4
    /// gives -2, -1, 0 and 1.
    /// </summary>
    [ClientRpc]
    private void RpcShootShotgunBullet()
    {
        PlayShotgunBulletSound();
        int totalShots = 1;
        if(myConsole != null)
        {
            if(myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SHOTGUN)
            {
                totalShots = numShotgunShots;
            }
        }
        for(int i = 0; i < numShotgunShots; i++)
        {
            // Integer division here centres the offsets.
            int tempShot = i - totalShots / 2;
            float angle = transform.localEulerAngles.z + (shotgunAngleSpread * tempShot);
            ShootOnPath(angle, shootDamage, enemyPushForce, shootDistance);
        }
    }

    /// <summary>
    /// Each sound player randomizes the pitch between 0.9 and 1.15 on every shot, and logs an error
    /// instead of throwing when its AudioSource is unassigned.
    /// </summary>
    private void PlayHarpoonSound()
    {
        if (harpoonSound != null)
        {
            harpoonSound.pitch = UnityEngine.Random.Range(0.9f, 1.15f);
            harpoonSound.Play();
        }
        else
        {
            Debug.LogError("AudioSource harpoonSound was null when running CannonBehaviour.RpcShootHarpoon()");
        }
    }

    private void PlayBulletSound()
    {
        if (bulletSound != null)
        {
            bulletSound.pitch = UnityEngine.Random.Range(0.9f, 1.15f);
            bulletSound.Play();
        }
        else
        {
            Debug.LogError("AudioSource bulletSound was null when running CannonBehaviour.RpcShootBullet()");
        }
    }

    private void PlaySniperBulletSound()
    {
        if (sniperBulletSound != null)
        {
            sniperBulletSound.pitch = UnityEngine.Random.Range(0.9f, 1.15f);
            sniperBulletSound.Play();
        }
        else
        {
            Debug.LogError("AudioSource sniperBulletSound was null when running CannonBehaviour.RpcShootBullet()");
        }
    }

    private void PlayShotgunBulletSound()
    {
        if (shotgunBulletSound != null)
        {
            shotgunBulletSound.pitch = UnityEngine.Random.Range(0.9f, 1.15f);
            shotgunBulletSound.Play();
        }
        else
        {
            Debug.LogError("AudioSource shotgunBulletSound was null when running CannonBehaviour.RpcShootBullet()");
        }
    }

    /// <summary>
    /// Muzzle point rad units along the cannon's own rotation. Example: a rotation of 0 gives (x +
    /// 4.8, y). Spread angles are not applied here, so every shotgun pellet starts from the same
    /// point.
    /// </summary>
    private Vector3 CalculateShotPosition()
    {
        float newShotX, newShotY, newShotZ;
        float tempCannonRotation;

        tempCannonRotation = transform.localEulerAngles.z;
        newShotX = transform.position.x + rad * Mathf.Cos((Mathf.PI / 180.0f) * tempCannonRotation);
        newShotY = transform.position.y + rad * Mathf.Sin((Mathf.PI / 180.0f) * tempCannonRotation);
        newShotZ = transform.position.z;

        return new Vector3(newShotX, newShotY, newShotZ);
    }

    /// <summary>
    /// Hitscan march. It draws the shot visual, then steps from the muzzle in checkDistance
    /// increments and linecasts from the muzzle to each new point. The shot stops at the first
    /// interactable layer hit; otherwise it leaves a bubble at every step. Damage and knockback
    /// only happen on the server, while visuals run on every client.
    /// </summary>
    private void ShootOnPath(float angle, int damage, float pushForce, float shootDist)
    {
        Vector3 bulletPosition = CalculateShotPosition();
        if (bulletPath != null)
        {
            
            // Copies the child shot template at its current pose, then sets its rotation to the
            // pellet angle so spread shots point their own way.
            GameObject render = (GameObject)Instantiate(bulletPath, myShotRenderer.transform.position, myShotRenderer.transform.rotation);
            render.transform.localRotation = Quaternion.Euler(0, 0, angle);
            ShotBehavior shootRender = render.GetComponent<ShotBehavior>();
            shootRender.Animate();
            shootRender.stayAlive = false;
        }
        else
        {
            Debug.LogError("Prefab bulletPath was null when running CannonBehaviour.RpcShootBullet()");
        }
        // The cast to int truncates. Example: 3.0 / 0.05 gives 60 steps.
        int checksPerShot = (int)(shootDist / checkDistance);
        Vector2 newPointToTest = new Vector2(bulletPosition.x, bulletPosition.y);
        float deltaX = checkDistance * Mathf.Cos((Mathf.PI / 180.0f) * angle);
        float deltaY = checkDistance * Mathf.Sin((Mathf.PI / 180.0f) * angle);

        for (int i = 0; i < checksPerShot; i++)
        {
            // The segment always starts at the muzzle and grows one step each pass, so earlier
            // ground is tested again. At i = 0 the segment has zero length.
            RaycastHit2D[] hits = Physics2D.LinecastAll(bulletPosition, newPointToTest);
            bool hitSomethingInteractable = false;
            foreach (RaycastHit2D hit in hits)
            {
                Collider2D otherCol = hit.collider;
                if (hit.collider == null || hit.collider.gameObject == null)
                {
                    continue;
                }

                // Only active colliders on a layer in bulletInteractableObjects count. Any other
                // hit is ignored and the march goes on.
                if (otherCol.gameObject.activeSelf && bulletInteractableObjects.Contains(LayerMask.LayerToName(otherCol.gameObject.layer)))
                {
                    hitSomethingInteractable = true;
                    IDamageable dam = otherCol.transform.root.gameObject.GetComponent<IDamageable>();
                    // Targets with no IDamageable on their root, or tagged Shielded, only throw
                    // rock particles and stop the shot.
                    if (dam == null || otherCol.gameObject.tag.Equals("Shielded"))
                    {
                        // Random.Range with int arguments excludes the upper bound, so j is always
                        // 2. The loop ends early if the particle pool returns no rock.
                        for (int j = UnityEngine.Random.Range(2, 3), k = 0; k < j; ++k)
                        {
                            Vector3 spawnPosition = new Vector3(newPointToTest.x, newPointToTest.y, transform.position.z);
                            float forceX = UnityEngine.Random.Range(-forceRange, forceRange);
                            forceX += Mathf.Sign(forceX);
                            float forceY = UnityEngine.Random.Range(-forceRange, forceRange);
                            forceY += Mathf.Sign(forceX);
                            Vector2 velocity = new Vector2(forceX, forceY);
                            Vector2 scale = new Vector2(UnityEngine.Random.Range(0.15f, 0.4f), UnityEngine.Random.Range(0.15f, 0.4f));

                            BlastRockBehaviour rock = ParticleFactory.GetParticle(spawnPosition, ParticleType.ROCK) as BlastRockBehaviour;
                            if (rock != null)
                            {
                                rock.SetScaleAndForce(scale, velocity);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else if (!otherCol.transform.root.gameObject.tag.Equals("TorpedoExterior") &&
                        !otherCol.transform.root.gameObject.tag.Equals("BlastRadius") && dam != null)
                    {
                        if (isServer) //only server has authority
                        {
                            // The server passes the hit point and this cannon to the damage call,
                            // then looks for a Rigidbody2D above the hit root to decide on rocks
                            // and knockback.
                            dam.ApplyDamage(damage, true, newPointToTest, gameObject, true);
                            Rigidbody2D enemyPhys = otherCol.transform.root.gameObject.transform.GetComponentInParent<Rigidbody2D>();
                            if (enemyPhys != null)
                            {
                                float distTemp = Vector2.Distance(transform.position, otherCol.gameObject.transform.position);

                                float lenNorm = (otherCol.gameObject.transform.position.x - transform.position.x) / distTemp;
                                float higNorm = (otherCol.gameObject.transform.position.y - transform.position.y) / distTemp;

                                float forceX = pushForce * lenNorm;
                                float forceY = pushForce * higNorm;
                                Vector3 spawnPosition = new Vector3(newPointToTest.x, newPointToTest.y, transform.position.z);
                                forceX = UnityEngine.Random.Range(-forceRange, forceRange);
                                forceX += Mathf.Sign(forceX);
                                forceY = UnityEngine.Random.Range(-forceRange, forceRange);
                                forceY += Mathf.Sign(forceX);
                                Vector2 velocity = new Vector2(forceX, forceY);
                                Vector2 scale = new Vector2(UnityEngine.Random.Range(0.15f, 0.4f), UnityEngine.Random.Range(0.15f, 0.4f));

                                BlastRockBehaviour rock = ParticleFactory.GetParticle(spawnPosition, ParticleType.ROCK) as BlastRockBehaviour;
                                if (rock != null)
                                {
                                    rock.SetScaleAndForce(scale, velocity);
                                }
                            }
							
                            // Knockback points from the cannon to the hit collider, scaled by
                            // enemyPushForce. Example: the cannon at (0, 0) and the collider at
                            // (3, 4) give a distance of 5 and a force of (420, 560). A boss gets a
                            // third of that, about (140, 186.7).
                            if (enemyPhys != null)
                            {
                                float distTemp = Vector2.Distance(transform.position, otherCol.gameObject.transform.position);

                                //normalize vector
                                float lenNorm = (otherCol.gameObject.transform.position.x - transform.position.x) / distTemp;
                                float higNorm = (otherCol.gameObject.transform.position.y - transform.position.y) / distTemp;

                                float forceX = enemyPushForce * lenNorm;
                                float forceY = enemyPushForce * higNorm;

                                ExteriorEnemyHealth enemyHealth = enemyPhys.gameObject.GetComponent<ExteriorEnemyHealth>();
                                if(enemyHealth != null && enemyHealth.isBoss)
                                {
                                    forceX /= 3;
                                    forceY /= 3;
                                }

                                Vector2 forceVector = new Vector2(forceX, forceY);

                                ExteriorEnemySwimmingBehavior swimBehavior = enemyPhys.GetComponent<ExteriorEnemySwimmingBehavior>();
                                if(swimBehavior != null)
                                {
                                    // The push is sent through the enemy's own ClientRpc rather
                                    // than applied to the Rigidbody2D here.
                                    swimBehavior.RpcAddQuickForce(forceVector);
                                }
                            }
                        }
                        return;
                    }
                }
                // Any interactable hit in this step ends the shot, whichever branch above handled
                // it.
                if (hitSomethingInteractable) return;
            }

            // Bubble size grows along the path, with noise that shrinks toward the end. Example:
            // at step 30 of 60 with a random value of 0.5, the size is 0.5 × 6 = 3. At step 0 with
            // 0.2, the size is -1.8, which is clamped to bubbleMinSize.
            BubbleBehavior bubble = ParticleFactory.GetParticle(newPointToTest, ParticleType.BUBBLE_EXTERIOR) as BubbleBehavior;
            if (bubble != null)
            {
                float proportion = i / (float)checksPerShot;
                float randSize = proportion + (UnityEngine.Random.value - 0.5f) * (1 - proportion);
                bubble.size = Math.Max(bubbleMinSize, randSize * 6);
                bubble.alpha = 1;
                bubble.disappearRate = bubbleDisappearRate;
                bubble.shrinkRate = bubbleShrinkRate;
                bubble.velocity.y = bubbleVerticalVelocity;
            }

            newPointToTest.x += deltaX;
            newPointToTest.y += deltaY;
        }
        return;
    }

    /// <summary>
    /// Applies torpedo recoil on client-only copies. The server has already applied it in CmdShoot.
    /// </summary>
    [ClientRpc]
    void RpcPushSubmarine(Vector2 addForce)
    {
        if (!isServer)
        {
            if (submarinePhys != null)
            {
                submarinePhys.AddForce(addForce);
            }
            else
            {
                Debug.LogError("Rigidbody2D submarinePhys was null when running CannonBehaviour.RpcPushSubmarine()");
            }
        }
    }

    /// <summary>
    /// Invoked by name from Shoot and HoldShoot after the adjusted cooldown.
    /// </summary>
    private void ResetCanFireBasicBullet()
    {
        canFireBullet = true;
    }

    /// <summary>
    /// Loops forever until StopAllCoroutines. While this copy has authority, or it is the server
    /// and the console is empty, it pushes its angle and velocity every 0.1 seconds. Otherwise it
    /// polls once per frame.
    /// </summary>
    private IEnumerator SyncAngleAndVel()
    {
        while (true)
        {
            if (hasAuthority || myConsole != null && !myConsole.occupied && isServer)
            {
                CmdSetSyncAngleAndVel(transform.localRotation.eulerAngles.z, angularVel);
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Runs on the server. It stores the velocity for the server's own FixedUpdate, then forwards
    /// the pair to all clients.
    /// </summary>
    [Command]
    private void CmdSetSyncAngleAndVel(float newSyncAngle, float newSyncVel)
    {
        syncAngularVel = newSyncVel;
        RpcApplyAngleAndVel(newSyncAngle, syncAngularVel);
    }

    /// <summary>
    /// The authoritative client ignores its own echo. Every other copy snaps its rotation to the
    /// received angle and keeps the velocity for FixedUpdate.
    /// </summary>
    [ClientRpc]
    private void RpcApplyAngleAndVel(float newApplyAngle, float newApplyVel)
    {
        if (!hasAuthority)
        {
            syncAngularVel = newApplyVel;

            transform.localRotation = Quaternion.Euler(0, 0, newApplyAngle);
        }
    }

    /// <summary>
    /// Lowers angular velocity (clockwise turning) by one acceleration step, and starts the
    /// rotation loop sound if it is silent. Chat blocks player input, but npc = true bypasses that
    /// check.
    /// </summary>
    public void ApplyUp(bool npc = false)
    {
        if (!ChatBoxSwitch.isChatting || npc)
        {
            float addVel = GetNewVelocity();

            angularVel -= addVel;

            if (!rotationSound.isPlaying) rotationSound.Play();
        }
        else if (rotationSound.isPlaying)
        {
            rotationSound.Stop();
        }
    }

    /// <summary>
    /// The mirror of ApplyUp: raises angular velocity (counter-clockwise turning).
    /// </summary>
    public void ApplyDown(bool npc = false)
    {
        if (!ChatBoxSwitch.isChatting || npc)
        {
            float addVel = GetNewVelocity();

            angularVel += addVel;

            if (!rotationSound.isPlaying) rotationSound.Play();
        }
        else if (rotationSound.isPlaying)
        {
            rotationSound.Stop();
        }
    }

    /// <summary>
    /// Entry point for a single press. Torpedo and mine ammo go straight to CmdShoot with no local
    /// cooldown. Hitscan ammo needs power and a set cooldown flag, spawns a UI bullet except for
    /// harpoons, fires, and arms the cooldown.
    /// </summary>
    public void Shoot()
    {
        float tempWaitTime = 0f;
        switch (myConsole.currentAmmoType)
        {
            case (WeaponsConsoleBehavior.AmmoType.BULLET):
                tempWaitTime = fireBulletWaitTime;
                break;
            case (WeaponsConsoleBehavior.AmmoType.SNIPER):
                tempWaitTime = fireSniperWaitTime;
                break;
            case (WeaponsConsoleBehavior.AmmoType.SHOTGUN):
                tempWaitTime = fireShotgunWaitTime;
                break;
            case (WeaponsConsoleBehavior.AmmoType.HARPOON):
                tempWaitTime = fireHarpoonWaitTime;
                break;
        }
        float waitTime = tempWaitTime;
        if (myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.BULLET && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.SNIPER &&
            myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.SHOTGUN && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.HARPOON)
        {
            CmdShoot();
        }

        // The base wait is only shortened when there is power. Example: bullets with 2 fire-rate
        // upgrades and power 4 give (0.5 - 0.1) / 2 = 0.2 seconds.
        if (GameControllerBehavior.subStats != null)
        {
            if (powerConsole.powerAmount > 0)
            {
                waitTime = CalculateAdjustedWaitTime(tempWaitTime);
            }
        }
        if (powerConsole.powerAmount > 0 && canFireBullet)
        {
            if (myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.BULLET || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SNIPER ||
            myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SHOTGUN || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.HARPOON)
            {
                if (bulletUISpawn != null && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.HARPOON)
                {
                    bulletUISpawn.SpawnUIBullet();
                }
                CmdShoot();
                canFireBullet = false;
                Invoke("ResetCanFireBasicBullet", waitTime);
            }
        }
    }

    /// <summary>
    /// Subtracts 0.05 seconds per fire-rate upgrade, divides by the square root of power, and
    /// clamps the result to 0.1–100 seconds.
    /// </summary>
    private float CalculateAdjustedWaitTime(float waitTime)
    {
        return Mathf.Clamp((waitTime - (GameControllerBehavior.subStats.numFireRateUpgrades * 0.05f)) / Mathf.Sqrt(powerConsole.powerAmount), 0.1f, 100f);
    }

    /// <summary>
    /// Repeat-fire path for a held button. It handles hitscan ammo only and uses the same cooldown
    /// gate as Shoot.
    /// </summary>
    public void HoldShoot()
    {
        float tempWaitTime = 0f;
        switch (myConsole.currentAmmoType)
        {
            case (WeaponsConsoleBehavior.AmmoType.BULLET):
                tempWaitTime = fireBulletWaitTime;
                break;
            case (WeaponsConsoleBehavior.AmmoType.SNIPER):
                tempWaitTime = fireSniperWaitTime;
                break;
            case (WeaponsConsoleBehavior.AmmoType.SHOTGUN):
                tempWaitTime = fireShotgunWaitTime;
                break;
            case (WeaponsConsoleBehavior.AmmoType.HARPOON):
                tempWaitTime = fireHarpoonWaitTime;
                break;
        }
        float waitTime = tempWaitTime;

        if (GameControllerBehavior.subStats != null)
        {
            // Unlike Shoot, this applies the adjustment even at zero power. The clamp keeps the
            // result at 100 or below, and firing still requires power above zero.
            waitTime = CalculateAdjustedWaitTime(tempWaitTime);
        }
        if (powerConsole.powerAmount > 0 && canFireBullet)
        {
            if (myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.BULLET || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SNIPER ||
            myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SHOTGUN || myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.HARPOON)
            {
                if (bulletUISpawn != null && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.HARPOON)
                {
                    bulletUISpawn.SpawnUIBullet();
                }
                CmdShoot();
                canFireBullet = false;
                Invoke("ResetCanFireBasicBullet", waitTime);
            }
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// True only when the object has a NetworkIdentity with a non-zero netId and holds client
    /// authority. Each failed check logs an error and returns false.
    /// </summary>
    public bool HasAuthority()
    {
        bool hasAuth = false;
        if (gameObject != null)
        {
            if (GetComponent<NetworkIdentity>() != null)
            {
                if (GetComponent<NetworkIdentity>().netId.Value > 0)
                {
                    if (hasAuthority)
                    {
                        hasAuth = true;
                    }
                }
                else
                {
                    Debug.LogError("NetworkIdentity component had a netId <= 0 when running CannonBehavior.HasAuthority()");
                }
            }
            else
            {
                Debug.LogError("No NetworkIdentity component was found when running CannonBehavior.HasAuthority()");
            }
        }
        else
        {
            Debug.LogError("Failed to get own gameObject when running CannonBehavior.HasAuthority()");
        }

        return hasAuth;
    }

    /// <summary>
    /// The occupant reported by the weapons console, or null when no console is linked.
    /// </summary>
    public GameObject GetPlayerUsing()
    {
        if (myConsole != null)
        {
            return myConsole.playerOnConsole;
        }
        return null;
    }

    /// <summary>
    /// Per-call turn increment. Upgrades add 7% each of the base step, computed before the power
    /// multiplier: 1.25 at power 2, 1.5 at power 3, and 1 otherwise. Example: AngularAccel 4.09 and
    /// delta 0.02 give 0.0818; 2 upgrades add 0.01145; power 3 gives 0.1227, for a total of about
    /// 0.1342.
    /// </summary>
    private float GetNewVelocity()
    {
        float toAdd = AngularAccel * Time.deltaTime;
        float tempVel = 0;
        if (GameControllerBehavior.subStats != null)
        {
            tempVel = 0.07f * GameControllerBehavior.subStats.numCannonRotationUpgrades * toAdd;
        }

        if (powerConsole != null)
        {
            switch (powerConsole.powerAmount)
            {
                case 0:
                    toAdd *= 1f;
                    break;
                case 1:
                    toAdd *= 1f;
                    break;
                case 2:
                    toAdd *= 1.25f;
                    break;
                case 3:
                    toAdd *= 1.5f;
                    break;
                default:
                    toAdd *= 1f;
                    break;
            }
        }
        return (toAdd + tempVel);
    }

    /// <summary>
    /// On a mid-game join, re-broadcasts all references so the new client can link them. The
    /// authority client goes through CmdSetAllRefs, and a server without authority sends the Rpc
    /// directly. Nothing is sent unless all three references are set.
    /// </summary>
    private void RequestSetAllRefs(GameObject newPlayer)
    {
        Debug.Log("MidGameJoining: Calling CannonBehavior.RequestSetAllRefs()");
        if (hasAuthority)
        {
            if (torpedoController != null && powerConsole != null && myConsole != null)
            {
                CmdSetAllRefs(torpedoController.gameObject, powerConsole.gameObject, myConsole.gameObject, indexOfWeaponPoint);
            }
        }
        else if(isServer)
        {
            if (torpedoController != null && powerConsole != null && myConsole != null)
            {
                RpcSetAllRefs(torpedoController.gameObject, powerConsole.gameObject, myConsole.gameObject, indexOfWeaponPoint);
            }
        }
    }

    /// <summary>
    /// Server relay that lets the authority client reach every client through RpcSetAllRefs.
    /// </summary>
    [Command]
    public void CmdSetAllRefs(GameObject tubeController, GameObject powerCon, GameObject weapCon, int weapInd)
    {
        RpcSetAllRefs(tubeController, powerCon, weapCon, weapInd);
    }

    /// <summary>
    /// Assigns each reference independently and logs each missing one. The weapon point index is
    /// assigned directly, not through its SyncVar setter.
    /// </summary>
    [ClientRpc]
    public void RpcSetAllRefs(GameObject tubeController, GameObject powerCon, GameObject weapCon, int weapInd)
    {
        if (tubeController != null)
        {
            torpedoController = tubeController.GetComponent<TorpedoTubeController>();
        }
        else
        {
            Debug.LogError("GameObject tubeController was null when running CannonBehaviour.RpcSetAllRefs()");
        }

        if (powerCon != null)
        {
            powerConsole = powerCon.GetComponent<WeaponsPowerConsoleBehavior>();
        }
        else
        {
            Debug.LogError("GameObject powerCon was null when running CannonBehaviour.RpcSetAllRefs()");
        }

        if (weapCon != null)
        {
            myConsole = weapCon.GetComponent<WeaponsConsoleBehavior>();
        }
        else
        {
            Debug.LogError("GameObject weapCon was null when running CannonBehaviour.RpcSetAllRefs()");
        }

        indexOfWeaponPoint = weapInd;
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// The Network properties write through SetSyncVar, which marks the dirty bit for each field:
    /// 1, 2, 4, 8 and 16 for the values, and 32, 64 and 128 for the GameObject links. OnSerialize
    /// and OnDeserialize rely on these same bits.
    /// </summary>
    public float NetworkAngularAccel
    {
        get
        {
            return AngularAccel;
        }
        set
        {
            SetSyncVar(value, ref AngularAccel, 1u);
        }
    }

    public float NetworkdivideAmount
    {
        get
        {
            return divideAmount;
        }
        set
        {
            SetSyncVar(value, ref divideAmount, 2u);
        }
    }

    public float Networkr
    {
        get
        {
            return r;
        }
        set
        {
            SetSyncVar(value, ref r, 4u);
        }
    }

    public float Networkangle0
    {
        get
        {
            return angle0;
        }
        set
        {
            SetSyncVar(value, ref angle0, 8u);
        }
    }

    public int NetworkindexOfWeaponPoint
    {
        get
        {
            return indexOfWeaponPoint;
        }
        set
        {
            SetSyncVar(value, ref indexOfWeaponPoint, 16u);
        }
    }

    public GameObject NetworksyncTorpedoController
    {
        get
        {
            return syncTorpedoController;
        }
        set
        {
            // On a host, the hook runs locally before storing. syncVarHookGuard stops the hook's
            // own write back through this setter from running the hook again.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetTorpedoController(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVarGameObject(value, ref syncTorpedoController, 32u, ref ___syncTorpedoControllerNetId);
        }
    }

    public GameObject NetworksyncPowerConsole
    {
        get
        {
            return syncPowerConsole;
        }
        set
        {
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetPowerConsole(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVarGameObject(value, ref syncPowerConsole, 64u, ref ___syncPowerConsoleNetId);
        }
    }

    public GameObject NetworksyncMyConsole
    {
        get
        {
            return syncMyConsole;
        }
        set
        {
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetMyConsole(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVarGameObject(value, ref syncMyConsole, 128u, ref ___syncMyConsoleNetId);
        }
    }

    /// <summary>
    /// A full state writes all eight fields in a fixed order with no mask. A delta write puts the
    /// dirty mask once before the first changed value, then writes changed values in bit order. If
    /// nothing changed, it still writes the mask and returns false. OnDeserialize must read in
    /// exactly this order.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(AngularAccel);
            writer.Write(divideAmount);
            writer.Write(r);
            writer.Write(angle0);
            writer.WritePackedUInt32((uint)indexOfWeaponPoint);
            writer.Write(syncTorpedoController);
            writer.Write(syncPowerConsole);
            writer.Write(syncMyConsole);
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
            writer.Write(AngularAccel);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(divideAmount);
        }
        if ((syncVarDirtyBits & 4u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(r);
        }
        if ((syncVarDirtyBits & 8u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(angle0);
        }
        if ((syncVarDirtyBits & 16u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)indexOfWeaponPoint);
        }
        if ((syncVarDirtyBits & 32u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncTorpedoController);
        }
        if ((syncVarDirtyBits & 64u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncPowerConsole);
        }
        if ((syncVarDirtyBits & 128u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncMyConsole);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// The initial state keeps only the net ids of the three GameObjects, because the objects may
    /// not exist yet. Delta updates read the mask and pass each changed GameObject straight to its
    /// hook.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            AngularAccel = reader.ReadSingle();
            divideAmount = reader.ReadSingle();
            r = reader.ReadSingle();
            angle0 = reader.ReadSingle();
            indexOfWeaponPoint = (int)reader.ReadPackedUInt32();
            ___syncTorpedoControllerNetId = reader.ReadNetworkId();
            ___syncPowerConsoleNetId = reader.ReadNetworkId();
            ___syncMyConsoleNetId = reader.ReadNetworkId();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            AngularAccel = reader.ReadSingle();
        }
        if ((num & 2) != 0)
        {
            divideAmount = reader.ReadSingle();
        }
        if ((num & 4) != 0)
        {
            r = reader.ReadSingle();
        }
        if ((num & 8) != 0)
        {
            angle0 = reader.ReadSingle();
        }
        if ((num & 16) != 0)
        {
            indexOfWeaponPoint = (int)reader.ReadPackedUInt32();
        }
        if ((num & 32) != 0)
        {
            SetTorpedoController(reader.ReadGameObject());
        }
        if ((num & 64) != 0)
        {
            SetPowerConsole(reader.ReadGameObject());
        }
        if ((num & 128) != 0)
        {
            SetMyConsole(reader.ReadGameObject());
        }
    }

    /// <summary>
    /// Resolves the net ids saved by the initial OnDeserialize into local objects. Assigning
    /// through the Network properties also fires the hooks on a host.
    /// </summary>
    public override void PreStartClient()
    {
        if (!___syncTorpedoControllerNetId.IsEmpty())
        {
            NetworksyncTorpedoController = ClientScene.FindLocalObject(___syncTorpedoControllerNetId);
        }
        if (!___syncPowerConsoleNetId.IsEmpty())
        {
            NetworksyncPowerConsole = ClientScene.FindLocalObject(___syncPowerConsoleNetId);
        }
        if (!___syncMyConsoleNetId.IsEmpty())
        {
            NetworksyncMyConsole = ClientScene.FindLocalObject(___syncMyConsoleNetId);
        }
    }
}
