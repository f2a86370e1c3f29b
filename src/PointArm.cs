/*
 * Drives a character's arm in two modes: aiming, where the animator is off and the arm rotates
 * toward the mouse or right stick, and swinging, where the animator plays melee animations.
 * ArmAction holds the current mode's per-frame routine, and SetSwing switches it. For the local
 * player, Update reads input, builds a charge while the key is held, and sends quick or heavy
 * swings and holding changes through PlayerNetworking commands, while CheckAiming repeatedly syncs
 * the aim angle. Remote arms receive state through the Networked methods and
 * SetNetworkedSwingState, and ease toward desired_angle while aiming.
 */
using System;
using UnityEngine;

public class PointArm : MonoBehaviour, IMainSceneChange
{
	/// <summary>
	/// The per-frame arm routine, either AimArm or SwingArm; the mode is tested by comparing
	/// ArmAction with a new delegate for the same method.
	/// </summary>
	private delegate void Action();

	public float scale;

	public float swingRate = -10f;

	public float chargeMultiplier = 1.5f;

	public bool working;

	public bool swinging;

	public Animator myAnimator;

	public float total_dif;

	public bool isMyArm;

	/// <summary>
	/// Seconds the action must be held for a release to count as a heavy swing rather than a quick
	/// one.
	/// </summary>
	public float holdTime;

	public AudioSource whooshSound;

	public bool heavySwinging;

	private PointArm.Action ArmAction;

	private HandleWeapons weaponScript;

	private Camera interiorCamera;

	private MoveCharacter moveCharacterScript;

	private PlayerNetworking myPlayerNetworkingScript;

	/// <summary>
	/// Animator parameter hashes, filled in by MainSceneChange.
	/// </summary>
	private int isSwingingInAnimator;

	private int isHolding;

	private int isSwingingHeavy;

	private int isSwingingQuick;

	/// <summary>
	/// Holding state from the previous and current frame; a network command is sent only when they
	/// differ.
	/// </summary>
	private bool swingingPrevious;

	private bool swingingCurrent;

	/// <summary>
	/// Seconds the holding flag has been on since the last release; it is reset to zero on release.
	/// </summary>
	private float chargeTime;

	private const string heavySwingStateName = "HeavyMeleeRelease";

	private const string swingStateName = "ArmSwing 1";

	public float mouseX
	{
		get;
		set;
	}

	public float mouseY
	{
		get;
		set;
	}

	public float relMX
	{
		get;
		set;
	}

	public float relMY
	{
		get;
		set;
	}

	public float angleToMouse
	{
		get;
		set;
	}

	public float currAngle
	{
		get;
		set;
	}

	/// <summary>
	/// Target angle that remote arms ease toward each frame while aiming.
	/// </summary>
	public float desired_angle
	{
		get;
		set;
	}

	private void Start()
	{
		this.MainSceneChange();
	}

	private void OnDisable()
	{
		// CheckAiming reschedules itself, so cancelling here is what ends that loop and any
		// pending swing resets.
		base.CancelInvoke();
	}

	public void ResetArmAngle()
	{
		this.myAnimator.enabled = false;
		if (this.myAnimator != null)
		{
			this.myAnimator.SetBool(this.isHolding, false);
		}
		base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		// The animator stays off in aiming mode and is turned back on only in swinging mode.
		if (this.ArmAction == new PointArm.Action(this.SwingArm))
		{
			this.myAnimator.enabled = true;
		}
	}

	public void MainSceneChange()
	{
		this.myAnimator = base.GetComponent<Animator>();
		GameObject gameObject = GameObject.Find("InteriorCamera");
		this.interiorCamera = ((gameObject == null) ? null : gameObject.GetComponent<Camera>());
		this.isSwingingInAnimator = Animator.StringToHash("isSwinging");
		this.isHolding = Animator.StringToHash("isHolding");
		this.isSwingingHeavy = Animator.StringToHash("isSwingingHeavy");
		this.isSwingingQuick = Animator.StringToHash("isSwingingQuick");
		// The owning character is three levels above the arm in the hierarchy, and it must carry
		// MoveCharacter and PlayerNetworking.
		this.moveCharacterScript = base.transform.parent.parent.parent.GetComponent<MoveCharacter>();
		this.myPlayerNetworkingScript = base.transform.parent.parent.parent.GetComponent<PlayerNetworking>();
		if (this.myPlayerNetworkingScript.isLocalPlayer)
		{
			this.isMyArm = true;
		}
		this.myAnimator.SetBool(this.isSwingingInAnimator, true);
		this.myAnimator.SetBool(this.isHolding, false);
		if (this.isMyArm)
		{
			// Starts the self-rescheduling aim sync only for the local player's arm.
			this.CheckAiming();
		}
		// On the first run the arm defaults to aiming; later runs keep the current mode and set
		// the animator to match it.
		if (this.ArmAction == null)
		{
			this.myAnimator.enabled = false;
			this.ArmAction = new PointArm.Action(this.AimArm);
		}
		else if (this.ArmAction == new PointArm.Action(this.AimArm))
		{
			this.myAnimator.enabled = false;
		}
		else
		{
			this.myAnimator.enabled = true;
		}
	}

