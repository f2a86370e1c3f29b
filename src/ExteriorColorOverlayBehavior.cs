/*
 * Tints a UI image by water layer: whenever the water layer changes, type 7 drops the image's
 * opacity to 0.3, and any other type, or no AIDM, restores the color captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExteriorColorOverlayBehavior : MonoBehaviour
{
    private Image myImage;
    private Color origColor;

    void Start()
    {
        myImage = GetComponent<Image>();
        origColor = myImage.color;
        // Subscribed here and removed in OnDisable, so a disabled overlay stops reacting.
        AIDMBehavior.WaterLayerChange += SetAlpha;
    }

    void OnDisable()
    {
        AIDMBehavior.WaterLayerChange -= SetAlpha;
    }

    void SetAlpha()
    {
        if (GameControllerBehavior.AIDM != null)
        {
            switch (GameControllerBehavior.AIDM.currentWaterType)
            {
                case 7:
                    Color jellyCol = origColor;
                    jellyCol.a = 0.3f;
                    myImage.color = jellyCol;
                    break;
                default:
                    myImage.color = origColor;
                    break;
            }
        }
        else
        {
            myImage.color = origColor;
        }
    }
}
