/*
 * Runs a bot's decisions through a finite-state machine built in SetupFSM. Setup runs when the
 * main scene is active: it registers with the NPC controller, seeds the blackboard and starts the
 * FSM on the server only, while every peer rebuilds the player arrays. The controller hands out
 * work through CanAcceptTask and SetTask. Each frame the FSM walks a chain of check states to a
 * task state. That state's start and update methods send Move, Arm, Revive and Power messages
 * through SendData and raise finishedTask when done, which leads back through idle to the start
 * state. ClearVariables runs on entry to nearly every state and resets the per-state fields that
 * these methods share; incoming health, revive, power and self-preservation messages set dead,
 * finishedTask or blackboard keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class NPC_Module_AI : NPC_Module
{
	/// <summary>
	/// Doors start as an empty array so the first Update runs the scene search, and the default
	/// item is a pipe wrench, which CanAcceptTask accepts for Fix and Attack but refuses for
	/// HealPlayer.
	/// </summary>
	public NPC_Module_AI() : base()
	{
		currentState = string.Empty;
		fsm = new FSM();
		curHealth = 10;
		doors = new DoorBehaviorScript[0];
		myItem = ItemType.pipeWrench;
	}

	/// <summary>
	/// enemyLayer filters the overlap in DetectExteriorEnemies; caveEnemyLayer and
	/// caveEnemyCheckRadius filter the overlap that InCaveUpdate runs around the followed player.
	/// </summary>
	public LayerMask enemyLayer;
	public LayerMask caveEnemyLayer;

	public float caveEnemyCheckRadius;

	/// <summary>
	/// Mirror of the FSM's current node name, rewritten every Update.
	/// </summary>
	public string currentState;

	/// <summary>
	/// Set true by LoadingTorpsUpdate right after it issues the grab command, which moves that
	/// method into its delivery phase; currentTorp is only read there and is passed to the load
	/// command when not null.
	/// </summary>
	public bool holdingTorpedo;
	public GameObject currentTorp;

	/// <summary>
	/// Radius of the overlap circle centred on the exterior weapon in DetectExteriorEnemies.
	/// </summary>
	public float exteriorEnemyDetectionRadius;

	#region networking

	/// <summary>
	/// The server writes these synced fields through SetWeapon, DisableWeapon and EnableWeapon;
	/// their hooks copy the values into this peer's blackboard.
	/// </summary>
	[SyncVar(hook = "SetItemIndex")] private int itemIndex;
	[SyncVar(hook = "SetDisarmed")] private bool disarmed;

	#endregion


	/// <summary>
	/// Created in the constructor and configured in SetupFSM, which must run before StartFSM.
	/// </summary>
	private FSM fsm;
	private int curHealth;
	/// <summary>
	/// Set from health messages; the first global transition in SetupFSM sends the FSM to the start
	/// state while it is true.
	/// </summary>
	private bool dead;
	private HandleCaves handleCaves;
	/// <summary>
	/// Completion flag shared by all task states: their update methods and message handlers raise
	/// it, the per-state transitions read it to move on, and ClearVariables lowers it on entry to
	/// the next state.
	/// </summary>
	private bool finishedTask;
	/// <summary>
	/// Object the current state works on: a break or dent while fixing, an interior enemy while
	/// attacking, a dead body while reviving.
	/// </summary>
	private GameObject currentTarget;
	private GameObject targetEnemy;
	private BreakBehavior currBreakBehav;
	private DentBehavior currDentBehav;


	/// <summary>
	/// Parallel arrays in which index i of both refers to the same player; UpdateArrays rebuilds
	/// them and playersInCave and FindPlayerToHeal rely on the pairing.
	/// </summary>
	private HandleCaves[] caveBehaviors;
	private HealthController[] healthControllers;

	private HandleCaves playerFollowing;
	private HealthController playerFollowingHealth;

	private NPC_ControllerBehavior myNPCController;
	private NPC_ControllerBehavior.Task myTask;

	private WeaponsConsoleBehavior myWeaponsBehavior;

	private bool attackingInCave = false;

	private bool healingInCave = false;

	/// <summary>
	/// One-shot guards so RevivePlayerUpdate sends its move and its revive message only once per
	/// entry into the state.
	/// </summary>
	private bool sentMoveMessage = false;
	private bool sentReviveMessage = false;

	private bool targetIsImportant = false;
	private bool sentMoveRequest = false;

	/// <summary>
	/// Phonograph sequence in InCaveUpdate: first the five-second timer is invoked, then
	/// timeToPlacePhonograph opens the move to the altar, and placedPhonograph stops a second
	/// placement.
	/// </summary>
	private bool placedPhonograph = false;
	private bool timeToPlacePhonograph = false;
	private bool invokiedPlacePhonographTimer = false;

	/// <summary>
	/// Raised by ResetFSM to drive the global transition to the start state; DeadStart lowers it
	/// again.
	/// </summary>
	private bool reset = false;

	/// <summary>
	/// True when at least one player is flagged in a cave and is not dead; example: two players,
	/// one in a cave but dead and one outside, gives false.
	/// </summary>
	private bool playersInCave
	{
		get
		{
			for (int i = 0; i < caveBehaviors.Length; i++)
			{
				if (caveBehaviors[i].inCave && !healthControllers[i].dead) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Used only while hasPowerCommand is set; IdleStart drops the flag so a later PowerManagement
	/// task without a command sends NoCommand.
	/// </summary>
	private NPC_Module_PowerManagement.PowerCommands myCommand;
	private bool hasPowerCommand = false;

	/// <summary>
	/// Filled by Update with every door in the scene once the array is empty.
	/// </summary>
	public DoorBehaviorScript[] doors;

	/// <summary>
	/// Found lazily by StartLoadingTorps; the Target fields are cleared by ClearVariables before
	/// each new attempt.
	/// </summary>
	private TorpedoTubeController[] torpedoControllers;
	private TorpedoTubeController targetTorpedoTubeController;

	private TorpedoDispenserBehavior[] torpedoDispensers;
	private TorpedoDispenserBehavior targetDispenser;

	/// <summary>
	/// A forced task keeps the bot out of the cave for Fix, LoadTorps, ManWeapons and
	/// PowerManagement, and makes FixUpdate look for another target instead of finishing.
	/// </summary>
	private bool forcedTask;

	public ItemType myItem;


	public bool swinging
	{
		// Reads the blackboard "swinging" key, which LevelLoaded seeds to false.
		get
		{
			bool s;
			blackboard.GetValue("swinging", out s);
			return s;
		}
	}

	/// <summary>
	/// Only the server changes the synced flag; clients see it through the SetDisarmed hook.
	/// </summary>
	public void DisableWeapon()
	{
		if (isServer)
		{
			disarmed = true;
		}
	}

	public void EnableWeapon()
	{
		if (isServer)
		{
			disarmed = false;
		}
	}

	/// <summary>
	/// Unregisters from the controller, and from sceneLoaded only when ModuleAwake subscribed.
	/// </summary>
	private void OnDestroy()
	{
		if (myNPCController != null)
		{
			myNPCController.RemoveNPC(this);
		}

		if (subscribedToSceneChange)
		{
			SceneManager.sceneLoaded -= LevelLoaded;
		}
	}

	/// <summary>
	/// Records whether ModuleAwake subscribed to sceneLoaded, so OnDestroy removes the handler only
	/// in that case.
	/// </summary>
	bool subscribedToSceneChange = false;

	/// <summary>
	/// If the main scene is already active, setup runs at once; otherwise it waits for sceneLoaded,
	/// and LevelLoaded ignores any scene with a different name.
	/// </summary>
	protected override void ModuleAwake()
	{
		if (SceneManager.GetActiveScene().name == "StableMainScene")
		{
			LevelLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
		}
		else
		{
			subscribedToSceneChange = true;
			SceneManager.sceneLoaded += LevelLoaded;
		}
	}

	/// <summary>
	/// Rebuilds the parallel arrays from the players list, one GetComponent pair per player, so
	/// index i matches in both.
	/// </summary>
	private void UpdateArrays()
	{
		List<GameObject> allPlayers = NetworkManagerBehavior.allPlayersInGame;
		List<HandleCaves> caveBehaviors = new List<HandleCaves>();
		List<HealthController> healthControllers = new List<HealthController>();

		foreach (GameObject player in allPlayers)
		{
			caveBehaviors.Add(player.GetComponent<HandleCaves>());
			healthControllers.Add(player.GetComponent<HealthController>());
		}

		this.caveBehaviors = caveBehaviors.ToArray();
		this.healthControllers = healthControllers.ToArray();

		// Reschedules itself through Invoke by method name, so after the first call the arrays
		// refresh every five seconds; renaming the method breaks the string lookup without a
		// compile error.
		Invoke("UpdateArrays", 5.0f);
	}

	private void LevelLoaded(Scene scene, LoadSceneMode mode)
	{
		// Any exception in the body is caught and ignored, so a failure partway, such as
		// GameObject.Find returning null, leaves the remaining steps undone with no log.
		try
		{
			if (scene.name == "StableMainScene")
			{
				handleCaves = GetComponent<HandleCaves>();
				myNPCController = GameObject.Find("NPCController").GetComponent<NPC_ControllerBehavior>();
				if (myNPCController != null)
				{
					myNPCController.AddNPC(this);
				}
				else
				{
					Debug.LogError("NPC_Module_AI failed to find NPC controller when running LevelLoaded(). Bot not added to list.");
				}

				// The FSM is configured first and the blackboard keys are seeded next, so every
				// condition reads defined values once StartFSM runs, and only the server runs it.
				SetupFSM();

				// ExitCaveStart and ExitCaveUpdate read this key to teleport the bot back.
				blackboard.SetValue("subSpawnPoint", GameControllerBehavior.hatchBehavior.gameObject);
				blackboard.SetValue("inCave", false);
				blackboard.SetValue("completedTask", true);
				blackboard.SetValue("dead", false);
				blackboard.SetValue("reachedDestination", false);
				blackboard.SetValue("swinging", false);
				blackboard.SetValue("currentState", "Null");
				blackboard.SetValue("forcedDucking", false);
				blackboard.SetValue("disarmed", false);

				if (NetworkManagerBehavior.myPlayerNetworking.isServer)
				{
					fsm.StartFSM();
				}
				UpdateArrays();
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Sync hook that casts the synced int back to ItemType and pushes it into the blackboard
	/// "item" key.
	/// </summary>
	private void SetItemIndex(int index)
	{
		myItem = (ItemType)index;

		_SetWeapon(myItem);
	}

	private void SetDisarmed(bool val)
	{
		blackboard.SetValue("disarmed", val);
	}

	/// <summary>
	/// Writes the synced index, which other peers receive when this runs on the server, and updates
	/// the local blackboard directly.
	/// </summary>
	public void SetWeapon(ItemType item)
	{
		itemIndex = (int)item;
		_SetWeapon(item);
	}

	private void _SetWeapon(ItemType item)
	{
		blackboard.SetValue("item", (int)item);
	}

	/// <summary>
	/// Applies the values received at spawn through the same hook methods that later changes go
	/// through.
	/// </summary>
	public override void OnStartClient()
	{
		base.OnStartClient();

		SetItemIndex(itemIndex);
		SetDisarmed(disarmed);
	}

	/// <summary>
	/// Checks the item in the blackboard, not myItem. Attack is refused for the five listed
	/// non-weapon items, Fix needs one of three wrenches, HealPlayer needs a health kit or syringe,
	/// and every other task is accepted. Example: a syringe passes HealPlayer and Attack but fails
	/// Fix.
	/// </summary>
	public bool CanAcceptTask(NPC_ControllerBehavior.Task task)
	{
		int itemIndex;
		blackboard.GetValue("item", out itemIndex);

		ItemType itemType = (ItemType)itemIndex;

		switch (task)
		{
			// NPC cannot accept attack command without weapon
			case NPC_ControllerBehavior.Task.Attack:
				if (itemType == ItemType.healthKit || itemType == ItemType.pickAxe || itemType == ItemType.phonograph || itemType == ItemType.waterPump || itemType == ItemType.translationBook)
				{
					return false;
				}
				break;

			// NPC can only accept fix command with a wrench
			case NPC_ControllerBehavior.Task.Fix:
				if (itemType != ItemType.wrench && itemType != ItemType.pipeWrench && itemType != ItemType.monkeyWrench)
				{
					return false;
				}
				break;


			// NPC cannot accept heal task without health kit
			case NPC_ControllerBehavior.Task.HealPlayer:
				if (itemType != ItemType.healthKit && itemType != ItemType.syringe)
				{
					return false;
				}
				break;
		}

		return true;
	}

	/// <summary>
	/// Stores the task for the FSM's decision chain. A heal task given in a cave also starts a
	/// follow at once, with a random offset between 1 and 2, toward the lowest-health player in a
	/// cave.
	/// </summary>
	public void SetTask(NPC_ControllerBehavior.Task task, bool forced)
	{
		myTask = task;
		forcedTask = forced;

		if (GlobalStats.InCave(transform) && task == NPC_ControllerBehavior.Task.HealPlayer)
		{
			playerFollowing = null;
			// With random false, FindPlayerToHeal only returns the player and does not set
			// playerFollowing.
			GameObject player = FindPlayerToHeal(true, false);
			float offset = UnityEngine.Random.Range(1.0f, 2.0f);

			if (player != null)
			{
				SendData(new NPC_ModuleController.MoveMessage(player.transform, true, true, offset));
			}
		}
	}

	/// <summary>
	/// Variant for power tasks that also keeps the command for StartPowerManagement to forward.
	/// </summary>
	public void SetTask(NPC_ControllerBehavior.Task task, NPC_Module_PowerManagement.PowerCommands command, bool forced)
	{
		myTask = task;
		myCommand = command;
		hasPowerCommand = true;
		forcedTask = forced;
	}

	/// <summary>
	/// The variables are cleared at once and reset raises the global transition to start, where
	/// DeadStart lowers the flag.
	/// </summary>
	public void ResetFSM()
	{
		ClearVariables();
		reset = true;
	}

	/// <summary>
	/// While no doors are found, the door search repeats every frame; the FSM is ticked before its
	/// node name is copied, so currentState shows the node chosen in this frame.
	/// </summary>
	private void Update()
	{
		if (doors.Length == 0) doors = FindObjectsOfType<DoorBehaviorScript>();
		fsm.Update();

		if (fsm != null && fsm.currentNode != null)
		{
			blackboard.SetValue("currentState", fsm.currentNode.name);
			currentState = fsm.currentNode.name;
		}
	}

	/// <summary>
	/// Every health message with dead set calls SetDied again, and the dead flag also fires the
	/// global transition to start.
	/// </summary>
	protected override void ReceiveHealthData(NPC_ModuleController.HealthMessage message)
	{
		curHealth = message.health;
		dead = message.dead;
		blackboard.SetValue("nearlyDead", message.nearlyDead);

		if (dead)
		{
			myNPCController.SetDied(this);
		}
	}

	/// <summary>
	/// nearlyDead drives the global transition into SelfPreservationState; the finished flag from
	/// the module ends that state through finishedTask.
	/// </summary>
	protected override void ReceiveSelfPreservationDataData(NPC_ModuleController.SelfPreservation message)
	{
		blackboard.SetValue("nearlyDead", message.needSelfPreservation);

		if (message.finishedSelfPreservationTask)
		{
			finishedTask = true;
		}
	}

	/// <summary>
	/// States are built as name, start action, update action, timeout in seconds and the state to
	/// take on timeout. States with only a name are decision nodes, and their two-target
	/// AddTransition calls are used here as condition, then the state if true, then the state if
	/// false.
	/// </summary>
	private void SetupFSM()
	{
		fsm.SetGameObject(this.gameObject);

		// The start state has no update and a -1 timer; each pass through it clears the variables
		// and stops movement.
		FSM.State start = new FSM.State("Dead Condition", () =>
		{
			ClearVariables();
			DeadStart();
		},
		null, // On update
		-1.0f, // Timer
		null); // Timeout State

		fsm.SetStartState(start);

		FSM.State inExterior = new FSM.State("Cave Condition");
		FSM.State shouldBeInterior = new FSM.State("Checking if should be in cave");
		FSM.State shouldExit = new FSM.State("Check if should leave cave");
		FSM.State shouldRevive = new FSM.State("Checking if should revive dead player", ClearVariables);
		FSM.State shouldExitForRevive = new FSM.State("Checking if should revive dead player", ClearVariables);
		FSM.State shouldFix = new FSM.State("Checking if we should be fixing");
		FSM.State shouldAttack = new FSM.State("Checking if we should be attacking");
		FSM.State shouldHeal = new FSM.State("Checking if we should be healing others");
		FSM.State checkEnemiesInInterior = new FSM.State("Checking if there are enemies in the sub");
		FSM.State shouldManWeapon = new FSM.State("Checking if should be on weapons");
		FSM.State shouldLoadTorps = new FSM.State("Should be loading torps?");
		FSM.State shouldPowerManagement = new FSM.State("Should be managing power?");
		FSM.State checkForBreaks = new FSM.State("Checks if there are breaks");
		FSM.State checkForDents = new FSM.State("Checks if there are dents");


		// Idle announces completion, then leaves for start through its always-true transition or
		// its 0.5 second timeout.
		FSM.State idleState = new FSM.State("Idle - completed task",
		() =>
		{
			IdleStart();
		},
		() =>
		{
		},
		0.5f,
		start);

		// Cave-side states time out back to start; sub-side task states time out to idle, which in
		// turn reports completion to the controller.
		FSM.State goToCaveState = new FSM.State("Going to cave",
		() =>
		{
			ClearVariables();
			GoToCaveStart();
		},
		GoToCaveUpdate,
		35f,
		start);

		FSM.State exitCaveState = new FSM.State("Exiting cave",
		() =>
		{
			ClearVariables();
			ExitCaveStart();
		},
		ExitCaveUpdate,
		1.0f,
		start);

		FSM.State inCaveState = new FSM.State("Following a player and attacking when necessary",
		() =>
		{
			ClearVariables();
		},
		InCaveUpdate,
		30.0f,
		start);


		FSM.State revivePlayerState = new FSM.State("Reviving dead player",
		() =>
		{
			ClearVariables();
			StartRevivePlayerState();
		},
		RevivePlayerUpdate,
		50.0f,
		idleState);

		FSM.State fixBreaksState = new FSM.State("Fixing breaks state",
		() =>
		{
			ClearVariables();
			FixStart("Break");
		},
		() =>
		{
			FixUpdate("Break");
		},
		30.0f,
		idleState);

		FSM.State fixDentsState = new FSM.State("Fixing dents state",
		() =>
		{
			ClearVariables();
			FixStart("Dent");
		},
		() =>
		{
			FixUpdate("Dent");
		},
		30.0f,
		idleState);

		FSM.State interiorCombatState = new FSM.State("Killing enemies",
		() =>
		{
			ClearVariables();
			InteriorAttackStart();
		},
		InteriorAttackUpdate,
		20.0f,
		idleState);

		FSM.State weaponsConsoleState = new FSM.State("Using the weapons console",
		() =>
		{
			ClearVariables();
			WeaponsConsoleStart();
		},
		OnWeaponsUpdate,
		10.0f,
		idleState);

		FSM.State torpedoLoadingState = new FSM.State("Loading torps",
		() =>
		{
			ClearVariables();
			StartLoadingTorps();
		},
		LoadingTorpsUpdate,
		30.0f,
		idleState);

		FSM.State SelfPreservationState = new FSM.State("Self Preservation",
		() =>
		{
			ClearVariables();
			SelfPreservationStart();
		},
		() =>
		{
			// IGNORE
		},
		30f,
		idleState);

		FSM.State PowerManagementState = new FSM.State("Managing power",
		() =>
		{
			ClearVariables();
			StartPowerManagement();
		},
		() =>
		{
			// Ignore
		},
		30f,
		idleState);

		FSM.State healOthersState = new FSM.State("Healing others",
		() =>
		{
			ClearVariables();
			HealOthersStart();
		},
		HealOthersUpdate,
		15.0f,
		idleState);

		// Global transitions can interrupt any state: death or reset go to start, a RevivePlayer
		// task goes to the revive state, and a nearlyDead blackboard flag goes to self
		// preservation.
		fsm.AddGlobalTransition(() => { return dead; }, start);
		fsm.AddGlobalTransition(() => { return myTask == NPC_ControllerBehavior.Task.RevivePlayer; }, revivePlayerState);
		fsm.AddGlobalTransition(() => { bool b; blackboard.GetValue("nearlyDead", out b); return b; }, SelfPreservationState);
		fsm.AddGlobalTransition(() => { return reset; }, start);

		// Decision chain. Example: a bot at y 50 with task Fix and no living player in a cave goes
		// from inExterior (false) to shouldBeInterior (false), then shouldRevive (false),
		// shouldFix (true) and checkForBreaks, and enters fixBreaksState if any object is tagged
		// Break.
		start.AddTransition(() => { return dead; }, start, inExterior);
		// Above y 70 the chain goes through the leave-cave checks; at or below 70 it goes through
		// the interior checks.
		inExterior.AddTransition(() => { return transform.position.y > 70f; }, shouldExit, shouldBeInterior);
		shouldExit.AddTransition(ShouldLeaveCave, exitCaveState, shouldExitForRevive);
		shouldExitForRevive.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.RevivePlayer; }, revivePlayerState, inCaveState);
		shouldBeInterior.AddTransition(ShouldBeInCave, goToCaveState, shouldRevive);
		shouldRevive.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.RevivePlayer; }, revivePlayerState, shouldFix);
		shouldFix.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.Fix; }, checkForBreaks, shouldAttack);
		// FindObject rolls each time, so the object found here and the one FixStart picks on entry
		// may differ.
		checkForBreaks.AddTransition(() => { return FindObject("Break") != null; }, fixBreaksState, checkForDents);
		checkForDents.AddTransition(() => { return FindObject("Dent") != null; }, fixDentsState, idleState);
		shouldAttack.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.Attack; }, checkEnemiesInInterior, shouldManWeapon);
		checkEnemiesInInterior.AddTransition(() => { return myNPCController.interiorEnemies.Count > 0; }, interiorCombatState, idleState);
		shouldManWeapon.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.ManWeapons; }, weaponsConsoleState, shouldLoadTorps);
		shouldLoadTorps.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.LoadTorps; }, torpedoLoadingState, shouldPowerManagement);
		shouldPowerManagement.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.PowerManagement; }, PowerManagementState, shouldHeal);
		shouldHeal.AddTransition(() => { return myTask == NPC_ControllerBehavior.Task.HealPlayer; }, healOthersState, idleState);


		// Completion exits; exiting the cave goes back into the interior checks instead of idle,
		// and self preservation can also leave for start through SelfPreservationLeaveCave.
		fixBreaksState.AddTransition(() => { return finishedTask; }, idleState);
		fixDentsState.AddTransition(() => { return finishedTask; }, idleState);
		idleState.AddTransition(() => { return true; }, start);
		goToCaveState.AddTransition(() => { return finishedTask; }, idleState);
		exitCaveState.AddTransition(() => { return finishedTask; }, shouldBeInterior);
		inCaveState.AddTransition(() => { return finishedTask; }, idleState);

		revivePlayerState.AddTransition(() => { return finishedTask; }, idleState);
		weaponsConsoleState.AddTransition(() => { return finishedTask; }, idleState);
		interiorCombatState.AddTransition(() => { return finishedTask; }, idleState);
		SelfPreservationState.AddTransition(() => { return finishedTask; }, idleState);
		PowerManagementState.AddTransition(() => { return finishedTask; }, idleState);
		SelfPreservationState.AddTransition(SelfPreservationLeaveCave, start);
		torpedoLoadingState.AddTransition(() => { return finishedTask; }, idleState);
		healOthersState.AddTransition(() => { return finishedTask; }, idleState);

	}


	/// <summary>
	/// True when a living player is in a cave unless a forced task keeps the bot on one of the four
	/// sub tasks. Example: players in a cave with a forced Fix gives false, and with an unforced
	/// Fix gives true.
	/// </summary>
	private bool ShouldBeInCave()
	{
		return (playersInCave && !(forcedTask && (myTask == NPC_ControllerBehavior.Task.Fix || myTask == NPC_ControllerBehavior.Task.LoadTorps || myTask == NPC_ControllerBehavior.Task.ManWeapons || myTask == NPC_ControllerBehavior.Task.PowerManagement)));
	}

	/// <summary>
	/// Reads as (no living player in a cave, or a forced sub task) and not in a dimension; the
	/// inDimension blackboard flag blocks leaving in either case.
	/// </summary>
	private bool ShouldLeaveCave()
	{
		bool inDimension;
		blackboard.GetValue("inDimension", out inDimension);

		return (!playersInCave || forcedTask && (myTask == NPC_ControllerBehavior.Task.Fix || myTask == NPC_ControllerBehavior.Task.LoadTorps || myTask == NPC_ControllerBehavior.Task.ManWeapons || myTask == NPC_ControllerBehavior.Task.PowerManagement)) && !inDimension;
	}

	/// <summary>
	/// True when the blackboard says the bot is in a cave and not dead, and no living player is in
	/// a cave.
	/// </summary>
	private bool SelfPreservationLeaveCave()
	{
		bool inCave;
		blackboard.GetValue("inCave", out inCave);
		bool dead;
		blackboard.GetValue("dead", out dead);

		if (inCave && !dead && !playersInCave) return true;

		return false;
	}


	/// <summary>
	/// Runs on entry to nearly every state: it stops movement, lowers the arm, releases a weapons
	/// console only if this bot holds the claim, and resets the per-state flags. myTask and
	/// forcedTask stay as they are, so the decision chain still sees the assigned task.
	/// </summary>
	private void ClearVariables()
	{
		currentTarget = null;
		finishedTask = false;
		blackboard.SetValue("reachedDestination", false);
		SendData(new NPC_ModuleController.MoveMessage(true));
		SendData(new NPC_ModuleController.ArmMessage(false, false));
		playerFollowing = null;
		playerFollowingHealth = null;

		if (myWeaponsBehavior != null && myWeaponsBehavior.myNPC == this)
		{
			myWeaponsBehavior.myNPC = null;
		}

		myWeaponsBehavior = null;

		attackingInCave = false;
		sentMoveMessage = false;
		sentReviveMessage = false;
		blackboard.SetValue("forcedDucking", false);

		targetIsImportant = false;
		sentMoveRequest = false;

		targetDispenser = null;
		targetTorpedoTubeController = null;

		healingInCave = false;

		attackingInCave = false;

		placedPhonograph = false;
		timeToPlacePhonograph = false;
		invokiedPlacePhonographTimer = false;
	}

	/// <summary>
	/// Picks the first player in array order whose health is above 0 and below max, not the lowest;
	/// example: healths 0, max, 30 pick the third player.
	/// </summary>
	private void HealOthersStart()
	{
		foreach(HealthController hc in healthControllers)
		{
			if (hc != null && hc.playerHealth > 0 && hc.playerHealth < hc.maxHealth)
			{
				playerFollowingHealth = hc;
				break;
			}
		}

		// ClearVariables has just nulled playerFollowingHealth, so null here means no hurt living
		// player was found.
		if (playerFollowingHealth != null)
		{
			SendData(new NPC_ModuleController.MoveMessage(playerFollowingHealth.transform, false, false, 0));
			SendData(new NPC_ModuleController.ArmMessage(true, false));
		}
		else
		{
			// There are no valid targets, just cancelling the task
			finishedTask = true;
		}
	}

	/// <summary>
	/// Ends the heal once the target is gone, dead (health 0 or less) or back at full health, and
	/// stops and lowers the arm.
	/// </summary>
	private void HealOthersUpdate()
	{
		if (playerFollowingHealth == null || playerFollowingHealth.playerHealth <= 0 || playerFollowingHealth.playerHealth >= playerFollowingHealth.maxHealth)
		{
			finishedTask = true;
			SendData(new NPC_ModuleController.ArmMessage(false, false));
			SendData(new NPC_ModuleController.MoveMessage(true));
		}
	}

	private void DeadStart()
	{
		SendData(new NPC_ModuleController.MoveMessage(true));
		reset = false;
	}

	/// <summary>
	/// Marks the task complete on the blackboard and with the controller before the FSM returns to
	/// start.
	/// </summary>
	private void IdleStart()
	{
		blackboard.SetValue("completedTask", true);
		ClearVariables();

		if (myNPCController != null)
		{
			myNPCController.SetCompletedTask(this);
		}
		hasPowerCommand = false;
	}

	/// <summary>
	/// Sends NoCommand unless the power overload of SetTask supplied a command since the last idle.
	/// </summary>
	private void StartPowerManagement()
	{
		NPC_Module_PowerManagement.PowerCommands command = NPC_Module_PowerManagement.PowerCommands.NoCommand;

		if (hasPowerCommand)
		{
			command = myCommand;
		}

		SendData(new NPC_ModuleController.PowerMessage(command));
	}

	/// <summary>
	/// The tube and dispenser lists are searched again only when either is missing or empty.
	/// </summary>
	private void StartLoadingTorps()
	{
		if (torpedoControllers == null || torpedoControllers.Length == 0 || torpedoDispensers == null || torpedoDispensers.Length == 0)
		{
			torpedoControllers = FindObjectsOfType<TorpedoTubeController>();
			torpedoDispensers = FindObjectsOfType<TorpedoDispenserBehavior>();
		}

		currentTarget = null;
		// Takes the first controller with any of its three tubes empty.
		foreach (TorpedoTubeController controller in torpedoControllers)
		{
			if (controller.TBehav1.CurrentState == TorpedoTubeBehavior.TorpedoState.Empty
				|| controller.TBehav2.CurrentState == TorpedoTubeBehavior.TorpedoState.Empty
				|| controller.TBehav3.CurrentState == TorpedoTubeBehavior.TorpedoState.Empty)
			{
				targetTorpedoTubeController = controller;
				break;
			}
		}

		if (targetTorpedoTubeController != null)
		{
			// Find the torpedo dispenser
			float shortestDist = float.MaxValue;
			TorpedoDispenserBehavior closestE = null;
			TorpedoDispenserBehavior anyE = null;
			foreach (TorpedoDispenserBehavior dispenser in torpedoDispensers)
			{
				float dist = (targetTorpedoTubeController.transform.position - dispenser.transform.position).sqrMagnitude;
				if (dist < shortestDist)
				{
					shortestDist = dist;
					closestE = dispenser;
				}

				if (dispenser.numTorpedoes > 0)
				{
					anyE = dispenser;
				}
			}

			if (closestE != null && closestE.numTorpedoes > 0)
			{
				targetDispenser = closestE;
			}
			else if (anyE != null)
			{
				targetDispenser = anyE;
			}

			if (targetDispenser != null)
			{
				// Move to the dispenser
				SendData(new NPC_ModuleController.MoveMessage(targetDispenser.transform.position, true));
			}
			else
			{
				// holy crap there's not a single torpedo in the sub, just give up at this point.
				finishedTask = true;
			}
		}
		else
		{
			finishedTask = true;
		}
	}

	/// <summary>
	/// Two phases: before holding a torpedo, it waits to reach the dispenser, grabs, and walks to
	/// the middle tube; while holding, it loads on arrival if currentTorp is set and finishes
	/// either way.
	/// </summary>
	private void LoadingTorpsUpdate()
	{
		bool reachedDestination;
		blackboard.GetValue("reachedDestination", out reachedDestination);

		if (!holdingTorpedo)
		{
			if (reachedDestination)
			{
				// Pickup a torpedo
				if (targetDispenser.numTorpedoes > 0)
				{
					NetworkManagerBehavior.myPlayerNetworking.CallCmdGrabTorpedo(gameObject, targetDispenser.gameObject);
					holdingTorpedo = true;
					SendData(new NPC_ModuleController.MoveMessage(targetTorpedoTubeController.TBehav2.transform.position, true));
					// Lowered after the new move so the arrival at the dispenser is not read as
					// arrival at the tube.
					blackboard.SetValue("reachedDestination", false);
				}
				else // There aren't any torpedoes left, so give up.
				{
					finishedTask = true;
				}
			}
		}
		else if (reachedDestination)
		{
			if (currentTorp != null) NetworkManagerBehavior.myPlayerNetworking.CallCmdLoadTorpedo(gameObject, targetTorpedoTubeController.gameObject, currentTorp);
			finishedTask = true;
		}
	}

	/// <summary>
	/// Completion comes back through ReceiveSelfPreservationDataData, or through the
	/// SelfPreservationLeaveCave exit.
	/// </summary>
	private void SelfPreservationStart()
	{
		// Tell the thing to get the hell outta dodge, and when it's outta dodge can it come back
		// And make sure it's going to the same spot to stay away from the action
		SendData(new NPC_ModuleController.SelfPreservation(true, false));
	}

	private void InteriorAttackStart()
	{
		// Move into attack range
		List<GameObject> interiorEnemies = myNPCController.interiorEnemies;

		// The roll is taken before the count check, but it is used only when the list is not
		// empty.
		int roll = UnityEngine.Random.Range(0, interiorEnemies.Count);
		if (interiorEnemies.Count > 0)
		{
			currentTarget = interiorEnemies[roll];

			if (currentTarget != null)
			{
				InteriorEnemyWalkerBehavior walker = currentTarget.GetComponent<InteriorEnemyWalkerBehavior>();
				InteriorEnemySwimBehavior swimmer = currentTarget.GetComponent<InteriorEnemySwimBehavior>();

				bool aggroed = walker != null ? walker.aggroed : swimmer != null ? swimmer.aggroed : false;

				// A target that is not aggroed gets no move or arm message, so the state waits
				// until the target is gone or its 20 second timeout.
				if (aggroed)
				{
					SendData(new NPC_ModuleController.MoveMessage(currentTarget.transform, false));
					SendData(new NPC_ModuleController.ArmMessage(true, false));
				}
			}
		}
		else
		{
			finishedTask = true;
		}
	}

	/// <summary>
	/// Claims the first console that is not occupied and is either unclaimed or already claimed by
	/// this bot, and walks to a point 0.25 above it.
	/// </summary>
	private void WeaponsConsoleStart()
	{
		// Find the weapons console
		WeaponsConsoleBehavior[] behaviors = FindObjectsOfType<WeaponsConsoleBehavior>();
		foreach (WeaponsConsoleBehavior behav in behaviors)
		{
			if (!behav.occupied)
			{
				if (behav.myNPC == this || behav.myNPC == null)
				{
					myWeaponsBehavior = behav;
					behav.myNPC = this;
					float x = behav.gameObject.transform.position.x;
					float y = behav.gameObject.transform.position.y + 0.25f;

					SendData(new NPC_ModuleController.MoveMessage(new Vector2(x, y), true));
					break;
				}
			}
		}

		if (myWeaponsBehavior == null)
		{
			// If we can't find a weapons console, give up.
			finishedTask = true;
		}
	}

	/// <summary>
	/// Returns null when nothing has the tag, otherwise one tagged object picked at random.
	/// </summary>
	private GameObject FindObject(string tagName)
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag(tagName);

		if (objects.Length == 0)
		{
			return null;
		}

		int roll = UnityEngine.Random.Range(0, objects.Length);
		return objects[roll];
	}

	/// <summary>
	/// Caches both behaviours; either can be null depending on the target's components.
	/// </summary>
	private void FixStart(string tagName)
	{
		GameObject o = FindObject(tagName);
		if (o == null)
		{
			finishedTask = true;
			return;
		}

		currentTarget = o;
		currBreakBehav = currentTarget.GetComponent<BreakBehavior>();
		currDentBehav = currentTarget.GetComponent<DentBehavior>();
		SendData(new NPC_ModuleController.MoveMessage(currentTarget.transform.position, false));
		SendData(new NPC_ModuleController.ArmMessage(true, false));
	}

	/// <summary>
	/// A target counts as done when it is inactive, has neither behaviour, or the health of its
	/// behaviour has dropped to 0 or below. An unforced task then finishes; a forced one calls
	/// FixStart for another object with the same tag, which finishes the task when none is left.
	/// </summary>
	private void FixUpdate(string tagName)
	{
		if (currentTarget != null)
		{
			bool hasNoBehaviors = currBreakBehav == null && currDentBehav == null;
			bool isBreakDestroyed = currBreakBehav != null && !(currBreakBehav.health > 0);
			bool isDentDestroyed = currDentBehav != null && !(currDentBehav.health > 0);

			if (!currentTarget.activeSelf || hasNoBehaviors || isBreakDestroyed || isDentDestroyed)
			{
				if (!forcedTask)
				{
					finishedTask = true;
					SendData(new NPC_ModuleController.ArmMessage(false, false));
				}
				else
				{
					FixStart(tagName);
				}
			}
		}
		else
		{
			finishedTask = true;
			SendData(new NPC_ModuleController.ArmMessage(false, false));
		}
	}

	/// <summary>
	/// Unity's null check is also true for a destroyed object, so killing the target ends the
	/// attack.
	/// </summary>
	private void InteriorAttackUpdate()
	{
		if (currentTarget == null)
		{
			finishedTask = true;
			SendData(new NPC_ModuleController.ArmMessage(false, false));
		}
	}

	/// <summary>
	/// The loop has no break, so the last body in the list that is not being revived becomes the
	/// target; with none, RevivePlayerUpdate ends the task on its first tick.
	/// </summary>
	private void StartRevivePlayerState()
	{
		foreach (SkeletonBehavior sb in NetworkManagerBehavior.deadBodies)
		{
			if (sb != null && !sb.beingRevived)
			{
				currentTarget = sb.gameObject;
			}
		}
	}

	/// <summary>
	/// Works in bands of the target's height: below 70, 70 up to 165, and 165 or above, where
	/// nothing is done and the state waits for its 50 second timeout or a finished revive message.
	/// </summary>
	private void RevivePlayerUpdate()
	{
		bool reachedDestination = false;

		if (currentTarget == null)
		{
			finishedTask = true;
			return;
		}

		// A target below 70 while the bot is above 70: the bot walks once to the cave spawn point
		// and is placed at the hatch on arrival. Otherwise it sends the arm and revive messages
		// once.
		if (currentTarget.transform.position.y < 70)
		{
			// Target in cave, go to cave
			if (transform.position.y > 70)
			{
				if (!sentMoveMessage)
				{
					SendData(new NPC_ModuleController.MoveMessage(GameControllerBehavior.cavePlayerSpawnPoint.transform.position, true));
					sentMoveMessage = true;
				}

				blackboard.GetValue("reachedDestination", out reachedDestination);

				if (reachedDestination)
				{
					transform.position = GameControllerBehavior.hatchBehavior.gameObject.transform.position;
				}

			}
			else
			{
				if (!sentReviveMessage)
				{
					sentReviveMessage = true;
					SendData(new NPC_ModuleController.ArmMessage(true, false));
					SendData(new NPC_ModuleController.ReviveMessage(currentTarget));
				}
			}
		}
		else if (currentTarget.transform.position.y < 165)
		{
			// A target from 70 up to 165 while the bot is below 70: the bot walks once to the
			// hatch and is placed at the cave spawn point on arrival.
			if (transform.position.y < 70)
			{
				if (!sentMoveMessage)
				{
					SendData(new NPC_ModuleController.MoveMessage(GameControllerBehavior.hatchBehavior.gameObject.transform.position, true));
					sentMoveMessage = true;
				}

				blackboard.GetValue("reachedDestination", out reachedDestination);


				if (reachedDestination)
				{
					transform.position = GameControllerBehavior.cavePlayerSpawnPoint.transform.position;
				}
			}
			else
			{
				if (!sentReviveMessage)
				{
					sentReviveMessage = true;
					SendData(new NPC_ModuleController.ArmMessage(true, false));
					SendData(new NPC_ModuleController.ReviveMessage(currentTarget));
				}
			}
		}
	}

	/// <summary>
	/// GoToCaveUpdate completes the trip on arrival by setting inCave and teleporting to the cave
	/// spawn point.
	/// </summary>
	private void GoToCaveStart()
	{
		SendData(new NPC_ModuleController.MoveMessage(GameControllerBehavior.hatchBehavior.transform.position, true));
	}

	private void GoToCaveUpdate()
	{
		bool reachedDestination;
		blackboard.GetValue("reachedDestination", out reachedDestination);

		if (reachedDestination)
		{
			blackboard.SetValue("inCave", true);
			finishedTask = true;
			transform.position = GameControllerBehavior.cavePlayerSpawnPoint.transform.position;
		}
	}

	/// <summary>
	/// With no living player in a cave, the bot teleports to the sub spawn point at once; otherwise
	/// it walks to the cave spawn point and ExitCaveUpdate teleports it on arrival.
	/// </summary>
	private void ExitCaveStart()
	{
		if (!playersInCave)
		{
			blackboard.SetValue("inCave", false);
			finishedTask = true;
			GameObject subSpawnPoint = null;
			blackboard.GetValue("subSpawnPoint", out subSpawnPoint);
			transform.position = subSpawnPoint.transform.position;
		}
		else
		{
			SendData(new NPC_ModuleController.MoveMessage(GameControllerBehavior.cavePlayerSpawnPoint.transform.position, true));
		}
	}

	private void ExitCaveUpdate()
	{
		bool reachedDestination;
		blackboard.GetValue("reachedDestination", out reachedDestination);

		if (reachedDestination)
		{
			blackboard.SetValue("inCave", false);
			finishedTask = true;
			GameObject subSpawnPoint = null;
			blackboard.GetValue("subSpawnPoint", out subSpawnPoint);
			transform.position = subSpawnPoint.transform.position;
		}
	}

	// Returns gameObject. Side effect sets playerFollowing
	private GameObject FindPlayerToHeal(bool inCave, bool random)
	{
		// Keeps only living players whose cave flag equals the inCave argument, keeping the two
		// parallel lists paired.
		List<HandleCaves> caveBehs = new List<HandleCaves>();
		List<HealthController> healths = new List<HealthController>();

		for (int i = 0; i < caveBehaviors.Length; i++)
		{
			if (caveBehaviors[i].inCave == inCave && !healthControllers[i].dead)
			{
				caveBehs.Add(caveBehaviors[i]);
				healths.Add(healthControllers[i]);
			}
		}

		if (caveBehs.Count > 0)
		{
			if (random)
			{
				// One random pick with no retry: if that entry is null or disabled, the method
				// returns null even when other players qualify.
				int roll = UnityEngine.Random.Range(0, caveBehs.Count);
				HandleCaves b = caveBehs[roll];
				if (b != null && b.enabled)
				{
					playerFollowing = b;
					playerFollowingHealth = healths[roll];
					return b.gameObject;
				}
			}
			else
			{
				// Returns the player with the lowest health below 100. Example: healths 80, 40 and
				// 100 return the second player; if every health is 100 or more, it returns null.
				int lowestHealth = 100;
				GameObject closestPlayer = null;
				foreach (HealthController hc in healths)
				{
					if (hc.playerHealth < lowestHealth)
					{
						lowestHealth = hc.playerHealth;
						closestPlayer = hc.gameObject;
					}
				}

				return closestPlayer;
			}
		}

		return null;
	}

	/// <summary>
	/// Each frame checks, in order: replacing a lost follow target, ending an attack, ending a
	/// heal, the phonograph sequence, and finally scanning for enemies and starting an attack or
	/// heal.
	/// </summary>
	private void InCaveUpdate()
	{
		int itemID;
		blackboard.GetValue("item", out itemID);

		// Only the health kit counts here; a syringe, which CanAcceptTask accepts for healing,
		// does not start an in-cave heal.
		bool holdingHealKit = itemID == (int)ItemType.healthKit;
		bool altarIsPresentInLevel = FindObjectOfType<AltarBehavior>() != null;
		bool holdingPhonogragh = itemID == (int)ItemType.phonograph;
		bool altarNeedsPhonograph = holdingPhonogragh && altarIsPresentInLevel;

		if (playerFollowing == null || !playerFollowing.inCave || (playerFollowingHealth != null && playerFollowingHealth.dead))
		{
			playerFollowing = null;
			GameObject newTarget = FindPlayerToHeal(true, true);

			if (newTarget != null)
			{
				float offset = UnityEngine.Random.Range(1.0f, 2.0f);
				SendData(new NPC_ModuleController.MoveMessage(newTarget.transform, true, true, offset));
			}
			else
			{
				SendData(new NPC_ModuleController.MoveMessage(true));
			}

			// When the random pick fails, playerFollowing stays null and the whole cave task ends.
			if (playerFollowing == null)
			{
				SendData(new NPC_ModuleController.MoveMessage(true));
				finishedTask = true;
				return;
			}
		}
		else if (attackingInCave)
		{
			// Check if the player is close to the target, and if so, terminate the swinging process
			if (targetEnemy == null)
			{
				attackingInCave = false;
				float offset = UnityEngine.Random.Range(1.0f, 2.0f);
				SendData(new NPC_ModuleController.MoveMessage(playerFollowing.gameObject.transform, true, true, offset));
				SendData(new NPC_ModuleController.ArmMessage(false, false));
			}
		}
		else if (healingInCave)
		{
			if (playerFollowing == null || playerFollowingHealth.playerHealth <= 0 || playerFollowingHealth.playerHealth >= playerFollowingHealth.maxHealth)
			{
				healingInCave = false;
				float offset = UnityEngine.Random.Range(1.0f, 2.0f);
				SendData(new NPC_ModuleController.MoveMessage(playerFollowing.gameObject.transform, true, true, offset));
				SendData(new NPC_ModuleController.ArmMessage(false, false));
			}
		}
		else if (altarNeedsPhonograph)
		{
			if (!sentMoveRequest)
			{
				if (timeToPlacePhonograph)
				{
					Transform altarPosition = FindObjectOfType<AltarBehavior>().transform;
					SendData(new NPC_ModuleController.MoveMessage(altarPosition, true, false, 0));
					sentMoveRequest = true;
				}
				else if (!invokiedPlacePhonographTimer)
				{
					// Invoked by name, so SwitchplacePhonograph must keep that exact name; the
					// flag below keeps only one timer pending.
					Invoke("SwitchplacePhonograph", 5.0f);
					invokiedPlacePhonographTimer = true;
				}
			}
			else
			{
				if (!placedPhonograph)
				{
					bool reachedDestination;
					blackboard.GetValue("reachedDestination", out reachedDestination);

					if (reachedDestination)
					{
						SendData(new NPC_ModuleController.ArmMessage(false, false));
						NetworkManagerBehavior.myPlayerNetworking.CallCmdSetAltarPickup(gameObject);
						placedPhonograph = true;
					}
				}
			}
		}
		else
		{
			// Check if the player is near an enemy, and if so, attack it
			Collider2D[] cols = Physics2D.OverlapCircleAll(playerFollowing.transform.position, caveEnemyCheckRadius, caveEnemyLayer);

			if (cols.Length > 0)
			{
				int roll = UnityEngine.Random.Range(0, cols.Length);

				targetEnemy = cols[roll].gameObject;

				// Check if the enemy is targeting the player
				InteriorEnemyWalkerBehavior targetWalker = targetEnemy.GetComponent<InteriorEnemyWalkerBehavior>();
				InteriorEnemySwimBehavior targetSwimmer = targetEnemy.GetComponent<InteriorEnemySwimBehavior>();
				LairGuardianBossBehavior targetGuardian = targetEnemy.GetComponentInParent<LairGuardianBossBehavior>();

				GameObject go = targetWalker != null ? targetWalker.myTarget : targetSwimmer != null ? targetSwimmer.myTarget : null;

				bool isAggroed = targetWalker != null ? targetWalker.aggroed : targetSwimmer != null ? targetSwimmer.aggroed : false;

				// && binds tighter than ||, so a hit whose parents hold a LairGuardianBossBehavior
				// is attacked even when not aggroed, while walkers and swimmers must be aggroed
				// and targeting the followed player or this bot.
				if ((go == playerFollowing.gameObject || go == this.gameObject) && isAggroed || targetGuardian != null)
				{
					SendData(new NPC_ModuleController.MoveMessage(targetEnemy.transform, false));
					SendData(new NPC_ModuleController.ArmMessage(true, true));
					attackingInCave = true;
				}
				else
				{
					// The player isn't being targeted by an enemy. Stay still.
				}
			}

			// Healing is considered only when no attack started this frame, and only with a health
			// kit on a living player below max health.
			if (!attackingInCave)
			{
				if (holdingHealKit && playerFollowingHealth.playerHealth > 0 && playerFollowingHealth.playerHealth < playerFollowingHealth.maxHealth)
				{
					healingInCave = true;
					SendData(new NPC_ModuleController.MoveMessage(playerFollowing.transform, false, false, 0));
					SendData(new NPC_ModuleController.ArmMessage(true, false));
				}
			}
		}
	}

	/// <summary>
	/// Invoke target that opens the move to the altar five seconds after the timer starts.
	/// </summary>
	private void SwitchplacePhonograph()
	{
		timeToPlacePhonograph = true;
	}

	/// <summary>
	/// Runs only while the console is unoccupied and still claimed by this bot; otherwise it
	/// finishes and releases its claim.
	/// </summary>
	private void OnWeaponsUpdate()
	{
		if (myWeaponsBehavior != null && !myWeaponsBehavior.occupied && myWeaponsBehavior.myNPC == this)
		{
			bool reachedDestination;
			blackboard.GetValue("reachedDestination", out reachedDestination);

			if (reachedDestination)
			{
				GameObject[] exteriorEnemies = DetectExteriorEnemies();

				bool targetEnemyIsInEnemyList = GameObjectInSet(targetEnemy, exteriorEnemies);

				// A current target that is important and still detected is kept. Otherwise one
				// random candidate replaces it when the current target is no longer detected, or
				// when the current target is unimportant and the candidate is important; ignored
				// candidates are never taken.
				if (!targetIsImportant || !targetEnemyIsInEnemyList)
				{
					if (exteriorEnemies.Length > 0)
					{
						int roll = UnityEngine.Random.Range(0, exteriorEnemies.Length);
						GameObject extE = exteriorEnemies[roll];

						bool extEnemyImportant = IsImportantTarget(extE);
						bool shouldIgnoreExtE = ShouldIgnore(extE);

						if (!targetEnemyIsInEnemyList || (!targetIsImportant && extEnemyImportant))
						{
							if (!shouldIgnoreExtE)
							{
								targetEnemy = extE;
								targetIsImportant = extEnemyImportant;
							}
						}
					}
				}

				// Aims and shoots every frame after arrival while a target is held.
				if (targetEnemy != null)
				{
					AimAtEnemyAndShoot(targetEnemy);
				}
			}
		}
		else
		{
			finishedTask = true;
			if (myWeaponsBehavior != null && myWeaponsBehavior.myNPC == this)
			{
				myWeaponsBehavior.myNPC = null;
			}
		}
	}

	// Exists for readability
	private bool IsImportantTarget(GameObject o)
	{
		// Unimportant means tagged RockAttached or Particles, or named with IceCrystal or
		// Projectile; everything else detected counts as important.
		return o.tag != "RockAttached" && o.name.IndexOf("IceCrystal") == -1 && o.tag != "Particles" && !o.name.Contains("Projectile");
	}

	// Exists for readability
	private bool ShouldIgnore(GameObject o)
	{
		// Skips objects with an enabled NPC_Ignore, the listed name fragments, or a tag containing
		// Torpedo.
		NPC_Ignore ignore = o.GetComponent<NPC_Ignore>();

		return (ignore != null && ignore.enabled) || o.name.Contains("Gore") || o.name.Contains("Vent") || o.name.Contains("BarnacleMine") || o.name.Contains("Puffer") || o.name.Contains("DuopusEgg") || o.tag.Contains("Torpedo");

	}

	private void AimAtEnemyAndShoot(GameObject target)
	{
		if (target != null && myWeaponsBehavior != null)
		{
			if (myWeaponsBehavior != null)
			{
				if (myWeaponsBehavior.exteriorWeapon != null && myWeaponsBehavior.exteriorWeapon.GetGameObject() != null)
				{
					Vector3 targetPosition = target.transform.position;
					GameObject currentWeapon = myWeaponsBehavior.exteriorWeapon.GetGameObject();

					// Any ammo type other than the four listed switches the ammo once and returns,
					// so the type changes by one step per frame until an allowed one is reached.
					if (myWeaponsBehavior.currentAmmoType != WeaponsConsoleBehavior.AmmoType.BULLET && myWeaponsBehavior.currentAmmoType != WeaponsConsoleBehavior.AmmoType.SNIPER && myWeaponsBehavior.currentAmmoType != WeaponsConsoleBehavior.AmmoType.SHOTGUN && myWeaponsBehavior.currentAmmoType != WeaponsConsoleBehavior.AmmoType.HARPOON)
					{
						myWeaponsBehavior.ChangeAmmoType();
						return;
					}


					Vector3 pointingVector = target.transform.position - currentWeapon.transform.position;

					// Z component will tell us what direction we have to rotate to face the target
					float z = Vector3.Cross(currentWeapon.transform.right, pointingVector).z;
					float sign = z > 0 ? -1.0f : 1.0f;

					float angle = Vector3.Angle(currentWeapon.transform.right, pointingVector);

					if (sign > 0.0f)
					{
						myWeaponsBehavior.RotateUp(true);
					}
					else
					{
						myWeaponsBehavior.RotateDown(true);
					}
					// Fires every call, whether or not the barrel is lined up.
					myWeaponsBehavior.HoldShoot();
				}
			}
		}
	}

	private bool GameObjectInSet(GameObject obj, GameObject[] set)
	{
		// Unity's null check also treats a destroyed object as absent.
		if (obj == null) return false;

		foreach (GameObject setObject in set)
		{
			if (setObject == obj)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns an empty array when there is no console or exterior weapon, so callers can rely on
	/// Length without a null check.
	/// </summary>
	private GameObject[] DetectExteriorEnemies()
	{
		int count = 0;

		Collider2D[] cols = null;

		if (myWeaponsBehavior != null)
		{
			if (myWeaponsBehavior.exteriorWeapon != null && myWeaponsBehavior.exteriorWeapon.GetGameObject() != null)
			{
				cols = Physics2D.OverlapCircleAll(myWeaponsBehavior.exteriorWeapon.GetGameObject().transform.position, exteriorEnemyDetectionRadius, enemyLayer);
				count = cols.Length;
			}
		}

		GameObject[] array = new GameObject[count];

		if (count > 0)
		{
			for (int i = 0; i < cols.Length; i++)
			{
				array[i] = cols[i].gameObject;
			}
		}
		return array;


	}

	/// <summary>
	/// The revive state ends only through this flag or its timeout.
	/// </summary>
	protected override void ReceiveReviveData(NPC_ModuleController.ReviveMessage message)
	{
		if (message.finishedTask)
		{
			finishedTask = true;
		}
	}

	/// <summary>
	/// A finished power message completes the power state; otherwise its 30 second timeout does.
	/// </summary>
	protected override void ReceivePowerData(NPC_ModuleController.PowerMessage message)
	{
		if (message.finished)
		{
			finishedTask = true;
		}
	}

	/// <summary>
	/// Returns the synced field, not the blackboard copy.
	/// </summary>
	public bool GetDisarmed()
	{
		return disarmed;
	}
}
