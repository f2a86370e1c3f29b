/*
 * An expanding pulse released by the crank weapon. Start scales the target size and audio pitch by
 * the charge and starts an interaction coroutine. Update grows the pulse toward maxSize and counts
 * down lifeTimer; during the second half of its life it fades the sprites and the volume, and it
 * destroys itself at zero. During the first half, on the owner's client only, the coroutine scans
 * every 0.1 s. It spends charges to zap consoles below a minimum power through network commands,
 * and it damages each damageable target once. Two sets record zapped consoles and damaged targets
 * across scans.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeslaCrankPulseBehavior : MonoBehaviour
{
    [Header("Adjustable settings")]
    public int damagePerCharge = 10;
    public float growRate = 0.05f;
    public float fadeRate = 0.1f;
    public float timeToLive = 3f;
    public float pitchUpPerCharge = 0.1f;
    public float scaleMultiplierPerCharge = 0.5f;
    public Transform radiusPos;

    [Header("Rig these up")]
    public LayerMask interactableLayers;

    [Header("Watch for debugging")]
    public float maxSize = 1f;
    public int chargeAmount = 1;
    /// <summary>
    /// Charges still available for zapping consoles; damage does not consume them.
    /// </summary>
    public int chargesRemaining = 1;
    private SpriteRenderer[] allChildRenderers;
    public float lifeTimer = 0f;
    public bool isMyPlayer = false;

    private AudioSourceHandler ash;
    private HashSet<string> interactableSet = new HashSet<string> { "InteriorEnemy", "InteractableWall", "InteractableGround", "Ground", "Wall", "GroundAngle" };
    /// <summary>
    /// Targets already hit by this pulse, so later scans never damage them again.
    /// </summary>
    private HashSet<IDamageable> damaged = new HashSet<IDamageable>();
    private HashSet<PowerConsole> poweredConsoles = new HashSet<PowerConsole>();

    void Start()
    {
        //scale the maxSize by the charge amt
        maxSize *= chargeAmount * scaleMultiplierPerCharge;
        // find all the child renderers
        allChildRenderers = GetComponentsInChildren<SpriteRenderer>();
        // Starts small and grows in Update.
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        lifeTimer = timeToLive;
        chargesRemaining = chargeAmount;
        AudioSource thisSource = GetComponent<AudioSource>();
        thisSource.pitch -= pitchUpPerCharge;
        // The net change is pitchUpPerCharge times (charge - 1): charge 1 leaves the pitch as it
        // was, and charge 3 raises it by 0.2.
        thisSource.pitch += pitchUpPerCharge * chargeAmount;
        ash = GetComponent<AudioSourceHandler>();

        StartCoroutine(CheckForInteractionsWithEnemiesOrConsoles());
    }

    void OnDisable()
    {
        // Stops the interaction scan if the object is disabled.
        StopAllCoroutines();
    }

    void Update()
    {
        if (transform.localScale.x < maxSize)
        {
            // Moves a fraction of the remaining gap each frame, scaled so the step is about
            // growRate per frame at 60 fps. The z scale is kept at 1.
            float newSize = Mathf.Lerp(transform.localScale.x, maxSize, growRate * Time.deltaTime * 60);
            transform.localScale = new Vector3(newSize, newSize, 1);
        }
        // reduce the timer by time.deltatime
        if (lifeTimer > 0f)
        {
            lifeTimer -= Time.deltaTime;
            // With timeToLive 3, fading begins once 1.5 s have passed, which is also when the
            // interaction scan stops.
            if (lifeTimer < (timeToLive / 2f))
            {
                // fade out the pulse
                FadeOneStep();
            }
        }
        else
        {
            DestroySelf();
        }
    }

    private void FadeOneStep()
    {
        foreach (SpriteRenderer childSprite in allChildRenderers)
        {
            Color c = childSprite.color;
            // Each call moves alpha a small frame-time-scaled step toward zero, rather than
            // setting it to a fixed value.
            c.a = Mathf.Lerp(c.a, 0f, Time.deltaTime * fadeRate);
            childSprite.color = c;
        }
        // Fades the first of the audio handler's volume multipliers by the same step used for the
        // sprites.
        float originalVolMult = ash.volumeMultipliers[0];
        float newVolMult = Mathf.Lerp(originalVolMult, 0f, Time.deltaTime * fadeRate);
        ash.volumeMultipliers[0] = newVolMult;
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    private IEnumerator CheckForInteractionsWithEnemiesOrConsoles()
    {
        // Interactions happen only during the first half of the lifetime; Update drives the timer.
        while (lifeTimer > (timeToLive / 2f))
        {
            // On other clients the loop only waits, so those copies are visual only.
            if (isMyPlayer)
            {
                //This was changed to a dircect set of colliders due to it being cleaner and simpler than two coroutines checking for consoles and enemies seperately
                Collider2D[] consolesAndEnemiesSet = Physics2D.OverlapCircleAll(transform.position, radiusPos.position.x - transform.position.x, interactableLayers);

                foreach (Collider2D col in consolesAndEnemiesSet)
                {
                    // Zapping needs a collider on the Console layer and at least one charge left.
                    if (chargesRemaining > 0 && col.gameObject.layer == LayerMask.NameToLayer("Console"))
                    {
                        PowerConsole colConsole = col.gameObject.GetComponent<PowerConsole>();
                        // Skips consoles this pulse has already zapped.
                        if (colConsole != null && !poweredConsoles.Contains(colConsole))
                        {
                            LightConsoleBehavior lightConsole = colConsole.gameObject.GetComponent<LightConsoleBehavior>();
                            EnginePowerConsoleBehavior engineConsole = colConsole.gameObject.GetComponent<EnginePowerConsoleBehavior>();
                            ShieldsPowerConsoleBehavior shieldsConsole = colConsole.gameObject.GetComponent<ShieldsPowerConsoleBehavior>();
                            WeaponsPowerConsoleBehavior weaponsConsole = colConsole.gameObject.GetComponent<WeaponsPowerConsoleBehavior>();

                            // Each console type has its own minimum power: lights 1, engines 3 and
                            // shields 3, read from the shared sub stats. Only the first matching
                            // component type is handled.
                            if (lightConsole != null)
                            {
                                int tempMinPower = 1;
                                int powerOnLightConsole = GameControllerBehavior.subStats.subLightsPower;
                                // Consoles already at the minimum are neither zapped nor recorded,
                                // so a later scan can still zap them if their power drops.
                                if (powerOnLightConsole < tempMinPower)
                                {
                                    // The shock fills the shortfall, capped by the remaining
                                    // charges. For example, engine power 1 with 3 charges left
                                    // gives a shock of 2 and leaves 1 charge.
                                    int shockAmt = Mathf.Min(tempMinPower - powerOnLightConsole, chargesRemaining);
                                    if (shockAmt > 0)
                                    {
                                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestZapPowerConsole(lightConsole.gameObject, NetworkManagerBehavior.myLocalPlayer, shockAmt);
                                        chargesRemaining -= shockAmt;
                                        // Recorded so that later scans of this pulse skip this
                                        // console.
                                        poweredConsoles.Add(colConsole);
                                    }
                                }
                            }
                            else if (engineConsole != null)
                            {
                                int tempMinPower = 3;
                                int powerOnEngineConsole = GameControllerBehavior.subStats.subEnginePower;
                                if (powerOnEngineConsole < tempMinPower)
                                {
                                    int shockAmt = Mathf.Min(tempMinPower - powerOnEngineConsole, chargesRemaining);
                                    if (shockAmt > 0)
                                    {
                                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestZapPowerConsole(engineConsole.gameObject, NetworkManagerBehavior.myLocalPlayer, shockAmt);
                                        chargesRemaining -= shockAmt;
                                        poweredConsoles.Add(colConsole);
                                    }
                                }
                            }
                            else if (shieldsConsole != null)
                            {
                                int tempMinPower = 3;
                                int powerOnShieldsConsole = GameControllerBehavior.subStats.subShieldsPower;
                                if (powerOnShieldsConsole < tempMinPower)
                                {
                                    int shockAmt = Mathf.Min(tempMinPower - powerOnShieldsConsole, chargesRemaining);

                                    if (shockAmt > 0)
                                    {
                                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestZapPowerConsole(shieldsConsole.gameObject, NetworkManagerBehavior.myLocalPlayer, shockAmt);
                                        chargesRemaining -= shockAmt;
                                        poweredConsoles.Add(colConsole);
                                    }
                                }

                            }
                            else if (weaponsConsole != null)
                            {
                                // Weapons use the console's own powerAmount, need no active
                                // overcharge, and always receive exactly one charge, whatever the
                                // shortfall.
                                int tempMinPower = 2;
                                int powerOnWeaponsConsole = weaponsConsole.powerAmount;
                                if (powerOnWeaponsConsole < tempMinPower && weaponsConsole.overChargeCount == 0)
                                {
                                    int shockAmt = (chargesRemaining > 0) ? 1 : 0;

                                    if (shockAmt > 0)
                                    {
                                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestZapPowerConsole(weaponsConsole.gameObject, NetworkManagerBehavior.myLocalPlayer, shockAmt);
                                        chargesRemaining -= shockAmt;
                                        poweredConsoles.Add(colConsole);
                                    }

                                }
                            }


                        }
                    }

                    // Checked for every collider, independently of the console branch above.
                    if (interactableSet.Contains(col.gameObject.tag))
                    {
                        IDamageable component = col.gameObject.GetComponent<IDamageable>();
                        if (component != null && !damaged.Contains(component))
                        {

                            damaged.Add(component);
                            // Damage is damagePerCharge times the original chargeAmount, for
                            // example 10 x 3 = 30, no matter how many charges went to consoles.
                            component.ApplyDamage(damagePerCharge * chargeAmount, isMyPlayer, transform.position, gameObject, false);
                        }
                    }
                }
            }
            // Spaces the scans 0.1 s apart.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
