/*
 * Runs a networked battery that sits in a power console, counts down its charge, pulses a light
 * that dims as the charge drains, and is destroyed by the server when the charge reaches zero.
 * Every peer counts down locally, and the server overwrites client timers with its own value every
 * 3 seconds through an RPC. The console's network id and the battery type are synced with dirty
 * bits 1 and 2. Clients use the id to reparent the battery under its console once that object
 * exists. PowerZap batteries use a shorter charge time, show particles instead of the light, and
 * drain even when the console switch is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;


[NetworkSettings(channel = 0, sendInterval = 0.1f)]
public partial class BatteryInsertedBehavior : NetworkBehaviour {
    
    [Header("Properties which MUST be rigged")]
    public SpriteRenderer pulsatingLight;
    public GameObject ElectricParticleSystem;

    [Header("Adjustable settings")]
    public float chargeTime = 90f;
    public float powerZapChargeTime = 15f;
    public float lightPulsatingSpeed = 1f;
    private bool lightFadingOut = true;
    [Header("Properties to watch for debugging")]
    public float chargeTimer;
    /// <summary>
    /// The current peak alpha of the pulse, scaled down by the remaining charge fraction.
    /// </summary>
    public float maxLightAlpha;
    public float origLightAlpha;
    /// <summary>
    /// Stays false until FindParent succeeds, so Update keeps retrying every frame.
    /// </summary>
    private bool foundParent = false;
    [SyncVar]
    public uint powerConsoleNetID;
    [SyncVar]
    public PowerConsole.BatteryType batteryType;

    // Use this for initialization
    void Start () {
        this.chargeTimer = this.chargeTime;
        this.maxLightAlpha = this.pulsatingLight.color.a;
        this.origLightAlpha = this.maxLightAlpha;
        // The static counter rises once per battery instance started on this peer, and the
        // achievement check right after reads it.
        GameControllerBehavior.batteriesUsed++;
        if(isServer) {
            StartCoroutine(ServerUpdateChargeTimer());
        }
        this.CheckForCheevo();
    }

    void OnDisable() {
        this.StopAllCoroutines();
    }

    public override void OnStartClient() {
        base.OnStartClient();
        // Both fields are overwritten so that the countdown starts from powerZapChargeTime
        // whichever of this and Start runs first.
        if(batteryType == PowerConsole.BatteryType.PowerZap) {
            ElectricParticleSystem.SetActive(true);
            pulsatingLight.gameObject.SetActive(false);
            GetComponent<SpriteRenderer>().enabled = false;
            this.chargeTime = this.powerZapChargeTime;
            this.chargeTimer = this.chargeTime;

        }
    }
	
	// Update is called once per frame
	void Update () {
        if(!this.foundParent) {
            this.FindParent();
        }
        if(GameControllerBehavior.mainPowerConsoleSwitch != null) {
            // A normal battery drains only while the player is outside the cave and the main
            // switch is ON. A PowerZap battery always drains.
            bool sceneOn = (AIDMBehavior.inCave == false && GameControllerBehavior.mainPowerConsoleSwitch.switchState == BinarySwitchBehavior.SwitchState.ON)
            || batteryType == PowerConsole.BatteryType.PowerZap;
            if(sceneOn) {
                if(this.chargeTimer > 0) {
                    this.chargeTimer -= Time.deltaTime;
                }
                // Example: with 45 of 90 seconds left and origLightAlpha 0.8, the peak becomes 0.5
                // × 0.8 = 0.4.
                this.maxLightAlpha = Mathf.Clamp01(this.chargeTimer / this.chargeTime * this.origLightAlpha);
                if(this.lightFadingOut) {
                    Color c = this.pulsatingLight.color;
                    // Lerp with a deltaTime factor only approaches zero and never reaches it, so
                    // the 0.05 threshold is what turns the pulse around.
                    c.a = Mathf.Lerp(c.a, 0f, Time.deltaTime * this.lightPulsatingSpeed);
                    this.pulsatingLight.color = c;
                    if(c.a < 0.05f) {
                        this.lightFadingOut = false;
                    }
                } else {
                    Color c = this.pulsatingLight.color;
                    c.a = Mathf.Lerp(c.a, this.maxLightAlpha, Time.deltaTime * this.lightPulsatingSpeed);
                    this.pulsatingLight.color = c;
                    // Turns back at 95% of the current peak, which keeps shrinking as the charge
                    // drains.
                    if(c.a > 0.95f * this.maxLightAlpha) {
                        this.lightFadingOut = true;
                    }
                    
                }
            } else {
                // While the scene is unpowered, the light is held steady at the current peak
                // instead of pulsing.
                this.pulsatingLight.color = new Color(this.pulsatingLight.color.r, this.pulsatingLight.color.g, this.pulsatingLight.color.b, this.maxLightAlpha);
            }
        }
        
        if(this.chargeTimer <= 0 && this.isServer) {
            NetworkServer.Destroy(this.gameObject);
       }
    }

    /// <summary>
    /// Waits 0.1 s, then sends the server's timer every 3 s for as long as this object is on the
    /// server.
    /// </summary>
    IEnumerator ServerUpdateChargeTimer() {
        yield return new WaitForSeconds(0.1f);
        while(isServer) {
            this.RpcUpdateChargeTimer(this.chargeTimer);
            yield return new WaitForSeconds(3f);
        }
    }

    [ClientRpc]
    private void RpcUpdateChargeTimer(float newChargeTimer) {
        this.chargeTimer = newChargeTimer;
    }

    private void FindParent() {
        // An id of 0 means the console id has not arrived yet. A found parent gets localScale
        // reset to 1.
        if(this.powerConsoleNetID != 0) {
            NetworkInstanceId nii = new NetworkInstanceId(this.powerConsoleNetID);
            GameObject parent = PlayerNetworking.FindObjectWithNetworkID(nii);
            if ( parent != null ) {
                this.transform.parent = parent.transform;
                this.transform.localScale = new Vector3(1, 1, 1);
                this.foundParent = true;
            }
        }
    }

    public void CheckForCheevo() {
        // Unlocks once three or more batteries have started on this peer.
        if(GameControllerBehavior.batteriesUsed >= 3) {
            GameControllerBehavior.achievementManager.UnlockAchievement("Battery");
        }
    }
	

    private void UNetVersion()
    {
    }

    public uint NetworkpowerConsoleNetID
    {
        get
        {
            return powerConsoleNetID;
        }
        set
        {
            // Setting through this property marks dirty bit 1. Assigning the field directly would
            // not mark it for sending.
            SetSyncVar(value, ref powerConsoleNetID, 1u);
        }
    }

    public PowerConsole.BatteryType NetworkbatteryType
    {
        get
        {
            return batteryType;
        }
        set
        {
            // Marks dirty bit 2 for the battery type.
            SetSyncVar(value, ref batteryType, 2u);
        }
    }

    /// <summary>
    /// A full send writes the id (packed) and then the type (as an int). A delta send writes the
    /// dirty mask once and then only the flagged fields. With nothing dirty, it still writes the
    /// mask and returns false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.WritePackedUInt32(powerConsoleNetID);
            writer.Write((int)batteryType);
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
            writer.WritePackedUInt32(powerConsoleNetID);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write((int)batteryType);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// Reads fields in the same order OnSerialize writes them. A delta starts with the mask, whose
    /// bits 1 and 2 select the id and the type.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            powerConsoleNetID = reader.ReadPackedUInt32();
            batteryType = (PowerConsole.BatteryType)reader.ReadInt32();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            powerConsoleNetID = reader.ReadPackedUInt32();
        }
        if ((num & 2) != 0)
        {
            batteryType = (PowerConsole.BatteryType)reader.ReadInt32();
        }
    }
}
