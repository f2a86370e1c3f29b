using UnityEngine;

public partial class ParallaxRocksBehavior : MonoBehaviour {
    private GameObject ExteriorCamera;
    private Vector3 originalPosition;
    private GameObject bgRockTile;

    public float followDampening;
    public float newX;
    public float newY;

	// Concrete rocks for each type of water
	public Sprite atlanticRock;
	public Sprite arcticRock;
	public Sprite stormyRock;
	public Sprite darkRock;
	public Sprite barnacleRock;
	public Sprite volcanicRock;
	public Sprite jellyRock;
	public Sprite gigerRock;
	public Sprite prehistoricRock;
	public Sprite meteorRock;

    private float x0;
    private float y0;
    private SpriteRenderer bgRockTileSR; // The sprite renderer used for calculations

    // The rock tile's jump distance represented in map scale.
    // example: if the distance between rock tiles is 100, that value is 100 x the rock tile's scale.
    [SerializeField]
    private float jumpX;
    [SerializeField]
    private float jumpY;

    // These values are offsets added to the layer position
    [SerializeField]
    private float xOffset;
    [SerializeField]
    private float yOffset;

    // Is the ExteriorCamera found?
    private bool ready;



    void Awake()
    {
        // The camera is looked up only once. If it is absent at Awake, ready stays false and the
        // rocks never follow.
        ExteriorCamera = GameObject.Find("ExteriorCamera");
        if (ExteriorCamera != null) {
            ready = true;
        }
    }

	void Start ()
	{
        originalPosition = transform.position;

        x0 = transform.position.x;
        y0 = transform.position.y;

        // First get prefab reference
        bgRockTile = transform.Find("BackgroundRockCluster").gameObject;
        bgRockTileSR = bgRockTile.GetComponent<SpriteRenderer>();

        // Second, calculate bounds of the rock tile
        jumpX = bgRockTileSR.sprite.bounds.extents.x * 6 * bgRockTile.transform.localScale.x;

        // Third, subscribe methods
        AIDMBehavior.WaterLayerChange += SetRockSpritesToWaterLayer;
        AIDMBehavior.WaterLayerChange += ResetPositionToExtCamera;
    } // End of Start Method

    private void OnDisable() {
        AIDMBehavior.WaterLayerChange -= SetRockSpritesToWaterLayer;
        AIDMBehavior.WaterLayerChange -= ResetPositionToExtCamera;

    } // End of OnDisable Method

    // Update is called once per frame
    void Update()
    {
        if (ready) {
            // Calculate the distance from our controller object to a fraction of it's movement
            // Work with unity's unit range instead of tile

            // New x and y calculations on the background
            newX = x0 + (ExteriorCamera.transform.position.x - x0) / followDampening;
            newY = y0 + (ExteriorCamera.transform.position.y - y0) / followDampening;

            // Finally, set the position of the backgroundController
            transform.position = new Vector2(newX + xOffset, newY + yOffset);


        }
    }// end of Update method

    // Method that changes all rocks in the backgrounds to the correct rock sprites
    private void SetRockSpritesToWaterLayer() {


		// Check to make sure the AIDM exists
		if (GameControllerBehavior.AIDM != null && (GlobalStats.WaterType)GameControllerBehavior.AIDM.currentWaterType != GlobalStats.WaterType.PostInit) {

			switch ((GlobalStats.WaterType)GameControllerBehavior.AIDM.currentWaterType) {
			
			// This case is never reached, because the guard above already excludes PostInit.
			case GlobalStats.WaterType.PostInit:
				break;
			case GlobalStats.WaterType.Atlantic:
				AssignAllChildRockSprites(atlanticRock);
				break;
			case GlobalStats.WaterType.Frozen:
				AssignAllChildRockSprites(arcticRock);
				break;
			case GlobalStats.WaterType.Cursed:
				AssignAllChildRockSprites(stormyRock);
				break;
			case GlobalStats.WaterType.Dark:
				AssignAllChildRockSprites(darkRock);
				break;
			case GlobalStats.WaterType.Infected:
				AssignAllChildRockSprites(barnacleRock);
				break;
			case GlobalStats.WaterType.Volcanic:
				AssignAllChildRockSprites(volcanicRock);
				break;
			case GlobalStats.WaterType.Aurelian:
				AssignAllChildRockSprites(jellyRock);
				break;
			case GlobalStats.WaterType.Mechanical:
				AssignAllChildRockSprites(gigerRock);
				break;
			case GlobalStats.WaterType.Prehistoric:
				AssignAllChildRockSprites(prehistoricRock);
				break;
			case GlobalStats.WaterType.Meteor:
				AssignAllChildRockSprites(meteorRock);
				break;

            // Unlisted water types leave the current sprites unchanged.
            default:
                break;
			}

		} else {
            // This retries every 0.88 s until the AIDM exists and has left PostInit.
            Invoke("SetRockSpritesToWaterLayer", 0.88f);
        }

	} // End of SetRockSpritesToWaterLayer Method

	// Helper method loops through each sprite renderer in the game object and changes the sprite
	private void AssignAllChildRockSprites(Sprite newSprite) {
		// First get all sprite renderers in underwater level generator, including clones of the Parallax Layer Bottom
		SpriteRenderer[] allSprites = this.GetComponentsInChildren<SpriteRenderer>();

		// Next, change each rock's sprite
		foreach (SpriteRenderer child in allSprites) {
			child.sprite = newSprite;
		}

	} // End of AssignAllChildRockSprites

    // Method that brings controller back to the startPosition
    private void ResetPositionToExtCamera() {
        // While ready, Update overwrites this position from the camera on the next frame.
        transform.position = originalPosition;
    }
} // end of ParallaxRocksBehavior Class
