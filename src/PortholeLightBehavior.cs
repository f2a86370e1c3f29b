/*
 * Each frame, tints the porthole sprite with the inspector color for the current water type
 * reported by GameControllerBehavior.AIDM. While AIDM is null or the type is START, the sprite
 * keeps whatever color it last had.
 */
using UnityEngine;

public class PortholeLightBehavior : MonoBehaviour
{
    /// <summary>
    /// Public so that PortholeLightExtraColorBehavior on a child object can copy its color at half
    /// alpha.
    /// </summary>
    public SpriteRenderer myRenderer;

    public Color atlanticColor;
    public Color arcticColor;
    public Color stormyColor;
    public Color darkColor;
    public Color barnacleColor;
    public Color volcanicColor;
    public Color jellyColor;
    public Color gigerColor;
    public Color prehistoricColor;
    public Color endColor;

    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector assignment with the renderer on this same object.
        myRenderer = this.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // START and any type without a case below leave the color unchanged.
        if (GameControllerBehavior.AIDM != null && GameControllerBehavior.AIDM.currentWaterType != DynamicMusic.waterType.START)
        {
            switch (GameControllerBehavior.AIDM.currentWaterType)
            {
                case DynamicMusic.waterType.ATLANTIC:
                    myRenderer.color = atlanticColor;
                    break;
                case DynamicMusic.waterType.ARCTIC:
                    myRenderer.color = arcticColor;
                    break;
                case DynamicMusic.waterType.STORMY:
                    myRenderer.color = stormyColor;
                    break;
                case DynamicMusic.waterType.DARK:
                    myRenderer.color = darkColor;
                    break;
                case DynamicMusic.waterType.BARNACLE:
                    myRenderer.color = barnacleColor;
                    break;
                case DynamicMusic.waterType.VOLCANIC:
                    myRenderer.color = volcanicColor;
                    break;
                case DynamicMusic.waterType.JELLY:
                    myRenderer.color = jellyColor;
                    break;
                case DynamicMusic.waterType.GIGER:
                    myRenderer.color = gigerColor;
                    break;
                case DynamicMusic.waterType.PREHISTORIC:
                    myRenderer.color = prehistoricColor;
                    break;
                case DynamicMusic.waterType.END:
                    myRenderer.color = endColor;
                    break;
            }
        }

    }
}
