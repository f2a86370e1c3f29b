/*
 * Drives the console fuel gauge: each late frame it reads the boost fuel fraction, stretches the
 * gauge object horizontally by it and fades two orange sprites by the same factor. Start must run
 * first, since it records the full-fuel x/y scale and both sprites' alpha that every later frame
 * multiplies.
 */
using Enums;
using UnityEngine;

/// <summary>
/// Controls the fuel meter that appears on the navigation console
/// </summary>
public partial class FuelMeterOnConsoleBehavior : MonoBehaviour
{
    public SpriteRenderer orangeLight;
    public SpriteRenderer orangeExtraColor;
    public GameObject fuelUI;

    public float origXScale;
    public float origYScale;

    public float orangeLightAlphaOrig;
    public float orangeExtraColorAlphaOrig;

    // Use this for initialization
    void Start()
    {
        origXScale = fuelUI.transform.localScale.x;
        origYScale = fuelUI.transform.localScale.y;

        orangeLightAlphaOrig = orangeLight.color.a;
        orangeExtraColorAlphaOrig = orangeExtraColor.color.a;
    }

    /// <summary>
    /// Update runs, then animations are applied, then LateUpdate
    /// </summary>
    void LateUpdate()
    {
        if (GameControllerBehavior.subStats != null)
        {
            float percent = GameControllerBehavior.subStats.boostJuice / GameControllerBehavior.subStats.maxBoostJuice;

            percent = Mathf.Clamp01(percent);

            fuelUI.transform.localScale = new Vector2(origXScale * percent, origYScale);

            // Only alpha changes, so a starting alpha of 0.8 becomes 0.4 at half fuel, while the
            // colour channels keep whatever they currently hold.
            orangeLight.color = new Color(orangeLight.color.r, orangeLight.color.g, orangeLight.color.b, orangeLightAlphaOrig * percent);
            orangeExtraColor.color = new Color(orangeExtraColor.color.r, orangeExtraColor.color.g, orangeExtraColor.color.b, orangeExtraColorAlphaOrig * percent);
        }
    }
           
}
