/*
 * Runs a networked shield that follows the submarine, recharges from the submarine's shield power,
 * soaks damage and draws an animated sprite whose size and colour track how full it is. Each frame
 * Update recharges and counts down the static flash, and LateUpdate copies the submarine's
 * transform before DrawShields scales it. HitShields drains the charge, pushes the value into a
 * synced field and triggers the static flash on clients. Vessel index and invincibility are synced
 * with hooks that pick the sprite set and colours and restart the frame-cycling coroutine.
 * OnSerialize and OnDeserialize move the six synced values using one dirty bit each, always in the
 * same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[NetworkSettings(channel = 2, sendInterval = 0.1f)]
public partial class ShieldBehavior : NetworkBehaviour {
    /// <summary>
    /// Local working charge; recharge, damage and drawing all read and write this, and the synced
    /// copy below only feeds it through its hook.
    /// </summary>
    public float shieldRemaining;
    /// <summary>
    /// Base capacity before upgrades; RechargeShields derives the actual cap from it, while
    /// DrawShields divides by this raw value.
    /// </summary>
    [Range(0f, 1000f), SyncVar] public float maxShieldAmount = 240f;
    [Range(0.1f, 50f)] public float shieldRechargePerSecond = 8f;
    public float shieldRechargeIncreasePerUpgrade = 0.5f;
    public float maxShieldIncreasePerUpgrade = 15;
    /// <summary>
    /// Networked copy of the charge; its hook copies each received value into shieldRemaining.
    /// </summary>
    [SyncVar(hook = "SyncShieldRemaining")] private float syncShieldRemaining;
    [SyncVar] public bool hasShieldDamageUpgrade = false;
    public float maxScale = 1.2f;
    public float minScale = 0.9f;
    /// <summary>
    /// Indexed by vessel index 0 to 5 in SetSprites, so these arrays and maxShieldColors need at
    /// least six entries.
    /// </summary>
    public Color[] minShieldColors;
    public Color[] maxShieldColors;
    public Color minShieldColor, maxShieldColor;
    private float rechargeTimer = 0;
    /// <summary>
    /// Seconds left before the static overlay is hidden; set to 1.5 by each static flash.
    /// </summary>
    private float shieldStaticTimer;
    [SerializeField] [SyncVar] private bool shieldsEnabled = true;

    private SpriteRenderer myRenderer;
    public SpriteRenderer auraLights, staticRenderer, staticLightsRenderer;
    public AudioSource shieldDamageSound;
    public AudioSource shieldOnSound;
    public Sprite[] crevetteShields;
    public Sprite[] perleShields;
    public Sprite[] poubelleShields;
    public Sprite[] atomiqueShields;
    public Sprite[] atomiqueInvincibleShields;

    public Sprite[] crevetteStatic;
    public Sprite[] perleStatic;
    public Sprite[] poubelleStatic;
    public Sprite[] atomiqueStatic;

    private Sprite[] shieldSprites;
    private Sprite[] staticSprites;
    /// <summary>
    /// Its hook picks the sprite arrays and colour pair, so changing it restarts the animation.
    /// </summary>
    [SyncVar(hook = "SetSprites")] public int syncVesselIndex;
    public float timerMultiplier = 1;
    /// <summary>
    /// Its hook swaps in the invincible sprite set or restores the vessel's set.
    /// </summary>
    [SyncVar(hook = "SetInvincibility")] public bool isInvincible;
    /// <summary>
    /// Seconds between animation frames in UpdateShieldSprites.
    /// </summary>
    [Range(0, 0.2f)] public float animationSpeed = 0.033333f;
    private Coroutine SpriteUpdaterRoutine;
    private GameObject submarine;
    public GameObject shieldShockerPrefab;
    public GameObject shieldStatic;
    public GameObject staticLights;

    // Start is called before the first frame update
    void Start() {
        // Registration in the shared controller field waits half a second; OnDisable clears it and
        // cancels this Invoke if the object goes away first.
        Invoke("SetStatic", 0.5f);
        myRenderer = GetComponent<SpriteRenderer>();
    }
    private void OnDisable() {
        GameControllerBehavior.shieldBehavior = null;
        CancelInvoke();
        StopAllCoroutines();
    }
    void SetStatic() {
        GameControllerBehavior.shieldBehavior = this;
    }
    /// <summary>
    /// Hook for syncShieldRemaining; on a host the property setter sets the hook guard before
    /// calling here, so the write back through the property does not call this again.
    /// </summary>
    void SyncShieldRemaining(float newVal) {
        shieldRemaining = newVal;
        NetworksyncShieldRemaining = newVal;
    }
    public override void OnStartClient() {
        base.OnStartClient();
        myRenderer = GetComponent<SpriteRenderer>();
        // Initial sync state is assigned without hooks, so the hooks are applied by hand here to
        // load sprites and the invincible state.
        SetSprites(syncVesselIndex);
        SetInvincibility(isInvincible);
    }
    public override void OnStartServer() {
        base.OnStartServer();
        // The server takes the vessel choice from the lobby, and clients receive it through the
        // sync state.
        syncVesselIndex = LobbyManagerBehavior.selectedVesselIndex;
    }
    /// <summary>
    /// Any index outside 0 to 5 falls back to the case 0 sprites and colours.
    /// </summary>
    void SetSprites(int vesselIndex) {
        NetworksyncVesselIndex = vesselIndex;
        switch (vesselIndex) {
            //Crevette
            case 0: {
                    shieldSprites = crevetteShields;
                    staticSprites = crevetteStatic;
                    minShieldColor = minShieldColors[0];
                    maxShieldColor = maxShieldColors[0];
                    break;
                }
            //Nacre
            case 1: {
                    shieldSprites = crevetteShields;
                    staticSprites = crevetteStatic;
                    minShieldColor = minShieldColors[1];
                    maxShieldColor = maxShieldColors[1];
                    break;
                }
            //Perle
            case 2: {
                    shieldSprites = perleShields;
                    staticSprites = perleStatic;
                    minShieldColor = minShieldColors[2];
                    maxShieldColor = maxShieldColors[2];
                    break;
                }
            // Coquille
            case 3: {
                    shieldSprites = crevetteShields;
                    staticSprites = crevetteStatic;
                    minShieldColor = minShieldColors[3];
                    maxShieldColor = maxShieldColors[3];
                    break;
                }
            // Poubelle
            case 4: {
                    shieldSprites = poubelleShields;
                    staticSprites = poubelleStatic;
                    minShieldColor = minShieldColors[4];
                    maxShieldColor = maxShieldColors[4];
                    break;
                }
            // Atomique
            case 5: {
                    shieldSprites = atomiqueShields;
                    staticSprites = atomiqueStatic;
                    minShieldColor = minShieldColors[5];
                    maxShieldColor = maxShieldColors[5];
                    break;
                }
            default: {
                    shieldSprites = crevetteShields;
                    staticSprites = crevetteStatic;
                    minShieldColor = minShieldColors[0];
                    maxShieldColor = maxShieldColors[0];
                    break;
                }
        }
        // Stopping the old routine keeps a single animation loop running; the new one starts again
        // from frame 0.
        if (SpriteUpdaterRoutine != null) {
            StopCoroutine(SpriteUpdaterRoutine);
        }
        SpriteUpdaterRoutine = StartCoroutine(UpdateShieldSprites());
    }

    // Update is called once per frame
    void Update() {
        // RechargeShields dereferences subStats, so both steps wait until it exists.
        if (GameControllerBehavior.subStats != null) {
            RechargeShields();
            CheckShieldStaticTimer();
        }
    }
    private void LateUpdate() {
        // Order matters: DrawShields multiplies the scale just copied from the submarine.
        FollowSubmarine();
        DrawShields();
    }
    void FollowSubmarine() {
        if (submarine != null) {
            transform.position = submarine.transform.position;
            transform.localRotation = submarine.transform.localRotation;
            transform.localScale = submarine.transform.localScale;
        } else {
            submarine = GameControllerBehavior.submarine;
        }
    }
    /// <summary>
    /// With 8 per second, 2 recharge upgrades at 0.5 and power 2, the rate is (8 + 1) / 60 * 2 =
    /// 0.3, and times deltaTime 0.016 times 60 gives 0.288 per frame, the same as 9 * 2 * 0.016.
    /// </summary>
    void RechargeShields() {
        //Recharge shields
        if (GameControllerBehavior.subStats.subShieldsPower > 0 && shieldsEnabled) {
            //Increase recharge rate with Upgrades
            float shieldsRechargePerSecond = shieldRechargePerSecond + (GameControllerBehavior.subStats.numShieldRechargeUpgrades * shieldRechargeIncreasePerUpgrade);

            // Dividing by 60 here and multiplying by 60 below cancel out, so the gain per second
            // is rate times power.
            shieldsRechargePerSecond = shieldsRechargePerSecond / 60;

            shieldsRechargePerSecond = shieldsRechargePerSecond * GameControllerBehavior.subStats.subShieldsPower;

            //Recharge Shields based on a second
            shieldRemaining += (shieldsRechargePerSecond * Time.deltaTime) * 60;

            // Set max Shield amount based on how many upgrades the player has put into max shield upgrade
            float maxShieldAmount = ((this.maxShieldAmount + (maxShieldIncreasePerUpgrade * GameControllerBehavior.subStats.numMaxShieldUpgrades)) / 3) * Mathf.Max(1, GameControllerBehavior.subStats.subShieldsPower);

            //Recharge until max
            if (shieldRemaining > maxShieldAmount) {
                shieldRemaining = maxShieldAmount;
            }

        } else {
            // No power or shields switched off empties the shield at once, which also hides it in
            // DrawShields.
            shieldRemaining = 0;
        }
    }
    // Called whenever the shields are hit
    public void HitShields(float damage) {
        if (!isInvincible) {
            shieldRemaining -= damage;
            if (shieldRemaining < 0) {
                int dentsToSpawn = Mathf.RoundToInt(Mathf.Abs(shieldRemaining));
                GameControllerBehavior.subStats.MakeBreakOrDent(1, true, dentsToSpawn);
                shieldRemaining = 0;
            }
            // Writing through the property marks the sync bit so clients receive the new charge.
            NetworksyncShieldRemaining = shieldRemaining;

            //Don't show static or play sounds if Shields are completely drained
            if (GameControllerBehavior.subStats.subShieldsPower > 0) {
                RpcShowShieldStatic();
                shieldDamageSound.Play();
                if (hasShieldDamageUpgrade) {
                    CmdCreateShieldShocker();
                }
            }
        }
    }

    #region DamageReaction
    [Command]
    public void CmdCreateShieldShocker() {
        // Runs on the server, which spawns the shocker prefab for all clients.
        NetworkServer.Spawn(shieldShockerPrefab);
    }
    [ClientRpc]
    private void RpcShowShieldStatic() {
        if (GameControllerBehavior.subStats != null) {
            if (GameControllerBehavior.subStats.subShieldsPower > 0) {
                if (shieldStatic != null && staticLights != null) {
                    shieldStatic.SetActive(true);
                    staticLights.SetActive(true);
                } else {
                    Debug.LogError("Either GameObject shieldStatic or staticLights was null when running ShieldBehavior.RpcShowShieldStatic()");
                }
                // The 1.5 second timer is longer than the 1 second repeat in ConstantShieldStatic,
                // so the static stays shown without gaps while shields are disabled.
                shieldStaticTimer = 1.5f;
                if (GameControllerBehavior.interiorCameraFollower != null) {
                    GameControllerBehavior.interiorCameraFollower.ShakeVeryGentle();
                } else {
                    Debug.LogError("GameControllerBehavior.interiorCameraFollower was null when running ShieldBehavior.RpcShowShieldStatic()");
                }
                if (GameControllerBehavior.exteriorCameraFollower != null) {
                    GameControllerBehavior.exteriorCameraFollower.ShakeVeryGentle();
                } else {
                    Debug.LogError("GameControllerBehavior.exteriorCameraFollower was null when running ShieldBehavior.RpcShowShieldStatic()");
                }
            }
        } else {
            Debug.LogError("GameControllerBehavior.subStats was null when running ShieldBehavior.RpcShowShieldStatic()");
        }
    }
    void CheckShieldStaticTimer() {
        // Counts down while the timer is at or above zero and hides the overlay and its lights
        // only once it goes negative.
        if (shieldStaticTimer >= 0) {
            shieldStaticTimer -= Time.deltaTime;
        } else if (shieldStatic.activeSelf) {
            shieldStatic.SetActive(false);
            staticLights.SetActive(false);
        }
    }

    /// <summary>
    /// Zeroes the charge and keeps flashing static once a second until EnableShields clears the
    /// flag.
    /// </summary>
    public void DisableShields() {
        shieldsEnabled = false;
        shieldRemaining = 0;
        StartCoroutine(ConstantShieldStatic());
    }

    IEnumerator ConstantShieldStatic() {
        // The flag is read on each loop, so EnableShields ends this routine on its next pass.
        while (!shieldsEnabled) {
            RpcShowShieldStatic();
            yield return new WaitForSeconds(1);
        }
        yield break;
    }

    public void EnableShields() {
        shieldsEnabled = true;
    }
    #endregion

    #region Rendering
    private void DrawShields() {
        // Invincibility keeps the shield visible and at full size even with no charge.
        if (shieldRemaining <= 0 && !isInvincible) {
            myRenderer.enabled = false;
            auraLights.enabled = false;
            if (shieldOnSound.isPlaying) {
                shieldOnSound.Stop();
            }
        } else {
            myRenderer.enabled = true;
            auraLights.enabled = true;
            // The percent divides by the raw field, so a shield full at a cap of 180 against a
            // field of 240 is drawn at 0.75.
            float shieldsPercentRemaining = shieldRemaining / maxShieldAmount;
            if (isInvincible) {
                shieldsPercentRemaining = 1f;
            }
            // Scale runs from minScale at empty to maxScale at full; with the defaults, half
            // charge gives 0.5 * 0.3 + 0.9 = 1.05.
            float newShieldScale = shieldsPercentRemaining * (maxScale - minScale) + minScale;
            Color newShieldColor = Color.Lerp(minShieldColor, maxShieldColor, shieldsPercentRemaining);
            // The aura uses the shield colour at one third of its alpha.
            Color newAuraColor = new Color(newShieldColor.r, newShieldColor.g, newShieldColor.b, newShieldColor.a / 3);
            myRenderer.color = newShieldColor;
            auraLights.color = newAuraColor;
            staticRenderer.color = newShieldColor;
            staticLightsRenderer.color = newAuraColor;
            // Taking the absolute value keeps the y scale positive when the copied submarine scale
            // is negative, while x keeps its sign.
            transform.localScale = new Vector3(newShieldScale * transform.localScale.x, Mathf.Abs(newShieldScale * transform.localScale.y), 1);
            if (!shieldOnSound.isPlaying) {
                shieldOnSound.Play();
            }
        }
    }
    #endregion

    #region ControllingSprites
    /// <summary>
    /// Only the shield sprites change while invincible; the static sprites and colours stay those
    /// of the vessel.
    /// </summary>
    void SetInvincibility(bool newVal) {
        NetworkisInvincible = newVal;
        if (newVal) {
            shieldSprites = atomiqueInvincibleShields;
        } else {
            // Turning invincibility off reloads the vessel's sprites through SetSprites, which
            // also restarts the animation.
            SetSprites(syncVesselIndex);
        }
    }

    /// <summary>
    /// The arrays are read fresh each pass, so a sprite swap shows from the next frame, and the two
    /// counters wrap on their own lengths.
    /// </summary>
    IEnumerator UpdateShieldSprites() {
        int shieldFrameCounter = 0;
        int shieldStaticFrameCounter = 0;

        // The loop runs while the object is active; OnDisable also stops it through
        // StopAllCoroutines.
        while (gameObject.activeSelf) {
            // The counter advances before drawing, so with four frames the order shown is 1, 2, 3,
            // 0, 1.
            if (shieldFrameCounter < (shieldSprites.Length - 1)) {
                shieldFrameCounter = shieldFrameCounter + 1;
            } else {
                shieldFrameCounter = 0;
            }
            if (shieldStaticFrameCounter < (staticSprites.Length - 1)) {
                shieldStaticFrameCounter = shieldStaticFrameCounter + 1;
            } else {
                shieldStaticFrameCounter = 0;
            }
            myRenderer.sprite = shieldSprites[shieldFrameCounter];
            auraLights.sprite = shieldSprites[shieldFrameCounter];
            staticRenderer.sprite = staticSprites[shieldStaticFrameCounter];
            staticLightsRenderer.sprite = staticSprites[shieldStaticFrameCounter];
            yield return new WaitForSeconds(animationSpeed);
        }
        yield break;
    }
    #endregion

    private void UNetVersion()
    {
    }

    public float NetworkmaxShieldAmount
    {
        get
        {
            return maxShieldAmount;
        }
        set
        {
            // Dirty bit 1 marks maxShieldAmount for the next delta update.
            SetSyncVar(value, ref maxShieldAmount, 1u);
        }
    }

    public float NetworksyncShieldRemaining
    {
        get
        {
            return syncShieldRemaining;
        }
        set
        {
            // On a host the hook runs straight away with the guard set, so a hook that writes this
            // property again does not recurse, then the value is stored and marked dirty.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncShieldRemaining(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar(value, ref syncShieldRemaining, 2u);
        }
    }

    public bool NetworkhasShieldDamageUpgrade
    {
        get
        {
            return hasShieldDamageUpgrade;
        }
        set
        {
            SetSyncVar(value, ref hasShieldDamageUpgrade, 4u);
        }
    }

    public bool NetworkshieldsEnabled
    {
        get
        {
            return shieldsEnabled;
        }
        set
        {
            SetSyncVar(value, ref shieldsEnabled, 8u);
        }
    }

    public int NetworksyncVesselIndex
    {
        get
        {
            return syncVesselIndex;
        }
        set
        {
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetSprites(value);
                base.syncVarHookGuard = false;
            }
            // Bit 16 marks the vessel index, sent as a packed unsigned integer.
            SetSyncVar(value, ref syncVesselIndex, 16u);
        }
    }

    public bool NetworkisInvincible
    {
        get
        {
            return isInvincible;
        }
        set
        {
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetInvincibility(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar(value, ref isInvincible, 32u);
        }
    }

    /// <summary>
    /// A full update writes all six values in field order; a delta update writes the dirty mask
    /// once, then only the flagged values in bit order 1 to 32.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(maxShieldAmount);
            writer.Write(syncShieldRemaining);
            writer.Write(hasShieldDamageUpgrade);
            writer.Write(shieldsEnabled);
            writer.WritePackedUInt32((uint)syncVesselIndex);
            writer.Write(isInvincible);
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
            writer.Write(maxShieldAmount);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncShieldRemaining);
        }
        if ((syncVarDirtyBits & 4u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(hasShieldDamageUpgrade);
        }
        if ((syncVarDirtyBits & 8u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(shieldsEnabled);
        }
        if ((syncVarDirtyBits & 16u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)syncVesselIndex);
        }
        if ((syncVarDirtyBits & 32u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(isInvincible);
        }
        // With nothing dirty the mask is still written so the reader always finds one, and false
        // reports that no change was sent.
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // Initial state is assigned directly without hooks; OnStartClient applies the sprite and
        // invincibility hooks afterwards.
        if (initialState)
        {
            maxShieldAmount = reader.ReadSingle();
            syncShieldRemaining = reader.ReadSingle();
            hasShieldDamageUpgrade = reader.ReadBoolean();
            shieldsEnabled = reader.ReadBoolean();
            syncVesselIndex = (int)reader.ReadPackedUInt32();
            isInvincible = reader.ReadBoolean();
            return;
        }
        // Values must be read in the same bit order the writer used; the charge, vessel index and
        // invincibility go through their hooks.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            maxShieldAmount = reader.ReadSingle();
        }
        if ((num & 2) != 0)
        {
            SyncShieldRemaining(reader.ReadSingle());
        }
        if ((num & 4) != 0)
        {
            hasShieldDamageUpgrade = reader.ReadBoolean();
        }
        if ((num & 8) != 0)
        {
            shieldsEnabled = reader.ReadBoolean();
        }
        if ((num & 16) != 0)
        {
            SetSprites((int)reader.ReadPackedUInt32());
        }
        if ((num & 32) != 0)
        {
            SetInvincibility(reader.ReadBoolean());
        }
    }
}
