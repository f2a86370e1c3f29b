/*
 * Walks an NPC between the submarine's power consoles to carry out a power command from the module
 * controller, or a goal it builds for itself when the command is NoCommand, and does so only on
 * the server. ReceivePowerData resets the module and starts the ChangePower coroutine. ChangePower
 * turns the command into an overall PowerGoal, may first insert a step that frees power from
 * another console, sends move messages, and issues networked power requests when the NPC arrives.
 * GrabAllReferences must fill the console and cannon lists and set grabbedAllReferences before any
 * job can run, and it retries every 0.3 seconds until it does. Each frame the coroutine reads the
 * shared blackboard, and when it stops it reports back with a finished PowerMessage.
 */
using UnityEngine;
using UnityEngine.Networking;

using System.Collections;
using System.Collections.Generic;

public class NPC_Module_PowerManagement : NPC_Module
{
	[Header("Adjustable Settings")]
	public bool randomizePreferences;

	[Header("Watch for debugging")]
	[SerializeField]
	bool changingPower;
	/// <summary>
	/// Set only by GrabAllReferences, once cannons, power consoles and the main switch are all
	/// found. ChangePower will not loop and JobWouldBeDuplicate reports true until it is set.
	/// </summary>
	public bool grabbedAllReferences;
	public PowerGoal currentPowerGoal;
	/// <summary>
	/// Captured once in Start; it gates both reference grabbing and the handling of incoming power
	/// messages.
	/// </summary>
	bool isServerOrig;
	public PowerCommands currentPowerCommand;
	public LightConsoleBehavior lightsPowerConsole;
	public ShieldsPowerConsoleBehavior shieldsPowerConsole;
	public EnginePowerConsoleBehavior enginePowerConsole;
	public List<WeaponsPowerConsoleBehavior> weaponsPowerConsoles;
	public MainPowerConsoleSwitchBehavior powerSwitch;
	/// <summary>
	/// When true, leftover power in CreateDesiredPowerAllocation goes to shields before engines and
	/// weapons. RandomizePreferences may flip it.
	/// </summary>
	public bool defensive = true;
	/// <summary>
	/// Holds the lights, engine and shields consoles plus each cannon's power console. The main
	/// switch is not in it and is kept in powerSwitch instead.
	/// </summary>
	public List<PowerConsole> allPowerConsoles;

	public NavigationConsoleBehavior navConsole;
	public List<CannonBehaviour> weapons;
	/// <summary>
	/// Holds the navigation console and each cannon's own console, none of which take power
	/// themselves.
	/// </summary>
	public List<Console> nonPowerConsoles;

	/// <summary>
	/// Kept so ResetModule can stop a running job before a new command replaces it.
	/// </summary>
	Coroutine CurrentChangePowerRoutine;

	/// <summary>
	/// The lists are created here so they exist before Start's GrabAllReferences clears and fills
	/// them.
	/// </summary>
	void OnEnable()
	{
		weapons = new List<CannonBehaviour>();
		allPowerConsoles = new List<PowerConsole>();
		nonPowerConsoles = new List<Console>();
		weaponsPowerConsoles = new List<WeaponsPowerConsoleBehavior>();
	}

	void Start()
	{
		// If no local player networking object exists yet, this stays false. Since Start runs
		// once, the component then ignores commands for its lifetime.
		isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;

		if (isServerOrig)
		{
			GrabAllReferences();

			if (randomizePreferences)
			{
				RandomizePreferences();
			}
		}
	}

	void OnDisable()
	{
		// CancelInvoke drops any pending GrabAllReferences retry. StopAllCoroutines ends a
		// ChangePower job without the finished message being sent.
		CancelInvoke();
		StopAllCoroutines();
	}

	/// <summary>
	/// Stops the current job and clears its command and goal. It runs before every incoming power
	/// message is handled.
	/// </summary>
	void ResetModule()
	{
		if (CurrentChangePowerRoutine != null)
		{
			StopCoroutine(CurrentChangePowerRoutine);
		}
		currentPowerCommand = PowerCommands.NoCommand;
		currentPowerGoal = null;
		changingPower = false;
	}

	void RandomizePreferences()
	{
		// The float overload of Random.Range includes both ends, so this flips the preference
		// about half the time.
		if (Random.Range(0f, 1f) <= 0.5f)
		{
			defensive = !defensive;
		}
	}

