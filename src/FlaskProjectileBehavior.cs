using UnityEngine;
using System.Collections.Generic;
using System;

public partial class FlaskProjectileBehavior : MonoBehaviour
{
    public GameObject myPlayer;
    public Vector3 fromPT;
    public Vector3 toPT;
    public GameObject upperLeft;
    public GameObject lowerRight;
    HashSet<string> interactableSet;

    public Sprite[] flaskColors;

    SpriteRenderer myRenderer;

    Sprite mySprite;

    public Rigidbody2D rb;

    public float throw_force;

    public ArmInteraction armAction = ArmInteraction.swing;

    public int damage = 1;
    
    /// <summary>
    /// Starts empty so Update has nothing to iterate before the first FixedUpdate fills it.
    /// </summary>
    Collider2D[] collisions = new Collider2D[] { };

    // Use this for initialization
    void Awake()
    {
        
        myRenderer = GetComponent<SpriteRenderer>();
        interactableSet = SetInteractableObjects();
        rb = GetComponent<Rigidbody2D>();
        

    }

    void Start()
    {
        mySprite = myRenderer.sprite;
    }


    public void AddForce()
    {
        float mouseX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        float mouseY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;

        AddForce(mouseX, mouseY);
    }

    public void AddForce(float mouseX, float mouseY)
    { 

        //Calculate the dX, dY, and dZ from the Mouse to the bullet.
        float dX = transform.position.x - mouseX;
        float dY = transform.position.y - mouseY;
    
    
        //Clamp those values to be between -1 and 1.
        dX = Mathf.Clamp(dX, -1, 1);
        // Asymmetric clamp: a target below the flask can push the throw downward with up to three
        // times throw_force, while a target above gives at most throw_force upward.
        dY = Mathf.Clamp(dY, -1, 3);

        //Calculate the angle that the object has to turn.
        float angle = Mathf.Atan2(dY, dX); //angle between gun and bullet
        
        angle = (angle * Mathf.Rad2Deg) + 270; //angle in Degrees

        if(angle > 360)
        {
            angle = angle - 360;
        }

        angle = angle * Mathf.Deg2Rad;

        //Calculate the "dX, dY, and dZ" aka the force added to the bullet
        Vector3 added_force = new Vector3(throw_force * -dX, throw_force * -dY, 0);

        // The force points from the flask toward the target, scaled per axis by the clamped
        // offsets; e.g. dX = -1 gives +throw_force in x.
        rb.AddForce(added_force, ForceMode2D.Impulse);

        //Sign of dX tells us which way to rotate the object.
        rb.AddTorque(Mathf.Sign(dX) * 100);
        
    }

    protected HashSet<string> SetInteractableObjects()
    {
        HashSet<string> tmpSet = new HashSet<string>();
        tmpSet.Add("InteractableWall");
        tmpSet.Add("InteractableGround");
        tmpSet.Add("Ground");
        tmpSet.Add("Wall"); 
        tmpSet.Add("GroundAngle");
        return tmpSet;
    }

    protected void Update()
    {
        // Read every frame because the renderer's sprite may change after Start, and the cloud
        // colour follows the current sprite.
        mySprite = myRenderer.sprite;

        foreach (Collider2D collision in collisions)
        {
            //This check can fail if hte object was destroyed.   Catch and reset.
            try
            {
                //Determine if the gameObject's tag is in the interactableSet
                if (collision.gameObject.activeSelf && interactableSet.Contains(collision.gameObject.tag))
                {
                    // Without an owning player the flask is still destroyed on contact, but no
                    // cloud is requested.
                    if (myPlayer != null)
                    {
                        //color represents a cloud spawn, through network
                        if (mySprite.name == "ChemistrySetFlasksFilledBlue")
                        {
                            // Sprite names map to cloud colours 1 to 6; any other sprite name
                            // spawns no cloud.
                            this.CreateCloud(1);
                        }
                        else if (mySprite.name == "FlaskFilledGreen")
                        {
                            this.CreateCloud(2);
                        }
                        else if (mySprite.name == "ChemistrySetFlasksFilledOrange")
                        {
                            this.CreateCloud(3);
                        }
                        else if (mySprite.name == "ChemistrySetFlasksFilledPurple")
                        {
                            this.CreateCloud(4);
                        }
                        else if (mySprite.name == "ChemistrySetFlasksFilledRed")
                        {
                            this.CreateCloud(5);

                        }
                        else if (mySprite.name == "ChemistrySetFlasksFilledYellow")
                        {
                            this.CreateCloud(6);
                        }
                    }

                    Destroy(gameObject);
                    // Stop at the first matching collider so one flask requests at most one cloud.
                    break;
                }

            }

            catch (Exception)
            {

            }
        }
    }

    private void CreateCloud(int cloudColor)
    {
        // The cloud is requested through the local player's networking object at the flask's
        // current position.
        NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateChemistryCloud(cloudColor, this.transform.position);
    }

    public void FixedUpdate()
    {
        // The box between the two corner objects is sampled each physics step; Update acts on the
        // latest result.
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }
}
