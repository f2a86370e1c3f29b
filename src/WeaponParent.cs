/*
 * Abstract base for held weapons. The weapon follows a weapon point on its holder, mirrors the
 * holder's facing, and leaves the behaviour to subclass hooks. Awake hides the weapon and asks the
 * subclass for its interactable set. Equip activates it, takes the holder's sprite sorting layer,
 * finds a player's PointArm or else an NPC_Module_AI, and returns the subclass's arm interaction.
 * Update destroys the weapon once it has no holder, unless destroyWithoutPlayer is false. Swing
 * and charge state come from the arm script when there is one.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract partial class WeaponParent: MonoBehaviour
{
    public ItemType myItemType;
    protected HashSet<string> interactableObjects;
    protected HashSet<string> cbs { get { return interactableObjects; } }
    public GameObject myPlayer;
    public GameObject weaponPoint;
    protected GameObject player_renderer;
    protected GameObject arm;
    private Vector3 recycledPosVector;
    public GameObject upperLeft;
    public GameObject lowerRight;
    public GameObject smokeParticle;
    protected PointArm ArmScript;
    public float reloadTime = 2.5f;
    protected bool shootReady = true; // Set to false during gun reloads.
    protected bool destroyWithoutPlayer = true;
    protected bool isMyPlayer;
    protected SpriteRenderer spriteRenderer;
    
    protected NPC_Module_AI npcAI;

    /// <summary>
    /// Converts the screen mouse position to world space through the main camera, keeping x and y.
    /// </summary>
    protected Vector2 mousePosition {
        get {
            float mouse_x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float mouse_y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            return new Vector2(mouse_x, mouse_y);
        }
    }

    protected abstract HashSet<string> SetInteractableObjects();
    public abstract ArmInteraction GetArmInteraction();

    /// <summary>
    /// The arm's charge multiplier applies only during a heavy swing; otherwise it is 1.
    /// </summary>
    protected float GetChargeMultiplier()
    {
        if (ArmScript != null && ArmScript.heavySwinging)
        {
            return ArmScript.chargeMultiplier;
        }
        return 1f;
    }
    
    /// <summary>
    /// The arm script takes precedence over the NPC AI; with neither, the weapon counts as
    /// swinging.
    /// </summary>
    protected virtual bool IsSwinging()
    {
        if (ArmScript != null)
        {
           return ArmScript.swinging;
        }
        if (npcAI != null)
        {
            return npcAI.swinging;
        }
        return true;
    }

    /// <summary>
    /// True when the enemy's InteriorEnemyAttackBehavior, searched in its children, is attached to
    /// this weapon's holder.
    /// </summary>
    protected bool IsAttachedToSelf(GameObject enemy)
    {
        InteriorEnemyAttackBehavior enemyAttack = enemy.GetComponentInChildren<InteriorEnemyAttackBehavior>();
        if (enemyAttack != null)
        {
            return enemyAttack.attachedTo == myPlayer;
        }
        return false;
    }
    
    
    public void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The weapon starts inactive until Equip activates it.
        Unequip();
        interactableObjects = SetInteractableObjects();
        WeaponAwake();
    }

    protected virtual void WeaponAwake()
    {
        
    }

    public void Start()
    {
        // Copies the starting scale; Update later replaces its x with the facing sign.
        recycledPosVector = new Vector3(transform.localScale.x,
            transform.localScale.y, transform.localScale.z);
    }

    public void Update()
    {
        if (weaponPoint != null)
        {
            transform.position = weaponPoint.transform.position;
            transform.rotation = weaponPoint.transform.rotation;
            if (myPlayer != null)
            {
                // The x written here is the sign taken at the end of the previous frame, so a
                // facing change shows one frame later.
                recycledPosVector.y = transform.localScale.y;
                recycledPosVector.z = transform.localScale.z;
                transform.localScale = recycledPosVector;
                recycledPosVector.x = Mathf.Sign(player_renderer.transform.localScale.x);
            }
        }
        // When the holder is gone or was never set, the weapon destroys itself unless
        // destroyWithoutPlayer is false.
        if (myPlayer == null
            && destroyWithoutPlayer)
        {
            Destroy(gameObject);
        }
        ItemUpdate();
    }

    public bool Active()
    {
        return gameObject.activeSelf;
    }

    protected virtual void ResetShoot()
    {
        // Shooting stays disabled for reloadTime seconds, then _ResetShoot re-enables it.
        shootReady = false;
        Invoke("_ResetShoot", reloadTime);
    }

    private void _ResetShoot()
    {
        shootReady = true;
    }

    protected virtual void ItemUpdate()
    {
        
    }

    public virtual void Action()
    {
        
    }

    public virtual void ActionUp()
    {
        
    }

    public virtual ArmInteraction Equip(GameObject player, GameObject weaponPoint)
    {
        // isMyPlayer comes from the holder's PlayerNetworking. A holder without one counts as ours
        // when this machine's player networking is the server.
        var networking = player.GetComponent<PlayerNetworking>();
        if (networking != null)
        {
            isMyPlayer = player.GetComponent<PlayerNetworking>().isLocalPlayer;
        }
        else if (NetworkManagerBehavior.myPlayerNetworking != null 
                 && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            isMyPlayer = true;
            networking = NetworkManagerBehavior.myPlayerNetworking;
        }
        gameObject.SetActive(true);
        myPlayer = player;
        SpriteRenderer playerSpriteRenderer = null;
        // A failure to find a sprite is ignored, and the sorting layer is left unchanged.
        try
        {
            playerSpriteRenderer = myPlayer.GetComponentInChildren<SpriteRenderer>();
        }
        catch (System.Exception)
        {
            // ignored
        }
        if (playerSpriteRenderer != null)
        {
            // The weapon and all its child sprites are drawn on the holder's sorting layer.
            spriteRenderer.sortingLayerID = playerSpriteRenderer.sortingLayerID;   
            foreach (var sr in GetComponentsInChildren<SpriteRenderer>())
            {
                sr.sortingLayerID = playerSpriteRenderer.sortingLayerID;
            }
        }
        // The holder must have a "Renderers" child; Find returns null otherwise, and .gameObject
        // then throws.
        player_renderer = player.transform.Find("Renderers").gameObject;
        transform.position = new Vector3(0, 0, 0);

        // A holder with Renderers/obj_UpperBody/obj_ArmRight is driven by PointArm; anything else
        // is treated as an NPC.
        var UpperBody = myPlayer.transform.Find("Renderers").Find("obj_UpperBody");
        if (UpperBody != null)
        {
            arm = UpperBody.Find("obj_ArmRight").gameObject;
            ArmScript = arm.GetComponent<PointArm>();
        }
        else
        {
            ArmScript = null;
            npcAI = myPlayer.GetComponent<NPC_Module_AI>();
        }
        this.weaponPoint = weaponPoint;
        transform.position = new Vector3(0, 0, 0);

        return GetArmInteraction();
    }

    public virtual void Unequip()
    {

        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual PointArm GetArmScript()
    {
        return ArmScript;
    }
}
