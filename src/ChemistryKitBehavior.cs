using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Thrown flask weapon. The color sprite shown on the kit decides which flask is thrown.
/// </summary>
public class ChemistryKitBehavior : WeaponParent {
  public GameObject flaskThrown;

  // Possible colors the chemistry kit can fill up with during the refill timer.
  // One is picked at random on each refill. The activation state is determined
  // by what color the kit is currently rendering.
  public Sprite[] flaskColors;
  public const int EMPTY = 0;
  public const int BLUE = 1;
  public const int GREEN = 2;
  public const int ORANGE = 3;
  public const int PURPLE = 4;
  public const int RED = 5;
  public const int YELLOW = 6;

  public SpriteRenderer myRenderer;
  // Can the flask currently be thrown?
  public bool isFilled;

  // Sounds
  public AudioSource throwSound;
  public AudioSource refillSound;

  // Mouse position received for non local players
  public float netMouseX;
  public float netMouseY;

  public ArmInteraction armAction = ArmInteraction.swing;

  // Possibly adjustable
  public int damage = 1;
  public float timeToRefill = 2.5f;

  // Time remaining before the kit can refill + be used again
  private float refillTimer = 0.5f;

  // Cache colliders of game objects so we don't have to continually search on the fly.
  private Collider2D[] collisions = new Collider2D[0];

  // Use this for initial spawn (called before assigning to player)
  protected override void WeaponAwake () {
    myRenderer = GetComponent<SpriteRenderer>();
  }


  // Tags of objects this kit can interact with.
  protected override HashSet<string> SetInteractableObjects () {
    return new HashSet<string> {
      "InteriorEnemy",
      "InteractableWall",
      "InteractableGround",
      "Ragdoll"
    };
  }

  // Called during weapon script update before spritemanipulation
  protected override void ItemUpdate () {
    if(ArmScript != null && !isFilled){ // If unfilled, and player in control of kit
      // Filling happens on the frame after the timer drops below zero.
      if(refillTimer >= 0){
        refillTimer -= Time.deltaTime;
      }else{
        isFilled = true;
        SetFlaskColor();
      }
    }
  }

  // Picks an enabled flask color for the player's chemisty kit, sending the
  // command to the server.
  private void SetFlaskColor(){
    // Will make sure other clients don't send redundant color commands
    if(isMyPlayer){
      // The upper bound is exclusive, so EMPTY (0) is never picked. With 7 sprites, 1..6 are
      // possible, and green maps to red, so red comes up 2 times in 6.
      int index = Random.Range(1,flaskColors.Length);
      
      // Green flasks are replaced with red ones
      if(index == GREEN){
        index = RED;
      }

      myRenderer.sprite = flaskColors[index];
      // Only the owner picks a color, so other clients do not send competing commands.
      NetworkManagerBehavior.myPlayerNetworking.CallCmdSetChemistryKitColor(NetworkManagerBehavior.myLocalPlayer,index);
    }
  }

  // Go ahead and do collision check here, so it only occurs once per ph frame, as opposed 
  // to multiple times per xframe
  public void FixedUpdate () {
    // Cached once per physics step. Readers get the previous step's result.
    collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
  }

	public override ArmInteraction GetArmInteraction(){
		return armAction;
	}

  public override void Action () {
  
    // Throw the kit based on its current color.
    if(isFilled || !isMyPlayer){// Not enough to rely on refill variable state
      // Play sounds
      if (throwSound != null){
        throwSound.Play();
      }

      if (refillSound != null){
        refillSound.Play();
      }

      // Start timer if we can use this right now
      refillTimer = timeToRefill;
      GameObject projectile = (GameObject) Instantiate(flaskThrown, transform.position, Quaternion.identity);
      FlaskProjectileBehavior flaskScript = projectile.GetComponent<FlaskProjectileBehavior>();

      // The thrown flask takes the kit's current color
      projectile.GetComponent<SpriteRenderer>().sprite = GetComponent<SpriteRenderer>().sprite;

      // Set the chemistry kit to be empty. Filled Color sprite will switch when it refills
      GetComponent<SpriteRenderer>().sprite = flaskColors[EMPTY];
      isFilled = false;

      Transform flaskOrientationStart = ArmScript.transform;
      flaskScript.fromPT = flaskOrientationStart.position;
      flaskScript.toPT = transform.position;

      // In charge of force direction, send this packet to the server.
      if(isMyPlayer){
        flaskScript.myPlayer = myPlayer;

        // The conversion to Vector2 drops z. Only x and y are sent.
        Vector2 angle = (Camera.main.ScreenToWorldPoint(Input.mousePosition));//Convert mouse position to world units

        // Apply force to the thrown flask
        flaskScript.AddForce();
        NetworkManagerBehavior.myPlayerNetworking.CallCmdThrowFlask(NetworkManagerBehavior.myLocalPlayer,angle.x, angle.y);
      }else{
        // Non local players supply their mouse position, to make sure they throw in the right direction.
        flaskScript.AddForce(netMouseX, netMouseY);
      }
    }
  }
}