	private void Update()
	{
		this.swinging = false;
		this.heavySwinging = false;
		// The swing flags come from the base layer's state names and are always false while the
		// animator is off.
		if (this.myAnimator.enabled)
		{
			bool flag = this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("ArmSwing 1");
			this.heavySwinging = this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("HeavyMeleeRelease");
			this.swinging = (flag || this.heavySwinging);
		}
		if (this.isMyArm)
		{
			if (this.ArmAction != null)
			{
				this.ArmAction();
			}
			// Input is ignored while movement is locked, chat is open, or the held item does not
			// allow arm use.
			if (!this.moveCharacterScript.moveLock && !ChatBoxSwitch.isChatting && this.weaponScript != null && this.weaponScript.canUseArms)
			{
				if (hardInput.GetKeyDown("Action") && this.weaponScript != null)
				{
					this.weaponScript.DoItemAction();
				}
				if (hardInput.GetKeyUp("Action") && this.weaponScript != null)
				{
					this.weaponScript.DoItemActionUp();
				}
				// On release, the item picks the mode first; then the charge decides the swing.
				// With holdTime 0.5 and 0.6 s held it is heavy, otherwise quick, and either swing
				// is also sent to the server.
				if (hardInput.GetKeyUp("Action"))
				{
					if (this.weaponScript != null)
					{
						this.SetSwing(this.weaponScript.GetArmInteraction());
					}
					if (this.myAnimator.enabled)
					{
						if (this.chargeTime >= this.holdTime)
						{
							this.myAnimator.SetBool(this.isSwingingHeavy, true);
							this.myPlayerNetworkingScript.CallCmdHeavySwing();
						}
						else
						{
							this.myAnimator.SetBool(this.isSwingingQuick, true);
							this.myPlayerNetworkingScript.CallCmdQuickSwing();
						}
						this.chargeTime = 0f;
						this.myAnimator.SetBool(this.isHolding, false);
					}
				}
			}
			// Runs every frame even while input is blocked, so charge and holding changes still
			// follow the animator.
			this.CheckForSwingingChange();
		}
		else if (this.ArmAction == new PointArm.Action(this.AimArm))
		{
			this.myAnimator.enabled = false;
			this.UpdateArmAngle(this.desired_angle);
		}
	}

	private void CheckForSwingingChange()
	{
		if (this.myAnimator.enabled)
		{
			this.swingingPrevious = this.swingingCurrent;
			this.swingingCurrent = this.myAnimator.GetBool(this.isHolding);
			if (this.swingingCurrent)
			{
				// Charge builds only while holding is set, which SwingArm does while the action
				// key is down.
				this.chargeTime += Time.deltaTime;
			}
			if (this.swingingCurrent != this.swingingPrevious)
			{
				this.myPlayerNetworkingScript.CallCmdChangeSwinging(NetworkManagerBehavior.myPlayerID, this.swingingCurrent);
			}
		}
	}

	public void NetworkedHeavySwing()
	{
		this.myAnimator.SetBool(this.isSwingingHeavy, true);
		// Cancelling first restarts the 0.3 s timer, so repeated swings keep the flag on until 0.3
		// s after the last one.
		base.CancelInvoke("ResetSwingHeavy");
		base.Invoke("ResetSwingHeavy", 0.3f);
	}

	public void NetworkedQuickSwing()
	{
		this.myAnimator.SetBool(this.isSwingingQuick, true);
		base.CancelInvoke("ResetSwingQuick");
		base.Invoke("ResetSwingQuick", 0.3f);
	}

