using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ExteriorEnemyStopperBehavior : MonoBehaviour, IMoveSpeedEffects 
{
    [Range(1, 50)]
    public float collisionRadius = 5;
    public Animator animatorToStopOnHold;
    public Collider2D colliderToListenOn;
    public SpriteRenderer[] spritesToDisableOnStop;
    public bool dieOnRelease;
    public GameObject objectToStickTo;
    public GameObject objectToCreateOnStop;
    public GameObject breakPrefab;

    private GameObject instantiatedStopObject;

	[Header("Properties to watch for debugging")]
	public Collider2D[] colliders;
	public bool hasRequestedCaughtSubTrue;
	public bool caughtSub;
	public bool isServer;
	public bool isInCollider;
	public float moveSpeedMultiplier = 1;
	public float moveSpeedEffectTimer;

	public ExteriorEnemyNetworking enemyNetworking;
	public ExteriorEnemyHealth healthScript;

	// Use this for initialization
	void Start () 
	{
		//Each player kne wwhast they cna call onto, so they need to know about this script
		isServer = enemyNetworking.isServer;
		// Registers this stopper on the networking component so calls that arrive through it can
		// reach this script on every player.
		enemyNetworking.stopperBehavior = this;

		// With no listening collider, isInCollider starts true, so FixedUpdate scans for the
		// submarine every physics step.
		if (colliderToListenOn == null)
        {
			isInCollider = true;
        }
	}

	//every instance of this script should highlight the 'releaseobject' code
	//every player should know to detrigger this bool when this object is destroyed.
	private void OnDisable()
	{
		// Only the server requests destruction of the spawned stop object; clients skip the
		// request.
		if (instantiatedStopObject != null && isServer)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject (instantiatedStopObject);
		}
	}

	private void OnDestroy()
	{
		// The shared currentStopper slot is cleared only when this stopper holds the sub, so a
		// different holder is left in place.
		if(caughtSub)
		{
			GameControllerBehavior.subStats.currentStopper = null;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Catching runs only on the server, only while the shield is not invincible, and only
		// while no other stopper holds the sub.
		if (!caughtSub && GameControllerBehavior.shieldBehavior != null && 
			!GameControllerBehavior.shieldBehavior.isInvincible && isServer && 
			GameControllerBehavior.subStats.currentStopper == null)
		{	
			foreach (Collider2D c in colliders)
			{
				if (c != null && c.gameObject.tag == "Submarine")
				{
					// This flag makes the hold RPC and the stop object happen once; nothing in
					// this class resets it.
					if (hasRequestedCaughtSubTrue == false)
					{
						enemyNetworking.CallRpcStartHoldingSubmarine ();
						hasRequestedCaughtSubTrue = true;
						GameControllerBehavior.subStats.currentStopper = this;
						if (objectToCreateOnStop != null)
						{
							MakeBreakSpawnInjectedObject ();
						}
					}
					// Stops at the first submarine collider so one overlap cannot trigger twice in
					// a frame.
					break;
				}
			}
		}

		MoveSpeedFX ();
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		isInCollider = true;
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		isInCollider = false;
		if (col != null && col.gameObject.tag == "Submarine")
		{
			// Drops the last overlap results so Update does not catch a sub that has already left.
			colliders = new Collider2D[0];
		}
	}

	void FixedUpdate()
	{
		if (!caughtSub) 
		{
			if (isServer && isInCollider) 
			{
				// The overlap list refreshes only on the server, only inside the trigger, and only
				// while not holding.
				colliders = Physics2D.OverlapCircleAll (objectToStickTo.transform.position, collisionRadius);
				//For debugging
				Vector2 a = new Vector2 (objectToStickTo.transform.position.x - collisionRadius, objectToStickTo.transform.position.y - collisionRadius);
				Vector2 b = new Vector2 (objectToStickTo.transform.position.x + collisionRadius, objectToStickTo.transform.position.y + collisionRadius);
				Debug.DrawLine (a, b);				
			}
		}
		else
		{
			HoldSubmarine ();
		}
	}

	public void HoldSubmarine()
	{
		if (GameControllerBehavior.submarine != null)
		{
			// While held, the sub is snapped to the stick point every physics step.
			GameControllerBehavior.submarine.transform.position = objectToStickTo.transform.position;

			//'Stop' the animator from playing
			if (animatorToStopOnHold != null)
            {
                animatorToStopOnHold.speed = 0;
            }

			if (spritesToDisableOnStop.Length > 0)
			{
				foreach(SpriteRenderer s in spritesToDisableOnStop)
				{
					s.enabled = false;
				}
			}
		}
	}

	public void ReleaseSubmarine()
	{
		if(isServer)
		{
			enemyNetworking.CallRpcStopHoldingSubmarine ();
			GameControllerBehavior.subStats.currentStopper = null;

			//'Play' the animator
			if (animatorToStopOnHold != null)
			{
				animatorToStopOnHold.speed = 1;
			}

			//If we need to die on sub lift, let the enemy die
			if (dieOnRelease)
			{
				// Releasing applies 50 damage when dieOnRelease is set; in that case the hidden
				// sprites stay disabled.
				healthScript.ApplyDamage (50, isServer, this.transform.position, gameObject, false);
			}

			//Otherwise, if we need to disable visuals on sub release, make it happen
			else if (spritesToDisableOnStop.Length > 0)
			{
				foreach(SpriteRenderer s in spritesToDisableOnStop)
				{
					s.enabled = true;
				}
			}
		}
	}

	private void MakeBreakSpawnInjectedObject()
	{
		// The break is created first because the injected object is placed at its position.
		GameObject instatiatedBreak = enemyNetworking.CreateObject (breakPrefab);

		instantiatedStopObject = enemyNetworking.SpawnInjectedObject (objectToCreateOnStop, instatiatedBreak.transform.position);
		instatiatedBreak.GetComponent<BreakBehavior> ().NetworkhasTentacle = true;
		//We want to make sure the enemy knows where to send the last sub position
		instantiatedStopObject.GetComponent<InjectedObjectBehavior> ().myBreak = instatiatedBreak.GetComponent<BreakBehavior> ();

		StartCoroutine ("CheckForInjectedObjectDeath");
	}

	IEnumerator CheckForInjectedObjectDeath()
	{
		//Wait for the instnatiatedObject to die
		while (instantiatedStopObject != null) 
		{
			// Polls once per frame; a destroyed object compares equal to null, which ends the loop
			// and releases the sub.
			yield return null;
		}

		//Once the object is dead, release the sub from the hold
		ReleaseSubmarine();
	}
	
	//Rig to external methods to change/adjust the stopping behavior of this script.
	//All methods MUST implement this interface: IMoveSpeedEffects
	public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
	{
		moveSpeedMultiplier = newMultiplier;
		moveSpeedEffectTimer = timer;
	}

	private void MoveSpeedFX()
	{
		//If the move speed is modified, display visual FX
		if (moveSpeedEffectTimer > 0)
		{
			moveSpeedEffectTimer -= Time.deltaTime;
			//Get all suitable sprites which are not effected by lighting
			List<SpriteRenderer> mySprites = GetViableChildSprites();

			//Set them all to appear 'tainted'
			foreach (SpriteRenderer s in mySprites)
			{
				s.color = Color.blue;
			}

			//Change this object's animator speed to match the new movespeed multiplier
			if (animatorToStopOnHold != null && !caughtSub) 
			{
				// The animator follows the multiplier only when not holding, so a held animator
				// stays frozen at 0.
				animatorToStopOnHold.speed = moveSpeedMultiplier;
			}
		}
		else
		{
			//If the move speed multiplier is not normal, it means this is the first time the timer expired.
			if (moveSpeedMultiplier != 1)
			{
				moveSpeedMultiplier = 1;

				//Get all suitable sprites which are not effected by lighting
				List<SpriteRenderer> mySprites = GetViableChildSprites();

				//Set them all back to their normal color
				foreach (SpriteRenderer s in mySprites)
				{
					s.color = Color.white;
				}

				//Reset this object's animator back to normal
				if (animatorToStopOnHold != null && !caughtSub) 
				{
					animatorToStopOnHold.speed = 1;
				}
			}
		}
	}

	private List<SpriteRenderer> GetViableChildSprites()
	{
		List<SpriteRenderer> returnRenderers = new List<SpriteRenderer> ();
		SpriteRenderer[] checkedRenderers = GetComponentsInChildren<SpriteRenderer> ();

		foreach (SpriteRenderer c in checkedRenderers) 
		{
			// Sprites on the "Lights" layer are left out of tinting.
			if (c.gameObject.layer != LayerMask.NameToLayer ("Lights")) 
			{
				returnRenderers.Add (c);
			}		
		}

		return returnRenderers;
	}
}
