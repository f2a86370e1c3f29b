using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Health is changed only on the server. Clients only receive the colour-flash and corpse-skin
/// RPCs.
/// </summary>
public class NPC_Module_Health : NPC_Module, IDamageable {

	[Header("Adjustable Settings")]
	public int maxHealth = 10;
	public float healTime = 2f;
	[Range(0,1)]
	public float sendNearlyDeadChance = 0.4f;

    public string[] botNearDeadMessages; //Messages when near dead for server
    public string[] botDeadMessages; //Messages when dead for server
	public bool livesOnce = false;
	public GameObject livesOnceCorpse;
	public GameObject skeletonInstance;

	public NPC_Skin mySkinModule;
	
	[Header("Properties to watch for debugging")]
	public int health = 10;
    [SerializeField]
    public bool dead = false;
	[SerializeField]
	bool canHit = true;
	[SerializeField]
	bool isHealingInBed = false;

	SpriteRenderer[] myRenderers;
	Color[] myColors;

	Coroutine SelfPreservationCoroutine;
	// Use this for initialization
	void Start () {
		myRenderers = GetComponentsInChildren<SpriteRenderer>();

		if(myRenderers.Length > 0) {
			myColors = new Color[myRenderers.Length];

			for(int i = 0; i < myRenderers.Length; i++) {
				myColors[i] = myRenderers[i].color;
			}
		}

		blackboard.SetValue("nearlyDead", false);

		if (isServer) {
			health = maxHealth;
			if(livesOnce && GameControllerBehavior.xpHandler != null) {
				GameControllerBehavior.xpHandler.AddRecruitedCrewmate();
			}
		}
	}

	void OnDestroy () {
		CancelInvoke();
		StopAllCoroutines();
	}

	/// <summary>
	/// A negative damage heals. A hit is accepted only on the server and only while canHit is true,
	/// unless overrideCanHit is set.
	/// </summary>
	public void ApplyDamage (int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) {	//handle damage
		if (isServer) {
			if (canHit || overrideCanHit) {
				int healed = 0;
				//handle healed
				if(damage < 0) {
					// Measured before health changes, e.g. health 8, maxHealth 10, damage -1 gives
					// healed 1.
					healed = Mathf.Min(-damage, maxHealth - health);
				}

				health -= damage;

				// Overkill is clamped to zero and counts as no damage.
				if (health < 0) {
					health = 0;
					damage = 0;
				}

				if (health > maxHealth) {
					health = maxHealth;
					damage = 0;
					healed = 0;
				}
				
			    // Any accepted change, heals included, blocks further hits for 0.2s.
			    canHit = false;
				Invoke("ResetCanHit", 0.2f);

				if (health <= 0) {
					//Attempt to drop item (even if already dropped - server will decide to turn one on if empty handed or turn one off if the other hand is also empty)
					NPC_Module_AI myAI = GetComponent<NPC_Module_AI>();
					myAI.EnableWeapon();


					// Awakened mode turns every death into a one-life death.
					if(GameSessionOptions.awakenedModeStatic) {
						livesOnce = true;
					}

					if (!livesOnce && skeletonInstance == null) {
						NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateSkeleton(gameObject, transform.position);
					} else if(livesOnce) {
						// The NPC object is removed after 3s. The corpse is spawned straight away.
						StartCoroutine(DestroySelfOverNetwork());
						CreateLiveOnceSkeleton(transform.position);
					}

                    // Keeps the NPC at the naughty box each frame until health rises above zero,
                    // e.g. through ResetModule.
                    StartCoroutine(HoldNPCInNaughtyBox());

					//Server should send a death message
					int botDeadMessageIndex = Random.Range(0, botDeadMessages.Length);

					string msg = botDeadMessages[botDeadMessageIndex];

					NPC_ModuleController.ChatMessage cMsg = new NPC_ModuleController.ChatMessage(msg);
					SendData(cMsg);
				} else {		
					// Only real damage flashes red. A zero change does nothing visible.
					if (damage > 0) { //NPCs don't have knockback - otherwise, they'll run away and it'll be hilarious
						RpcTurnRed();

						// The threshold is absolute, not a share of maxHealth.
						if (health <= 3) {
							//Server should send a near-death alert
							int botDeadMessageIndex = Random.Range(0, botNearDeadMessages.Length);

							string msg = botNearDeadMessages[botDeadMessageIndex];

							NPC_ModuleController.ChatMessage cMsg = new NPC_ModuleController.ChatMessage(msg);
							SendData(cMsg);

							NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateSpeechBubble(gameObject, 5f); //This one is still necessary to create the 'ooh game over!' BLURP symbol
						}
					} else if (damage < 0 && healed > 0) {
						RpcTurnYellow();
						// Self-heals from HealInBed pass this gameObject as the source, so they
						// earn no XP.
						if (GameControllerBehavior.xpHandler != null && damageSource != gameObject) {
							GameControllerBehavior.xpHandler.AddHealed(healed);
						}
					}
				}
				blackboard.SetValue("dead", (health <= 0));

				// Integer division: maxHealth 10 or 11 both give a threshold of 5.
				bool nearlyDead = health <= (maxHealth / 2) && Random.Range(0f, 1f) <= sendNearlyDeadChance;

				SendData(new NPC_ModuleController.HealthMessage(health, health<=0, nearlyDead));
			}
		}
	}

