using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Networked chunk root that takes its X/Y mirror scale from the server and pushes it to every
/// spawn point inside the chunk on the client.
/// </summary>
public class ExteriorLevelChunkBehavior : NetworkBehaviour
{
    [Header("Adjustable settings")]
    public bool canFlipX;
    public bool canFlipY;
    [Header("Never ever touch in inspector!")]
    [SyncVar]
    public float syncXscale = 1f;
    [SyncVar]
    public float syncYScale = 1f;

    bool clientStarted;
    bool toldChildSpawnPoints;

    public override void OnStartClient()
    {
        base.OnStartClient();
        this.clientStarted = true;
    }

    /// <summary>
    /// Runs once per instance, in the first Update after OnStartClient. By then the spawn payload
    /// has filled both SyncVars. Later changes to the SyncVars are never applied.
    /// </summary>
    private void Update()
    {
        //This is only called once, on the client, when all the client has been sent its required variables
        if (this.clientStarted && !this.toldChildSpawnPoints)
        {
            // The flag is set before any work, so an error below cannot make the block run again.
            this.toldChildSpawnPoints = true;

            //If somehow either scale is 0, we will log an error and not attempt to change scale
            if(this.syncXscale == 0)
            {
                Debug.LogError("ExteriorLevelChunk " + gameObject + "is attempting to set its local X scale to 0. This was stopped but scale may be wrong.");
            }

            else if (this.syncYScale == 0)
            {
                Debug.LogError("ExteriorLevelChunk " + gameObject + "is attempting to set its local Y scale to 0. This was stopped but scale may be wrong.");
            }

            else
            {
                // This is reached only when both scales are non-zero. Spawn points below still
                // receive the raw values, zero included.
                this.transform.localScale = new Vector2(this.syncXscale, this.syncYScale);
            }

            //Going down the chain, we need to inform all spawn points found in chunk that the scale has changed.

            //Tell RockAttached Spawn Points that there is a new scale
            RockAttachedSpawnPointBehavior[] rockSpawns = GetComponentsInChildren<RockAttachedSpawnPointBehavior>();
            foreach (RockAttachedSpawnPointBehavior r in rockSpawns)
            {
                r.ReceiveChunkScale(this.syncXscale, this.syncYScale);
            }

            //Tell Cave Spawn Points that there is a new scale
            CaveSpawnPointBehavior[] caveSpawns = GetComponentsInChildren<CaveSpawnPointBehavior>();
            foreach (CaveSpawnPointBehavior c in caveSpawns)
            {
                c.ReceiveChunkScale(this.syncXscale, this.syncYScale);
            }

            //Tell Civilization Spawn Points that there is a new scale
            CivilizationSpawnPointBehavior[] civSpawns = GetComponentsInChildren<CivilizationSpawnPointBehavior>();
            foreach (CivilizationSpawnPointBehavior c in civSpawns)
            {
                c.ReceiveChunkScale(this.syncXscale, this.syncYScale);
            }
        }
    }

    /// <summary>
    /// Setter for use on the server. It marks dirty bit 1 so the change is sent. Writing syncXscale
    /// directly does not mark it dirty.
    /// </summary>
    public float NetworksyncXscale
    {
        get
        {
            return syncXscale;
        }
        set
        {
            SetSyncVar(value, ref syncXscale, 1u);
        }
    }

    /// <summary>
    /// Same as NetworksyncXscale, using dirty bit 2 for the Y scale.
    /// </summary>
    public float NetworksyncYScale
    {
        get
        {
            return syncYScale;
        }
        set
        {
            SetSyncVar(value, ref syncYScale, 2u);
        }
    }
}
