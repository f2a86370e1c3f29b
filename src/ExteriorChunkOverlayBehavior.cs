/*
 * Gives each exterior chunk a faint random overlay sprite and opacity, chosen on the server and
 * mirrored to clients. On the server, Start rolls an index and an alpha of 0 to 0.1 and stores
 * them in sync variables whose hooks apply the sprite and color on clients, while OnStartClient
 * applies the values received at spawn. The sprite set comes from the current water type, and
 * Invoke retries both sprite and alpha until the data and the renderer exist. The server also
 * destroys the chunk across the network when the exterior level resets.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ExteriorChunkOverlayBehavior : NetworkBehaviour
{
    /// <summary>
    /// Captured in Start so OnDisable removes the reset handler only where Start added it.
    /// </summary>
    private bool isServerOriginal;
    public Sprite[] overlayColors;
    public Sprite[] overlayColorsAtlantic;
    public Sprite[] overlayColorsArctic;
    public Sprite[] overlayColorsCursed;
    public Sprite[] overlayColorsDark;
    public Sprite[] overlayColorsBarnacle;
    public Sprite[] overlayColorsVolcanic;
    public Sprite[] overlayColorsJelly;
    public Sprite[] overlayColorsMechanical;
    public Sprite[] overlayColorsPrehistoric;
    public Sprite[] overlayColorsMeteor;

    [SyncVar(hook = "SetOverlayIndex")]
    public int overlayIndex;
    [SyncVar(hook = "ChangeAlpha")]
    public float alpha;

    private SpriteRenderer spr;

    // Use this for initialization
    void Start ()
    {
        spr = GetComponent<SpriteRenderer>();
        isServerOriginal = isServer;
        SetOverlayType();
        if (isServerOriginal)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ServerDestroy;
            this.alpha = Random.Range(0.0f, .1f);
            // Integer Random.Range excludes the upper bound, giving an index from 0 to Length - 1.
            this.overlayIndex = Random.Range(0, overlayColors.Length);
            SetOverlaySprite();
            SetAlpha();
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        SetOverlayIndex(overlayIndex);
        ChangeAlpha(alpha);
    }

    void SetOverlayType()
    {
        if(GameControllerBehavior.AIDM != null)
        {
            switch(GameControllerBehavior.AIDM.currentWaterType)
            {
                case 1:
                    overlayColors = overlayColorsAtlantic;
                    break;
                case 2:
                    overlayColors = overlayColorsArctic;
                    break;
                case 3:
                    overlayColors = overlayColorsCursed;
                    break;
                case 4:
                    overlayColors = overlayColorsDark;
                    break;
                case 5:
                    overlayColors = overlayColorsBarnacle;
                    break;
                case 7:
                    overlayColors = overlayColorsJelly;
                    break;
                case 8:
                    overlayColors = overlayColorsMechanical;
                    break;
                case 9:
                    overlayColors = overlayColorsPrehistoric;
                    break;
                case 10:
                    overlayColors = overlayColorsMeteor;
                    break;
                case 0:
                    // For type 0, the check reruns after one frame's time; types not listed leave
                    // overlayColors as assigned.
                    Invoke("SetOverlayType", Time.deltaTime);
                    break;
            }
        }
        else
        {
            // Until the AIDM exists, the check reruns every 0.13 s.
            Invoke("SetOverlayType", .13f);
        }
    }
    
    void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
        if (isServerOriginal)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ServerDestroy;
        }
    }

    void ServerDestroy()
    {
        NetworkServer.Destroy(gameObject);
    }
    
    void ChangeAlpha(float newAlpha)
    {
        this.alpha = newAlpha;
        SetAlpha();
    }

    public void SetAlpha()
    {
        if (spr != null)
        {
            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
        }
        else
        {
            Invoke("SetAlpha", .1f);
        }
    }

    void SetOverlayIndex(int newIndex)
    {
        this.overlayIndex = newIndex;
        SetOverlaySprite();
    }

    public void SetOverlaySprite()
    {
        // Retries every 0.1 s until a non-empty sprite set and the renderer are both available.
        if (this.overlayColors != null && this.overlayColors.Length > 0 && spr != null)
        { 
            spr.sprite = this.overlayColors[this.overlayIndex];
            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
        }
        else
        {
            Invoke("SetOverlaySprite", .1f);
        }
    }

    public float Networkalpha
    {
        get
        {
            return alpha;
        }
        set
        {
            // When this process is also a local client, the hook runs right away, guarded against
            // reentry, before the value is stored and marked dirty with bit 2.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                ChangeAlpha(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<float>(value, ref alpha, 2u);
        }
    }
}