	private void ResetSwingHeavy()
	{
		this.myAnimator.SetBool(this.isSwingingHeavy, false);
	}

	private void ResetSwingQuick()
	{
		this.myAnimator.SetBool(this.isSwingingQuick, false);
	}

	public void SetNetworkedSwingState(bool netSwingState)
	{
		// Only remote arms accept a networked holding state, and they are forced into swing mode
		// first.
		if (!this.isMyArm)
		{
			this.SetSwing(ArmInteraction.swing);
			if (this.myAnimator != null)
			{
				this.myAnimator.SetBool(this.isHolding, netSwingState);
			}
		}
	}

	public void SetWeaponsScript(HandleWeapons script)
	{
		this.weaponScript = script;
	}

	private void CheckAiming()
	{
		if (this.ArmAction == new PointArm.Action(this.AimArm))
		{
			NetworkManagerBehavior.myChannel4Networking.CallCmdSyncArmAngle(this.angleToMouse);
		}
		// Reschedules itself with a random delay of 0.2 to 0.7 s, which spreads the sync commands
		// out over time.
		base.Invoke("CheckAiming", 0.2f + UnityEngine.Random.Range(0f, 0.5f));
	}

	private void AimArm()
	{
		if (this.interiorCamera != null)
		{
			if (!GameControllerBehavior.usingController)
			{
				this.mouseX = this.interiorCamera.ScreenToWorldPoint(Input.mousePosition).x;
				this.mouseY = this.interiorCamera.ScreenToWorldPoint(Input.mousePosition).y;
			}
			else
			{
				// A controller aims 10 units from the arm per full stick deflection, offset by a
				// tenth of the body's x scale, which flips sign with facing.
				float num = base.transform.parent.parent.transform.localScale.x;
				this.mouseX = base.transform.position.x + 10f * Input.GetAxisRaw("HARD_JOY-RIGHT_X") + num * 0.1f;
				this.mouseY = base.transform.position.y + 10f * Input.GetAxisRaw("HARD_JOY-RIGHT_Y");
			}
			this.relMX = base.transform.position.x - this.mouseX;
			this.relMY = base.transform.position.y - this.mouseY;
			this.scale = base.transform.parent.parent.localScale.x;
			// Multiplying x by the sign of the facing scale mirrors the angle when the character
			// faces the other way. With facing right, a target directly left gives 0 degrees and
			// one directly right gives 180.
			this.angleToMouse = Mathf.Atan2(this.relMY, this.relMX * Mathf.Sign(this.scale));
			this.angleToMouse *= 57.29578f;
			this.angleToMouse %= 360f;
			this.UpdateArmAngle(this.angleToMouse);
		}
	}

	public void UpdateArmAngle(float dest_angle)
	{
		this.currAngle = base.transform.localEulerAngles.z;
		// The 180 offset puts the current rotation on the same angle scale as AimArm's result
		// before the two are compared.
		this.currAngle += 180f;
		this.currAngle %= 360f;
		this.scale = base.transform.parent.parent.localScale.x;
		this.total_dif = this.scale * Mathf.DeltaAngle(this.currAngle, dest_angle);
		// Moves halfway to the target on each call, so the arm eases in; for example, a 40 degree
		// gap closes by 20 and then by 10.
		float z = Mathf.Lerp(base.transform.rotation.eulerAngles.z, base.transform.rotation.eulerAngles.z + this.total_dif, 0.5f);
		base.transform.rotation = Quaternion.Euler(0f, 0f, z);
	}

	private void SwingArm()
	{
		// Holding starts only while the key is down and movement is unlocked; release is handled
		// in Update.
		if (!this.moveCharacterScript.moveLock && hardInput.GetKey("Action"))
		{
			this.myAnimator.SetBool(this.isHolding, true);
		}
	}

	public void SetSwing(ArmInteraction n)
	{
		// Pointer items aim with the animator off; any other interaction swings with the animator
		// on.
		if (n == ArmInteraction.pointer)
		{
			if (this.myAnimator != null)
			{
				this.myAnimator.enabled = false;
			}
			this.ArmAction = new PointArm.Action(this.AimArm);
		}
		else
		{
			if (this.myAnimator != null)
			{
				this.myAnimator.enabled = true;
			}
			this.ArmAction = new PointArm.Action(this.SwingArm);
		}
	}

	public void PlayWhooshSound()
	{
		this.whooshSound.Play();
	}
}
