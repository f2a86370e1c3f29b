/*
 * Each frame, tints the background sprite to the inspector color for the current water type. When
 * there is no water, no game data, or a type without a case, the sprite keeps its last color.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WaterBackgroundBehavior : MonoBehaviour
{
    public Color atlanticColor;
	public Color arcticColor;
	public Color stormyColor;
	public Color darkColor;
	public Color barnacleColor;
    public Color volcanicColor;
    public Color jellyColor;
    public Color gigerColor;
    public Color prehistoricColor;
    public Color meteorColor;

    SpriteRenderer myRenderer;
   
	void Start ()
    {
        myRenderer = GetComponent<SpriteRenderer>();
    }

	void Update ()
    {

        // The null check covers frames before the game data object exists. noWater is excluded
        // here, so the previous tint stays in place.
        if(GameControllerBehavior.AIDM != null && GameControllerBehavior.AIDM.currentWaterType != Water.noWater)
        {
            switch (GameControllerBehavior.AIDM.currentWaterType)
            {
                case Water.atlanticWater:
                    myRenderer.color = atlanticColor;
                    break;
                case Water.arcticWater:
                    myRenderer.color = arcticColor;
                    break;
                case Water.stormyWater:
                    myRenderer.color = stormyColor;
                    break;
                case Water.darkWater:
                    myRenderer.color = darkColor;
                    break;
                case Water.barnacleWater:
                    myRenderer.color = barnacleColor;
                    break;
                case Water.volcanicWater:
                    myRenderer.color = volcanicColor;
                    break;
                case Water.jellyWater:
                    myRenderer.color = jellyColor;
                    break;
                case Water.gigerWater:
                    myRenderer.color = gigerColor;
                    break;
                case Water.prehistoricWater:
                    myRenderer.color = prehistoricColor;
                    break;
                case Water.meteorWater:
                    myRenderer.color = meteorColor;
                    break;
            }
        }



    }
}
