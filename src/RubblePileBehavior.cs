/*
 * Gives every sprite renderer in this rubble pile the sprite that matches the current water type,
 * read once at Start.
 */
using UnityEngine;

public class RubblePileBehavior: MonoBehaviour {

    public Sprite atlanticRubble;
    public Sprite arcticRubble;
    public Sprite stormyRubble;
    public Sprite darkRubble;
    public Sprite barnacleRubble;
    public Sprite volcanicRubble;
    public Sprite aureliaRubble;
    public Sprite gigerRubble;
    public Sprite prehistoricRubble;
    public Sprite meteorRubble;

    private Sprite mySprite;

    // Use this for initialization
    void Start () {
        // Water types 1 through 10 map to the ten sprites in field order. Any other value leaves
        // mySprite null, so the loop below clears every child sprite.
        switch (GameControllerBehavior.AIDM.currentWaterType) {
            case 1:
                mySprite = atlanticRubble;
                break;
            case 2:
                mySprite = arcticRubble;
                break;
            case 3:
                mySprite = stormyRubble;
                break;
            case 4:
                mySprite = darkRubble;
                break;
            case 5:
                mySprite = barnacleRubble;
                break;
            case 6:
                mySprite = volcanicRubble;
                break;
            case 7:
                mySprite = aureliaRubble;
                break;
            case 8:
                mySprite = gigerRubble;
                break;
            case 9:
                mySprite = prehistoricRubble;
                break;
            case 10:
                mySprite = meteorRubble;
                break;
        }

        // GetComponentsInChildren includes this object's own renderer as well as all descendants,
        // so the whole pile shares one sprite.
        SpriteRenderer[] rends = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer re in rends) {
            re.sprite = mySprite;
        }
    }
}