	protected override void ReceivePowerData(NPC_ModuleController.PowerMessage message)
	{
		if (isServerOrig)
		{
			// A message with finished set only resets the module; any other message replaces the
			// job in progress with its own command.
			ResetModule();

			if (!message.finished)
			{
				currentPowerCommand = message.command;
				changingPower = true;

				CurrentChangePowerRoutine = StartCoroutine(ChangePower());
			}
		}
	}
	/// <summary>
	/// Drives one job frame by frame. The switch state takes priority. Otherwise the overall goal
	/// is checked for feasibility, an intermediate removal step is chosen when the sub has no spare
	/// power, and the NPC moves to the target console and acts on arrival. moving means a move
	/// message has been sent and the NPC is waiting for reachedDestination.
	/// </summary>
	IEnumerator ChangePower()
	{
		bool moving = false;
		PowerGoal overallGoal = CreateOverallPowerGoal(currentPowerCommand);
		currentPowerGoal = null;

		bool reachedDest = false;
		bool dead = false;
		string state;

		yield return null;

		blackboard.GetValue("currentState", out state);

		// Every condition is re-checked each frame. state and dead are refreshed inside the body,
		// so a change stops the loop on the next pass. The job also stops once anyone occupies a
		// power console or the switch.
		while (isServer && !dead && changingPower && !AIDMBehavior.inCave && state == "Managing power" && grabbedAllReferences && !JobWouldBeDuplicate())
		{
			blackboard.GetValue("currentState", out state);
			blackboard.GetValue("reachedDestination", out reachedDest);
			blackboard.GetValue("dead", out dead);

			// A nonzero switch state preempts any goal: the NPC walks to the switch and requests
			// state 0.
			if (powerSwitch.switchState != 0)//If the EMP is either charging or charged
			{
				if (!moving)
				{
					NPC_ModuleController.MoveMessage message = new NPC_ModuleController.MoveMessage(powerSwitch.transform.position, true);
					SendData(message);
					moving = true;
				}
				else
				{
					if (reachedDest)
					{
						NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerConsoleSwitchChange(0);//Fire it off
						// With moving reset, a switch still nonzero on the next frame causes a
						// fresh move message.
						moving = false;
					}
				}
			}
			else
			{
				// The overall goal is re-validated every frame, so a change in the sub's power
				// ends the job early.
				if (!PowerGoalIsImpossible(overallGoal))
				{
					if (currentPowerGoal == null)
					{
						if (overallGoal.desiredConsole != powerSwitch)
						{
							// Example: MoreShields while subPower is 0. First a removal goal on
							// another console is run. Once it completes, the branch below makes
							// the overall goal current.
							if (overallGoal.powerModifier > 0 && GameControllerBehavior.subStats.subPower <= 0)//If we're over charging and we're at 3 power:
							{
								currentPowerGoal = RemovePowerFromConsoleToAchieveOverallGoal(overallGoal);//The step before we do our overall goal should be to remove power from a different console
								moving = false;
							}
							else//Otherwise set the current goal to the overall goal
							{
								currentPowerGoal = overallGoal;
								moving = false;
							}
						}
						else
						{
							// Here moving is left as it was, unlike the other two branches.
							currentPowerGoal = overallGoal;
						}
					}
					else if (!PowerGoalIsImpossible(currentPowerGoal))//If the current power goal is possible
					{
						if (currentPowerGoal.completed == false)//Once we've gotten to the console
						{
							if (!moving)
							{
								NPC_ModuleController.MoveMessage message = new NPC_ModuleController.MoveMessage(currentPowerGoal.desiredConsole.transform.position, true);
								SendData(message);
								moving = true;
							}
							else
							{
								if (reachedDest)
								{
									CarryOutPowerGoal(currentPowerGoal);
									// The goal is marked complete as soon as the request is sent,
									// without waiting for the power values to change.
									currentPowerGoal.completed = true;
									moving = false;
								}
							}
						}
						else if (currentPowerGoal == overallGoal)//If we've completed the overall power goal, the job is over
						{
							overallGoal.completed = true;
							// Clearing changingPower ends the loop before the next frame's work.
							changingPower = false;
						}
						else//Our current goal may represent a step toward the overall goal
						{
							// The intermediate step is done, so the overall goal becomes current
							// and moving is cleared to trigger a move toward its console.
							currentPowerGoal = overallGoal;
							moving = false;
						}
					}
					else
					{
						changingPower = false;
					}
				}
				else
				{
					changingPower = false;
				}
			}
			yield return null;
		}

		// Sent however the loop ended: on completion, on an impossible goal, on a state change or
		// on an interruption by a player.
		NPC_ModuleController.PowerMessage msg = new NPC_ModuleController.PowerMessage(true);
		SendData(msg);
	}

