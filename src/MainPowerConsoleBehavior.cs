/*
 * Drives the main power console's visuals. The sprite follows total subPower clamped to 0–4.
 * Public methods start, stop or speed up the electric stream and dial Animators and show or hide
 * the EMP static overlay. Start registers this instance as
 * GameControllerBehavior.mainPowerConsole, and the sprite set switches to atomiqueSprites when
 * shieldBehavior reports syncVesselIndex 5. powerOn is a SyncVar on dirty bit 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public partial class MainPowerConsoleBehavior : NetworkBehaviour
{
    SubStats subStats;

    SpriteRenderer myRenderer;

    public Sprite[] regularSprites;
    public Sprite[] atomiqueSprites;
    private Sprite[] mySprites;

    [SyncVar]
    public bool powerOn = true;

    public GameObject EMPStatic;
    public GameObject electricStream;
    public GameObject dial1;
    public GameObject dial2;

    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();

        //Assign mySprites to regularSprites
        mySprites = regularSprites;

        EMPStatic.SetActive(false);

        // The first lookup is delayed by one frame's duration; Update does nothing until subStats
        // is found.
        Invoke("FindSubStats", Time.deltaTime);

        GameControllerBehavior.mainPowerConsole = this;

        StartCoroutine(SetSpritesWhenShieldIsAvailable());
    }

    void Update()
    {
        if(subStats != null)
        {
            SetSprites();
            // Runs the static animation at 1/timeScale, so it stays at real-time speed when game
            // time is scaled. For example, timeScale 0.5 gives speed 2.
            EMPStatic.GetComponent<Animator>().speed = 1/Time.timeScale;
        }
    }

    void SetSprites()
    {
        // Reads the global SubStats rather than the cached field. Clamped to 0–4, so mySprites
        // needs five entries; for example, subPower 7 shows sprite 4.
        int powIndex = Mathf.Clamp(GameControllerBehavior.subStats.subPower, 0, 4);
        //Set sprite to the static array for quick lookup
        myRenderer.sprite = mySprites[powIndex];
    }

    void FindSubStats()
    {
        subStats = GameControllerBehavior.subStats;

        if (subStats == null)
        {
            Invoke("FindSubStats", Time.deltaTime);
        }
    }

    public void SpeedUpAnimations()
    {
        if(electricStream != null && dial1 != null && dial2 != null)
        {
            // Doubles all three Animators; ResumeAnimations sets them back to 1.
            electricStream.GetComponent<Animator>().speed = 2;
            dial1.GetComponent<Animator>().speed = 2;
            dial2.GetComponent<Animator>().speed = 2;
        }
        else
        {
            Debug.LogError("Either GameObject electricStream or dial1 or dial2 was null when running MainPowerConsoleBehavior.SpeedUpAnimations()");
        }
    }

    public void ActivateEMPStatic()
    {
        if(EMPStatic != null)
        {
            EMPStatic.SetActive(true);
        }
        else
        {
            Debug.LogError("GameObject EMPStatic was null when running MainPowerConsoleBehavior.ActivateEMPStatic()");
        }
    }

    public void DeactivateEMPStatic()
    {
        if(EMPStatic != null)
        {
            EMPStatic.SetActive(false);
        }
        else
        {
            Debug.LogError("GameObject EMPStatic was null when running MainPowerConsoleBehavior.DeactivateEMPStatic()");
        }
    }

    public void StopAnimations()
    {
        if(electricStream != null && dial1 != null && dial2 != null)
        {
            // Freezes all three Animators, then hides the stream. If any of the three is missing,
            // nothing changes and an error is logged.
            electricStream.GetComponent<Animator>().speed = 0;
            dial1.GetComponent<Animator>().speed = 0;
            dial2.GetComponent<Animator>().speed = 0;
            electricStream.SetActive(false);
        }
        else
        {
            Debug.LogError("Either GameObject electricStream or dial1 or dial2 was null when running MainPowerConsoleBehavior.StopAnimations()");
        }
    }

    public void ResumeAnimations()
    {
        if(electricStream != null && dial1 != null && dial2 != null)
        {
            electricStream.GetComponent<Animator>().speed = 1;
            dial1.GetComponent<Animator>().speed = 1;
            dial2.GetComponent<Animator>().speed = 1;
            // Re-shows the stream after StopAnimations hid it.
            electricStream.SetActive(true);
        }
        else
        {
            Debug.LogError("Either GameObject electricStream or dial1 or dial2 was null when running MainPowerConsoleBehavior.ResumeAnimations()");
        }
    }

    IEnumerator SetSpritesWhenShieldIsAvailable()
    {
        yield return null;
        while(GameControllerBehavior.shieldBehavior == null)
        {
            yield return null;
        }

        if(GameControllerBehavior.shieldBehavior.syncVesselIndex == 5)
        {
            mySprites = atomiqueSprites;
            // The atomique variant also tints the electric stream green.
            electricStream.GetComponent<SpriteRenderer>().color = Color.green;
        }
    }

    private void UNetVersion()
    {
    }

    public bool NetworkpowerOn
    {
        get
        {
            return powerOn;
        }
        set
        {
            // SetSyncVar marks dirty bit 1 so OnSerialize sends the change.
            SetSyncVar(value, ref powerOn, 1u);
        }
    }

    /// <summary>
    /// Same scheme as Console.OnSerialize with one field: forceAll writes powerOn; otherwise the
    /// mask, then powerOn if bit 1 is set.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(powerOn);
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
            writer.Write(powerOn);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// Reads powerOn directly on the initial state, otherwise only when bit 1 is set in the mask.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            powerOn = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            powerOn = reader.ReadBoolean();
        }
    }
}
