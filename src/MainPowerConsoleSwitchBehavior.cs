/*
 * Runs the submarine's three-position main power switch over the network. The local player at the
 * console sends up/down requests through their networking object, and the server spreads the
 * results to every client through SyncVars and ClientRpc calls. RpcEMP strips console power, slows
 * time, muffles audio, then turns power off (RpcDisablePower), after which the server recharges
 * the EMP in thirds. On the vessel with index 5 a meltdown timer runs down while sub power is
 * below full, sounds an alarm near the end and forces a purge that spawns hazards and later
 * resets. The switchState, meltdownAlarm and isPurging hooks store their own values, because
 * OnDeserialize hands new values only to the hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Networking;
using UnityEngine.Audio;
using System;

/// <summary>
/// Derives from Console, whose occupied, playerUsing, Engage and Disengage members this class uses
/// to track and release the player at the switch.
/// </summary>
public class MainPowerConsoleSwitchBehavior : Console {

	/// <summary>
	/// Gates input in Update. RpcEMP clears it on the server, and Update sets it back once
	/// disableTimer has run out.
	/// </summary>
	[SyncVar]
	public bool canInteract = true;
	/// <summary>
	/// Seconds before the switch can be used again after an EMP. Update counts it down on every
	/// instance, and EMPCoroutine checks it to release the console.
	/// </summary>
	public float disableTimer;
	/// <summary>
	/// Debounce of 0.2 s after each switch request, so one key press sends only one command.
	/// </summary>
	float shortInteractionsTimer;
	/// <summary>
	/// Seconds left in the current EMP sequence; EMPCoroutine loops until it reaches zero. It is
	/// set to EMPDisableTime for a self-originated EMP and to half of that otherwise.
	/// </summary>
	public float EMPTimer;
	[SerializeField]
	public float EMPDisableTime = 15.0f;

	/// <summary>
	/// Sent as a packed uint, so -1 travels as 4294967295 and is cast back to -1 on receipt.
	/// </summary>
	[SyncVar(hook = "SetSwitchSprite")]
	public int switchState;		//1 is up, 0 is middle, -1 is down
	public Sprite spriteUp;
	public Sprite spriteMiddle;
	public Sprite spriteDown;
	SpriteRenderer myRenderer;

	public AudioSource powerShutdownSound;
	public AudioSource powerStartupSound;
	public AudioMixer masterMixer;

	/// <summary>
	/// Shows EMP recharge progress through the light RPCs. On the vessel with index 5 it instead
	/// shows the meltdown proportion, which CountdownToMeltdown sets directly each frame.
	/// </summary>
	public EMPRechargeLightBehavior rechargeLight;
	/// <summary>
	/// Server-side seconds until the EMP is charged again. RpcEMP sets it to EMPRechargeTime, or
	/// EMPRechargeTime / 1.5 with the recharge upgrade (60 s becomes 40 s).
	/// </summary>
	public float rechargeTimer;
	public float EMPRechargeTime = 60.0f;

	/// <summary>
	/// Copy of meltdownTimer that the server writes once a second in ServerUpdateSyncMeltdownTimer
	/// and again when a purge resets.
	/// </summary>
	[SyncVar]
	private float syncMeltdownTimer = 90.0f;
	/// <summary>
	/// Local meltdown countdown that each instance advances in CountdownToMeltdown. Full is
	/// atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime (98 s with the defaults), and the alarm
	/// is due once it is at or below atomiqueMeltdownAlarmTime.
	/// </summary>
	private float meltdownTimer = 90.0f;
	public float atomiqueMeltdownFillTime = 90.0f;
	public float atomiqueMeltdownAlarmTime = 8.0f;

	[SyncVar] public bool EMPCharged = true;

	/// <summary>
	/// Hooked, so every client starts or stops the alarm sound when the server changes it.
	/// </summary>
	[SyncVar(hook="SetMeltdownAlarm")] private bool meltdownAlarm;

    private AtomiquePowerSoundsBehavior atomiqueSoundsHandler;

    /// <summary>
    /// True from the start of a purge until ServerResetIsPurging clears it. While set,
    /// CountdownToMeltdown stops counting down and cannot force another purge.
    /// </summary>
    [SyncVar(hook = "SetIsPurging")] public bool isPurging;
	/// <summary>
	/// Scales purge length: the reset delay is the meltdown proportion squared times this value.
	/// </summary>
	[Range(1,50)]
	public float atomiquePurgeTimeScalar = 10.0f;

	/// <summary>
	/// One-shot guards so RechargeEMP sends each light RPC only once per recharge; they are cleared
	/// when the charge completes.
	/// </summary>
	private bool setEmpty;
	private bool setOneThird;
	private bool setTwoThirds;

	public GameObject exteriorEMPPrefab;
	public GameObject meltdownHazardPrefab;
	/// <summary>
	/// RPC hash ids, assigned in the static constructor. Each CallRpc method and its InvokeRpc
	/// counterpart use the same id to match a message to its method.
	/// </summary>
	private static int kRpcRpcDisablePower;
	private static int kRpcRpcEnablePower;
	private static int kRpcRpcEMP;
	private static int kRpcRpcPurgeAtomique;
	private static int kRpcRpcSetLightsOff;
	private static int kRpcRpcSetLightsOneThird;
	private static int kRpcRpcSetLightsTwoThirds;
	private static int kRpcRpcSetLightsFull;

	void Awake () {
		// Fills the meltdown timer before any Update runs; with the defaults 90 + 8 = 98 seconds.
		meltdownTimer = atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime;
	}

	// Use this for initialization
	void Start () {
		InitializeConsole();
		myRenderer = GetComponent<SpriteRenderer>();
		// Publishes this instance through a static field on GameControllerBehavior so other code
		// can reach the switch.
		GameControllerBehavior.mainPowerConsoleSwitch = this;
	}

	public override void OnStartServer() {
		base.OnStartServer();
		// On the server, starts the once-a-second copy of meltdownTimer into its SyncVar.
		StartCoroutine(ServerUpdateSyncMeltdownTimer());
	}

	public override void OnStartClient() {
		base.OnStartClient();
		// The sound handler must be found before the hook calls below, since SetMeltdownAlarm
		// calls into it.
		atomiqueSoundsHandler = GetComponentInChildren<AtomiquePowerSoundsBehavior>();
		// OnDeserialize assigns the initial state without running hooks, so the alarm and purge
		// visuals are applied here by hand.
		SetMeltdownAlarm(meltdownAlarm);
		StartCoroutine(RunAtomicSounds());
		SetIsPurging(isPurging);
	}

	// Update is called once per frame
	void Update () {

		ListenForEngageDisengage();
		ListenForDeathOrDisconnect();

		// Input is read only on the machine whose local player occupies this console. The player
		// must also not be typing in chat, the debounce must have elapsed, and canInteract must
		// allow it.
		if(occupied && playerUsing == NetworkManagerBehavior.myLocalPlayer && ChatBoxSwitch.isChatting == false && shortInteractionsTimer <= 0 && canInteract == true) {
			ListenForPowerSwitching();
		}
		// disableTimer counts down on every instance. Once it is at or below zero, the server
		// re-enables interaction every frame, undoing the lock RpcEMP set.
		if(disableTimer > 0) {
			disableTimer -= Time.deltaTime;
		} else {
			if (isServer) {
				NetworkcanInteract = true;
			}
		}
		if(shortInteractionsTimer > 0) {
			shortInteractionsTimer -= Time.deltaTime;
		}

		// recharge EMP if purge not active
		bool atomiqueActive = GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex == 5;
		// The EMP recharges only on the server and only off the vessel with index 5. On that
		// vessel the meltdown countdown runs instead, on every instance.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer && !atomiqueActive) {
			RechargeEMP();
		}
		// countdown to meltdown when purge active
		if (atomiqueActive) {
			CountdownToMeltdown ();
		}
	}



	void FixedUpdate() {
		ListenForPlayerOverlap();
	}

	/// <summary>
	/// Maps up/down input to a requested new switch position and sends it as a command; the
	/// position changes only when the server updates switchState. Up moves -1 to 0 or 0 to 1, down
	/// moves 0 to -1, and any other press is ignored.
	/// </summary>
	void ListenForPowerSwitching() {
		if(hardInput.GetKeyDown("Up") || DPadScript.up){
				switch (switchState) {
				case -1:
					shortInteractionsTimer = 0.2f;
					NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerConsoleSwitchChange(0);
				break;
				case 0:
                        // Raising the switch from the middle is refused while AIDMBehavior.inCave
                        // is set. Otherwise it needs a charged EMP or, on the vessel with index 5,
                        // no purge in progress, so that vessel can raise it with an uncharged EMP.
                        if (!AIDMBehavior.inCave)
                        {
                            bool atomiqueActive = (GameControllerBehavior.shieldBehavior.syncVesselIndex == 5);
                            if ( EMPCharged || (atomiqueActive && !isPurging) )
                            {
                                shortInteractionsTimer = 0.2f;
                                NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerConsoleSwitchChange(1);
                            }
                        }
				break;
				case 1:
				break;
			}
		}
		if(hardInput.GetKeyDown("Down") || DPadScript.down) {
				switch (switchState) {
					case -1:
					break;
					case 0:
						shortInteractionsTimer = 0.2f;
						NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerConsoleSwitchChange(-1);
					break;
					case 1:
					break;
				}
		}
	}

	/// <summary>
	/// Runs on the server each frame while the switch is in the middle. Thresholds use
	/// EMPRechargeTime, not the upgraded time: with 60 s the timer passes 40.02 and 19.98 to light
	/// one and two thirds, and at zero the lights go full. An upgraded 40 s timer starts already
	/// below 40.02, so one third lights on the first frame.
	/// </summary>
	void RechargeEMP() {
			if (switchState == 0) {
				if (rechargeTimer > 0.0f) {
								rechargeTimer -= Time.deltaTime;
								float actualRechargeTime = EMPRechargeTime;
								if (GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.EMPRechargeUpgrade == true) {
										actualRechargeTime = EMPRechargeTime / 1.5f;
								}
								if (rechargeTimer > EMPRechargeTime * 0.667f) {
								} else if (rechargeTimer > EMPRechargeTime * 0.333f) {
										if (!setOneThird) {
												CallRpcSetLightsOneThird ();
												setOneThird = true;
										}
								} else {
										if (!setTwoThirds) {
												CallRpcSetLightsTwoThirds ();
												setTwoThirds = true;
										}
								}
						} else {
								// Completion runs only once: it sets EMPCharged and clears the
								// stage guards for the next recharge cycle.
								if (!EMPCharged) {
										NetworkEMPCharged = true;
										CallRpcSetLightsFull ();
										setEmpty = false;
										setOneThird = false;
										setTwoThirds = false;
								}
						}
			}
	}

	/// <summary>
	/// Called every frame on every instance on the vessel with index 5. The timer drops only while
	/// subPower is below 4 and the switch is in the middle; otherwise it climbs back by one second
	/// per second until full.
	/// </summary>
	void CountdownToMeltdown() {
		if (GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.subPower < 4 && switchState == 0) { //timer only goes down if ship power is not full and main power switch is on
			if (meltdownTimer > 0) {
					// timer fills up more quickly if less systems are powered
					if (!isPurging) {
						// With subPower 2 the multiplier is 0.5, so the timer falls 1.5 s per
						// second and a full 98 s timer empties in about 65 s.
						float multiplier = ((float)(4 - GameControllerBehavior.subStats.subPower)) / 4.0f; // 0.25 if 3 systems powered, 0.5 if 2 powered, 0.75 if 1 powered, 1.0 if 0 powered
						meltdownTimer -= Time.deltaTime * multiplier * 3;
						float percentAlarm = ProportionToMeltdownAlarm();
						// Shakes start only past 80% and only once the previous shake has nearly
						// ended (shakeTime at most 0.05), which spaces them out.
						if (percentAlarm > 0.8f && GameControllerBehavior.interiorCameraFollower != null && GameControllerBehavior.exteriorCameraFollower != null && GameControllerBehavior.interiorCameraFollower.shakeTime <= 0.05f) {
							// shake cameras more frequently as timer nears end
							if (percentAlarm > 0.95f) {
								GameControllerBehavior.interiorCameraFollower.Shake();
								GameControllerBehavior.exteriorCameraFollower.Shake();
							} else if ( percentAlarm > 0.9f ){
								GameControllerBehavior.interiorCameraFollower.ShakeGentle();
								GameControllerBehavior.exteriorCameraFollower.ShakeGentle();
							} else {
								GameControllerBehavior.interiorCameraFollower.ShakeVeryGentle();
								GameControllerBehavior.exteriorCameraFollower.ShakeVeryGentle();
							}
						}
					}
			}else if(isServer && !isPurging) {
				NetworkisPurging = true;
				CallRpcEMP(true);
				float resetDelay = (Mathf.Pow(ProportionToMeltdownAlarm(), 2f) * atomiquePurgeTimeScalar) / (atomiqueMeltdownFillTime) * atomiqueMeltdownFillTime;
				StartCoroutine(ServerResetIsPurging(resetDelay));
			}
		} else {
			if (meltdownTimer < atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime) {
				meltdownTimer += Time.deltaTime;
			}
		}
		// During a purge the timer moves toward full by a Time.deltaTime fraction of the remaining
		// gap each frame, so it slows near full. ServerResetIsPurging later sets the exact full
		// value.
		if (isPurging && meltdownTimer < atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime) {
            meltdownTimer = Mathf.Lerp(meltdownTimer, atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime, Time.deltaTime);
        }

		// Light bands by proportion: below 0.3 empty, below 0.6 one third, below 0.9 two thirds,
		// otherwise full. They are set locally each frame, not through the light RPCs.
		float proportion = ProportionToMeltdownAlarm();

		if (proportion < 0.3f) {
			rechargeLight.SetEmpty ();
		} else if (proportion < 0.6f) {
			rechargeLight.SetOneThird ();
		} else if (proportion < 0.9f) {
			rechargeLight.SetTwoThirds ();
		} else if (proportion >= 0.9f) {
			rechargeLight.SetFull ();
		}

		// Only the server decides the alarm. With the defaults it turns on at a timer of 8 s
		// (proportion about 0.92), logs once each time it turns on, and turns off when the timer
		// climbs back above 8 s.
		if(isServer) {
			if(meltdownTimer <= atomiqueMeltdownAlarmTime) {
				if (!meltdownAlarm) {
					NetworkmeltdownAlarm = true;
					GameControllerBehavior.activityLog.AddLog ("IMPENDING MELTDOWN!", Color.green, 10);
				}
			} else {
				if (meltdownAlarm) {
					NetworkmeltdownAlarm = false;
				}
			}
		}
	}

	/// <summary>
	/// After the delay, clears the purge flag and shield invincibility and refills the meltdown
	/// timer. It pushes the full value to syncMeltdownTimer at once rather than waiting for the
	/// next one-second copy.
	/// </summary>
	IEnumerator ServerResetIsPurging(float timeToReset) {
		yield return new WaitForSeconds(timeToReset);
		NetworkisPurging = false;
		GameControllerBehavior.shieldBehavior.NetworkisInvincible = false;
		meltdownTimer = atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime;
		NetworksyncMeltdownTimer = meltdownTimer;
	}

	/// <summary>
	/// Hook for switchState; clients get the new value only through this call, so it stores the
	/// value itself. On the server the NetworkswitchState setter stores it after calling here, so
	/// the store is skipped there. Then it picks the sprite for -1, 0 or 1, logging an error for a
	/// missing renderer or sprite or any other value.
	/// </summary>
	void SetSwitchSprite(int newValue) {
		if (!isServer) {
			NetworkswitchState = newValue;
		}
		if (myRenderer != null) {
			switch (newValue) {
			case 0:
				if (spriteMiddle != null) {
					myRenderer.sprite = spriteMiddle;
				} else {
					Debug.LogError ("Sprite spriteMiddle was null when running SyncVar hook MainPowerConsoleSwitchBehavior.SetSwitchSprite()");
				}
				break;
			case 1:
				if (spriteUp != null) {
					myRenderer.sprite = spriteUp;
				} else {
					Debug.LogError ("Sprite spriteUp was null when running SyncVar hook MainPowerConsoleSwitchBehavior.SetSwitchSprite()");
				}
				break;
			case -1:
				if (spriteDown != null) {
					myRenderer.sprite = spriteDown;
				} else {
					Debug.LogError ("Sprite spriteDown was null when running SyncVar hook MainPowerConsoleSwitchBehavior.SetSwitchSprite()");
				}
				break;
			default:
				Debug.LogError ("Tried to set main power console switch state to a value that is not -1, 0, or 1");
				break;
			}
		} else {
			Debug.LogError ("SpriteRenderer myRenderer was null when running SyncVar hook MainPowerConsoleSwitchBehavior.SetSwitchSprite()");
		}
	}

	/// <summary>
	/// Runs on every client, host included. The server part turns the main power console off, moves
	/// the switch down and strips overcharge. Every instance then zeroes subsystem power, drops
	/// players from power consoles, sets subPower to 0, stops console animations and plays the
	/// shutdown sound.
	/// </summary>
	[ClientRpc]
	public void RpcDisablePower() {
		if (isServer) {
			if (GameControllerBehavior.mainPowerConsole != null) {
				GameControllerBehavior.mainPowerConsole.NetworkpowerOn = false;
			} else {
				Debug.LogError ("GameControllerBehavior.mainPowerConsole was null when running MainPowerConsoleSwitchBehavior.RpcDisablePower()");
			}
			NetworkswitchState = -1;
			RemoveAllOverchargePower ();
		}

        RemoveAllPowerFromConsoles ();
		KickAllPlayersOffPowerConsoles ();

		if (GameControllerBehavior.subStats != null) {
			GameControllerBehavior.subStats.NetworksubPower = 0;
		} else {
			Debug.LogError ("GameControllerBehavior.subStats was null when running MainPowerConsoleSwitchBehavior.RpcDisablePower()");
		}
		if (GameControllerBehavior.mainPowerConsole != null) {
			GameControllerBehavior.mainPowerConsole.StopAnimations ();
		} else {
			Debug.LogError ("GameControllerBehavior.mainPowerConsole was null when running MainPowerConsoleSwitchBehavior.RpcDisablePower()");
		}
		if (powerShutdownSound != null) {
			powerShutdownSound.Play ();
		} else {
			Debug.LogError ("AudioSource powerShutdownSound was null when running MainPowerConsoleSwitchBehavior.RpcDisablePower()");
		}
	}

	/// <summary>
	/// Setting subPower to 4 on the server also halts the meltdown countdown, which runs only while
	/// subPower is below 4. ReturnAllOverchargePower and DisengageAllPowerConsoles do nothing while
	/// AIDMBehavior.inCave is set.
	/// </summary>
	[ClientRpc]
	public void RpcEnablePower() {
		if (isServer) {
			if (GameControllerBehavior.mainPowerConsole != null) {
				GameControllerBehavior.mainPowerConsole.NetworkpowerOn = true;
			} else {
				Debug.LogError ("GameControllerBehavior.mainPowerConsole was null when running MainPowerConsoleSwitchBehavior.RpcEnablePower()");
			}
			if (GameControllerBehavior.subStats != null) {
				GameControllerBehavior.subStats.NetworksubPower = 4;
			} else {
				Debug.LogError ("GameControllerBehavior.subStats was null when running MainPowerConsoleSwitchBehavior.RpcEnablePower()");
			}
			NetworkswitchState = 0;
			ReturnAllOverchargePower ();
		}

		DisengageAllPowerConsoles ();
		if (GameControllerBehavior.mainPowerConsole != null) {
			GameControllerBehavior.mainPowerConsole.ResumeAnimations ();
		} else {
			Debug.LogError ("GameControllerBehavior.mainPowerConsole was null when running MainPowerConsoleSwitchBehavior.RpcEnablePower()");
		}
		if (powerStartupSound != null) {
			powerStartupSound.Play ();
		} else {
			Debug.LogError ("AudioSource powerStartupSound was null when running MainPowerConsoleSwitchBehavior.RpcEnablePower()");
		}
	}

	/// <summary>
	/// Runs on every client. With originatesFromSelf true the EMP spends the charge, spawns the
	/// exterior EMP, kills grabbers, and gets the full disable time, slow motion and a larger light
	/// swing. With false it gets half the disable time and only static, shakes and a smaller swing.
	/// </summary>
	[ClientRpc]
	public void RpcEMP(bool originatesFromSelf) {

		bool atomiqueActive = GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex == 5;

		// On the vessel with index 5 the EMP also acts as a purge: the server marks purging and
		// starts spawning meltdown hazards, and every client plays the blast.
		if (atomiqueActive) {
			// purge sequence
			if (isServer) {
				NetworkisPurging = true;
				ServerOnlyAtomicMeltdown ();
			}
            atomiqueSoundsHandler.PlayMeltdownBlast();
        }

		// The server pushes the switch up and locks interaction until disableTimer expires in
		// Update.
		if (isServer) {
			NetworkswitchState = 1;
			NetworkcanInteract = false;

			if (originatesFromSelf) {
				// Recharge starts at 60 s by default, or 40 s with the upgrade. The lights drop to
				// empty and RechargeEMP fills them back in stages.
				rechargeTimer = EMPRechargeTime;
				if (GameControllerBehavior.subStats != null) {
					if (GameControllerBehavior.subStats.EMPRechargeUpgrade == true) {
						rechargeTimer /= 1.5f;
					}
				}
				NetworkEMPCharged = false;
				CallRpcSetLightsOff ();
			}

			// The exterior EMP object and the grabber kills apply only to a self EMP off the
			// vessel with index 5.
			if (originatesFromSelf && !atomiqueActive) {
				if (exteriorEMPPrefab != null) {
					if (GameControllerBehavior.submarine != null) {
						GameObject newEMP = Instantiate (exteriorEMPPrefab, GameControllerBehavior.submarine.transform.position, Quaternion.identity);
						NetworkServer.Spawn (newEMP);
					} else {
						Debug.LogError ("GameControllerBehavior.submarine was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
					}
				} else {
					Debug.LogError ("Prefab exteriorEMPPrefab was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
				}

				if (GameControllerBehavior.subStats != null) {
					ServerKillAnythingGrabbingSub ();
				} else {
					Debug.LogError ("GameControllerBehavior.subStats was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
				}
			}
		}

		// if local player is inside a power console, kick them out because EMP shorted out the menu
		if (playerUsing != null && NetworkManagerBehavior.myLocalPlayer != null) {
			if (playerUsing == NetworkManagerBehavior.myLocalPlayer) {
				NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter> ().SetOnConsole (false);
			}
		}

		// move everyone out of power console menus
		StartCoroutine(WaitThenKickAllPlayersOffConsole());


		// Subsystem and weapons power are zeroed at once on every instance, while players leave
		// the console menus two frames later.
		RemoveAllPowerFromConsoles ();

		if (originatesFromSelf) {
			// Self EMP: a 15 s sequence by default, with the switch lock halved to 7.5 s by the
			// recharge upgrade. It also brightens and swings the lights and shakes both cameras.
			EMPTimer = EMPDisableTime;
			disableTimer = EMPDisableTime;

			if (GameControllerBehavior.subStats != null) {
				if (GameControllerBehavior.subStats.EMPRechargeUpgrade == true) {
					disableTimer /= 2.0f;
				}
			}

			if (GameControllerBehavior.mainPowerConsole != null) {
				GameControllerBehavior.mainPowerConsole.SpeedUpAnimations ();
				GameControllerBehavior.mainPowerConsole.ActivateEMPStatic ();
			} else {
				Debug.LogError ("GameControllerBehavior.mainPowerConsole was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
			}

			// The light effects are wrapped so a failure there is logged and the rest of the EMP
			// still runs.
			try {
				GameControllerBehavior.subInteriorLightsManager.StartCoroutine(GameControllerBehavior.subInteriorLightsManager.MakeLightsBrighter());
				GameControllerBehavior.subInteriorLightsManager.SwingAllLights(80);
			} catch (Exception) {
				Debug.LogError("Threw exception when trying to brighten/swing lights in MainPowerConsoleSwitchBehavior.RpcEMP");
			}
			if (GameControllerBehavior.interiorCameraFollower != null) {
				GameControllerBehavior.interiorCameraFollower.ShakeGentle ();
			} else {
				Debug.LogError ("GameControllerBehavior.interiorCameraFollower was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
			}
			if (GameControllerBehavior.exteriorCameraFollower != null) {
				GameControllerBehavior.exteriorCameraFollower.ShakeGentle ();
			} else {
				Debug.LogError ("GameControllerBehavior.exteriorCameraFollower was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
			}
		} else {
			// Both timers get half of EMPDisableTime (7.5 s by default), with a smaller light
			// swing and no brightening.
			EMPTimer = EMPDisableTime / 2.0f;
			disableTimer = EMPTimer;
			if (GameControllerBehavior.mainPowerConsole != null) {
				GameControllerBehavior.mainPowerConsole.ActivateEMPStatic ();
			} else {
				Debug.LogError ("GameControllerBehavior.mainPowerConsole was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
			}
			try {
				GameControllerBehavior.subInteriorLightsManager.SwingAllLights(40);
			} catch (Exception) {
				Debug.LogError("Threw exception when trying to brighten/swing lights in MainPowerConsoleSwitchBehavior.RpcEMP()");
			}
			if (GameControllerBehavior.interiorCameraFollower != null) {
				GameControllerBehavior.interiorCameraFollower.ShakeGentle ();
			} else {
				Debug.LogError ("GameControllerBehavior.interiorCameraFollower was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
			}
			if (GameControllerBehavior.exteriorCameraFollower != null) {
				GameControllerBehavior.exteriorCameraFollower.ShakeGentle ();
			} else {
				Debug.LogError ("GameControllerBehavior.exteriorCameraFollower was null when running MainPowerConsoleSwitchBehavior.RpcEMP()");
			}
		}

		// The coroutine drives slow motion, the audio muffle, the power-down and the release of
		// the console over EMPTimer.
		StartCoroutine (EMPCoroutine (originatesFromSelf));
	}

	/// <summary>
	/// Acts only while subStats reports the sub as grabbed. Injected objects that have both a body
	/// and a break part, and whose body health does not ignore EMP, take 1000 damage. The root
	/// enemy of each grabbing section, if it does not ignore EMP, takes 10000. Both searches scan
	/// the whole scene.
	/// </summary>
	void ServerKillAnythingGrabbingSub() {
		if (GameControllerBehavior.subStats.subIsBeingGrabbed) {
			InjectedObjectBehavior[] hazards = FindObjectsOfType<InjectedObjectBehavior> ();
			if (hazards.Length > 0) {
				foreach (InjectedObjectBehavior hazard in hazards) {
					if (hazard.myBody != null && hazard.myBreak != null) {
						ExteriorEnemyHealth EEHealth = hazard.myBody.GetComponent<ExteriorEnemyHealth>();
						if (EEHealth != null) {
							if (!EEHealth.ignoreEMP) {
								hazard.GetComponent<InteriorEnemyDamageController> ().ApplyDamage (1000, isServer, hazard.transform.position, gameObject, false);
							}
						}
					}
				}
			}

			ExteriorEnemyGrabInjectBehavior[] doorSections = FindObjectsOfType<ExteriorEnemyGrabInjectBehavior> ();
			if (doorSections.Length > 0) {
				foreach (ExteriorEnemyGrabInjectBehavior section in doorSections) {
					if (section.grabbing) {
						ExteriorEnemyHealth EEHealth = section.grabberRootParent.GetComponent<ExteriorEnemyHealth> ();
						if (EEHealth != null) {
							if (!EEHealth.ignoreEMP) {
								EEHealth.ApplyDamage (10000, isServer, section.grabberRootParent.transform.position, gameObject, false);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits two frames, then re-engages this switch with its own GameObject. It then applies the
	/// same Disengage/Engage pair to each power console.
	/// </summary>
	IEnumerator WaitThenKickAllPlayersOffConsole () {
		yield return null;
		yield return null;
		Disengage();
		Engage (gameObject);
		KickAllPlayersOffPowerConsoles ();
	}

	/// <summary>
	/// Loops once per frame until EMPTimer reaches zero. EMPTimer falls by scaled Time.deltaTime,
	/// so slowing timeScale also stretches the sequence in real time. useDisableTime keeps the
	/// starting length to mark the slow phase: with 15 s and the default 2.5 s, that is while
	/// EMPTimer is at least 12.5.
	/// </summary>
	IEnumerator EMPCoroutine(bool originatesFromSelf) {
		float useDisableTime = EMPTimer;
		bool freedSelf = false;
		bool flippedPowerSwitchDown = false;
		while(EMPTimer > 0) {
			EMPTimer -= Time.deltaTime;
			float slowmoTime = 2.5f;
			// On the vessel with index 5 the slow phase shortens to 1 s, and vent and purge
			// particles are played every frame of the sequence.
			if (GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex == 5) {
				slowmoTime = 1f;
				PlayVentParticles ();
				PlayPurgeParticles ();
			}
			if (EMPTimer >= useDisableTime - slowmoTime) {
				if (originatesFromSelf) {
					// Only a self EMP bends time and audio: time eases toward half speed and the
					// master low-pass cutoff toward 200.
					Time.timeScale = Mathf.Lerp (Time.timeScale, 0.5f, Time.deltaTime * 2);

					if (masterMixer != null) {
						float masterMixerLP;
						masterMixer.GetFloat ("MasterLPCutoff", out masterMixerLP);
						masterMixerLP = Mathf.Lerp (masterMixerLP, 200, Time.deltaTime * 8);
						masterMixer.SetFloat ("MasterLPCutoff", masterMixerLP);
					} else {
						Debug.LogError ("AudioMixer masterMixer was null when running MainPowerConsoleSwitchBehavior.EMPCoroutine()");
					}
				}
			} else {
				if (originatesFromSelf) {
					// After the slow phase, time eases back toward normal speed and the cutoff
					// toward 22000.
					Time.timeScale = Mathf.Lerp (Time.timeScale, 1, Time.deltaTime);

					if (masterMixer != null) {
						float masterMixerLP;
						masterMixer.GetFloat ("MasterLPCutoff", out masterMixerLP);
						masterMixerLP = Mathf.Lerp (masterMixerLP, 22000, Time.deltaTime * 2);
						masterMixer.SetFloat ("MasterLPCutoff", masterMixerLP);
					} else {
						Debug.LogError ("AudioMixer masterMixer was null when running MainPowerConsoleSwitchBehavior.EMPCoroutine()");
					}
				}

				// Once per EMP the server turns power off, unless the switch is already down.
				if (isServer && switchState != -1 && flippedPowerSwitchDown == false) {
					CallRpcDisablePower ();
					flippedPowerSwitchDown = true;
				}

				// The console is released once, as soon as disableTimer (counted down in Update)
				// runs out, and the EMP static stops at the same moment.
				if (disableTimer <= 0 && freedSelf == false) {
					freedSelf = true;
					Disengage ();
					if (GameControllerBehavior.mainPowerConsole != null) {
						GameControllerBehavior.mainPowerConsole.DeactivateEMPStatic ();
					}
				}
			}
			yield return null;
		}
		// Lerping never lands exactly on the target, so the final values are set outright when the
		// loop ends.
		if (originatesFromSelf) {
			Time.timeScale = 1;
			if (masterMixer != null) {
				masterMixer.SetFloat ("MasterLPCutoff", 22000);
			} else {
				Debug.LogError ("AudioMixer masterMixer was null when running MainPowerConsoleSwitchBehavior.EMPCoroutine()");
			}
		}
		// If disableTimer outlasted EMPTimer, the console is released here instead.
		if (freedSelf == false) {
			Disengage ();
			freedSelf = true;
			if (GameControllerBehavior.mainPowerConsole != null) {
				GameControllerBehavior.mainPowerConsole.DeactivateEMPStatic ();
			}
		}
	}

	/// <summary>
	/// Does nothing while AIDMBehavior.inCave is set. Otherwise each power console is disengaged
	/// and engaged with its own GameObject. If the local player was using one, their character is
	/// taken off the console first.
	/// </summary>
	void KickAllPlayersOffPowerConsoles() {
		Console[] consoles = FindObjectsOfType<PowerConsole> ();
		if (AIDMBehavior.inCave == false) {
			foreach (PowerConsole console in consoles) {
				if (NetworkManagerBehavior.myLocalPlayer != null) {
					if (console.playerUsing == NetworkManagerBehavior.myLocalPlayer) {
						NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter> ().SetOnConsole (false);
					}
				}
				console.Disengage ();
				console.Engage (console.gameObject);
			}
		}
	}

	/// <summary>
	/// Runs on every client: it plays the purge blast, resets this switch's engagement, sets the
	/// nose light animator and plays particles. The server then marks purging, raises the switch,
	/// schedules the reset, makes the shield invincible and logs the purge. It kills grabbers only
	/// at a proportion of 0.3 or more. With scalar 10, proportion 0.5 gives a 2.5 s purge and 0.3
	/// gives 0.9 s.
	/// </summary>
	[ClientRpc]
	public void RpcPurgeAtomique() {

		// play sound effect
        atomiqueSoundsHandler.PlayPurgeBlast();

        Disengage ();
		Engage (gameObject);

		// light overlay on nose of sub
		if (GameControllerBehavior.submarine != null) {
			GameObject noseLightObject = GameControllerBehavior.submarine.transform.Find ("NoseLights").gameObject;
			if (noseLightObject != null) {
				Animator noseLightAnimator = noseLightObject.GetComponent<Animator> ();
				if (noseLightAnimator != null) {
					noseLightAnimator.SetBool("isPurging", true);
				}
			}
			PlayVentParticles ();
			PlayPurgeParticles ();
		}


		if (isServer) {
			NetworkisPurging = true;

			NetworkswitchState = 1;


			// reset meltdown timer after delay
			float resetDelay = (Mathf.Pow(ProportionToMeltdownAlarm(), 2f) * atomiquePurgeTimeScalar) / (atomiqueMeltdownFillTime) * atomiqueMeltdownFillTime;
			StartCoroutine (ServerResetIsPurging (resetDelay));

			GameControllerBehavior.shieldBehavior.NetworkisInvincible = true;
			GameControllerBehavior.activityLog.AddLog ("PURGE ACTIVATED!", Color.green, 10);


			// destroy exogorths attached to ship
			if ( ProportionToMeltdownAlarm() >= 0.3f) {
				ServerKillAnythingGrabbingSub ();
			}

			StartCoroutine (ServerReturnSwitchAfterPurge ());
		}
	}

	/// <summary>
	/// Returns the switch to the middle and releases it 2 s after a purge, whether or not
	/// ServerResetIsPurging has run yet.
	/// </summary>
	IEnumerator ServerReturnSwitchAfterPurge () {
		yield return new WaitForSeconds (2.0f);
		NetworkswitchState = 0;
		Disengage ();
	}

	/// <summary>
	/// Server-side entry for hazard spawning, started from RpcEMP on the vessel with index 5.
	/// </summary>
	void ServerOnlyAtomicMeltdown () {

		StartCoroutine (ServerCreateMeltdownHazards ());
	}

	/// <summary>
	/// Spawns meltdown hazards at random spots in objects tagged BreakZone, spacing them further
	/// apart as it goes. totalFilled starts at 1 and grows by each wait until it reaches 15, so the
	/// waits add up to about 14 s of scaled time.
	/// </summary>
	IEnumerator ServerCreateMeltdownHazards() {
		float totalFillTime = 15;
		float fillSpeed = 1;
		float totalFilled = fillSpeed;

		GameObject[] breakZones = GameObject.FindGameObjectsWithTag ("BreakZone");

		// create hazards in random places in the break zones
		while (totalFilled < totalFillTime) {
			int index = UnityEngine.Random.Range (0, breakZones.Length);
			GameObject breakZone = breakZones [index];

			BoxCollider2D breakZoneColl = breakZone.GetComponent<BoxCollider2D> ();
			float minX = breakZoneColl.bounds.min.x;
			float minY = breakZoneColl.bounds.min.y;
			float maxX = breakZoneColl.bounds.max.x;
			float maxY = breakZoneColl.bounds.max.y;
			float zoneWidth = maxX - minX;
			float zoneHeight = maxY - minY;			// randomize so they don't spawn near the edges of colliders
			// Positions keep a 20% margin from each side of the zone's collider bounds, so only
			// the inner 60% of each axis is used.
			float randomX = UnityEngine.Random.Range (minX + 0.2f * zoneWidth, maxX - 0.2f * zoneWidth);
			float randomY = UnityEngine.Random.Range (minY + 0.2f * zoneHeight, maxY - 0.2f * zoneHeight);
			Vector3 randomPos = new Vector3 (randomX, randomY, 0);

			GameObject newMeltdownHazard = Instantiate (meltdownHazardPrefab, randomPos, Quaternion.identity) as GameObject;
			NetworkServer.Spawn (newMeltdownHazard);


			// Each wait is drawn between filled/15 and twice that, then clamped to at least 0.1 s
			// and at most the time left. At filled 1 the range is about 0.067 to 0.133, often
			// raised to 0.1; at filled 10 it is about 0.67 to 1.33 s.
			float waitSeconds = fillSpeed * (totalFilled / totalFillTime);
			float randomBuffer = waitSeconds * 2;
			float moddedRandomBuffer = Mathf.Clamp (UnityEngine.Random.Range(waitSeconds, randomBuffer), 0.1f, totalFillTime - (totalFilled));
			totalFilled += moddedRandomBuffer;

			yield return new WaitForSeconds(moddedRandomBuffer);
		}
	}

	/// <summary>
	/// Finds the first cave that reports being currently occupied and returns true only if that
	/// cave disables the engine on entry. No such cave, or a cave without that flag, gives false.
	/// </summary>
	bool InMudGiantCave() {
		CaveBehavior[] allCaves = FindObjectsOfType<CaveBehavior> ();
		CaveBehavior myCave = null;
		foreach (CaveBehavior cave in allCaves) {
			if (cave.currentlyInThisCave) {
				myCave = cave;
				break;
			}
		}
		if (myCave != null) {
			// is actually in a cave (as opposed to falling into pit out of signal radius)
			if (myCave.disableEngineOnEnter) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Zeroes the four subsystem power levels in subStats and the power amount of each weapons
	/// power console in the scene.
	/// </summary>
	void RemoveAllPowerFromConsoles() {
		if (GameControllerBehavior.subStats != null) {
			GameControllerBehavior.subStats.NetworksubEnginePower = 0;
			GameControllerBehavior.subStats.NetworksubLightsPower = 0;
			GameControllerBehavior.subStats.NetworksubShieldsPower = 0;
			GameControllerBehavior.subStats.NetworksubWeaponsPower = 0;
		} else {
			Debug.LogError ("GameControllerBehavior.subStats was null when running MainPowerConsoleSwitchBehavior.RemoveAllPowerFromConsoles()");
		}

		WeaponsPowerConsoleBehavior[] weaponsConsoles = FindObjectsOfType<WeaponsPowerConsoleBehavior> ();
		foreach (WeaponsPowerConsoleBehavior weaponsConsole in weaponsConsoles) {
			weaponsConsole.NetworkpowerAmount = 0;
		}
	}


	/// <summary>
	/// Unlike KickAllPlayersOffPowerConsoles, only disengages. It is likewise skipped while
	/// AIDMBehavior.inCave is set.
	/// </summary>
	void DisengageAllPowerConsoles() {
		Console[] consoles = FindObjectsOfType<PowerConsole> ();
		if (AIDMBehavior.inCave == false) {
			foreach (PowerConsole console in consoles) {
				console.Disengage ();
			}
		}
	}

	/// <summary>
	/// Calls RemoveOverchargePower on each power console overChargeCount times. This runs even
	/// while AIDMBehavior.inCave is set.
	/// </summary>
	void RemoveAllOverchargePower() {
		PowerConsole[] allPowerConsoles = FindObjectsOfType<PowerConsole> ();
		foreach (PowerConsole powerConsole in allPowerConsoles) {
			if (powerConsole.overChargeCount > 0) {
				for (int i = 0; i < powerConsole.overChargeCount; i++) {
					powerConsole.RemoveOverchargePower ();
				}
			}
		}
	}

	/// <summary>
	/// Counterpart of RemoveAllOverchargePower that calls AddOverchargePower instead, and is
	/// skipped while AIDMBehavior.inCave is set.
	/// </summary>
	void ReturnAllOverchargePower() {
		if (AIDMBehavior.inCave == false) {
			PowerConsole[] allPowerConsoles = FindObjectsOfType<PowerConsole> ();
			foreach (PowerConsole powerConsole in allPowerConsoles) {
				if (powerConsole.overChargeCount > 0) {
					for (int i = 0; i < powerConsole.overChargeCount; i++) {
						powerConsole.AddOverchargePower ();
					}
				}
			}
		}
	}

	[ClientRpc]
	public void RpcSetLightsOff() {
		if (rechargeLight != null) {
			rechargeLight.SetEmpty ();
		} else {
			Debug.LogError ("EMPRechargeLightBehavior rechargeLight was null when running MainPowerConsoleSwitchBehavior.RpcSetLightsOff()");
		}
	}

	[ClientRpc]
	public void RpcSetLightsOneThird() {
		if (rechargeLight != null) {
			rechargeLight.SetOneThird ();
		} else {
			Debug.LogError ("EMPRechargeLightBehavior rechargeLight was null when running MainPowerConsoleSwitchBehavior.RpcSetLightsOneThird()");
		}
	}

	[ClientRpc]
	public void RpcSetLightsTwoThirds() {
		if (rechargeLight != null) {
			rechargeLight.SetTwoThirds ();
		} else {
			Debug.LogError ("EMPRechargeLightBehavior rechargeLight was null when running MainPowerConsoleSwitchBehavior.RpcSetLightsTwoThirds()");
		}
	}

	[ClientRpc]
	public void RpcSetLightsFull() {
		if (rechargeLight != null) {
			rechargeLight.SetFull ();
		} else {
			Debug.LogError ("EMPRechargeLightBehavior rechargeLight was null when running MainPowerConsoleSwitchBehavior.RpcSetLightsFull()");
		}
	}

	/// <summary>
	/// Waits 2 s, then copies meltdownTimer into syncMeltdownTimer every second for as long as this
	/// instance is the server.
	/// </summary>
	IEnumerator ServerUpdateSyncMeltdownTimer() {
		yield return new WaitForSeconds (2);
		while (isServer == true) {
			NetworksyncMeltdownTimer = meltdownTimer;
			yield return new WaitForSeconds (1);
		}
	}

	/// <summary>
	/// Hook for meltdownAlarm: it stores the value and starts or stops the alarm sound. On a host
	/// the store re-enters the NetworkmeltdownAlarm setter with syncVarHookGuard set, so the hook
	/// is not called again and recursion stops after one level.
	/// </summary>
	void SetMeltdownAlarm(bool newVal) {
		NetworkmeltdownAlarm = newVal;
		if (newVal) {
				atomiqueSoundsHandler.PlayAlarm ();
		} else {
				atomiqueSoundsHandler.StopAlarm ();
		}
	}

	/// <summary>
	/// Checks the vessel index only after 2 s plus one frame, then starts the atomique sounds on
	/// the vessel with index 5.
	/// </summary>
	IEnumerator RunAtomicSounds () {
		yield return new WaitForSeconds (2);
		yield return null;
		if (GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex == 5) {
            atomiqueSoundsHandler.StartRunningAtomiqueSounds ();
		}
	}

	/// <summary>
	/// Hook for isPurging: it stores the value, and when a purge ends on the vessel with index 5 it
	/// turns the nose light animator's isPurging off. Turning it on happens in RpcPurgeAtomique,
	/// not here.
	/// </summary>
	void SetIsPurging(bool newVal) {
		NetworkisPurging = newVal;
		if (GameControllerBehavior.submarine != null && GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex == 5 && newVal == false) {
			GameObject noseLightObject = GameControllerBehavior.submarine.transform.Find ("NoseLights").gameObject;
			if (noseLightObject != null) {
				Animator noseLightAnimator = noseLightObject.GetComponent<Animator> ();
				if (noseLightAnimator != null) {
					noseLightAnimator.SetBool("isPurging", newVal);
				}
			}
		}
	}

	/// <summary>
	/// Gives 0 when the meltdown timer is full, 1 when it is empty, and more than 1 if it has gone
	/// negative. With the defaults, a timer of 49 gives (98 − 49) / 98 = 0.5.
	/// </summary>
	public float ProportionToMeltdownAlarm() {
		return ( (atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime) - meltdownTimer) / (atomiqueMeltdownFillTime + atomiqueMeltdownAlarmTime);
	}

	/// <summary>
	/// Looks up the submarine's VentParticles child by name and plays its particle system;
	/// PlayPurgeParticles does the same with PurgeParticles.
	/// </summary>
	void PlayVentParticles () {
		if (GameControllerBehavior.submarine != null) {
			GameObject ventParticlesGO = GameControllerBehavior.submarine.transform.Find ("VentParticles").gameObject;
			if (ventParticlesGO != null) {
				ParticleSystem ventParticles = ventParticlesGO.GetComponent<ParticleSystem>();
				if (ventParticles != null) {
					ventParticles.Play ();
				}
			}
		}
	}
	void PlayPurgeParticles () {
		if (GameControllerBehavior.submarine != null) {
			GameObject purgeParticlesGO = GameControllerBehavior.submarine.transform.Find ("PurgeParticles").gameObject;
			if (purgeParticlesGO != null) {
				ParticleSystem purgeParticles = purgeParticlesGO.GetComponent<ParticleSystem>();
				if (purgeParticles != null) {
					purgeParticles.Play ();
				}
			}
		}
	}

	private void UNetVersion()
	{
	}

	/// <summary>
	/// The setter goes through SetSyncVar with dirty bit 4 so the change reaches clients at the
	/// next serialization; there is no hook.
	/// </summary>
	public bool NetworkcanInteract
	{
		get
		{
			return canInteract;
		}
		set
		{
			SetSyncVar(value, ref canInteract, 4u);
		}
	}

	/// <summary>
	/// On a host the hook runs first, guarded against re-entry by syncVarHookGuard, then SetSyncVar
	/// stores the value and marks bit 8. NetworkmeltdownAlarm (bit 64) and NetworkisPurging (bit
	/// 128) follow the same pattern.
	/// </summary>
	public int NetworkswitchState
	{
		get
		{
			return switchState;
		}
		set
		{
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SetSwitchSprite(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(value, ref switchState, 8u);
		}
	}

	/// <summary>
	/// Dirty bit 16, no hook.
	/// </summary>
	public float NetworksyncMeltdownTimer
	{
		get
		{
			return syncMeltdownTimer;
		}
		set
		{
			SetSyncVar(value, ref syncMeltdownTimer, 16u);
		}
	}

	/// <summary>
	/// Dirty bit 32, no hook; clients read EMPCharged directly in ListenForPowerSwitching.
	/// </summary>
	public bool NetworkEMPCharged
	{
		get
		{
			return EMPCharged;
		}
		set
		{
			SetSyncVar(value, ref EMPCharged, 32u);
		}
	}

	public bool NetworkmeltdownAlarm
	{
		get
		{
			return meltdownAlarm;
		}
		set
		{
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SetMeltdownAlarm(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(value, ref meltdownAlarm, 64u);
		}
	}

	public bool NetworkisPurging
	{
		get
		{
			return isPurging;
		}
		set
		{
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SetIsPurging(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(value, ref isPurging, 128u);
		}
	}

	/// <summary>
	/// Receiving side of an RPC, looked up by its hash id. It logs an error when no client is
	/// active and otherwise calls the RPC method on the target instance. The RpcEMP version reads
	/// the bool that CallRpcEMP wrote.
	/// </summary>
	protected static void InvokeRpcRpcDisablePower(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcDisablePower called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcDisablePower();
		}
	}

	protected static void InvokeRpcRpcEnablePower(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcEnablePower called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcEnablePower();
		}
	}

	protected static void InvokeRpcRpcEMP(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcEMP called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcEMP(reader.ReadBoolean());
		}
	}

	protected static void InvokeRpcRpcPurgeAtomique(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPurgeAtomique called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcPurgeAtomique();
		}
	}

	protected static void InvokeRpcRpcSetLightsOff(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetLightsOff called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcSetLightsOff();
		}
	}

	protected static void InvokeRpcRpcSetLightsOneThird(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetLightsOneThird called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcSetLightsOneThird();
		}
	}

	protected static void InvokeRpcRpcSetLightsTwoThirds(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetLightsTwoThirds called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcSetLightsTwoThirds();
		}
	}

	protected static void InvokeRpcRpcSetLightsFull(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetLightsFull called on server.");
		}
		else
		{
			((MainPowerConsoleSwitchBehavior)obj).RpcSetLightsFull();
		}
	}

	/// <summary>
	/// Server-only sender. It writes a fixed header, the RPC hash id, and this object's netId so
	/// receivers find the same instance, then any arguments, and sends on channel 0. The write
	/// order must match what the matching InvokeRpc method reads.
	/// </summary>
	public void CallRpcDisablePower()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcDisablePower called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcDisablePower);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcDisablePower");
	}

	public void CallRpcEnablePower()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcEnablePower called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcEnablePower);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcEnablePower");
	}

	/// <summary>
	/// Same layout as the other senders, with the originatesFromSelf bool appended last.
	/// </summary>
	public void CallRpcEMP(bool originatesFromSelf)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcEMP called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcEMP);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(originatesFromSelf);
		SendRPCInternal(networkWriter, 0, "RpcEMP");
	}

	public void CallRpcPurgeAtomique()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPurgeAtomique called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPurgeAtomique);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcPurgeAtomique");
	}

	public void CallRpcSetLightsOff()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetLightsOff called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSetLightsOff);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSetLightsOff");
	}

	public void CallRpcSetLightsOneThird()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetLightsOneThird called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSetLightsOneThird);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSetLightsOneThird");
	}

	public void CallRpcSetLightsTwoThirds()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetLightsTwoThirds called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSetLightsTwoThirds);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSetLightsTwoThirds");
	}

	public void CallRpcSetLightsFull()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetLightsFull called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSetLightsFull);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSetLightsFull");
	}

	/// <summary>
	/// Assigns each RPC hash id and registers its InvokeRpc method against that id for this type.
	/// The ids must be the same on every peer for messages to reach the right method.
	/// </summary>
	static MainPowerConsoleSwitchBehavior()
	{
		kRpcRpcDisablePower = 1236417939;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcDisablePower, InvokeRpcRpcDisablePower);
		kRpcRpcEnablePower = -1538198185;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcEnablePower, InvokeRpcRpcEnablePower);
		kRpcRpcEMP = 1671253135;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcEMP, InvokeRpcRpcEMP);
		kRpcRpcPurgeAtomique = -1688854588;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcPurgeAtomique, InvokeRpcRpcPurgeAtomique);
		kRpcRpcSetLightsOff = 2092489901;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcSetLightsOff, InvokeRpcRpcSetLightsOff);
		kRpcRpcSetLightsOneThird = -59049987;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcSetLightsOneThird, InvokeRpcRpcSetLightsOneThird);
		kRpcRpcSetLightsTwoThirds = 837784255;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcSetLightsTwoThirds, InvokeRpcRpcSetLightsTwoThirds);
		kRpcRpcSetLightsFull = -1483071650;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainPowerConsoleSwitchBehavior), kRpcRpcSetLightsFull, InvokeRpcRpcSetLightsFull);
		NetworkCRC.RegisterBehaviour("MainPowerConsoleSwitchBehavior", 0);
	}

	/// <summary>
	/// With forceAll, writes all six values in a fixed order. Otherwise it writes the dirty mask
	/// before the first changed value, then only the values whose bits are set, in bit order. If
	/// only switchState and isPurging changed, that is mask 136 (8 + 128) followed by those two
	/// values. With no changes the mask alone is written, and the return value says whether
	/// anything changed here or in the base.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool result = base.OnSerialize(writer, forceAll);
		if (forceAll)
		{
			writer.Write(canInteract);
			writer.WritePackedUInt32((uint)switchState);
			writer.Write(syncMeltdownTimer);
			writer.Write(EMPCharged);
			writer.Write(meltdownAlarm);
			writer.Write(isPurging);
			return true;
		}
		bool flag = false;
		if ((syncVarDirtyBits & 4u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(canInteract);
		}
		if ((syncVarDirtyBits & 8u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.WritePackedUInt32((uint)switchState);
		}
		if ((syncVarDirtyBits & 16u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(syncMeltdownTimer);
		}
		if ((syncVarDirtyBits & 32u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(EMPCharged);
		}
		if ((syncVarDirtyBits & 64u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(meltdownAlarm);
		}
		if ((syncVarDirtyBits & 128u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(isPurging);
		}
		if (!flag)
		{
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
		return flag || result;
	}

	/// <summary>
	/// Mirrors OnSerialize. The initial state is assigned straight to the fields without hooks,
	/// which OnStartClient makes up for. Later updates pass switchState, meltdownAlarm and
	/// isPurging through their hooks, which store the value, and assign the other three directly.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
		if (initialState)
		{
			canInteract = reader.ReadBoolean();
			switchState = (int)reader.ReadPackedUInt32();
			syncMeltdownTimer = reader.ReadSingle();
			EMPCharged = reader.ReadBoolean();
			meltdownAlarm = reader.ReadBoolean();
			isPurging = reader.ReadBoolean();
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 4) != 0)
		{
			canInteract = reader.ReadBoolean();
		}
		if ((num & 8) != 0)
		{
			SetSwitchSprite((int)reader.ReadPackedUInt32());
		}
		if ((num & 16) != 0)
		{
			syncMeltdownTimer = reader.ReadSingle();
		}
		if ((num & 32) != 0)
		{
			EMPCharged = reader.ReadBoolean();
		}
		if ((num & 64) != 0)
		{
			SetMeltdownAlarm(reader.ReadBoolean());
		}
		if ((num & 128) != 0)
		{
			SetIsPurging(reader.ReadBoolean());
		}
	}
}
