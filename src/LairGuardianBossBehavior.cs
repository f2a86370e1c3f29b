/*
 * Drives a networked boss: on the server a finite-state machine picks a player, chooses an attack,
 * slides the boss along x until a chosen body point lines up with the target, and then fires the
 * attack, while clients copy its animation through RPCs. Per-part health, damage multipliers, the
 * offhand type and the grabbed and targeted players are sync vars, written by dirty bit in
 * OnSerialize and read back in OnDeserialize. Each frame Update ages damage-source cooldowns, runs
 * the stagger meter, turns health drops into hit effects and death, and only then advances the
 * FSM. Hits enter through ApplyDamageSpecial on every peer, but only the local player's hit
 * reaches RemoveBossHealth, either directly on the server or through a command sent from a client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public partial class LairGuardianBossBehavior : NetworkBehaviour {

	/// <summary>
	/// Parameterless signature shared by both static boss events below.
	/// </summary>
	public delegate void LairGuardianBossEvents();
	/// <summary>
	/// Raised from WatchForHealthChange on each peer the first time totalHealth reaches zero or
	/// below; being static, subscribers hear it from any instance.
	/// </summary>
	public static event LairGuardianBossEvents OnLairGuardianKilled;
	/// <summary>
	/// Raised from OnDestroy, so it fires whenever the object goes away, including the
	/// NetworkServer.Destroy issued after death.
	/// </summary>
	public static event LairGuardianBossEvents OnLairGuardianDestroyed;

	/// <summary>
	/// NONE is the value ClearAllVariables resets to; the other members decide which attack state
	/// approachTarget hands over to.
	/// </summary>
	private enum AttackType {GRAB, PUNCH, ROCK, OFFHAND, SIDEPUNCH, NONE};
	/// <summary>
	/// Stored as an int in the sync stream, so the member order defines the values sent over the
	/// network.
	/// </summary>
	public enum OffHandType {GUN, SPAWNER, SWORD};
	/// <summary>
	/// Start picks one of these at random on the server, and ChooseTarget switches on it every time
	/// a target is chosen.
	/// </summary>
	public enum TargetingStrategy {CLOSEST, LOWESTHEALTH, RANDOM};
	/// <summary>
	/// Crosses the network as an int through GetHashCode; for an int-backed enum that is the
	/// underlying value, so TOP travels as 1 and the cast in the RPC turns it back into TOP.
	/// </summary>
	public enum AnimatorType {BOTTOM, TOP, AUX_ARM};
	/// <summary>
	/// BODY has no case in GetMultipliedDamage or RemoveBossHealth, so it hits only totalHealth and
	/// does so at a multiplier of 1.
	/// </summary>
	public enum BodyPart {GRAB_ARM, AUX_ARM, HEAD, BODY};

	/// <summary>
	/// Contract for the three offhand weapons: SetMoveTo may fill in the approach points by ref
	/// during attack selection, Start runs when the offhand state is entered and Update runs on
	/// every update of that state.
	/// </summary>
	private interface IOffHand {
		void Start();
		void Update();
		void SetMoveTo(ref Transform relativeDestionationPos, ref Transform destTransform, GameObject target);
	}

	/// <summary>
	/// Only the server writes these, through the Network-prefixed setters, and clients receive them
	/// through OnDeserialize.
	/// </summary>
	[Header("Health options")]
	[SyncVar]
	public int totalHealth = 1000;
	[SyncVar]
	public int grabArmHealth = 300;
	[SyncVar]
	public int auxiliaryArmHealth = 300;
	[SyncVar]
	public int headHealth = 300;
	[SyncVar]
	public float grabArmDamageMultiplier = 1f;
	[SyncVar]
	public float auxiliaryArmDamageMultiplier = 1.0f;
	[SyncVar]
	public float headDamageMultiplier = 2.0f;
	/// <summary>
	/// Picked in Start on the server and used there to build the matching IOffHand.
	/// </summary>
	[SyncVar]
	public OffHandType offHandT; //sync var that tells off hand if it is the gun, spawner, or sword
	/// <summary>
	/// Baseline for the grab arm multiplier, recorded in OnStartClient and put back when no player
	/// is held.
	/// </summary>
	private float origGrabArmDamageMultiplier = 1f;
	/// <summary>
	/// Once the stagger meter goes past this value while the boss is not staggered, the server
	/// sends RpcStagger.
	/// </summary>
	[Range(1f, 2000f)]
	public float damageBeforeStagger = 100;
	/// <summary>
	/// Meter decay scaled by Time.deltaTime*60, so at 60 fps and the default of 1 the meter loses 1
	/// per frame, and 60 per second at any frame rate.
	/// </summary>
	[Range(0.1f, 5f)]
	public float damageRemovedFromStaggerMeterPerFrame = 1f;
	/// <summary>
	/// How long, in seconds, one damage source stays blocked after it has hit once.
	/// </summary>
	[Range(0.0f, 3.0f)]
	public float timeBeforeAllowDamageFromSameObject = 0.6f;
	/// <summary>
	/// Scales the hit-stop length, which is coefficient*sqrt(lost+1) and at most 0.3 seconds.
	/// </summary>
	[Range(0f, 0.5f)]
	public float animatorHaltCoefficient = 0.05f;

	/// <summary>
	/// Set to true on each client by RpcStagger; while it is true the stagger meter is held at zero
	/// and HitStop does not start.
	/// </summary>
	public bool staggered = false;

	[Header("Behavior options")]
	public int damageBeforeReleaseGrab = 50;
	/// <summary>
	/// Compared with the squared distance, so 100 means 10 world units.
	/// </summary>
	public float farAwayThreshold = 100;
	/// <summary>
	/// Largest vertical gap between sidePunchLocation and the target that still counts as
	/// side-punchable.
	/// </summary>
	public float sidePunchHeightThreshold = 1.5f;
	/// <summary>
	/// If the target is more than this far above the boss, TargetPlayerFarOrHigh reports true and
	/// the boss throws a rock.
	/// </summary>
	public float playerHighThreshold = 80;
	/// <summary>
	/// grabChance and offHandChance split a single roll in [0,1]; whatever is left after their sum
	/// becomes the punch chance.
	/// </summary>
	[Range(0f, 1f)]
	public float grabChance = 0.33f;
	[Range(0f, 1f)]
	public float offHandChance = 0.33f;
	/// <summary>
	/// Distance moved on each approach update, clamped to the remaining gap; it is not multiplied
	/// by Time.deltaTime.
	/// </summary>
	[Range(0f, 5f)]
	public float moveSpeed = 3.5f;
	public float reachedDestinationThreshold = 0.1f;
	/// <summary>
	/// If x changes by more than this between two frames, the Walking animator bool is set on that
	/// peer.
	/// </summary>
	[Range(0f, 1f)]
	public float walkThreshold = 0.4f;
	public int maxLiveDrones = 3;
	public float droneVelocity = 5f;
	public float sparkForceMagnitude = 316.6f;
	public bool randomOffhandType = true;
	public bool dropUpgradeOnDeath = true;
	

	[Range(0f, 10f)]
	[Header("Damage options")]
	public int swordDamage = 4;
	[Range(0f, 10f)]
	public int fistDamage = 4;

	[Header("Rig these up!")]
	public Animator topAnimator;
	public Animator bottomAnimator;
	public Animator auxArmAnimator;
	public HoldPlayerBehavior holdPlayerScript;
	public LairGuardianSmallArmBehavior shoulderBehavior;
	public Transform punchLocation;
	public Transform grabLocation;
	public Transform sidePunchLocation;
	public Transform swordDestination;
	public Transform boulderStartingHeightPosition;
	public Animator[] animatorsToStopOnSuccessfulDamage;
	public Transform upgradeCrateLocation;
	public Transform bodyRagdollSpawnPos;
	public GameObject dronePrefab;
	public GameObject boulderPrefab;
	public GameObject tentaclePrefab;
	public GameObject upgradeCrate;
	public GameObject bodyRagdoll;

	/// <summary>
	/// Copies of the current FSM node's name and time left, refreshed every frame in Update so they
	/// can be seen in the inspector.
	/// </summary>
	public string fsmState;
	public float timeLeftInState;
	/// <summary>
	/// Counts every call to SetGrabbingPlayer, whether it grabs or releases.
	/// </summary>
	public int numTimesPlayerBeingGrabbedSet = 0;
	public bool dead = false;
	public bool isRed = false;
	public bool runningHitStop = false;
	/// <summary>
	/// Assigned through NetworkplayerBeingGrabbed; on clients a change arrives through
	/// SetGrabbingPlayer, which also drives the hold script and the animator.
	/// </summary>
	[SyncVar]
	public GameObject playerBeingGrabbed;
	[SyncVar]
	public GameObject playerBeingTargeted;
	public GameObject debugPlayerBeingGrabbed;
	public List<GameObject> spawnedDrones;

	/// <summary>
	/// True whenever some player is currently held.
	/// </summary>
	private bool holding { get { return playerBeingGrabbed != null; } }
	//local saved variables. Do not sync because they are made in between the FSM states
	private HealthController playerHealthController;
	/// <summary>
	/// Built and started only on the server, in SetupFSM; on clients it has no current node, so its
	/// Update has nothing to run.
	/// </summary>
	private FSM fsm = new FSM(null);
	private AttackType attackType = AttackType.NONE;
	private bool finishedTask;
	private bool finishedSubTask;
	/// <summary>
	/// When set, this transform replaces the boss origin as the point that must line up in x with
	/// destTransform, for example the grab or punch location.
	/// </summary>
	private Transform relativeDestinationPos;
	private Transform destTransform;
	private float prevX = 0;

	public TargetingStrategy targetStrategy;
	private IOffHand myOffhand;

	/// <summary>
	/// Hits from these sources are ignored until their timers run out; UpdateDamageSources ages
	/// them every frame.
	/// </summary>
	[SerializeField]
	private List<DamageSourceTimerPair> currentDamageSources;
	[SerializeField]
	private float currentDamageTowardStagger = 0;
	/// <summary>
	/// Start overwrites this with totalHealth; without that, the first WatchForHealthChange would
	/// count the gap between the two starting values as damage.
	/// </summary>
	[SerializeField]
	private int healthPrevious = 1000 * 2;

	/// <summary>
	/// Network ids of the two GameObject sync vars, taken from the initial state and resolved into
	/// objects in PreStartClient.
	/// </summary>
	private NetworkInstanceId ___playerBeingGrabbedNetId;
	private NetworkInstanceId ___playerBeingTargetedNetId;
	/// <summary>
	/// RPC ids that the static constructor assigns and then registers against their Invoke
	/// handlers.
	/// </summary>
	private static int kRpcRpcPlayAnimation;
	private static int kRpcRpcStagger;
	private static int kRpcRpcSetStaggeredFalse;
	private static int kRpcRpcSetAnimTrigger;
	private static int kRpcRpcSetAnimBool;

	/// <summary>
	/// The lists are created here, before Start or any hit can reach them.
	/// </summary>
	private void Awake()
	{
		currentDamageSources = new List<DamageSourceTimerPair>();
		spawnedDrones = new List<GameObject>();
	}

	/// <summary>
	/// Runs on every peer, but only the server rolls the targeting strategy and the offhand and
	/// creates myOffhand, which the server-only FSM is the sole user of.
	/// </summary>
	void Start () {
		healthPrevious = totalHealth;

		if (isServer) {
			// Random.Range with int bounds excludes the maximum, so this returns 0 up to the
			// member count minus one.
			targetStrategy = (TargetingStrategy)UnityEngine.Random.Range(0, Enum.GetNames(typeof(TargetingStrategy)).Length);

			// Going through NetworkoffHandT marks dirty bit 128, so clients get the roll; when
			// random choice is off, the inspector value is used as set.
			if(randomOffhandType){
				NetworkoffHandT = (OffHandType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(OffHandType)).Length); //randomly pick a type of offhand
			}

			// Each offhand gets the shoulder arm it commands, and the sword and spawner also get
			// their own reference object.
			switch(offHandT){
				case OffHandType.GUN:
					myOffhand = new OffHandGun (shoulderBehavior);
					break;

				case OffHandType.SWORD:
					myOffhand = new OffHandSword (swordDestination, shoulderBehavior);
					break;

				case OffHandType.SPAWNER:
					myOffhand = new OffHandSpawner (dronePrefab, shoulderBehavior);
					break;
			}
		}

		// Called after myOffhand exists, because the offhand state's actions use it.
		SetupFSM ();
	}

	public override void OnStartServer(){
		base.OnStartServer ();
	}

	/// <summary>
	/// Stops pending invokes and coroutines such as TurnRed and HitStop before telling listeners
	/// the boss is gone.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke();
		StopAllCoroutines();
		if(OnLairGuardianDestroyed != null)
			OnLairGuardianDestroyed();
	}

	/// <summary>
	/// The order matters: damage cooldowns are aged first, then the stagger meter is checked, then
	/// this frame's health drop is added to the meter (so it is checked next frame), and only then
	/// does the FSM act.
	/// </summary>
	void Update()
	{
		// Walking is worked out locally from x movement on every peer, so it needs no RPC.
		if(Mathf.Abs(prevX - transform.position.x) > walkThreshold) bottomAnimator.SetBool("Walking", true);
		else bottomAnimator.SetBool("Walking", false);
		prevX = transform.position.x;
		// The node name and time are copied only while a node is active, which is on the server.
		if(fsm.currentNode != null){
			fsmState = fsm.currentNode.name;
			timeLeftInState = fsm.currentNode.timeLeft;
		}
		UpdateDamageSources();
		WatchForStagger();
		WatchForHealthChange();
		// Runs transitions and the current state's update; this does anything only where SetupFSM
		// started the machine.
		fsm.Update ();
		CleanDroneList();
	}

	/// <summary>
	/// Builds the attack loop: start, pick a target, choose an attack type, approach, attack, and
	/// back to start. The start node clears all per-cycle data each time it is entered.
	/// </summary>
	private void SetupFSM()
	{
		// Only the server decides behaviour; clients learn the result through sync vars and
		// animation RPCs.
		if (isServer) {
			fsm.SetGameObject(gameObject);

			//Create FSM States
			FSM.State playersInLair = new FSM.State("Players in lair condition", ()=>{ClearAllVariables();});
			// Every attack and timeout path returns here, so ClearAllVariables runs before the
			// next target is picked.
			fsm.SetStartState(playersInLair);
			FSM.State dead = new FSM.State("Guardian is dead");
			// Each state takes a name, an entry action, an update action, a time, and the start
			// node.
			FSM.State attackSub = new FSM.State("Attacking the sub", ()=>{ClearAllVariables(); AttackSubStart();}, ()=>{AttackSubUpdate();}, 7f, fsm.startNode);
			// The entry action picks the target at once; the transitions then send the cycle to
			// the sub attack or to attack selection depending on the target's height.
			FSM.State pickTarget = new FSM.State("Selecting a target", ()=>{ClearVariables(); ChooseTarget();}, ()=>{}, 1f, fsm.startNode);
			// The attack is chosen in the entry action because the following transition is
			// unconditional and fires right away.
			FSM.State attackTypeSelection = new FSM.State("Selecting attack type", ()=>{SelectAttackType();});
			// The approach update sets finishedTask either when aligned or when the target is lost
			// or too far, and then the attack stored in attackType is carried out.
			FSM.State approachTarget = new FSM.State ("Approaching target", ()=>{ClearVariables();}, ()=>{ApproachTargetUpdate();}, 3f, fsm.startNode);
			FSM.State punch = new FSM.State("Punching target", ()=>{ClearVariables(); StartSlam();}, null, 1.5f, fsm.startNode);
			FSM.State sidePunch = new FSM.State("Side punching target", ()=>{ClearVariables(); StartSidePunch();}, null, 1f, fsm.startNode);
			FSM.State grab = new FSM.State("Grabbing target", ()=>{ClearVariables(); StartGrab();}, null, 1.5f, fsm.startNode);
			FSM.State throwRock = new FSM.State("Throwing rock", ()=>{ClearVariables(); StartQuake();}, null, 2f, fsm.startNode);
			// Delegates to whichever IOffHand Start created.
			FSM.State spawnerAttack = new FSM.State("Using offhand", ()=>{ClearVariables(); myOffhand.Start(); }, ()=>{myOffhand.Update();}, 2.5f, fsm.startNode);

			//Create FSM transitions
			fsm.AddGlobalTransition(()=>{return CheckDead();}, dead);
			// If the tracked player's HealthController reports dead, the cycle starts again
			// whatever state it is in.
			fsm.AddGlobalTransition(()=>{return CheckPlayerDied();}, fsm.startNode);//if they die go back to start node
			// Moves on only while at least one crew member is alive.
			playersInLair.AddTransition(()=>{return (GetLivingPlayers().Count > 0);}, pickTarget, attackSub);
			attackSub.AddTransition (()=>{return finishedTask || grabArmHealth <= 0;}, fsm.startNode);
			// The y value of 70 divides targets below, where the boss goes after the sub, from
			// targets at or above, which get direct attacks.
			pickTarget.AddTransition(()=>{return playerBeingTargeted != null && playerBeingTargeted.transform.position.y < 70;}, attackSub);
			pickTarget.AddTransition(()=>{return playerBeingTargeted != null && playerBeingTargeted.transform.position.y >= 70;}, attackTypeSelection);
			// Always true, so this state lasts only long enough for its entry action to run.
			attackTypeSelection.AddTransition(()=>{return true;}, approachTarget);
			// Only one of these five can match, since attackType holds a single value.
			approachTarget.AddTransition(()=>{return finishedTask && attackType == AttackType.GRAB;}, grab);
			approachTarget.AddTransition(()=>{return finishedTask && attackType == AttackType.PUNCH;}, punch);
			approachTarget.AddTransition(()=>{return finishedTask && attackType == AttackType.ROCK;}, throwRock);
			approachTarget.AddTransition(()=>{return finishedTask && attackType == AttackType.OFFHAND;}, spawnerAttack);
			approachTarget.AddTransition(()=>{return finishedTask && attackType == AttackType.SIDEPUNCH;}, sidePunch);
			punch.AddTransition(()=>{return finishedTask;}, fsm.startNode);
			grab.AddTransition(()=>{return finishedTask;}, fsm.startNode);
			throwRock.AddTransition(()=>{return false;}, fsm.startNode);
			spawnerAttack.AddTransition(()=>{return finishedTask;}, fsm.startNode);
			sidePunch.AddTransition(()=>{return finishedTask;}, fsm.startNode);

			fsm.StartFSM();
		}
	}
	/// <summary>
	/// playerHealthController is only ever reset to null in this file, so this test fires only
	/// after some other code has set it.
	/// </summary>
	private bool CheckPlayerDied(){
		return playerHealthController != null && playerHealthController.dead;
	}
	private bool CheckPlayerLeftLair(){
		return playerBeingTargeted != null && playerBeingTargeted.transform.position.y < 70;
	}
	private bool CheckDead(){
		return false;
	}
	/// <summary>
	/// Expects a non-null target. Squared distance is compared with the threshold: with 100, a
	/// target 12 units away gives 144, which counts as far. Height is measured from the boss
	/// origin.
	/// </summary>
	private bool TargetPlayerFarOrHigh(){
		Vector3 diff = transform.position - playerBeingTargeted.transform.position;
		float dist = diff.sqrMagnitude;
		return dist > farAwayThreshold || playerBeingTargeted.transform.position.y - transform.position.y > playerHighThreshold;
	}
	/// <summary>
	/// Side-punchable means the target is to the left of the boss and close in height to
	/// sidePunchLocation, not to the boss origin.
	/// </summary>
	private bool TargetPlayerSidePunchable(){
		return playerBeingTargeted.transform.position.x < transform.position.x && Mathf.Abs(sidePunchLocation.position.y - playerBeingTargeted.transform.position.y) < sidePunchHeightThreshold;
	}

	/// <summary>
	/// Keeps the living players whose y is strictly above 70.
	/// </summary>
	private List<GameObject> GetLivingPlayersInCave(){
		List<GameObject> players = GetLivingPlayers();
		List<GameObject> livingPlayersInCave = new List<GameObject>();
		foreach (GameObject player in players) {
			if (player.transform.position.y > 70) {
				livingPlayersInCave.Add(player);
			}
		}

		return livingPlayersInCave;
	}

	/// <summary>
	/// Player objects are judged by HealthController.dead, and objects without one by
	/// NPC_Module_Health.health being above zero; anything that has neither is left out.
	/// </summary>
	private List<GameObject> GetLivingPlayers(){
		List<GameObject> players = new List<GameObject>();
		foreach (GameObject player in NetworkManagerBehavior.crewMembers) {
			HealthController healthController = player.GetComponent<HealthController>();
			NPC_Module_Health health = null;
			if(healthController == null){
				health = player.GetComponent<NPC_Module_Health>();
			}
			// && binds tighter than ||, so each half pairs one component with its own test.
			if(healthController != null && !healthController.dead || health != null && health.health > 0){
				players.Add(player);
			}
		}

		return players;
	}


	/// <summary>
	/// Entered at the start node, so a fresh cycle begins with no target, no attack and no approach
	/// points.
	/// </summary>
	private void ClearAllVariables(){
		NetworkplayerBeingTargeted = null;
		playerHealthController = null;
		attackType = AttackType.NONE;
		relativeDestinationPos = null;
		relativeDestinationPos = null;
		destTransform = null;
		ClearVariables();
	}
	/// <summary>
	/// Resets the completion flags that the update actions set; every attack state calls it on
	/// entry.
	/// </summary>
	private void ClearVariables(){
		finishedTask = false;
		finishedSubTask = false;
	}

	/// <summary>
	/// Decides in priority order: far or high goes to ROCK; side-punchable with a live grab arm
	/// goes to SIDEPUNCH; holding a player uses the offhand, or ROCK if the aux arm is dead;
	/// anything else is a weighted roll corrected for dead arms.
	/// </summary>
	private void SelectAttackType(){
		bool auxArmAlive = auxiliaryArmHealth > 0;
		bool grabArmAlive = grabArmHealth > 0;

		// Checked first, so a distant target always gets a rock whatever state the arms are in.
		if (TargetPlayerFarOrHigh()) {
			attackType = AttackType.ROCK;
		} else if(TargetPlayerSidePunchable() && grabArmAlive){
			attackType = AttackType.SIDEPUNCH;
			relativeDestinationPos = sidePunchLocation;
			destTransform = playerBeingTargeted.transform;
		} else if (holding) {
			if (auxArmAlive) {
				attackType = AttackType.OFFHAND;

				myOffhand.SetMoveTo (ref relativeDestinationPos, ref destTransform, playerBeingTargeted);
			} else {
				attackType = AttackType.ROCK;
			}
		} else {
			// Example with both chances at 0.33: a roll of 0.2 grabs, 0.5 uses the offhand, and
			// 0.7 punches.
			float rand = UnityEngine.Random.Range(0f, 1f);
			bool isGrabbing = rand < grabChance;
			// At most one of the three flags can be true.
			bool isOffhand = rand >= grabChance && rand < grabChance + offHandChance;
			bool isPunching = !isGrabbing && !isOffhand;
			
			//If both arms are dead
			if (!auxArmAlive && !grabArmAlive) {
				attackType = AttackType.ROCK;
				return;
			}else if (isGrabbing || isPunching) {
				//if the grab arms are not alive 
				if (!grabArmAlive) {
					// With the grab arm dead, a grab or punch becomes the offhand, and one time in
					// three a rock is thrown instead.
					isOffhand = true;
					isGrabbing = false;
					isPunching = false;
					
					float random = UnityEngine.Random.Range(0f, 1f);

					if (random < 0.33f) {
						attackType = AttackType.ROCK;
						return;
					}
				}
			}
			// The both-dead case has already returned, so here the grab arm is alive and the
			// reroll can give a grab (below 0.33), a punch (below 0.66) or otherwise a rock.
			if (isOffhand && !auxArmAlive) {
				isOffhand = false;

				float random = UnityEngine.Random.Range(0f, 1f);

				if (random < 0.33f) {
					//either the grab OR punch has to be true
					isGrabbing = true;
				} else if (random < 0.66f) {
					isPunching = true;
				} else {
					attackType = AttackType.ROCK;
					return;
				}
			}

			// The arm check again guards GRAB; a grab flag without a live arm falls through to the
			// branches below.
			if (isGrabbing && grabArmAlive) {
				attackType = AttackType.GRAB;

				relativeDestinationPos = grabLocation;
				destTransform = playerBeingTargeted.transform;
			} else if (isOffhand) {
				attackType = AttackType.OFFHAND;

				myOffhand.SetMoveTo (ref relativeDestinationPos, ref destTransform, playerBeingTargeted);
				
			} else {
				attackType = AttackType.PUNCH;

				relativeDestinationPos = punchLocation;
				destTransform = playerBeingTargeted.transform;
			}
		}
	}

	/// <summary>
	/// Applies any grab already in the initial state to the hold script and animator, and records
	/// the grab multiplier before the server changes it.
	/// </summary>
	public override void OnStartClient(){
		base.OnStartClient ();
		SetGrabbingPlayer(playerBeingGrabbed);
		origGrabArmDamageMultiplier = grabArmDamageMultiplier;
	}

	/// <summary>
	/// Writes the sync var through its Network setter and then updates the local grip and the
	/// HoldingPlayer animator bool, so it runs on the server and, through OnDeserialize, on each
	/// client.
	/// </summary>
	private void SetGrabbingPlayer(GameObject grabbingPlayer){
		NetworkplayerBeingGrabbed = grabbingPlayer;
		debugPlayerBeingGrabbed = grabbingPlayer;
		numTimesPlayerBeingGrabbedSet++;
		if (grabbingPlayer != null) {
			holdPlayerScript.GrabPlayer(grabbingPlayer);
			topAnimator.SetBool("HoldingPlayer", true);
		} else {
			holdPlayerScript.LetGo();
			topAnimator.SetBool("HoldingPlayer", false);
		}
	}


	/// <summary>
	/// Runs only on the server. The chosen player is written through NetworkplayerBeingTargeted so
	/// clients see the same target.
	/// </summary>
	private void ChooseTarget(){
		switch (targetStrategy) {
			case TargetingStrategy.RANDOM:
				// Picks from all living crew members, not only those in the cave.
				List<GameObject> pInLair = GetLivingPlayers();
				int targIndex = UnityEngine.Random.Range(0, pInLair.Count);
				NetworkplayerBeingTargeted = pInLair[targIndex];
				break;

			// Each player's health is read from PlayerIdentification, and NPC_Module_Health is
			// used when that component is missing. A strict < means the first player in a tie
			// wins.
			case TargetingStrategy.LOWESTHEALTH:
				float lowestHealth = float.MaxValue;
				foreach (GameObject player in GetLivingPlayers()) {
					PlayerIdentification pi = player.GetComponent<PlayerIdentification>();
					NPC_Module_Health healthComponent = null;
					if (pi == null) {
						//assume it is an npc
						healthComponent = player.GetComponent<NPC_Module_Health>();
					}
					int playerHealth = (healthComponent != null) ? healthComponent.health : pi.health;

					if (playerHealth < lowestHealth) {
						lowestHealth = playerHealth;
						NetworkplayerBeingTargeted = player;
					}
				}
				break;

			// Uses squared distance, which ranks players the same as real distance without needing
			// a square root; the first in a tie wins.
			case TargetingStrategy.CLOSEST:
				float lowestDistance = float.MaxValue;
				foreach (GameObject player in GetLivingPlayers()) {
					Vector3 diff = transform.position - player.transform.position;
					float dist = diff.sqrMagnitude;

					if (dist < lowestDistance) {
						lowestDistance = dist;
						NetworkplayerBeingTargeted = player;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Only triggers the animation; the grab itself is not done here.
	/// </summary>
	private void StartGrab(){
		if (grabArmHealth > 0) {
			CallRpcSetAnimTrigger ("Grab", AnimatorType.TOP.GetHashCode());
		}
	}

	private void StartSlam(){
		CallRpcSetAnimTrigger ("Slam", AnimatorType.TOP.GetHashCode());
	}

	private void StartSidePunch(){
		CallRpcSetAnimTrigger ("SlamSide", AnimatorType.TOP.GetHashCode());
	}

	/// <summary>
	/// Finds the sub by its object name and makes it the approach destination.
	/// </summary>
	private void AttackSubStart(){
		GameObject mySub = GameObject.Find ("InteractableSub");
		destTransform = mySub.transform;
	}

	/// <summary>
	/// The Quake trigger goes to the bottom animator on clients, and the boulder is created right
	/// away on the server.
	/// </summary>
	private void StartQuake(){
		CallRpcSetAnimTrigger ("Quake", AnimatorType.BOTTOM.GetHashCode());
		
		
		//Instantiate the boulder object
		Vector3 targPos = playerBeingTargeted.transform.position;
		// The boulder takes the target's x and the marker's height; the two-argument constructor
		// gives z the value 0.
		Vector3 spawnPos = new Vector3(targPos.x, boulderStartingHeightPosition.position.y);

		// Created on the server and then given to NetworkServer.Spawn so that clients get a copy.
		GameObject boulder = GameObject.Instantiate (boulderPrefab, spawnPos, Quaternion.identity);
		NetworkServer.Spawn (boulder);
	}

	/// <summary>
	/// Moves toward the sub like the approach does, and on arrival spawns a tentacle and plays Grab
	/// one time. finishedSubTask stops it repeating, and the boss stays still while it holds a
	/// player or once the grab arm is dead.
	/// </summary>
	private void AttackSubUpdate(){
		if(finishedSubTask || holding || grabArmHealth <= 0) return;

		
		// With no relative point set, as after ClearAllVariables, the boss origin itself is
		// aligned.
		Transform myPos = (relativeDestinationPos == null) ? transform : relativeDestinationPos;
		Vector3 dir = destTransform.position - myPos.position;
		// Only the x gap counts; the boss moves along a line.
		if (Mathf.Abs(dir.x) <= reachedDestinationThreshold) {
			SpawnTentacle ();
			CallRpcSetAnimTrigger ("Grab", AnimatorType.TOP.GetHashCode());

			finishedSubTask = true;
		} else {
			float realMoveSpeed = 0;
			if (dir.x < 0) {
				realMoveSpeed = -moveSpeed;
			} else {
				realMoveSpeed = moveSpeed;
			}
			// Clamping the step to the remaining gap stops overshoot: with moveSpeed 3.5 and dir.x
			// -2, the boss moves exactly -2 and is aligned on the next update.
			transform.position = new Vector3(transform.position.x + Mathf.Clamp(realMoveSpeed, -Mathf.Abs(dir.x), Mathf.Abs(dir.x)), transform.position.y, transform.position.z);
		}
	}

	/// <summary>
	/// Finishes early when there is no target or destination, or the target has gone far or high,
	/// so the attack picked earlier still happens without full alignment.
	/// </summary>
	private void ApproachTargetUpdate(){
		// TargetPlayerFarOrHigh is evaluated last because it dereferences the target, which the
		// earlier tests check for null.
		if (playerBeingTargeted == null || destTransform == null || TargetPlayerFarOrHigh()) {
			finishedTask = true;
			return;
		}

		// A body point such as grabLocation, lined up with the target instead of the boss origin.
		Transform myPos = (relativeDestinationPos == null) ? transform : relativeDestinationPos;
		Vector3 dir = destTransform.position - myPos.position;
		float dist = dir.x;
		if (Mathf.Abs(dist) <= reachedDestinationThreshold) {
			finishedTask = true;
		} else {
			float realMoveSpeed = 0;
			if (dir.x < 0) {
				realMoveSpeed = -moveSpeed;
			} else {
				realMoveSpeed = moveSpeed;
			}
			// The same clamped x step that AttackSubUpdate uses; y and z stay as they are.
			transform.position = new Vector3(transform.position.x + Mathf.Clamp(realMoveSpeed, -Mathf.Abs(dir.x), Mathf.Abs(dir.x)), transform.position.y, transform.position.z);
		}
	}

	/// <summary>
	/// Server-only. The target and spawn are chosen first so the tentacle's sync fields are set
	/// before NetworkServer.Spawn sends its state to clients.
	/// </summary>
	public void SpawnTentacle(){
		if(isServer)
		{
		Vector3 targetPos = PickTentacleTarget();
		Vector3 spawnPos = PickTentacleSpawnPoint(targetPos);

		GameObject tentacle = GameObject.Instantiate(tentaclePrefab, spawnPos, Quaternion.identity);
		LairGuardianTentacleBehavior lgTentacleScript = tentacle.GetComponent<LairGuardianTentacleBehavior>();
		// The target point and the owning boss go through the tentacle's Network setters so the
		// tentacle receives them.
		lgTentacleScript.NetworktargetPoint = targetPos;
		lgTentacleScript.NetworklairGuardianBoss = gameObject;
		NetworkServer.Spawn (tentacle);
		}
	}
	/// <summary>
	/// Chooses a random crew member whose y is below 50. Vector3.zero is returned when there is
	/// none, and that same value tells PickTentacleSpawnPoint there is no target.
	/// </summary>
	private Vector3 PickTentacleTarget(){
		Vector3 bestTargetPoint = Vector3.zero;
		List<GameObject> crewMembersInPit = new List<GameObject>();
		foreach(GameObject player in NetworkManagerBehavior.crewMembers)
		{
			if(player.transform.position.y < 50)
			{
				crewMembersInPit.Add(player);
			}
		}
		if (crewMembersInPit.Count > 0) {
			int index = UnityEngine.Random.Range(0, crewMembersInPit.Count);
			bestTargetPoint = crewMembersInPit [index].transform.position;
		}
		return bestTargetPoint;
	}
	/// <summary>
	/// With a target, uses the BreakZone closest to it, but only within a squared distance of 1000,
	/// about 31.6 units. Without a target, any BreakZone is picked at random.
	/// </summary>
	private Vector3 PickTentacleSpawnPoint(Vector3 bestTargetPoint){
		//chooseBreakTarget
		Vector3 bestSpawnPoint = Vector3.zero;
		GameObject[] breakSafeZones = GameObject.FindGameObjectsWithTag("BreakZone");
		GameObject breakSafeZone = null;
		// Zones further away than that limit leave breakSafeZone null, and the point chooser then
		// logs an error and returns Vector3.zero.
		if(bestTargetPoint != Vector3.zero)
		{
			float closestToTargetPointPSafeZone = 1000f;
			for(int k = 0; k < breakSafeZones.Length; k++)
			{
				float dist = Vector3.SqrMagnitude(breakSafeZones[k].transform.position - bestTargetPoint);
				if(dist < closestToTargetPointPSafeZone)
				{
					closestToTargetPointPSafeZone = dist;
					breakSafeZone = breakSafeZones[k];
				}
			}
		}
		else
		{
			int index = UnityEngine.Random.Range(0, breakSafeZones.Length);
			breakSafeZone = breakSafeZones[index];
		}
		bestSpawnPoint = PickRandomPointInsideBreakZone(breakSafeZone);
		return bestSpawnPoint;
	}
	/// <summary>
	/// Gives a uniform random point inside the world bounds of the zone's BoxCollider2D with z set
	/// to 0, or Vector3.zero after logging an error if the zone or collider is missing.
	/// </summary>
	private Vector3 PickRandomPointInsideBreakZone(GameObject breakSafeZone){
		Vector3 randPoint = Vector3.zero;
		if(breakSafeZone != null)
		{
			BoxCollider2D box = breakSafeZone.GetComponent<BoxCollider2D>();
			if(box != null)
			{
				// Bounds are in world space, so the point does not need converting.
				float minX = box.bounds.min.x;
				float minY = box.bounds.min.y;
				float maxX = box.bounds.max.x;
				float maxY = box.bounds.max.y;
				float randX = UnityEngine.Random.Range(minX, maxX);
				float randY = UnityEngine.Random.Range(minY, maxY);
				randPoint = new Vector3(randX, randY, 0);
			}
			else
			{
				Debug.LogError("BoxCollider2D box was null when running LairGuardianBossBehavior.PickRandomPointInsideBreakZone()");
			}
		}
		else
		{
			Debug.LogError("GameObject breakSafeZone was null when running LairguardianBossBehavior.PickRandomPointInsideBreakZone()");
		}
		return randPoint;
	}

	/// <summary>
	/// The server reads layer 0's current state hash and normalized time from the top animator and
	/// sends them, so clients can jump to the same pose.
	/// </summary>
	public void TopAnimationStarted(){
		if (isServer) {
			int stateHash = topAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			float stateTime = topAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			CallRpcPlayAnimation (stateHash, stateTime, AnimatorType.TOP.GetHashCode());
		}
	}

	public void BottomAnimationStarted(){
		if (isServer) {
			int stateHash = bottomAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			float stateTime = bottomAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			CallRpcPlayAnimation (stateHash, stateTime, AnimatorType.BOTTOM.GetHashCode());
		}
	}

	public void AuxArmAnimationStarted(){
		if (isServer) {
			int stateHash = auxArmAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			float stateTime = auxArmAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime;
			CallRpcPlayAnimation (stateHash, stateTime, AnimatorType.AUX_ARM.GetHashCode());
		}
	}

	/// <summary>
	/// Skipped on the server, whose animator is already in the state being sent. Clients blend to
	/// that state over 0.1 seconds, starting at the server's normalized time on layer 0.
	/// </summary>
	[ClientRpc]
	public void RpcPlayAnimation(int stateHash, float stateTime, int animTypeHash) {
		if (!this.isServer) {
			Animator myAnimator = null;
			AnimatorType animatorType = (AnimatorType) animTypeHash;
			myAnimator = GetAnimFromTypeHash(animatorType);

			if (myAnimator != null) {
				try
				{
					// The try/catch makes a failed CrossFade log an error instead of throwing out
					// of the RPC handler.
					myAnimator.CrossFade (stateHash, 0.1f, 0, stateTime);
				}
				catch(Exception e)
				{
					Debug.LogError("Threw exception when performing Animator.CrossFade() in RpcPlayAnimation(): " + e.Message);
				}
			}
			else
			{
				Debug.LogError("Animator myAnimator was null when running LairGuardianBossBehavior.RpcPlayAnimation()");
			}
		}
	}

	/// <summary>
	/// On each client this sets the flag and fires Stagger on all three animators; a missing
	/// animator is logged and the remaining ones still get the trigger.
	/// </summary>
	[ClientRpc]
	public void RpcStagger()
	{
		staggered = true;
		if(bottomAnimator != null)
		{
			bottomAnimator.SetTrigger("Stagger");
		}
		else
		{
			Debug.LogError("Animator bottomAnimator was null when running LairGuardianBossBehavior.RpcStagger()");
		}
		if(topAnimator != null)
		{
			topAnimator.SetTrigger("Stagger");
		}
		else
		{
			Debug.LogError("Animator topAnimator was null when running LairGuardianBossBehavior.RpcStagger()");
		}
		if(auxArmAnimator != null)
		{
			auxArmAnimator.SetTrigger("Stagger");
		}
		else
		{
			Debug.LogError("Animator auxArmAnimator was null when running LairGuardianBossBehavior.RpcStagger()");
		}
	}

	/// <summary>
	/// Only resets the flag; the animators are left as they are.
	/// </summary>
	[ClientRpc]
	public void RpcSetStaggeredFalse()
	{
		staggered = false;
	}
	
	/// <summary>
	/// Triggers are sent by name with an animator id; an id that matches no animator does nothing.
	/// </summary>
	[ClientRpc]
	public void RpcSetAnimTrigger(string triggerName, int animTypeHash)
	{
		AnimatorType animatorType = (AnimatorType) animTypeHash;
		Animator anim = GetAnimFromTypeHash(animatorType);
		if(anim != null)
		{
			anim.SetTrigger(triggerName);
		}
	}

	[ClientRpc]
	public void RpcSetAnimBool(string boolName, bool boolVal, int animTypeHash)
	{
		AnimatorType animatorType = (AnimatorType) animTypeHash;
		Animator anim = GetAnimFromTypeHash(animatorType);
		if(anim != null)
		{
			anim.SetBool(boolName, boolVal);
		}
	}

	/// <summary>
	/// Turns the AnimatorType sent over the wire back into the matching rigged animator, or null
	/// when there is no match.
	/// </summary>
	private Animator GetAnimFromTypeHash(AnimatorType animatorType)
	{
		Animator animator = null;
		switch(animatorType)
		{
			case AnimatorType.AUX_ARM:
			animator = auxArmAnimator;
			break;
			
			case AnimatorType.BOTTOM:
			animator = bottomAnimator;
			break;
			
			case AnimatorType.TOP:
			animator = topAnimator;
			break;
		}
		return animator;
	}

	/// <summary>
	/// Called for a hit on every peer. The cooldown list blocks the same source from hitting again
	/// within timeBeforeAllowDamageFromSameObject unless overrideCanHit is true. Only the peer
	/// whose own player dealt the hit changes health, so one hit is applied once.
	/// </summary>
	public void ApplyDamageSpecial(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, BodyPart bodyPart, bool overrideCanHit=false){
		// The source goes on the list even when overrideCanHit is used, which blocks its ordinary
		// hits for the cooldown.
		if (ValidDamageSource (damageSource) || overrideCanHit) {
			//add a bullet to the list of things that can't damage
			DamageSourceTimerPair d = new DamageSourceTimerPair (damageSource, timeBeforeAllowDamageFromSameObject);
			currentDamageSources.Add (d);
						
			// Stats record the multiplied damage; the raw amount is what is passed on, because
			// RemoveBossHealth applies the multiplier itself.
			if (isMyPlayer) {
				PlayerStats.IncreaseDamage (NetworkManagerBehavior.myPlayerNetworking.gameObject, GetMultipliedDamage (damage, bodyPart));
				if(isServer){
					RemoveBossHealth (damage, bodyPart);
				} else {
					// Clients cannot write sync vars, so they ask the server through the local
					// player's command and send the body part as an int.
					NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamageLairGuardian (gameObject, damage, (int)bodyPart);
				}
			}
			// Sparks appear on every peer that sees the hit, whether it owns the hit or not.
			CreateSparks (damage, location);
		}
	}

	/// <summary>
	/// Integer division gives damage/3 sparks: 4 damage makes 1 spark, and 2 damage makes none.
	/// </summary>
	private void CreateSparks(int damage, Vector3 location){
		int sparkCount = damage / 3;
		for (int i = 0; i < sparkCount; i++) {
			SparkBehavior spark = ParticleFactory.GetParticle(location, ParticleType.SPARK_BODY) as SparkBehavior;
			if (spark != null) {
				// The int form of Random.Range leaves out its maximum, so each axis is from -70 to
				// 69.
				Vector2 randomForce = new Vector2(UnityEngine.Random.Range(-70, 70), UnityEngine.Random.Range(-70, 70));
				Vector2 offset = location - transform.position;
				// The push from the boss centre to the hit point, scaled by sparkForceMagnitude,
				// sends sparks outward; the random part spreads them.
				spark.AddForce(randomForce + offset * sparkForceMagnitude);
			}
		}
	}

	/// <summary>
	/// Example: 4 damage to the head with multiplier 2 gives 8. Mathf.RoundToInt sends .5 cases to
	/// the even integer, so 7.5 becomes 8. BODY and any other part keep the raw amount.
	/// </summary>
	public int GetMultipliedDamage(int damageAmount, BodyPart bodyPart){
		int multipliedDamage = damageAmount;
		switch (bodyPart) {
			case BodyPart.AUX_ARM:
				multipliedDamage = Mathf.RoundToInt(damageAmount * auxiliaryArmDamageMultiplier);
				break;

			case BodyPart.GRAB_ARM:
				multipliedDamage = Mathf.RoundToInt(damageAmount * grabArmDamageMultiplier);
				break;

			case BodyPart.HEAD:
				multipliedDamage = Mathf.RoundToInt(damageAmount * headDamageMultiplier);
				break;

			default:
				multipliedDamage = damageAmount;
				break;
		}
		return multipliedDamage;
	}

	/// <summary>
	/// Run on the server only, either directly or after a client's command.
	/// </summary>
	public void RemoveBossHealth(int damageAmount, BodyPart bodyPart){
		int multipliedDamage = GetMultipliedDamage(damageAmount, bodyPart);
		switch (bodyPart) {
			case BodyPart.AUX_ARM:
				// A part loses the raw amount: 10 head damage at multiplier 2 takes 10 from
				// headHealth and 20 from totalHealth.
				NetworkauxiliaryArmHealth = auxiliaryArmHealth - damageAmount;
				break;

			case BodyPart.GRAB_ARM:
				NetworkgrabArmHealth = grabArmHealth - damageAmount;
				break;

			case BodyPart.HEAD:
				NetworkheadHealth = headHealth - damageAmount;
				break;
		}
		// Every part, BODY included, lowers totalHealth by the multiplied amount, and that is what
		// WatchForHealthChange tracks.
		NetworktotalHealth = totalHealth - multipliedDamage;
	}

	/// <summary>
	/// Linear search by reference; a source is valid only when it is not in the cooldown list.
	/// </summary>
	public bool ValidDamageSource(GameObject dmgSource){
		foreach (DamageSourceTimerPair pair in currentDamageSources) {
			if (pair.damageSource == dmgSource) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Expired pairs are gathered first and removed afterwards because removing from a List while a
	/// foreach is running over it throws.
	/// </summary>
	private void UpdateDamageSources(){
		List<DamageSourceTimerPair> expiredSources = new List<DamageSourceTimerPair>();
		foreach (DamageSourceTimerPair pair in currentDamageSources) {
			// DamageSourceTimerPair is a class, so this change alters the pair stored in the list.
			pair.timer -= Time.deltaTime;
			if (pair.timer <= 0f) {
				expiredSources.Add(pair);
			}
		}
		foreach (DamageSourceTimerPair pair in expiredSources) {
			currentDamageSources.Remove(pair);
		}
		// Runs every frame along with cooldown ageing, so the grab arm multiplier follows the grab
		// state.
		IncreaseDamageSensitivityWhenHoldingPlayer();
	}

	/// <summary>
	/// On the server the grab arm multiplier is 4 while a player is held, so a 10-damage hit to the
	/// grab arm removes 40 from totalHealth, and the recorded baseline comes back on release. The
	/// comparisons skip rewriting a value that is already correct.
	/// </summary>
	private void IncreaseDamageSensitivityWhenHoldingPlayer(){
		if (isServer) {
			if (playerBeingGrabbed != null) {
				if (grabArmDamageMultiplier != 4f) {
					NetworkgrabArmDamageMultiplier = 4f;
				}
			} else if (grabArmDamageMultiplier != origGrabArmDamageMultiplier) {
				NetworkgrabArmDamageMultiplier = origGrabArmDamageMultiplier;
			}
		}
	}

	/// <summary>
	/// The meter is filled by WatchForHealthChange and emptied over time here. Every peer runs it,
	/// but only the server sends the stagger.
	/// </summary>
	private void WatchForStagger(){
		// Resetting to zero when the threshold is crossed means another full threshold of damage
		// is needed before the next stagger.
		if (currentDamageTowardStagger > damageBeforeStagger && !staggered) {
			currentDamageTowardStagger = 0f;
			if (isServer) {
				CallRpcStagger();
			}
		}
		if (currentDamageTowardStagger > 0f) {
			// The decrease happens after the >0 check, so the meter can go a little below zero,
			// e.g. 0.5 becomes -0.5 at 60 fps, and then stops decaying.
			currentDamageTowardStagger -= damageRemovedFromStaggerMeterPerFrame * Time.deltaTime * 60f;
			// While staggered the meter is held at zero, so damage taken during a stagger is not
			// carried forward.
			if (staggered) {
				currentDamageTowardStagger = 0f;
			}
		}
	}

	/// <summary>
	/// Compares synced totalHealth with last frame's value, so every peer, clients included, sees
	/// the same drops and plays the same effects. A health increase gives a negative loss, which is
	/// subtracted from the meter.
	/// </summary>
	private void WatchForHealthChange(){
		int healthLost = healthPrevious - totalHealth;
		currentDamageTowardStagger += healthLost;
		if (healthLost > 0 && !isRed && !runningHitStop) {
			// Example with coefficient 0.05: losing 24 gives 0.05*sqrt(25) = 0.25 s; losing 99
			// gives 0.5, which is capped at 0.3.
			float hitStopTime = animatorHaltCoefficient * Mathf.Sqrt(healthLost + 1f);
			// The cap keeps large hits from freezing the animators for long.
			if (hitStopTime > 0.3f) {
				hitStopTime = 0.3f;
			}
			StartCoroutine(TurnRed(hitStopTime));
			// The red flash happens even while staggered, but the animators are not frozen then.
			if (!staggered) {
				StartCoroutine(HitStop(hitStopTime));
			}
		}
		// The dead flag makes this branch run once per peer, even though totalHealth stays at zero
		// or below on later frames.
		if (totalHealth <= 0 && !dead) {
			dead = true;
			if (OnLairGuardianKilled != null) {
				OnLairGuardianKilled();
			}
			// XP and destruction happen on the server only; clients see the ragdolls and the
			// destruction through spawning.
			if (isServer) {
				if (GameControllerBehavior.xpHandler != null) {
					GameControllerBehavior.xpHandler.AddBossKilled();
				}
				ServerMakeRagdollAndDestroySelf();
			}
		}
		// Stored at the end so the next frame only counts new damage.
		healthPrevious = totalHealth;
	}

	/// <summary>
	/// Tints every child sprite red but keeps its alpha, and repaints each frame until the timer
	/// ends, then puts back the saved colors. isRed blocks overlapping flashes, which would
	/// otherwise save red as the original color.
	/// </summary>
	private IEnumerator TurnRed(float hitStopTimer){
		isRed = true;
		float redTimer = hitStopTimer;
		SpriteRenderer[] allChildSprites = GetComponentsInChildren<SpriteRenderer>();
		Color[] allChildSpriteColors = new Color[allChildSprites.Length];
		for (int i = 0; i < allChildSprites.Length; i++) {
			// Colors are stored by index so each sprite gets its own color back.
			allChildSpriteColors[i] = allChildSprites[i].color;
			Color red = Color.red;
			red.a = allChildSpriteColors[i].a;
			allChildSprites[i].color = red;
		}
		// The null checks skip child sprites destroyed during the flash.
		while (redTimer > 0f) {
			redTimer -= Time.deltaTime;
			for (int i = 0; i < allChildSprites.Length; i++) {
				if (allChildSprites[i] != null) {
					Color red = Color.red;
					red.a = allChildSpriteColors[i].a;
					allChildSprites[i].color = red;
				}
			}
			yield return null;
		}
		// Saved colors are restored only to sprites that still exist.
		for (int i = 0; i < allChildSprites.Length; i++) {
			if (allChildSprites[i] != null) {
				allChildSprites[i].color = allChildSpriteColors[i];
			}
		}
		isRed = false;
	}

	/// <summary>
	/// Stops the listed animators for the given time; runningHitStop keeps WatchForHealthChange
	/// from starting another hit effect until this one ends.
	/// </summary>
	private IEnumerator HitStop(float hitStopTime){
		runningHitStop = true;
		float hitStopTimer = hitStopTime;
		if (animatorsToStopOnSuccessfulDamage.Length > 0) {
			foreach (Animator anim in animatorsToStopOnSuccessfulDamage) {
				// speed 0 freezes each animator on its current frame.
				anim.speed = 0f;
			}
		}
		while (hitStopTimer > 0f) {
			hitStopTimer -= Time.deltaTime;
			if (hitStopTimer <= 0f && animatorsToStopOnSuccessfulDamage.Length > 0) {
				foreach (Animator anim in animatorsToStopOnSuccessfulDamage) {
					// Speed is set back to 1, not to whatever it was before.
					anim.speed = 1f;
				}
			}
			yield return null;
		}
		runningHitStop = false;
	}

	/// <summary>
	/// Run on the server once death is detected: drops the upgrade crate if enabled, asks each
	/// eligible part for its ragdoll, spawns the body ragdoll, and then destroys the boss on all
	/// peers.
	/// </summary>
	private void ServerMakeRagdollAndDestroySelf(){
		if (dropUpgradeOnDeath) {
			GameObject crate = GameObject.Instantiate(upgradeCrate, upgradeCrateLocation.position, upgradeCrateLocation.rotation);
			NetworkServer.Spawn(crate);
		}
		LairGuardianDamageablePart[] damageableParts = GetComponentsInChildren<LairGuardianDamageablePart>();
		foreach (LairGuardianDamageablePart part in damageableParts) {
			// spawnedRagdoll is set before the request, so the same part is never asked twice.
			if (part.disableChildrenOnDead && !part.spawnedRagdoll) {
				part.spawnedRagdoll = true;
				part.RequestSpawnMyRagdoll();
			}
		}
		GameObject bodyRagdollInstance = GameObject.Instantiate(bodyRagdoll, bodyRagdollSpawnPos.position, Quaternion.identity);
		NetworkServer.Spawn(bodyRagdollInstance);
		// Destroying through the network removes the boss on clients too, and that runs OnDestroy
		// and its event there.
		NetworkServer.Destroy(gameObject);
	}

	/// <summary>
	/// Server-only helper that creates the prefab and spawns it on the network.
	/// </summary>
	public void SpawnRagdoll(GameObject ragdollPrefab, Vector3 spawnPos){
		if (isServer) {
			GameObject ragdoll = GameObject.Instantiate(ragdollPrefab, spawnPos, Quaternion.identity);
			NetworkServer.Spawn(ragdoll);
		}
	}

	/// <summary>
	/// Server-only. The drone is tracked in spawnedDrones before NetworkServer.Spawn; with a
	/// unit-length direction its speed equals droneVelocity, and z is dropped.
	/// </summary>
	public void SpawnDrone(Vector3 normDirection, Vector3 spawnPos){
		if (isServer) {
			GameObject drone = GameObject.Instantiate(dronePrefab, spawnPos, Quaternion.identity);
			spawnedDrones.Add(drone);
			Rigidbody2D body = drone.GetComponent<Rigidbody2D>();
			if (body != null) {
				// Drones without a Rigidbody2D are spawned with no velocity.
				body.velocity = new Vector2(normDirection.x * droneVelocity, normDirection.y * droneVelocity);
			}
			NetworkServer.Spawn(drone);
		}
	}

	/// <summary>
	/// Unity's overloaded == treats destroyed objects as null, so this removes dead drones every
	/// frame and leaves a count of living drones.
	/// </summary>
	private void CleanDroneList(){
		spawnedDrones = spawnedDrones.Where(item => item != null).ToList();
	}

	/// <summary>
	/// With forceAll, all ten sync vars are written in a fixed order with no mask. Otherwise the
	/// dirty mask is written once before the first changed field and the changed fields follow in
	/// bit order; for mask 9 that is the mask, then totalHealth, then headHealth. The return value
	/// tells whether any field was written.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			// Casting a negative health to uint and back in OnDeserialize keeps the value, so -5
			// survives the packed encoding.
			writer.WritePackedUInt32((uint)totalHealth);
			writer.WritePackedUInt32((uint)grabArmHealth);
			writer.WritePackedUInt32((uint)auxiliaryArmHealth);
			writer.WritePackedUInt32((uint)headHealth);
			writer.Write(grabArmDamageMultiplier);
			writer.Write(auxiliaryArmDamageMultiplier);
			writer.Write(headDamageMultiplier);
			writer.Write((int)offHandT);
			writer.Write(playerBeingGrabbed);
			writer.Write(playerBeingTargeted);

			return true;
		}
		// wrote makes sure the mask is written only once, right before the first changed field.
		bool wrote = false;
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.WritePackedUInt32((uint)totalHealth);
		}
		if ((base.syncVarDirtyBits & 2u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.WritePackedUInt32((uint)grabArmHealth);
		}
		if ((base.syncVarDirtyBits & 4u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.WritePackedUInt32((uint)auxiliaryArmHealth);
		}
		if ((base.syncVarDirtyBits & 8u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.WritePackedUInt32((uint)headHealth);
		}
		if ((base.syncVarDirtyBits & 16u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.Write(grabArmDamageMultiplier);
		}
		if ((base.syncVarDirtyBits & 32u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.Write(auxiliaryArmDamageMultiplier);
		}
		if ((base.syncVarDirtyBits & 64u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.Write(headDamageMultiplier);
		}
		if ((base.syncVarDirtyBits & 128u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.Write((int)offHandT);
		}
		if ((base.syncVarDirtyBits & 256u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.Write(playerBeingGrabbed);
		}
		if ((base.syncVarDirtyBits & 512u) != 0u)
		{
			if (!wrote)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wrote = true;
			}
			writer.Write(playerBeingTargeted);
		}
		// When nothing matched, the mask is still written because the reader always reads a mask
		// first.
		if (!wrote)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return wrote;
	}

	/// <summary>
	/// Must read exactly what OnSerialize writes and in the same order. The first state has no
	/// mask; updates begin with the mask and carry only the flagged fields.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if(initialState)
		{
			totalHealth = (int)reader.ReadPackedUInt32();
			grabArmHealth = (int)reader.ReadPackedUInt32();
			auxiliaryArmHealth = (int)reader.ReadPackedUInt32();
			headHealth = (int)reader.ReadPackedUInt32();
			grabArmDamageMultiplier = reader.ReadSingle();
			auxiliaryArmDamageMultiplier = reader.ReadSingle();
			headDamageMultiplier = reader.ReadSingle();
			offHandT = (OffHandType)reader.ReadInt32();
			// Objects may not exist yet on first load, so only their ids are kept here and
			// PreStartClient looks them up.
			___playerBeingGrabbedNetId = reader.ReadNetworkId();
			___playerBeingTargetedNetId = reader.ReadNetworkId();
			return;
		}
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			totalHealth = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 2) != 0)
		{
			grabArmHealth = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 4) != 0)
		{
			auxiliaryArmHealth = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 8) != 0)
		{
			headHealth = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 16) != 0)
		{
			grabArmDamageMultiplier = reader.ReadSingle();
		}
		if ((dirtyBits & 32) != 0)
		{
			auxiliaryArmDamageMultiplier = reader.ReadSingle();
		}
		if ((dirtyBits & 64) != 0)
		{
			headDamageMultiplier = reader.ReadSingle();
		}
		if ((dirtyBits & 128) != 0)
		{
			offHandT = (OffHandType)reader.ReadInt32();
		}
		if ((dirtyBits & 256) != 0)
		{
			// A grab update goes through SetGrabbingPlayer so the client's hold script and
			// HoldingPlayer bool change with the synced value.
			SetGrabbingPlayer(reader.ReadGameObject());
		}
		if ((dirtyBits & 512) != 0)
		{
			playerBeingTargeted = reader.ReadGameObject();
		}


	}

	/// <summary>
	/// Turns the two stored network ids into local objects; an empty id keeps the field as it is.
	/// </summary>
	public override void PreStartClient()
	{
		if (!___playerBeingGrabbedNetId.IsEmpty())
		{
			NetworkplayerBeingGrabbed = ClientScene.FindLocalObject(___playerBeingGrabbedNetId);
		}
		if (!___playerBeingTargetedNetId.IsEmpty())
		{
			NetworkplayerBeingTargeted = ClientScene.FindLocalObject(___playerBeingTargetedNetId);
		}
	}

	/// <summary>
	/// Every sync var has a Network-prefixed property whose setter records the new value and sets
	/// its dirty bit, from 1 for totalHealth up to 512 for playerBeingTargeted, which is how
	/// OnSerialize knows what to send.
	/// </summary>
	public int NetworktotalHealth
	{
		get {
			return totalHealth;
		}
		[param: In]
		set {
			base.SetSyncVar<int>(value, ref totalHealth, 1u);
		}
	}

	public int NetworkgrabArmHealth
	{
		get {
			return grabArmHealth;
		}
		[param: In]
		set {
			base.SetSyncVar<int>(value, ref grabArmHealth, 2u);
		}
	}

	public int NetworkauxiliaryArmHealth
	{
		get {
			return auxiliaryArmHealth;
		}
		[param: In]
		set {
			base.SetSyncVar<int>(value, ref auxiliaryArmHealth, 4u);
		}
	}

	public int NetworkheadHealth
	{
		get {
			return headHealth;
		}
		[param: In]
		set {
			base.SetSyncVar<int>(value, ref headHealth, 8u);
		}
	}

	public float NetworkgrabArmDamageMultiplier
	{
		get {
			return grabArmDamageMultiplier;
		}
		[param: In]
		set {
			base.SetSyncVar<float>(value, ref grabArmDamageMultiplier, 16u);
		}
	}

	public float NetworkauxiliaryArmDamageMultiplier
	{
		get {
			return auxiliaryArmDamageMultiplier;
		}
		[param: In]
		set {
			base.SetSyncVar<float>(value, ref auxiliaryArmDamageMultiplier, 32u);
		}
	}

	public float NetworkheadDamageMultiplier
	{
		get {
			return headDamageMultiplier;
		}
		[param: In]
		set {
			base.SetSyncVar<float>(value, ref headDamageMultiplier, 64u);
		}
	}

	public OffHandType NetworkoffHandT
	{
		get {
			return offHandT;
		}
		[param: In]
		set {
			base.SetSyncVar<OffHandType>(value, ref offHandT, 128u);
		}
	}

	/// <summary>
	/// GameObject sync vars also store their network id in the matching field, so the object can be
	/// found on the receiving side.
	/// </summary>
	public GameObject NetworkplayerBeingGrabbed
	{
		get {
			return playerBeingGrabbed;
		}
		[param: In]
		set {
			base.SetSyncVarGameObject(value, ref playerBeingGrabbed, 256u, ref ___playerBeingGrabbedNetId);
		}
	}

	public GameObject NetworkplayerBeingTargeted
	{
		get {
			return playerBeingTargeted;
		}
		[param: In]
		set {
			base.SetSyncVarGameObject(value, ref playerBeingTargeted, 512u, ref ___playerBeingTargetedNetId);
		}
	}

	/// <summary>
	/// Static receivers registered in the static constructor. Each reads the arguments in the order
	/// its CallRpc method wrote them and refuses to run when no client is active.
	/// </summary>
	protected static void InvokeRpcRpcPlayAnimation(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPlayAnimation called on server.");
			return;
		}
		((LairGuardianBossBehavior)obj).RpcPlayAnimation((int)reader.ReadPackedUInt32(), reader.ReadSingle(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeRpcRpcStagger(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcStagger called on server.");
			return;
		}
		((LairGuardianBossBehavior)obj).RpcStagger();
	}

	protected static void InvokeRpcRpcSetStaggeredFalse(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetStaggeredFalse called on server.");
			return;
		}
		((LairGuardianBossBehavior)obj).RpcSetStaggeredFalse();
	}

	protected static void InvokeRpcRpcSetAnimTrigger(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetAnimTrigger called on server.");
			return;
		}
		((LairGuardianBossBehavior)obj).RpcSetAnimTrigger(reader.ReadString(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeRpcRpcSetAnimBool(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetAnimBool called on server.");
			return;
		}
		((LairGuardianBossBehavior)obj).RpcSetAnimBool(reader.ReadString(), reader.ReadBoolean(), (int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Server-only senders. Each writes two shorts, the registered RPC id, the boss's netId and
	/// then the arguments, and sends them on channel 0.
	/// </summary>
	public void CallRpcPlayAnimation(int stateHash, float stateTime, int animTypeHash)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPlayAnimation called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		// The id, the netId and the arguments must stay in this order because
		// InvokeRpcRpcPlayAnimation reads them in the same order.
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)LairGuardianBossBehavior.kRpcRpcPlayAnimation);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)stateHash);
		networkWriter.Write(stateTime);
		networkWriter.WritePackedUInt32((uint)animTypeHash);
		SendRPCInternal(networkWriter, 0, "RpcPlayAnimation");
	}

	public void CallRpcStagger()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcStagger called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)LairGuardianBossBehavior.kRpcRpcStagger);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcStagger");
	}

	public void CallRpcSetStaggeredFalse()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetStaggeredFalse called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)LairGuardianBossBehavior.kRpcRpcSetStaggeredFalse);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSetStaggeredFalse");
	}

	public void CallRpcSetAnimTrigger(string triggerName, int animTypeHash)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetAnimTrigger called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)LairGuardianBossBehavior.kRpcRpcSetAnimTrigger);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(triggerName);
		networkWriter.WritePackedUInt32((uint)animTypeHash);
		SendRPCInternal(networkWriter, 0, "RpcSetAnimTrigger");
	}

	public void CallRpcSetAnimBool(string boolName, bool boolVal, int animTypeHash)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetAnimBool called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)LairGuardianBossBehavior.kRpcRpcSetAnimBool);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(boolName);
		networkWriter.Write(boolVal);
		networkWriter.WritePackedUInt32((uint)animTypeHash);
		SendRPCInternal(networkWriter, 0, "RpcSetAnimBool");
	}

	/// <summary>
	/// Pairs each RPC id with its static Invoke handler, so a message with that id reaches the
	/// matching Rpc method on the boss found by its netId.
	/// </summary>
	static LairGuardianBossBehavior()
	{
		LairGuardianBossBehavior.kRpcRpcPlayAnimation = -779983284;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LairGuardianBossBehavior), LairGuardianBossBehavior.kRpcRpcPlayAnimation, new NetworkBehaviour.CmdDelegate(LairGuardianBossBehavior.InvokeRpcRpcPlayAnimation));
		LairGuardianBossBehavior.kRpcRpcStagger = -703836087;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LairGuardianBossBehavior), LairGuardianBossBehavior.kRpcRpcStagger, new NetworkBehaviour.CmdDelegate(LairGuardianBossBehavior.InvokeRpcRpcStagger));
		LairGuardianBossBehavior.kRpcRpcSetStaggeredFalse = -1561727467;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LairGuardianBossBehavior), LairGuardianBossBehavior.kRpcRpcSetStaggeredFalse, new NetworkBehaviour.CmdDelegate(LairGuardianBossBehavior.InvokeRpcRpcSetStaggeredFalse));
		LairGuardianBossBehavior.kRpcRpcSetAnimTrigger = 469285001;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LairGuardianBossBehavior), LairGuardianBossBehavior.kRpcRpcSetAnimTrigger, new NetworkBehaviour.CmdDelegate(LairGuardianBossBehavior.InvokeRpcRpcSetAnimTrigger));
		LairGuardianBossBehavior.kRpcRpcSetAnimBool = 431698361;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LairGuardianBossBehavior), LairGuardianBossBehavior.kRpcRpcSetAnimBool, new NetworkBehaviour.CmdDelegate(LairGuardianBossBehavior.InvokeRpcRpcSetAnimBool));
		NetworkCRC.RegisterBehaviour("LairGuardianBossBehavior", 0);
	}

    /// <summary>
    /// Fires only if the shoulder arm says it can. It sets no approach point, so the boss shoots
    /// from where it stands.
    /// </summary>
    private class OffHandGun : IOffHand {
        private LairGuardianSmallArmBehavior shoulderBehavior;

        public OffHandGun(LairGuardianSmallArmBehavior shoulderBehavior){
            this.shoulderBehavior = shoulderBehavior;
        }

        public void Start(){
            if (shoulderBehavior.CanShoot()) {
				shoulderBehavior.StartShooting ();
			}
        }
        public void Update(){}

        public void SetMoveTo(ref Transform relativeDestionationPos, ref Transform destTransform, GameObject target){}
    }

    /// <summary>
    /// The only offhand that sets approach points: it lines up swordDestination with the target
    /// before the swing.
    /// </summary>
    private class OffHandSword : IOffHand {
		private LairGuardianSmallArmBehavior shoulderBehavior;
        private Transform swordDestionation;

        public OffHandSword(Transform swordDestionation, LairGuardianSmallArmBehavior shoulderBehavior){
            this.swordDestionation = swordDestionation;
            this.shoulderBehavior = shoulderBehavior;
        }

        public void Start(){
            if (shoulderBehavior.CanSwingSword()) {
				shoulderBehavior.StartSwinging ();
			}
        }

        /// <summary>
        /// The ref parameters write straight into the boss's relativeDestinationPos and
        /// destTransform during SelectAttackType.
        /// </summary>
        public void SetMoveTo(ref Transform relativeDestionationPos, ref Transform destTransform, GameObject target){
            relativeDestionationPos = swordDestionation;
            destTransform = target.transform;
        }

        public void Update(){}
    }

    private partial class OffHandSpawner : IOffHand {
        /// <summary>
        /// Like the gun, it starts drone spawning only if the shoulder arm allows it and sets no
        /// approach point.
        /// </summary>
        private LairGuardianSmallArmBehavior shoulderBehavior;
        private GameObject dronePrefab;

        public OffHandSpawner(GameObject dronePrefab, LairGuardianSmallArmBehavior shoulderBehavior){
            this.dronePrefab = dronePrefab;
            this.shoulderBehavior = shoulderBehavior;
        }

        public void Start(){
            if (shoulderBehavior.CanSpawnDrone()) {
				shoulderBehavior.StartSpawningDrone ();
			}
        }

        public void Update(){}

        public void SetMoveTo(ref Transform relativeDestionationPos, ref Transform destTransform, GameObject target){}
    }

    private partial class DamageSourceTimerPair {
		/// <summary>
		/// Seconds left before damageSource can hit again; UpdateDamageSources counts it down and
		/// drops the pair when it reaches zero or below.
		/// </summary>
		public float timer;
		public GameObject damageSource;
		public DamageSourceTimerPair(GameObject dmgSrc, float myTimer){
			damageSource = dmgSrc;
			timer = myTimer;
		}
	}
}