	protected override void ReceiveSelfPreservationDataData (NPC_ModuleController.SelfPreservation message) {

		if (isServer) {
			//Only start healing in bed if we are in the Self Preservation state (from animator) - once you're healed completely, go back to whatever you were doing.
			//Also, once you're healed completely, the server should stop sending the message.
			if(!message.finishedSelfPreservationTask) {
				isHealingInBed = true;
				if(SelfPreservationCoroutine != null)
			    	StopCoroutine(SelfPreservationCoroutine);
			    // Stops the previous coroutine first so that only one HealInBed runs at a time.
			    SelfPreservationCoroutine = StartCoroutine(HealInBed());			
			} else {
				isHealingInBed = false;
				if(SelfPreservationCoroutine != null)
					StopCoroutine(SelfPreservationCoroutine);
			}
		}

	}

	IEnumerator DestroySelfOverNetwork () {
		yield return new WaitForSeconds(3f);
		if (isServer) {
			NetworkServer.Destroy(gameObject);
		}
	}

	void DestroyOverNetwork () {
		NetworkServer.Destroy(gameObject);
	}

	void Update () {
		if (isServer) {
			// HealInBed reads this copy of the blackboard "dead" flag to stop its loop.
			blackboard.GetValue("dead", out dead);
		}
	}

	/// <summary>
	/// Revives the NPC. Raising health above zero also ends HoldNPCInNaughtyBox.
	/// </summary>
	public void ResetModule () {
		health = maxHealth;
		skeletonInstance = null;

		blackboard.SetValue("dead", false);

		isHealingInBed = false;

		NPC_Module_AI myAI = GetComponent<NPC_Module_AI>();
		myAI.EnableWeapon();

		if(SelfPreservationCoroutine != null)
			StopCoroutine(SelfPreservationCoroutine);


		SendData(new NPC_ModuleController.HealthMessage(health, health<=0, false));
	}

	//This will not be a Command anymore - it will be called by the server.
	//Also, now it only runs when the NPC is dead and livesOnce is true.
	void CreateLiveOnceSkeleton (Vector3 pos) {
		if (livesOnceCorpse != null) {
			GameObject corpsePrefabClone = (GameObject)Instantiate(livesOnceCorpse, pos, Quaternion.identity);
			// The corpse is spawned before the RPC so that clients can resolve the GameObject
			// argument.
			NetworkServer.Spawn(corpsePrefabClone);
			RpcSetCorpseSkin(corpsePrefabClone);
		} else {
			Debug.LogError("Prefab livesOnceCorpse was null when running NPC_Module_Health.RpcCreateLiveOnceSkeleton()");
		}
	}

	[ClientRpc]
	void RpcSetCorpseSkin(GameObject corpse) {
		if(mySkinModule != null) {
			NPC_Skin.NPC_Outfit myOutfit = mySkinModule.GetSkin();

			OneLifeNPCSkinBehavior corpseSkinBeh = corpse.GetComponent<OneLifeNPCSkinBehavior>();
			if(corpseSkinBeh != null) {
				corpseSkinBeh.SetSkin(myOutfit.head, myOutfit.torso, myOutfit.leftArm, myOutfit.rightArm, myOutfit.leg);
			} else {
				Debug.LogError("OneLifeNPCSkinBehavior corpseSkinBeh was null when running NPC_Module_Health.RpcCreateLiveOnceSkeleton()");
			}
			
		} else {
			Debug.LogError("NPC_Skin mySkinModule was null when running NPC_Module_Health.RpcCreateLiveOnceSkeleton()");
		}
	}


	[ClientRpc]
	void RpcTurnRed () {
		if (myRenderers != null && myRenderers.Length > 0) {
			foreach (SpriteRenderer sr in myRenderers) {
				if (sr != null) {
					sr.color = new Color(1f, 0f, 0f, sr.color.a);
				}
			}
		}
		Invoke("ReturnToNormalColor", 0.2f);
	}

	[ClientRpc]
	void RpcTurnYellow () {
		if (myRenderers != null && myRenderers.Length > 0) {
			foreach (SpriteRenderer sr in myRenderers) {
				if (sr != null) {
					sr.color = new Color(1f, 1f, 0f, sr.color.a);
				}
			}
		}
		Invoke("ReturnToNormalColor", 0.2f);
	}

	void ReturnToNormalColor () {
		if (myRenderers.Length > 0) {
			for (int i = 0; i < myRenderers.Length; i++) {
				myRenderers[i].color = myColors[i];
			}
		}
	}

	IEnumerator HoldNPCInNaughtyBox () {
		while(health <= 0) {
			transform.position = GameControllerBehavior.naughtyBox.transform.position;
			yield return null;
		}
	}

