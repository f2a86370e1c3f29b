/*
 * Tracks a networked player's health, where a married player's readable total adds the partner's
 * health, and applies damage and healing through ApplyDamage. ApplyDamage also starts color
 * flashes, hit and heal cooldowns and a knockback coroutine that freezes child animators. On the
 * local player, Update redraws the health text, colors it by thresholds and handles death. The
 * dead flag and max health go out through Command calls that the server relays by ClientRpc to all
 * clients, where the owner's copy ignores them. MainSceneChange must run first, since it caches
 * the sprites, animators and components the other methods use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class HealthController : NetworkBehaviour, IDamageable, IMainSceneChange {
	public int startingHealth = 10;
	/// <summary>
	/// Own health only; playerHealth adds the partner's health on read.
	/// </summary>
	public int playerHealthActual;
	/// <summary>
	/// The playerHealth setter keeps this 20 above playerHealthActual, and the married damage and
	/// heal paths change both by the same amount so the gap stays 20.
	/// </summary>
	public int playerHealthCheat;

	private Animator healthTextAnimator;
	private Text healthTextComponent;
	private SpriteRenderer[] mySprite;
	public AudioSource healSound;
	public AudioSource hurtSound;
	public float xKnockbackForceScalar = 1.0f;
	private PlayerNetworking myPlayerNetworkBehavior;
	private Rigidbody2D myRigidBody;
	private MoveCharacter moveCharacter;
	private HandleWeapons handleWeapons;
	private Camera myCamera;
	private GameObject healthText;
	public GameObject mySwipeGraphic;

	public bool cursed = false;
	private Animator screenDamageAnim;
	public bool dead = false;
	public bool invincible;

	private bool isLocalPlayerOriginal;

	public bool married = false;
	public PlayerIdentification partnersId;

	/// <summary>
	/// Max health seen in the previous local Update; a difference sends one CmdUpdateMaxHealth.
	/// </summary>
	private int maxHealthPrevious = 10;

	public bool canHit = true;
	public bool canHeal = true;
	/// <summary>
	/// Combined health at the end of the previous local Update, used to rebuild own health when the
	/// partner reference disappears.
	/// </summary>
	private int prevHealth;
    

    /// <summary>
    /// Reading adds the partner's health and floors at 0, but writing stores the value as own
    /// health only, so the married paths of ApplyDamage write playerHealthActual directly instead
    /// of using this property.
    /// </summary>
    public int playerHealth {
		get {
			return Mathf.Max(0, playerHealthActual + partnersHealth);
		}
		set {
			playerHealthActual = value;
			playerHealthCheat = value + 20;
		}
	}

	private int _maxHealth = 10;
	/// <summary>
	/// A custom startingPlayerHealth of 1 therefore gives maxHealth 2 but playerHealth 1.
	/// </summary>
	public int maxHealth {
		get {
			return _maxHealth;
		}
		set {
			_maxHealth = Mathf.Max (2, value); //make sure minimum of 2, get internal value
		}
	}

	//combine player health with partners health if married
	private int partnersHealth {
		get {
			// If married is set but partnersId is null, this counts as 0, and the local Update
			// then clears married.
			if (married && partnersId != null) {
				return partnersId.health;
			} else {
				return 0;
			}
		}
	}

	void Start() {

		// Caches components and sets starting health before the event handlers are attached.
		MainSceneChange ();

		// Stored so OnDestroy removes exactly the handlers that Start added.
		isLocalPlayerOriginal = isLocalPlayer;

		//SET NETWORK EVENT ON START GAME (so host can set custom health)
		if (isLocalPlayer) {
            CheatCheckerBehavior.myPlayerHealthController = this;
			NetworkManagerBehavior.OnStartGame += SetCustomHealth;
			// When someone joins mid-game, the local player resends its dead flag so the
			// newcomer's copy matches.
			PlayerNetworking.PlayerJoinedMidgame += FireCommandToSetDead;
		}
	}

	void OnDestroy() {

		// Drops pending ResetCanHit, ResetCanHeal and RestoreColor calls queued with Invoke.
		CancelInvoke();

		if (isLocalPlayerOriginal) {
			NetworkManagerBehavior.OnStartGame -= SetCustomHealth;
			PlayerNetworking.PlayerJoinedMidgame -= FireCommandToSetDead;
		}
	}

	public void OnDie() {
		PointArm pointArm = GetComponentInChildren<PointArm> ();
		mySwipeGraphic.SetActive (false);
		if (pointArm != null) {
			pointArm.ResetArmAngle ();
		} else {
			Debug.LogError ("PointArm pointArm was null when running HealthController.OnDie()");
		}
		// Checked before married is cleared on the next lines.
		if (married) {
			GameControllerBehavior.achievementManager.UnlockAchievement ("TillDeathDoYouPart");
		}
		married = false;
		partnersId = null;
	}

	/// <summary>
	/// Repeats the scene lookups by name and resets health; if HealthText is not found, Update
	/// skips all of its local-player logic.
	/// </summary>
	public void MainSceneChange() {
		myRigidBody = GetComponent<Rigidbody2D> ();
		healthText = GameObject.Find ("HealthText");
		GameObject screenDamage = GameObject.Find ("ScreenDamage");
		if (screenDamage != null) {
			screenDamageAnim = screenDamage.GetComponent<Animator> ();
		}

		if (healthText != null) {
			healthTextComponent = healthText.GetComponent<Text> ();
			healthTextAnimator = healthText.GetComponent<Animator> ();
		}

		if (GameControllerBehavior.gameSessionOptions != null) {
			// A custom game sets both max and current health, while otherwise only current health
			// is reset and maxHealth keeps its value.
			if (GameSessionOptions.customGameStatic) {
				maxHealth = GameControllerBehavior.gameSessionOptions.startingPlayerHealth;
				playerHealth = GameControllerBehavior.gameSessionOptions.startingPlayerHealth;
			} else {
				playerHealth = startingHealth;
			}
		} else {
			playerHealth = startingHealth;
			Debug.LogError ("Could not find game session options when running MainSceneChange in HealthController!");
		}

		mySprite = GetComponentsInChildren<SpriteRenderer> ();

		myPlayerNetworkBehavior = GetComponent<PlayerNetworking> ();
		moveCharacter = GetComponent<MoveCharacter> ();
		handleWeapons = GetComponent<HandleWeapons> ();
	}

	void Update () { 

		// Only the local player runs UI updates and death detection; other copies take the dead
		// flag from RpcSetDead.
		if (healthTextComponent != null && isLocalPlayer) {

			//reset local player married if partner died
			if (married && partnersId == null) {
				married = false;
				partnersId = null;
				// prevHealth held the combined total, so with 9 combined and max 10 own health
				// becomes ceil(4.5) = 5; at 0 nothing is restored.
				if (prevHealth > 0) {
					playerHealth = (int)(Mathf.Min (maxHealth, Mathf.Ceil(prevHealth/2f)));
				}

			}
			healthTextComponent.text = "" + playerHealth;

			//change color of hearts red if low health
			if (playerHealth >= 6) {
				healthTextComponent.color = Color.white;
				healthTextAnimator.SetBool ("lowHealth", false);
				screenDamageAnim.SetBool ("lowHealth", false);
			} else if (playerHealth < 6 && playerHealth > 3) {
				healthTextComponent.color = Color.yellow;
				healthTextAnimator.SetBool ("lowHealth", true);
				healthTextAnimator.speed = 1;
				screenDamageAnim.SetBool ("lowHealth", false);
			} else if (playerHealth < 3) {
				healthTextComponent.color = Color.red;
				healthTextAnimator.speed = 2;
				screenDamageAnim.SetBool ("lowHealth", true);
			}

			//DEATH
			if (playerHealth < 1 && dead == false) {
				myPlayerNetworkBehavior.CallCmdCreateSkeleton (gameObject, transform.position);
				dead = true;
				CallCmdSetDead (dead);
				PlayerStats.IncrementDeaths (gameObject);
				playerHealth = 0;
				MoveCharacter myMC = GetComponent<MoveCharacter> ();
				FollowPlayer myCam = myMC.cameraBehavior;
				myCam.objectFollowing = null;
				if (cursed) {
					//this is actually really complicated...
					myPlayerNetworkBehavior.CallCmdCreateCursedGhost(NetworkManagerBehavior.myLocalPlayer);
				}
			}

			//UPDATE MAX HEALTH OVER NETWORK
			if (maxHealthPrevious != maxHealth) {
				// Storing maxHealthPrevious right after means the command goes out once per
				// change, not every frame.
				CallCmdUpdateMaxHealth (maxHealth);
			}

			maxHealthPrevious = maxHealth;
			prevHealth = playerHealth;


		} //end isLocalPlayer on Update

		//if player is dead, move it to the naughty box
		if (dead == true) {
			transform.position = GameControllerBehavior.naughtyBox.transform.position;
			myRigidBody.velocity = Vector3.zero;
		}

	}



	/// <summary>
	/// This fires a command to flip dead for this player only to the player that just joined mid game
	/// </summary>
	/// <param name="newJoiningPlayer">New joining player.</param>
	public void FireCommandToSetDead(GameObject newJoiningPlayer) {
		// The RPC reaches all clients, not only the joining one; copies that already hold the flag
		// just set it again.
		CallCmdSetDead (dead);
	}

	[Command]
	void CmdSetDead(bool isDead) {
		RpcSetDead (isDead);
	}

	[ClientRpc]
	void RpcSetDead(bool isDead) {
		// The owner already set dead itself in Update, so only the other copies take the value.
		if (!isLocalPlayer) {
			dead = isDead;
		}
	}

	//IDAMAGEABLE INTERFACE IMPLEMENTATION
	public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject gameObject, bool overrideCanHit = false) {
		// Passes sentFromPartner as false, so any partner healing this triggers is forwarded.
		ApplyDamage (damage, isMyPlayer, location, gameObject, false, overrideCanHit);
	}

	//if is called directly, ignore all extras (for instance, for traps)
	//if is called by LocalPlayer script, do some extra things, like animation and what not
	//also, the local player passes in damage from weapons for example,
	//will handle the actual network communication for damage
	public void ApplyDamage(int damage, bool isMyPlayer /*unused*/, Vector3 location, 
		GameObject damageSource, bool sentFromPartner, bool overrideCanHit  = false) {

		//if there is damage
		if (damage > 0) {
			// overrideCanHit skips the hit cooldown, but invincible, set by animation events,
			// still blocks all damage.
			if (canHit || overrideCanHit) {
				if (!invincible) {
					//apply damage to player
					if (!married) {
						playerHealth -= damage;
					} else { 
						//player is married and does not have an invincible friend. apply partner damage
						int myDamage = (damage > playerHealthActual) ? playerHealthActual : damage;
						int partnerDamage = Mathf.Max (0, damage - playerHealthActual);
						if (myDamage > 0) {
							playerHealthActual -= myDamage;
							playerHealthCheat  -= myDamage;
						}

						if (partnerDamage > 0) {
							NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer (partnersId.gameObject, 
								partnerDamage, true, true);
						}
							
					}
					TurnRed ();

					//locally run things
					if (isLocalPlayer) {
						NetworkManagerBehavior.myPlayerNetworking.CallCmdTurnPlayerRed ();
						screenDamageAnim.SetTrigger ("takeDamage");
					}
					canHit = false;
					// The cooldown is clamp(0.2 × damage, 0.2, 0.8) + 0.5, so damage 1 gives 0.7
					// s, damage 3 gives 1.1 s and damage 10 gives 1.3 s.
					float kbTimer = Mathf.Clamp (0.2f * damage, 0.2f, 0.8f);
					kbTimer += 0.5f;
					Invoke ("ResetCanHit", kbTimer);
					KnockbackPlayer (damage, location, damageSource);
				}
			}
		} 
		// Negative damage is healing; zero damage does nothing.
		if (damage < 0) { 
			if (canHeal) {
				if (!married) {
					// The cap is maxHealth plus GlobalStats.healthBooster; at or above it, health
					// is set to the cap with no flash or stats.
					if (playerHealth >= maxHealth + GlobalStats.healthBooster) {
						playerHealth = maxHealth + GlobalStats.healthBooster;
					} else {
						// With cap 12, health 10 and heal 5, healthRestored is 2, and health goes
						// to 15 and is clamped back to 12.
						int healthRestored = Mathf.Min(-damage, (maxHealth + GlobalStats.healthBooster) - playerHealth);
						playerHealth -= damage;
						PlayerStats.IncreaseHealing (gameObject, healthRestored);
						if (playerHealth > maxHealth + GlobalStats.healthBooster) {
							playerHealth = maxHealth + GlobalStats.healthBooster;
						}
						TurnYellow ();
						if (isLocalPlayer) {
							NetworkManagerBehavior.myPlayerNetworking.CallCmdTurnPlayerYellow ();
							// XP for healing is credited only when the source is on the Player
							// layer.
							if (damageSource != null && damageSource.layer == LayerMask.NameToLayer ("Player")) { 
								NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestAddHealingToXPHandler (healthRestored);
							}
						}
					}
				}

				//apply healing to player accounting for partner health
				else { 
					// With cap 10, own 8 and heal 5, myHeal is 2 and the remaining 3 is sent to
					// the partner.
					int myHeal = Mathf.Min(-damage, (maxHealth + GlobalStats.healthBooster) - playerHealthActual);
					int partnerHeal = -damage - myHeal;
					playerHealthActual  += myHeal;
					playerHealthCheat += myHeal;

					if (partnersId != null && (partnerHeal > 0 && !sentFromPartner)) {
						//don't want to run healing command if it's from partner because infinite loop will happen and game will be ruined
						NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer (partnersId.gameObject, -partnerHeal, true, true);
					}

					TurnYellow ();
					NetworkManagerBehavior.myPlayerNetworking.CallCmdTurnPlayerYellow ();
					if (damageSource != null && damageSource.layer == LayerMask.NameToLayer ("Player")) { 
						NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestAddHealingToXPHandler (myHeal);
					}
				}
				// The heal cooldown of 0.2 s starts whichever branch ran, including the capped
				// one.
				Invoke ("ResetCanHeal", 0.2f);
				canHeal = false;
			}
		}
	}


	/// <summary>
	/// Flashes every cached child sprite red; RestoreColor sets them back to white after 0.2 s.
	/// </summary>
	public void TurnRed() {
		foreach (SpriteRenderer sprite in mySprite) {
			sprite.GetComponent<SpriteRenderer> ().color = Color.red;
		}
		Invoke ("RestoreColor", 0.2f);
	}

	public void TurnYellow() {
		foreach (SpriteRenderer sprite in mySprite) {
			sprite.GetComponent<SpriteRenderer> ().color = Color.yellow;
		}
		Invoke ("RestoreColor", 0.2f);
	}
		
	/// <summary>
	/// Damage is clamped to 1 or 2 for both the freeze length and the upward impulse of jumpForce/4
	/// per point. The push comes from the root of the damage source unless that is this player,
	/// else from the given location. If neither applies, the location is the player's own position,
	/// so there is no sideways push.
	/// </summary>
	void KnockbackPlayer(int dmg, Vector3 origDmgLocation, GameObject dmgSource) {

		Vector3 actualDmgLocation = transform.position;
		dmg = Mathf.Clamp (dmg, 1, 2);

		//if damage location comes from a crushed object most likely, get the root game object
		if (dmgSource != null) {
			GameObject dmgSourceRoot = dmgSource.transform.root.gameObject;
			if (dmgSourceRoot != gameObject) {
				actualDmgLocation = dmgSourceRoot.transform.position;
			}
		} else if(origDmgLocation != transform.position) {
			actualDmgLocation = origDmgLocation;
		}
		StartCoroutine (FreezePlayerMovement (dmg, actualDmgLocation));

		myRigidBody.AddForce (new Vector2(0f, (moveCharacter.jumpForce/4) * dmg), ForceMode2D.Impulse);
	}

	/// <summary>
	/// Freezes for clamp(dmg × 0.2, 0.2, 0.8), which is 0.2 s or 0.4 s for the clamped damage. It
	/// holds inKnockback, stops child animators other than the health text, and pushes the player
	/// sideways each physics step.
	/// </summary>
	IEnumerator FreezePlayerMovement(int dmg, Vector3 dmgLocation) {

		if (myRigidBody == null) {
			myRigidBody = GetComponent<Rigidbody2D> ();
		}
		if (moveCharacter == null) {
			moveCharacter = GetComponent<MoveCharacter> ();
		}


		moveCharacter.inKnockback = true;
		float kbTimer = Mathf.Clamp (dmg * 0.2f, 0.2f, 0.8f);
		Animator[] allChildAnimators = GetComponentsInChildren<Animator> ();
		float xComp = 1.0f;
		// A source to the right pushes the player left, and otherwise right.
		if (dmgLocation.x > transform.position.x) {
			xComp = -1.0f;
		}
		while (kbTimer > 0) {

			kbTimer -= Time.deltaTime;
			foreach (Animator childAnimator in allChildAnimators) {
				if (childAnimator != healthTextAnimator) {
					childAnimator.speed = 0;
				}
			}
			// When the location is the player's own position, the horizontal velocity is left
			// alone.
			if (dmgLocation != transform.position) {
				myRigidBody.velocity = new Vector2 (xComp * xKnockbackForceScalar, myRigidBody.velocity.y);
			}
			myRigidBody.gravityScale = 1.0f; //don't let gravity scale change while in knockback frozen
			yield return new WaitForFixedUpdate ();
		}

		moveCharacter.inKnockback = false;
		// Speeds are reset to 1, not to their values before the freeze.
		foreach (Animator childAnimator in allChildAnimators) {
			if (childAnimator != healthTextAnimator) {
				childAnimator.speed = 1;
			}
		}
	}


	/// <summary>
	/// Runs on OnStartGame for the local player and repeats the health setup from MainSceneChange,
	/// so a host's custom health applies at game start.
	/// </summary>
	void SetCustomHealth() {
		Debug.Log ("Setting custom health");
		if (GameControllerBehavior.gameSessionOptions != null) {
			if (GameSessionOptions.customGameStatic) {
				maxHealth = GameControllerBehavior.gameSessionOptions.startingPlayerHealth;
				playerHealth = GameControllerBehavior.gameSessionOptions.startingPlayerHealth;
			} else {
				playerHealth = startingHealth;
			}
		} else {
			playerHealth = startingHealth;
			Debug.LogError ("Could not find game session options when running SetCustomHealth in HealthController!");
		}
		Debug.Log ("Finished setting custom health");
	}

	void RestartGame() {
		Application.LoadLevel(1);
		Morlock_KeyController.keyCount = 0;
		Morlock_StatsController.deaths += 1;
		Morlock_StatsController.rescues = 0;
		Morlock_StatsController.enemyKills = 0;
		Morlock_StatsController.broken = 0;
	}

	void RestoreColor() {
		foreach (SpriteRenderer sprite in mySprite) {
			sprite.GetComponent<SpriteRenderer> ().color = Color.white;
		}
	}

	void ResetCanHit() {
		canHit = true;
	}

	void ResetCanHeal() {
		canHeal = true;
	}

	//ANIMATION EVENTS
	public void AnimationEventBecomeInvincible() {
		invincible = true;
	}

	public void AnimationEventBecomeVulnerable() {
		invincible = false;
	}

	[Command]
	void CmdUpdateMaxHealth(int newMaxHealth) {
		RpcSetMaxHealthOverNetwork (newMaxHealth);
	}

	[ClientRpc]
	void RpcSetMaxHealthOverNetwork(int newMaxHealth) {
		// The owner set its own maxHealth already, so only the other copies take it.
		if (!isLocalPlayer) {
			maxHealth = newMaxHealth;
		}
	}

	/// <summary>
	/// Ids that pair each CallCmd method with its InvokeCmd handler; the static constructor
	/// registers them.
	/// </summary>
	private static int kCmdCmdSetDead;
	private static int kCmdCmdUpdateMaxHealth;

	/// <summary>
	/// On a host this calls the command directly; otherwise it writes the header values, the
	/// command id, netId and the argument, and sends them on channel 0.
	/// </summary>
	public void CallCmdSetDead(bool isDead) {
		if (!NetworkClient.active) {
			Debug.LogError("Command function CmdSetDead called on server.");
			return;
		}
		if (isServer) {
			CmdSetDead(isDead);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdSetDead);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(isDead);
		SendCommandInternal(networkWriter, 0, "CmdSetDead");
	}

	public void CallCmdUpdateMaxHealth(int newMaxHealth) {
		if (!NetworkClient.active) {
			Debug.LogError("Command function CmdUpdateMaxHealth called on server.");
			return;
		}
		if (isServer) {
			CmdUpdateMaxHealth(newMaxHealth);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateMaxHealth);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// The value is sent as a packed unsigned int and cast back to int when read.
		networkWriter.WritePackedUInt32((uint)newMaxHealth);
		SendCommandInternal(networkWriter, 0, "CmdUpdateMaxHealth");
	}

	/// <summary>
	/// Server-side entry point; it reads the arguments in the same order the Call method wrote
	/// them.
	/// </summary>
	protected static void InvokeCmdCmdSetDead(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command CmdSetDead called on client.");
			return;
		}
		((HealthController)obj).CmdSetDead(reader.ReadBoolean());
	}

	protected static void InvokeCmdCmdUpdateMaxHealth(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command CmdUpdateMaxHealth called on client.");
			return;
		}
		((HealthController)obj).CmdUpdateMaxHealth((int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Registers both command handlers under their ids, so the server can route incoming messages
	/// to the Invoke methods.
	/// </summary>
	static HealthController() {
		kCmdCmdSetDead = 1394640618;
		NetworkBehaviour.RegisterCommandDelegate(typeof(HealthController), kCmdCmdSetDead, InvokeCmdCmdSetDead);
		kCmdCmdUpdateMaxHealth = 1094326742;
		NetworkBehaviour.RegisterCommandDelegate(typeof(HealthController), kCmdCmdUpdateMaxHealth, InvokeCmdCmdUpdateMaxHealth);
		NetworkCRC.RegisterBehaviour("HealthController", 0);
	}


}
