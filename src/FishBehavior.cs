/*
 * Moves one fish in a loose school each physics step. Its velocity is pulled toward a shared
 * destination, away from close neighbours, toward the group's centre and by random jitter, then
 * clamped per axis and added to its position. The colony controller supplies the neighbour list
 * and destination, and it is asked for a new destination once this fish is close enough. The fish
 * faces along its velocity by mirroring its x scale and rotating. When the level generator's water
 * type changes, it asks the controller to re-sprite the colony, which calls back FishSpriteSwitch
 * and SetSprite.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class FishBehavior : MonoBehaviour
{
    private Fish_Controller_Behavior controller;
    public float maxScale = 1f;
    public float minScale = 0.33f; //Making sure they are not too small

    public List<Sprite> atlanticSprites;
    public List<Sprite> arcticSprites;
    public List<Sprite> stormySprites;
    public List<Sprite> darkSprites;
    public List<Sprite> barnacleSprites;
    public List<Sprite> volcanicSprites;
    public List<Sprite> jellyfishSprites;
    public List<Sprite> mechanicalSprites;
    public List<Sprite> prehistoricSprites;
    public List<Sprite> meteorSprites;

    /// <summary>
    /// Water types for which SetSprite attaches a lightPrefab child.
    /// </summary>
    public List<GlobalStats.WaterType> watersWithLights = new List<GlobalStats.WaterType>();
    public GameObject lightPrefab;

    private GameObject myLight;
    private List<GameObject> group;
    private Vector3 force;
    private Vector3 velocity;
    private Vector3 pos;
    private Vector3 center;
    private Vector3 randomVector;
    private Vector3 destination;

    [Header("Fish Sprites")]
    private SpriteRenderer mySprite;
    private float max_vel=0.3f;
    /// <summary>
    /// Squared distance to the destination at which a new destination is requested, about 44.7
    /// units.
    /// </summary>
    private float max_rad_sqrd=2000;
    private float centerWeight = 0.06f;
    private float randomWeight = 0.8f;
    private float closeWeight = 0.045f;
    private float targetWeight = 0.008f;
    private int waterType
    {
        get
        {
            return (int)waterTypeVal;
        }
        set
        {
            waterTypeVal = (GlobalStats.WaterType)value;
        }
    }
    private GlobalStats.WaterType waterTypeVal;

    private ExteriorLevelGeneratorBehavior myExteriorGeneratorBehavior;
    void Awake()
    {
        mySprite = gameObject.GetComponent<SpriteRenderer>();
        // Gives each fish its own centre attraction, 0.5 to 1.2 times the base weight, that is
        // 0.03 to 0.072.
        centerWeight *= 0.50f + Random.value * 0.70f;
    }
    // Use this for initialization
    void Start()
    {
        FindExteriorGenerator();

        float myScale = minScale + ((maxScale - minScale) * Random.value);   //multiply x and y scale randomly to give more variety to grouping
        // The signs of the existing scale are kept, so any mirroring survives the resize.
        transform.localScale = new Vector2(Mathf.Sign(transform.localScale.x) * myScale, Mathf.Sign(transform.localScale.y) * myScale);
    }

    void FixedUpdate()
    {
        UpdatePosition();
        UpdateAngle();

        //Updates the sprite based on the water type if the water type isn't already up to date.
        if (myExteriorGeneratorBehavior != null && waterType != myExteriorGeneratorBehavior.waterType) {
            // Storing the new value first stops this from firing again next step; the controller
            // then picks one sprite for all fish.
            waterType = myExteriorGeneratorBehavior.waterType;
            controller.UpdateColonySprite();
        }
    }

    void UpdateAngle()
    {
        // Mirrors the sprite so its x scale sign matches the horizontal velocity and keeps its
        // size; at velocity.x of exactly zero, Mathf.Sign returns 1.
        float angSign = Mathf.Sign(velocity.x) * Mathf.Abs(transform.localScale.x);
        transform.localScale = new Vector3(angSign, Mathf.Abs(transform.localScale.y), transform.localScale.z);
        // For a mirrored fish the vertical component is negated, so the same angle math works in
        // both directions.
        float theta = Mathf.Atan2(Mathf.Sign(angSign) * velocity.y, velocity.x);
        // Converts radians to degrees, adds 270 and wraps values above 360. Example: velocity
        // (0.3, 0) gives atan2 of 0, so theta is 270.
        theta = (theta * 360) / (2 * Mathf.PI) + 270f;
        if (theta > 360)
        {
            theta -= 360 ;
        }
        float curRot = transform.localEulerAngles.z;
        // Current rotation in the same offset frame, mirrored when the fish faces left and then
        // wrapped to 0..360 so it can be compared with theta.
        curRot += 90.0f;
        
        if (angSign < 0)
        {
            curRot -= 360;
            curRot *= -1;
        }

        if (curRot > 360)
            curRot -= 360;
        else if (curRot < 0)
            curRot += 360;

        // Rotates by the difference in one step instead of assigning an absolute angle.
        transform.Rotate(0, 0, Mathf.Sign(angSign) * (theta - curRot) + 180); // +180 because the fish don't face down
    }

    static float sqr(float x) { return x * x; }

    void UpdatePosition()
    {
        force.z = 0f;
        velocity.z = 0f;
        pos.z = 0f;
        center = Vector3.zero;

        // Attraction to the destination grows linearly with distance; the assignment also resets
        // force each step.
        force = targetWeight * (destination - transform.position);


        //Iterates through the whole fish colony and gets the fishes' 
        //    average location (center) and repulsion force for attraction.
        if (group != null)
        {
            foreach (GameObject fish in group)
            {
                center += fish.transform.position;
                float sqrMagX = (fish.transform.position - transform.position).sqrMagnitude;
                // Neighbours closer than about 0.316 units are skipped, which also avoids dividing
                // by a near-zero value.
                if (sqrMagX > 0.1) 
                { 
                    // Repulsion falls off with the fourth power of distance because sqrMagX is
                    // squared again. Example: a neighbour 2 units away gives 0.045 * 2 / 16, about
                    // 0.0056.
                    force += (closeWeight * (transform.position - fish.transform.position) / sqr(sqrMagX));
                }
            }

            if (group.Count != 0)
            {
                // The average neighbour position becomes an offset from this fish, so the centre
                // term points toward the group.
                center = center / group.Count - transform.position;
                randomVector.x = Random.Range(-1.0f, 1.0f) * randomWeight;
                randomVector.y = Random.Range(-1.0f, 1.0f) * randomWeight;
                force += center * centerWeight + randomVector;
            }
        }

        // Only the force is scaled by frame time; the velocity is added to the position each step
        // without it.
        force *= Time.deltaTime;
        // push the fish in an arbitrary direction
        velocity += force;

        // Each axis is clamped to 0.3 separately, so diagonal speed can reach about 0.42 per step.
        if (Mathf.Abs(velocity.x) > max_vel)
            velocity.x = max_vel * Mathf.Sign(velocity.x);

        if (Mathf.Abs(velocity.y) > max_vel)
            velocity.y = max_vel * Mathf.Sign(velocity.y);

        pos = transform.position + velocity;
        transform.position = pos;

        float x = transform.position.x;
        float y = transform.position.y;
        float rad_sqrd = sqr((x - destination.x)) + sqr((y - destination.y));
        // One fish reaching the radius moves the destination for the whole colony.
        if (rad_sqrd <= max_rad_sqrd && controller!=null) {
            controller.UpdateDestination();
        }
    }

    public void SetGroup(List<GameObject> newGroup, Fish_Controller_Behavior controller)
    {
        // Copies the list without this fish, compared by reference, so the neighbour loops never
        // include itself.
        this.group = new List<GameObject>();
        this.controller = controller;
        GameObject myfish=this.gameObject;
        for (int i = 0; i < newGroup.Count; i++){
            if (newGroup[i]!=myfish){
                this.group.Add(newGroup[i]);
            }
        }
    }

    public void SetSprite(Sprite s)
    {
        mySprite.sprite = s;
        // Replaces any existing light so each fish has at most one; waters without lights remove
        // it.
        if (IsWaterWithLights(waterType))
        {
            if (myLight != null)
            {
                Destroy(myLight);
            }

            myLight = Instantiate(lightPrefab, transform.position, new Quaternion(0f, 0f, 0f, 0f));
            myLight.transform.parent = this.transform;
        }
        else if (myLight != null)
        {
            Destroy(myLight);
        }
    }

    public void SetDestination(Vector2 dest)
    {
        // Stored with z at zero.
        destination = new Vector2(dest.x, dest.y);

    }

    public Sprite FishSpriteSwitch()
    {
        //Assigns the sprite to a fish based on the water type of the ExteriorLevelGeneratorBehavior's waterType
        switch (waterTypeVal) {
            // Only the listed water types map to a sprite set; any other type returns null.
            case GlobalStats.WaterType.Atlantic:
                return GetFishSprite(atlanticSprites);
            case GlobalStats.WaterType.Frozen:
                return GetFishSprite(arcticSprites);
            case GlobalStats.WaterType.Cursed:
                return GetFishSprite(stormySprites);
            case GlobalStats.WaterType.Dark:
                return GetFishSprite(darkSprites);
            case GlobalStats.WaterType.Infected:
                return GetFishSprite(barnacleSprites);
            case GlobalStats.WaterType.Volcanic:
                return GetFishSprite(volcanicSprites);
            case GlobalStats.WaterType.Aurelian:
                return GetFishSprite(jellyfishSprites);
            case GlobalStats.WaterType.Mechanical:
                return GetFishSprite(mechanicalSprites);
            case GlobalStats.WaterType.Prehistoric:
                return GetFishSprite(prehistoricSprites);
            case GlobalStats.WaterType.Meteor:
                return GetFishSprite(meteorSprites);
            default:
                return null;
        }
    }

    private Sprite GetFishSprite(List<Sprite> set)
    {
        if (set == null || set.Count == 0)
            return null;
        
        // The 0.99 factor and the clamp keep the index inside the list even if Random.value
        // returns 1. Example: 4 sprites with value 1.0 give 3.96, truncated to 3.
        int index = (int)Mathf.Clamp(set.Count * Random.value * 0.99f, 0f, set.Count - 1);
        return set[index];
    }

    /// <summary>
    /// Retries once a second until the static generator reference exists; until then the water type
    /// is not tracked.
    /// </summary>
    private void FindExteriorGenerator() {
        if (GameControllerBehavior.exteriorLevelGenerator != null) {
            myExteriorGeneratorBehavior = GameControllerBehavior.exteriorLevelGenerator;
        } else {
            Invoke("FindExteriorGenerator", 1f);
        }
    }

    /// <summary>
    /// Integer overload that casts to the enum and reuses the list check.
    /// </summary>
    public bool IsWaterWithLights(int layer) {
        return IsWaterWithLights((GlobalStats.WaterType)layer);
    }

    public bool IsWaterWithLights(GlobalStats.WaterType layer) {
        foreach (GlobalStats.WaterType waterType in watersWithLights) {
            if (waterType == layer)
                return true;
        }
        return false;
    }
}
