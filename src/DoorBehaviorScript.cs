/*
 * Networked door that players open by standing in a box around it and pressing Interact, and that
 * breaks under damage. FixedUpdate collects player-layer colliders in the box. While health is
 * above 0, Update lets AliveDoorUpdate decide the open state from those colliders and flashes red
 * on any health loss. When health reaches 0, Update freezes the open animation once and, on the
 * server, spawns a broken-door ragdoll. Health, openable and doorOpen sync with dirty bits 1, 2
 * and 4, and the Rpc calls switch whether the door can open.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class DoorBehaviorScript : NetworkBehaviour, IDamageable {

	private Animator animator;
	/// <summary>
	/// Filled each physics step by FixedUpdate and read by AliveDoorUpdate during the next Update.
	/// </summary>
	public Collider2D[] playersColliding;
	/// <summary>
	/// Offsets from the door position to the corners of the detection box: left and up for the
	/// first pair, right and down for the second.
	/// </summary>
	public float topLeftXOffset;
	public float topLeftYOffset;
	public float bottomRightXOffset;
	public float bottomRightYOffset;

	[SyncVar]
	public int health = 20;
	public int Networkhealth { get { return health; } set { SetSyncVar(value, ref health, 1u); } }
	private int initialHealth = 20;

	/// <summary>
	/// Holds the health seen last frame, and a drop against it triggers the red flash and damage
	/// sound. This means clients that only receive synced health react as well.
	/// </summary>
	private int healthPrevious = 20;

	[SyncVar]
	private bool openable = true;

	[SyncVar]
	public bool doorOpen;
	public bool NetworkdoorOpen { get { return doorOpen; } set { SetSyncVar(value, ref doorOpen, 4u); } }
	private bool localDoorOpen;

	private bool canHit = true;

	public AudioSource doorDamageSound;
	public AudioSource doorOpenSound;

	private PlayerNetworking myPlayerNetworkBehavior;

	public DoorBlockerBehavior currentDoorBlocker;

	private SpriteRenderer[] mySprites;
	private Color[] mySpriteColors;

	public LayerMask playerLayer;
	public GameObject highlight;
	public GameObject brokenDoorPrefab;
	private Vector2 topLeftPoint;
	private Vector2 bottomRightPoint;
	private Vector2 lastDamagePoint;

	private bool doorDead;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();

		topLeftPoint = new Vector2(transform.position.x - topLeftXOffset, transform.position.y + topLeftYOffset);
		bottomRightPoint = new Vector2(transform.position.x + bottomRightXOffset, transform.position.y - bottomRightYOffset);

		mySprites = GetComponentsInChildren<SpriteRenderer> ();

		
		mySpriteColors = new Color[mySprites.Length];
		for (int i = 0; i < mySprites.Length; i++) {
			Color thisColor = mySprites [i].color;
			mySpriteColors [i] = thisColor; 
		}
		// Both values come from the current health rather than 20, so doors set up with other
		// health values flash only on real loss and size their ragdoll to match.
		healthPrevious = health;
		initialHealth = health;
		lastDamagePoint = new Vector2(transform.position.x, transform.position.y);
	}
	
	void FixedUpdate () {
		
		playersColliding = Physics2D.OverlapAreaAll (topLeftPoint, bottomRightPoint, playerLayer);

		Debug.DrawLine (bottomRightPoint, topLeftPoint);

	}

	void Update(){
		if (health > 0) {
			AliveDoorUpdate ();
			if (health < healthPrevious) {
				TurnRed ();
				doorDamageSound.Play ();
			}
			healthPrevious = health;
		} else {
			if (doorDead == false) {
				doorDead = true;
				highlight.SetActive (false);
				animator.SetBool ("doorOpen", true);
				animator.Play ("DoorOpen", 0, 1f);
				// Jumping to the end of DoorOpen and setting the speed to 0 leaves the broken door
				// frozen fully open.
				animator.speed = 0f;
				ParticleSystem damageGlitter = GetComponent<ParticleSystem> ();
				if (damageGlitter != null) {
					damageGlitter.Play (true);
				}
				if (isServer) {
					MakeRagdoll ();
					doorOpen = true;
				}
			}
		}
	}

	void MakeRagdoll(){
		GameObject ragDoll = Instantiate (brokenDoorPrefab, transform.position, Quaternion.identity);
		InteriorEnemyRagDollBehavior ragDollInfo = ragDoll.GetComponent<InteriorEnemyRagDollBehavior> ();
		// The ragdoll's direction points from the last hit point to the door. For a door at (0, 0)
		// hit from (-1, 0), the normalized vector is (1, 0); x then becomes its sign, y is clamped
		// to -0.3..1, and scaling by 0.2 gives (0.2, 0).
		Vector2 initVelo = (Vector2)transform.position - lastDamagePoint;
		initVelo.Normalize ();

		initVelo = new Vector2 (Mathf.Sign (initVelo.x), Mathf.Clamp(initVelo.y, -0.3f, 1f));

		Vector2 ragDollSpeed = 0.2f * initVelo;
		ragDollSpeed = Vector2.ClampMagnitude (ragDollSpeed, 5.0f);

		ragDollInfo.initialVelocity = ragDollSpeed;
		// Ragdoll health is the initial health divided by 1.5 and rounded, so 20 gives 13.
		ragDollInfo.health = Mathf.RoundToInt (initialHealth / 1.5f);
		NetworkServer.Spawn (ragDoll);
	}

	public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit=false){



		// Only the player who landed the hit changes health: the server writes it through
		// Networkhealth, while a client sends a command instead. Every caller still records the
		// hit point and starts the 0.4 second cooldown.
		if ((canHit == true) || (overrideCanHit == true)) {

			if (isMyPlayer == true) {
				if (isServer) {
					Networkhealth = health - damage;
				} else {
					NetworkManagerBehavior.myPlayerNetworking.CmdRequestApplyDamageDoor (gameObject, damage);
				}
			}

			lastDamagePoint = location;

			canHit = false;
			Invoke ("ResetCanHit", 0.4f);
		}
	} 

	void ResetCanHit(){
		canHit = true;
	}

	public void TurnRed(){
		for (int i = 0; i < mySprites.Length; i++) {
			SpriteRenderer currentSprite = mySprites [i];
			if (currentSprite != null) {
				currentSprite.color = Color.red;
				// Keeps each sprite's original alpha so that transparent parts stay transparent
				// while tinted red.
				float alpha = mySpriteColors [i].a;
				var color = Color.red;
				color.a = alpha;
				color.r = Color.red.r;
				color.g = Color.red.g;
				color.b = Color.red.b;
				currentSprite.color = color;
			}
		}
		Invoke ("ReturnToNormalColor", 0.5f);
	}

	void ReturnToNormalColor(){
		for (int i = 0; i < mySprites.Length; i++) {
			SpriteRenderer currentSprite = mySprites [i];
			if (currentSprite != null) {
				currentSprite.color = mySpriteColors [i];
			}
		}
	}

	void AliveDoorUpdate(){
		
		// The box is recomputed each frame so it follows a moving door, and FixedUpdate uses these
		// latest corners.
		topLeftPoint = new Vector2(transform.position.x - topLeftXOffset, transform.position.y + topLeftYOffset);
		bottomRightPoint = new Vector2(transform.position.x + bottomRightXOffset, transform.position.y - bottomRightYOffset);

		// The previous state is kept and both flags are cleared. The door then closes unless a
		// player in the box finds it already open, an NPC player is present, or the local player
		// presses Interact.
		bool tempDoorOpen = doorOpen;

		bool tempLocalDoorOpen = localDoorOpen;
		doorOpen = false;
		localDoorOpen = false;


		if ((openable == true) && (playersColliding.Length > 0)) {
			bool isMyLocalplayer = false;
			bool collisionWithPlayer = false;
			// The loop stops at the first Player collider, local or not. Any NPCPlayer colliders
			// before it open the door and, on the server, send the open command.
			foreach (Collider2D col in playersColliding) {
				
				if ((col != null) && (col.gameObject.tag == "Player") ) {
					collisionWithPlayer = true;
					if (col.gameObject.GetComponent<PlayerNetworking> ().isLocalPlayer == true) {
						isMyLocalplayer = true;
						myPlayerNetworkBehavior = col.gameObject.GetComponent<PlayerNetworking> ();
						if ((tempDoorOpen == true) || (tempLocalDoorOpen == true)) {
							doorOpen = true;
							localDoorOpen = true;
						}
						break;
					} else {
						if ((tempDoorOpen == true) || (tempLocalDoorOpen == true)) {
							doorOpen = true;
							localDoorOpen = true;
						}
						break;
					}
				} else if ((col != null) && (col.gameObject.tag == "NPCPlayer") ) {
					if (NetworkManagerBehavior.myPlayerNetworking.isServer == true) {
						NetworkManagerBehavior.myPlayerNetworking.CmdOpenNetworkedDoor (gameObject);
					}
					doorOpen = true;
					localDoorOpen = true;
				}
			}
			if (collisionWithPlayer == true) {
				if (isMyLocalplayer == true) {
					if (doorOpen == false) {
						highlight.SetActive (true);
					}
					// Interact opens the door only when chat is closed and the local player's
					// movement is not locked. The open shows locally at once and is sent through
					// the player's command.
					if ((hardInput.GetKeyDown ("Interact")) && (ChatBoxSwitch.isChatting == false) && (NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter> ().moveLock == false)) {

						doorOpen = true;
						localDoorOpen = true;
						highlight.SetActive (false);

						if (doorOpenSound.isPlaying == false) {
							doorOpenSound.pitch = Random.Range (1.05f, 0.95f);
							doorOpenSound.Play ();
						}

						myPlayerNetworkBehavior.CmdOpenNetworkedDoor (gameObject);

					}
				} else {
					if (highlight != null) {
						highlight.SetActive (false);
					}
				}
			} else {
				if (highlight != null) {
					highlight.SetActive (false);
				}
			}

		} else {
			if (highlight != null) {
				highlight.SetActive (false);
			}
		}

		animator.SetBool ("doorOpen", doorOpen);
	}

public void SetAnimatorDoorOpen(bool val){
		animator.SetBool ("doorOpen", val);
}


	void TriggerPositionUpdate(){
		if (NetworkManagerBehavior.myPlayerNetworking.isServer == true) {
			Invoke ("TriggerPositionUpdate", 0.5f);
		}

	}


	/// <summary>
	/// Runs on every client, closing the animator and blocking opening, while only the server
	/// writes doorOpen.
	/// </summary>
	[ClientRpc]
	 public void RpcMakeDoorUnopenable(){
		if (isServer) {
			doorOpen = false;
		}
		if (animator != null) {
			animator.SetBool ("doorOpen", false);
		} else {
			Debug.LogError("Animator animator was null when running DoorBehaviorScript.RpcMakeDoorUnopenable()");
		}
		openable = false;
	}

	[ClientRpc]
	public void RpcMakeDoorOpenable(){
		if (isServer) {
			Networkopenable = true;
		}
		openable = true;
	}

	private void UNetVersion()
	{
	}

	public bool Networkopenable
	{
		get
		{
			return openable;
		}
		set
		{
			SetSyncVar(value, ref openable, 2u);
		}
	}

	/// <summary>
	/// A full write sends health, openable and doorOpen in that order. A delta write sends the
	/// dirty mask and then each changed field, and this order must match how OnDeserialize reads.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)health);
			writer.Write(openable);
			writer.Write(doorOpen);
			return true;
		}
		bool flag = false;
		if ((syncVarDirtyBits & 1u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.WritePackedUInt32((uint)health);
		}
		if ((syncVarDirtyBits & 2u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(openable);
		}
		if ((syncVarDirtyBits & 4u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(doorOpen);
		}
		if (!flag)
		{
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
		return flag;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			health = (int)reader.ReadPackedUInt32();
			openable = reader.ReadBoolean();
			doorOpen = reader.ReadBoolean();
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			health = (int)reader.ReadPackedUInt32();
		}
		if ((num & 2) != 0)
		{
			openable = reader.ReadBoolean();
		}
		if ((num & 4) != 0)
		{
			doorOpen = reader.ReadBoolean();
		}
	}
}