	/// <summary>
	/// Maps the goal's console to a networked request. For CallCmdRequestPowerChange the code
	/// passes 3 for the engine, 2 for lights and 1 for shields, with true meaning add power.
	/// Weapons consoles are sent by GameObject. For the switch, powerModifier is passed as the
	/// requested state.
	/// </summary>
	void CarryOutPowerGoal(PowerGoal goal)
	{
		if (goal.desiredConsole == null)
		{
			return;
		}

		if (goal.desiredConsole == enginePowerConsole)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChange(3, (goal.powerModifier > 0));
		}
		else if (goal.desiredConsole == lightsPowerConsole)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChange(2, (goal.powerModifier > 0));
		}
		else if (goal.desiredConsole == shieldsPowerConsole)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChange(1, (goal.powerModifier > 0));
		}
		else if (goal.desiredConsole.GetComponent<WeaponsPowerConsoleBehavior>() != null)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChangeConsole(goal.desiredConsole.gameObject, (goal.powerModifier > 0));
		}
		else if (goal.desiredConsole == powerSwitch)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerConsoleSwitchChange(goal.powerModifier);
		}
		else
		{
			Debug.LogError("Failed to carry out power goal because no conditions could be matched to an actual command... but the console wasn't null either...?");
		}
	}

	/// <summary>
	/// Converts a command into a console and a sign. Example: LessShields gives
	/// (shieldsPowerConsole, -1). inputConsole is only consulted for the weapons commands.
	/// NoCommand delegates to GenerateAutonomousPowerGoal, and an unlisted value falls back to
	/// removing engine power.
	/// </summary>
	PowerGoal CreateOverallPowerGoal(PowerCommands command, Console inputConsole = null)
	{
		Console targetConsole = null;
		int powerChange = 1;

		switch (command)
		{
			case PowerCommands.LessEngines:
				targetConsole = enginePowerConsole;
				powerChange = -1;
				break;
			case PowerCommands.LessLights:
				targetConsole = lightsPowerConsole;
				powerChange = -1;
			break;
			case PowerCommands.LessShields:
				targetConsole = shieldsPowerConsole;
				powerChange = -1;
				break;
			case PowerCommands.LessWeapons:
				if (inputConsole == null)
				{
					targetConsole = PickWhichWeaponsConsoleToRemovePowerFrom();
				}
				else
				{
					targetConsole = inputConsole;
				}
				powerChange = -1;
				break;
			case PowerCommands.MoreEngines:
				targetConsole = enginePowerConsole;
				powerChange = 1;
				break;
			case PowerCommands.MoreLights:
				targetConsole = lightsPowerConsole;
				powerChange = 1;
			break;
			case PowerCommands.MoreShields:
				targetConsole = shieldsPowerConsole;
				powerChange = 1;
				break;
			case PowerCommands.MoreWeapons:
				if (inputConsole == null)
				{
					targetConsole = PickWhichWeaponsConsoleToAddPowerTo();
				}
				else
				{
					targetConsole = inputConsole;
				}
				powerChange = 1;
				break;
			case PowerCommands.FireEMP:
				targetConsole = powerSwitch;
				powerChange = 1;
				break;
			case PowerCommands.NoCommand:
				return GenerateAutonomousPowerGoal();
			default:
				targetConsole = enginePowerConsole;
				powerChange = -1;
				break;
		}

		PowerGoal createdGoal = new PowerGoal(targetConsole, powerChange);

		return createdGoal;
	}

	/// <summary>
	/// Tries four options in priority order: an unpowered console in use by a player, then one in
	/// use by an NPC, then taking engine power when the nav console is unmanned, and finally
	/// draining an idle powered cannon. The last option can yield a null console, which
	/// PowerGoalIsImpossible rejects, ending the job.
	/// </summary>
	PowerGoal GenerateAutonomousPowerGoal()
	{
		int powerChange = 1;
		Console targetConsole = null;

		targetConsole = GetUnpoweredConsoleWithPlayer();//If one of the consoles is unpowered but someone's using it, give it more power.

		if (targetConsole == null)
		{
			targetConsole = GetUnpoweredConsoleWithNPC();//If one of the consoles is unpowered but there's an NPC nearby, give it more power.

			if (targetConsole == null)
			{
				if (WillCrashWithoutPowerChange())//If we can't get any power because there's an NPC using it but we'll crash, we need to take power from engine
				{
					targetConsole = enginePowerConsole;
					powerChange = -1;
				}
				else
				{
					targetConsole = GetPowerConsoleForCannonWithNoPlayers();//Otherwise, if we've got a cannon that's powered, but no-one's using it, take some power
					powerChange = -1;
				}
			}
		}

		PowerGoal createdGoal = new PowerGoal(targetConsole, powerChange);

		return createdGoal;
	}

	/// <summary>
	/// Returns the engine console when the nav console is occupied with no engine power. Otherwise
	/// it returns the first unpowered cannon whose console is occupied, or null if there is none.
	/// </summary>
	Console GetUnpoweredConsoleWithPlayer()
	{
		if (GameControllerBehavior.subStats.subEnginePower <= 0 && navConsole.occupied)
		{
			return enginePowerConsole;
		}

		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.myConsole.occupied && cannon.powerConsole.powerAmount <= 0)
			{
				return cannon.powerConsole;
			}
		}

		return null;
	}

	/// <summary>
	/// Same search as GetUnpoweredConsoleWithPlayer, but it checks for an assigned NPC instead of
	/// occupancy.
	/// </summary>
	Console GetUnpoweredConsoleWithNPC()
	{
		if (GameControllerBehavior.subStats.subEnginePower <= 0 && navConsole.myNPC != null)
		{
			return enginePowerConsole;
		}

		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.myConsole.myNPC != null && cannon.powerConsole.powerAmount <= 0)
			{
				return cannon.powerConsole;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first cannon power console that still has power while its console has neither an
	/// occupant nor an NPC, or null if there is none.
	/// </summary>
	Console GetPowerConsoleForCannonWithNoPlayers()
	{
		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.powerConsole.powerAmount > 0 && !cannon.myConsole.occupied && cannon.myConsole.myNPC == null)
			{
				return cannon.powerConsole;
			}
		}

		return null;
	}

	/// <summary>
	/// Chooses which console gives up one unit so the overall goal can add one. The order is:
	/// lights when they aren't needed, then the engine when the nav console is unmanned, then an
	/// idle powered cannon, then the highest-powered console, then a random one. The local copy
	/// shadows the field so the goal's own console can be excluded.
	/// </summary>
	PowerGoal RemovePowerFromConsoleToAchieveOverallGoal(PowerGoal overallGoal)
	{
		int powerChange = -1;
		Console targetConsole = null;

		List<PowerConsole> allPowerConsoles = new List<PowerConsole>(this.allPowerConsoles);
		// GetComponent returns null for a console with no PowerConsole, and in that case Remove
		// leaves the copy unchanged.
		allPowerConsoles.Remove(overallGoal.desiredConsole.gameObject.GetComponent<PowerConsole>());//We shouldn't need this if we're using it to remove power

		Console removeConsole = GetPowerConsoleForCannonWithNoPlayers();
		PowerConsole removePowerConsole = null;

		if (removeConsole != null)
		{
			removePowerConsole = removeConsole.gameObject.GetComponent<PowerConsole>();
		}

		// Can return a cannon, shields, the engine, or null.
		PowerConsole highestPowered = GetHighestPoweredConsole();

		if (!NeedLights() && GameControllerBehavior.subStats.subLightsPower > 0 && allPowerConsoles.Contains(lightsPowerConsole))
		{
			targetConsole = lightsPowerConsole;
		}
		else if (GameControllerBehavior.subStats.subEnginePower > 0 && !navConsole.occupied && navConsole.myNPC == null && allPowerConsoles.Contains(enginePowerConsole))
		{
			targetConsole = enginePowerConsole;
		}
		else if (removePowerConsole != null && allPowerConsoles.Contains(removePowerConsole))
		{
			targetConsole = removeConsole;
		}
		else if (highestPowered != null && allPowerConsoles.Contains(highestPowered))
		{
			targetConsole = highestPowered;
		}
		else
		{
			int randomConsole = Random.Range(0, allPowerConsoles.Count);
			targetConsole = allPowerConsoles[randomConsole];
		}

		PowerGoal createdGoal = new PowerGoal(targetConsole, powerChange);

		return createdGoal;
	}

	/// <summary>
	/// Accumulates reasons a goal can't be applied. Lights range from 0 to 1, engine and shields
	/// from 0 to 3, and weapons from 0 to 2. None may be reduced to or below their overChargeCount.
	/// Example: engine at 2 with overChargeCount 2 means a removal is impossible.
	/// </summary>
	bool PowerGoalIsImpossible(PowerGoal goal)
	{
		bool goalIsImpossible = false;

		if (goal.powerModifier < 0 && GameControllerBehavior.subStats.subPower >= 4)//If we're subtracting power from a console but all the power is already full, it's bad
		{
			goalIsImpossible = true;
		}

		// This check returns immediately, because the later checks dereference the console.
		if (goal.desiredConsole == null)//If the console no longer exists it's impossible obviously
		{
			goalIsImpossible = true;
			return goalIsImpossible;
		}

		// syncVesselIndex is compared against 5 as it stands.
		if (goal.desiredConsole == powerSwitch && goal.powerModifier > 0 && powerSwitch.EMPCharged == false && GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex != 5)//Tries to up the EMP when it's not charged (on the Account)
		{
			return true;
		}

		if (goal.desiredConsole == lightsPowerConsole)
		{
			if (GameControllerBehavior.subStats.subLightsPower >= 1 && goal.powerModifier >= 1)
			{
				goalIsImpossible = true;
			}

			if (GameControllerBehavior.subStats.subLightsPower <= 0 && goal.powerModifier < 0)
			{
				goalIsImpossible = true;
			}
		}

		if (goal.desiredConsole == enginePowerConsole)
		{
			if (goal.powerModifier > 0 && GameControllerBehavior.subStats.subEnginePower >= 3)
			{
				goalIsImpossible = true;
			}

			if (goal.powerModifier < 0)
			{
				if (GameControllerBehavior.subStats.subEnginePower <= 0)
				{
					goalIsImpossible = true;
				}

				if (GameControllerBehavior.subStats.subEnginePower <= enginePowerConsole.overChargeCount)
				{
					goalIsImpossible = true;
				}
			}
		}

		if (goal.desiredConsole == shieldsPowerConsole)
		{
			if (goal.powerModifier > 0 && GameControllerBehavior.subStats.subShieldsPower >= 3)
			{
				goalIsImpossible = true;
			}

			if (goal.powerModifier < 0)
			{
				if (GameControllerBehavior.subStats.subShieldsPower <= 0)
				{
					goalIsImpossible = true;
				}

				if (GameControllerBehavior.subStats.subShieldsPower <= shieldsPowerConsole.overChargeCount)
				{
					goalIsImpossible = true;
				}
			}
		}

		// Weapons consoles are recognised by component rather than by reference, so any cannon's
		// power console matches.
		WeaponsPowerConsoleBehavior weaponsConsole = goal.desiredConsole.GetComponent<WeaponsPowerConsoleBehavior>();
		if (weaponsConsole != null)
		{
			if (goal.powerModifier > 0 && weaponsConsole.powerAmount >= 2)
			{
				goalIsImpossible = true;
			}

			if (goal.powerModifier < 0)
			{
				if (weaponsConsole.powerAmount <= 0)
				{
					goalIsImpossible = true;
				}

				if (weaponsConsole.powerAmount <= weaponsConsole.overChargeCount)
				{
					goalIsImpossible = true;
				}
			}
		}

		if (goalIsImpossible)
		{
			// ChangePower calls this every frame, so the warning can repeat until the job ends.
			Debug.LogWarning("NPC " + gameObject.name + " determined their current power goal was impossible.");
		}

		return goalIsImpossible;
	}

	/// <summary>
	/// With more than one cannon, the preference order is: an idle powered cannon, then the most
	/// powered cannon with at least 2, then a cannon with an NPC, then a random cannon. With
	/// exactly one cannon, that cannon is used.
	/// </summary>
	PowerConsole PickWhichWeaponsConsoleToRemovePowerFrom()
	{
		if (weapons.Count > 1)
		{
			Console cannonWithNoPlayers = GetPowerConsoleForCannonWithNoPlayers();

			if (cannonWithNoPlayers != null)//First, look for a cannon that has power but no player or NPC or critical damage
			{
				return cannonWithNoPlayers.gameObject.GetComponent<PowerConsole>();
			}

			//Else if we have >1 cannon, take power from the most powered one
			int currentMostPower = 1;
			PowerConsole weaponsConsoleToRemoveFrom = null;
			foreach (CannonBehaviour cannon in weapons)//We should compare two int's, one for the current most power and one for the console being iterated over. That way we can start the first at 1 and the second at 0, to make sure that we don't pick a cannon with no power to remove power from.
			{
				if (cannon.powerConsole.powerAmount > currentMostPower)
				{
					currentMostPower = cannon.powerConsole.powerAmount;
					weaponsConsoleToRemoveFrom = cannon.powerConsole;
				}
			}

			if (weaponsConsoleToRemoveFrom != null)
			{
				return weaponsConsoleToRemoveFrom;
			}

			//Next, it goes into the state where it actually starts to prefer an unpowered console if someone's using it

			foreach (CannonBehaviour cannon in weapons)
			{
				if (cannon.myConsole.myNPC != null)
				{
					return cannon.powerConsole;
				}
			}

			int randomConsole = Random.Range(0, weapons.Count);
			return weapons[randomConsole].powerConsole;
		}
		//else we only have one console, we have to remove power from that one...
		return weapons[0].powerConsole;
	}

	/// <summary>
	/// Only values above 1 count. Cannons are compared first, then shields, then the engine, and
	/// each later one needs strictly more power to win. Example: cannon 2, shields 2 and engine 3
	/// returns the engine. If nothing exceeds 1, it returns null.
	/// </summary>
	PowerConsole GetHighestPoweredConsole ()
	{
		PowerConsole highestPoweredConsole = null;
		int currentHighestPower = 1;
		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.powerConsole.powerAmount > currentHighestPower)
			{
				currentHighestPower = cannon.powerConsole.powerAmount;
				highestPoweredConsole = cannon.powerConsole;
			}
		}

		if (GameControllerBehavior.subStats.subShieldsPower > currentHighestPower && shieldsPowerConsole != null)
		{
			currentHighestPower = GameControllerBehavior.subStats.subShieldsPower;
			highestPoweredConsole = shieldsPowerConsole;
		}

		if (GameControllerBehavior.subStats.subEnginePower > currentHighestPower)
		{
			currentHighestPower = GameControllerBehavior.subStats.subEnginePower;
			highestPoweredConsole = enginePowerConsole;
		}

		return highestPoweredConsole;
	}

	/// <summary>
	/// Four passes over the cannons: unpowered with a player, unpowered with an NPC, below 2 with a
	/// player, below 2 with an NPC. The first match wins, and a random cannon is the fallback.
	/// </summary>
	PowerConsole PickWhichWeaponsConsoleToAddPowerTo()
	{
		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.myConsole.occupied && cannon.powerConsole.powerAmount <= 0)
			{
				return cannon.powerConsole;
			}
		}

		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.myConsole.myNPC != null && cannon.powerConsole.powerAmount <= 0)
			{
				return cannon.powerConsole;
			}
		}

		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.myConsole.occupied && cannon.powerConsole.powerAmount < 2)
			{
				return cannon.powerConsole;
			}
		}

		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.myConsole.myNPC != null && cannon.powerConsole.powerAmount < 2)
			{
				return cannon.powerConsole;
			}
		}

		int randomConsole = Random.Range(0, weapons.Count);
		return weapons[randomConsole].powerConsole;
	}

	/// <summary>
	/// Builds a target layout from a budget of 4 units. The first pass adds a pair for unpowered
	/// lights, the engine, each weapons console and unpowered shields, each starting at
	/// desiredPower 0 and taking one unit where the condition shown is met. The second pass spreads
	/// what remains.
	/// </summary>
	PowerAllocation CreateDesiredPowerAllocation()
	{
		PowerAllocation createdAllocation = new PowerAllocation();


		if (grabbedAllReferences)
		{
			int extraPower = 4;

			for (int i = 0; i < allPowerConsoles.Count; i++)
			{
				PowerConsole console = allPowerConsoles[i];
				if (extraPower > 0)
				{
					if (console.Equals(lightsPowerConsole) && GameControllerBehavior.subStats.subLightsPower <= 0)
					{
						PowerConsolePowerPair consolePair = new PowerConsolePowerPair();

						consolePair.console = console;
						consolePair.maxPower = 1;

						if (NeedLights())
						{
							consolePair.desiredPower += 1;
							extraPower--;
						}
						createdAllocation.allocations.Add(consolePair);
					}
					else if (console.Equals(enginePowerConsole))
					{
						PowerConsolePowerPair consolePair = new PowerConsolePowerPair();

						consolePair.console = console;
						consolePair.maxPower = 3;

						if (navConsole.occupied && GameControllerBehavior.subStats.subEnginePower <= 0)
						{
							consolePair.desiredPower += 1;
							extraPower--;
						}

						createdAllocation.allocations.Add(consolePair);
					}
					else if (console.GetComponent<WeaponsPowerConsoleBehavior>() != null)
					{
						PowerConsolePowerPair consolePair = new PowerConsolePowerPair();

						consolePair.console = console;

						int weaponsIndex = 0;

						foreach (CannonBehaviour weapon in weapons)
						{
							if (weapon.powerConsole.Equals(console))
							{
								// Without a match the index stays 0, and with several matches the
								// last one wins.
								weaponsIndex = weapons.IndexOf(weapon);
							}
						}

						if (weapons[weaponsIndex].powerConsole.powerAmount <= 0)
						{
							if (weapons[weaponsIndex].myConsole.occupied || weapons[weaponsIndex].myConsole.myNPC != null)
							{
								consolePair.desiredPower += 1;
								extraPower--;
							}
						}

						createdAllocation.allocations.Add(consolePair);
					}
					else if (console != null && console.Equals(shieldsPowerConsole) && GameControllerBehavior.subStats.subShieldsPower <= 0)
					{
						PowerConsolePowerPair consolePair = new PowerConsolePowerPair();

						consolePair.console = console;

						if (GameControllerBehavior.subStats.subHealth <= GameControllerBehavior.subStats.subHealth / 2f)//If health is below half (that's what shows up as red in game)
						{
							consolePair.desiredPower += 1;
							extraPower--;
						}

						createdAllocation.allocations.Add(consolePair);
					}
				}
			}


			//Then after we're down with that and we have power left over, we need to just add power to engines or shields until they're fully charged
			if (extraPower > 0)
			{
				int shieldsIndex = 0;
				int engineIndex = 0;
				// Records, for each power console, its position in allocations so the loop below
				// can raise desiredPower on the right pair.
				List<int> weaponsIndices = new List<int>();//A list to keep track of all weapons consoles once we re-iterate the list

				for (int i = 0; i < createdAllocation.allocations.Count; i++)
				{
					PowerConsolePowerPair consolePair = createdAllocation.allocations[i];

					if (consolePair.console != null)
					{
						if (consolePair.console.Equals(shieldsPowerConsole))
						{
							shieldsIndex = i;
						}
						else if (consolePair.console.Equals(enginePowerConsole))
						{
							engineIndex = i;
						}
						else
						{
							foreach (CannonBehaviour cannon in weapons)
							{
								if (cannon.powerConsole.Equals(consolePair.console))
								{
									weaponsIndices.Add(i);
									break;
								}
							}
						}
					}
				}


				// Example: defensive with 3 units left and the shields pair at 0 gives shields 3.
				// When not defensive, the engine pair fills to 3, then the first weapons pair
				// fills to 2. A unit that fits nowhere is dropped.
				for (int i = 0; i < extraPower; i++)
				{
					if (defensive && shieldsPowerConsole != null && createdAllocation.allocations[shieldsIndex].desiredPower < 3)
					{
						createdAllocation.allocations[shieldsIndex].desiredPower += 1;
					}
					else
					{//If it's not a defensive NPC or if the shields power is maximized
						if (createdAllocation.allocations[engineIndex].desiredPower < 3)
						{
							createdAllocation.allocations[engineIndex].desiredPower += 1;
						}
						else if (createdAllocation.allocations[weaponsIndices[0]].desiredPower < 2)//Only uses the first weapons console
						{
							createdAllocation.allocations[weaponsIndices[0]].desiredPower += 1;
						}
					}
				}
			}
		}
		else
		{
			Debug.LogError("Tried to make a new desired power allocation as NPC but not all power console references had been grabbed.");
		}

		return createdAllocation;
	}

	/// <summary>
	/// Rebuilds every reference from scratch. Each console is classified by the first matching
	/// component type, and cannons are found across the whole scene. Failure schedules another
	/// attempt in 0.3 seconds through Invoke, by method name.
	/// </summary>
	void GrabAllReferences()
	{
		allPowerConsoles.Clear();
		nonPowerConsoles.Clear();
		weapons.Clear();
		weaponsPowerConsoles.Clear();

		if (GameControllerBehavior.AllConsoles != null && GameControllerBehavior.AllConsoles.Count > 0)
		{
			foreach (Console console in GameControllerBehavior.AllConsoles)
			{
				if (console.GetComponent<LightConsoleBehavior>() != null)
				{
					lightsPowerConsole = console.GetComponent<LightConsoleBehavior>();
					allPowerConsoles.Add(lightsPowerConsole);
				}
				else if (console.GetComponent<EnginePowerConsoleBehavior>() != null)
				{
					enginePowerConsole = console.GetComponent<EnginePowerConsoleBehavior>();
					allPowerConsoles.Add(enginePowerConsole);
				}
				else if (console.GetComponent<ShieldsPowerConsoleBehavior>() != null)
				{
					shieldsPowerConsole = console.GetComponent<ShieldsPowerConsoleBehavior>();
					allPowerConsoles.Add(shieldsPowerConsole);
				}
				else if (console.GetComponent<MainPowerConsoleSwitchBehavior>() != null)
				{
					powerSwitch = console.GetComponent<MainPowerConsoleSwitchBehavior>();
				}
				else if (console.GetComponent<NavigationConsoleBehavior>() != null)
				{
					navConsole = console.GetComponent<NavigationConsoleBehavior>();
					nonPowerConsoles.Add(console);
				}
			}

			CannonBehaviour[] cannons = FindObjectsOfType<CannonBehaviour>();
			if (cannons.Length > 0)
			{
				foreach (CannonBehaviour cannon in cannons)
				{
					weapons.Add(cannon);
					allPowerConsoles.Add(cannon.powerConsole);
					weaponsPowerConsoles.Add(cannon.powerConsole);
					nonPowerConsoles.Add(cannon.myConsole);
				}
			}

			// The lights, engine and shields references are not part of this check.
			if (weapons.Count > 0 && allPowerConsoles.Count > 0 && weaponsPowerConsoles.Count > 0 && nonPowerConsoles.Count > 0 && powerSwitch != null)
			{
				grabbedAllReferences = true;
			}
		}

		if (!grabbedAllReferences)
		{
			Invoke("GrabAllReferences", 0.3f);
		}
	}

	/// <summary>
	/// True when the nav console is occupied while the engine has no power, or when any unpowered
	/// cannon has a player or an NPC at its console.
	/// </summary>
	public bool UsedConsoleIsUnpowered()
	{
		if (navConsole.occupied && GameControllerBehavior.subStats.subEnginePower <= 0)
		{
			return true;
		}

		foreach (CannonBehaviour cannon in weapons)
		{
			if (cannon.powerConsole.powerAmount <= 0)
			{
				if (cannon.myConsole.occupied || cannon.myConsole.myNPC != null)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// True only when references are grabbed, the nav console has neither an occupant nor an NPC,
	/// and engine power is above 1.
	/// </summary>
	public bool WillCrashWithoutPowerChange()
	{
		if (grabbedAllReferences)
		{
			if (!navConsole.occupied && navConsole.myNPC == null && GameControllerBehavior.subStats.subEnginePower > 1)
			{
				return true;
			}

			return false;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Reports true when a player already occupies a power console or the switch, and also before
	/// references exist, which blocks ChangePower. A negative switch state with the switch
	/// unoccupied returns false without the occupancy scan.
	/// </summary>
	public bool JobWouldBeDuplicate()
	{
		if (grabbedAllReferences)
		{
			bool playerManagingPower = false;

			if (powerSwitch.switchState < 0 && !powerSwitch.occupied)//In case the EMP is firing, don't worry about it
			{
				return false;
			}

			foreach (PowerConsole console in allPowerConsoles)
			{
				if (console != null && console.occupied)
				{
					playerManagingPower = true;
					break;
				}
			}

			if (powerSwitch.occupied)
			{
				playerManagingPower = true;
			}

			return playerManagingPower;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// True for a fixed set of currentWaterType values and false for every other value.
	/// </summary>
	private bool NeedLights()
	{
		bool lightsNeeded = false;
		switch (GameControllerBehavior.AIDM.currentWaterType)
		{
			case 5:
				lightsNeeded = true;
			break;
			case 4:
				lightsNeeded = true;
			break;
			case 8:
				lightsNeeded = true;
			break;
			case 6:
				lightsNeeded = true;
			break;
			case 10:
				lightsNeeded = true;
			break;
			default:
				lightsNeeded = false;
			break;
		}

		return lightsNeeded;
	}

	public enum PowerCommands
	{
		NoCommand,
		MoreShields,
		LessShields,
		MoreEngines,
		LessEngines,
		MoreLights,
		LessLights,
		MoreWeapons,
		LessWeapons,
		FireEMP
	}

	[System.Serializable]
	public class PowerGoal
	{
		public Console desiredConsole;
		public int powerModifier;

		public bool completed;

		public PowerGoal(Console console, int powerChange)
		{
			desiredConsole = console;
			powerModifier = powerChange;
		}
	}

	public class PowerAllocation
	{
		/// <summary>
		/// Filled in order by CreateDesiredPowerAllocation; its second pass reads pairs back by
		/// index.
		/// </summary>
		public List<PowerConsolePowerPair> allocations;

		public PowerAllocation()
		{
			allocations = new List<PowerConsolePowerPair>();
		}
	}

	public class PowerConsolePowerPair
	{
		public PowerConsole console;
		public int desiredPower;//This is used to create a power allocation
		public int maxPower;//This is used only to compare the difference between power allocations

		public PowerConsolePowerPair()
		{
		}
	}

	void UNetVersion()
	{}

	/// <summary>
	/// Writes no data of its own; since something stays false, the result is the base class's dirty
	/// flag.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool something = false;
		bool baseBool = base.OnSerialize(writer, forceAll);

		return something || baseBool;
	}

	/// <summary>
	/// Reads only what the base class wrote, matching OnSerialize.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
}