	void ResetCanHit () {
		canHit = true;
	}

	/// <summary>
	/// First walks to the bed, going through the hatch when in a cave. Then it heals 1 HP each
	/// healTime seconds while it holds the bed, and stops at full health. The loop also ends when
	/// the state leaves "Self Preservation".
	/// </summary>
	IEnumerator HealInBed () {
		//While healing the bot:
		//	*Sit in bed - move TO the bed if you're not there
		//  *Slowly gain HP indeed
		//  *When it cannot gain any more HP, stop healing
		
		//Set up references
		BedBehavior bed = FindObjectOfType<BedBehavior>();
		HandleCaves myCaveController = GetComponent<HandleCaves>();

		//Set up checks and variables
		bool destinationReached = false;
		bool sentCaveRequest = false;
		bool sentBedRequest = false;
		float healTimer = healTime;
		float timeOutTimer = 7f;
		string currentState;


		Vector3 prevPos = transform.position;
		Vector3 positionBeforePrevPos = transform.position;

		yield return null;

		blackboard.SetValue("nearlyDead", false);
		blackboard.GetValue("currentState", out currentState);
		while (isHealingInBed && isServer && !dead && bed != null && currentState == "Self Preservation") {
			
			//If the bed is inCave and the other one is not (or vice-versa), then we need to send the player walking towards the hatch.

			if(!destinationReached) {
				if(myCaveController.inCave) {
					bool localStopCheckDebug = false;
					//While inCave and not at the hatch, make the NPC run to the hatch.
					sentBedRequest = false;
					if(!sentCaveRequest) {
						NPC_ModuleController.MoveMessage newMessage = new NPC_ModuleController.MoveMessage(GameControllerBehavior.cavePlayerSpawnPoint.transform.position, true);
						SendData(newMessage);
						sentCaveRequest = true;
					}
					
					//The message is sent. Now wait until destination is reached, then set the position
					blackboard.GetValue("reachedDestination", out localStopCheckDebug);
					if(localStopCheckDebug) {
						transform.position = GameControllerBehavior.hatchBehavior.transform.position;
					}

				} else {
					sentCaveRequest = false;
					//Otherwise, make it run to the bed. If it reaches the bed, set position to the position of the bed (over network).
					if (!sentBedRequest) {
						NPC_ModuleController.MoveMessage newMessage = new NPC_ModuleController.MoveMessage(bed.transform.position, true);
						SendData(newMessage);
						sentBedRequest = true;
					}
					//The walking signal is sent. Now wait until destination is reached, then set the position
					blackboard.GetValue("reachedDestination", out destinationReached);
					if(destinationReached) {
						transform.position = new Vector2(bed.transform.position.x, bed.transform.position.y);
					}
				}

				float prevSqrDist = ((transform.position - prevPos).sqrMagnitude);
				float prevPrevSqrDist = ((transform.position - positionBeforePrevPos).sqrMagnitude);
				// This is an average of squared distances over the last two frames, so 0.1 means
				// about 0.32 units of movement per frame.
				float avgMovement = (prevSqrDist + prevPrevSqrDist) / 2;
				
				positionBeforePrevPos = prevPos;
				prevPos = transform.position;

				//Check if we have been standing still for a while. If we have, just move us above the bed
				if(avgMovement < 0.1f) {
					if(timeOutTimer > 0) {
						timeOutTimer -= Time.deltaTime;
					} else {
						transform.position = new Vector3(bed.transform.position.x, bed.transform.position.y + 0.5f,  0);
						timeOutTimer = 20f;
					}
				}
					

			} else if (health < maxHealth) {
				//Increment health as long as the bed is free. If it's occupied, then wait until it's no longer occupied.

				if(!bed.occupied) {
					// Claims the bed. While another NPC holds the claim, no healing happens.
					if(bed.myNPC == null || bed.myNPC == this) {
						bed.myNPC = this;
						
						//Regen health
						if(healTimer > 0) {
							healTimer -= Time.deltaTime;
						} else {
							// With healTime 2 this gives 1 HP every 2 seconds. The heal also
							// starts the 0.2s canHit lockout.
							ApplyDamage(-1, isServer, transform.position, gameObject);
							healTimer = healTime;
						}
					}
					
				}
			} else { //health == maxHealth
				isHealingInBed = false;
				bed.myNPC = null;
				
				//Healing is over. 
				//Stop healing being on. 
				//Stop node running.
			}
			blackboard.GetValue("currentState", out currentState);
			yield return null;
		}

		// Frees the bed if this NPC holds it and reports the end of self preservation through
		// SendData.
		if (!isHealingInBed || dead || bed == null || currentState != "Self Preservation") {
			if(bed != null && bed.myNPC == this) {
				bed.myNPC = null;
			}
			//Reset this to false (so that the bot will pick another destination to go to if it is hit before reaching the default destination)
			blackboard.SetValue("nearlyDead", false);
			NPC_ModuleController.SelfPreservation newMessage = new NPC_ModuleController.SelfPreservation(false, true);
			SendData(newMessage);
		}
	}

}
