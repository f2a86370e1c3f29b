/*
 * Drives a networked boss. The server picks an attack or defence animation trigger based on which
 * trigger checkers report subInTrigger, then broadcasts it through RpcSetTrigger. It syncs Defend
 * as a SyncVar whose hook updates the animator and plays a sound. It also spawns duopus
 * projectiles, keeping a pruned list of live ones to cap their number, and relays animator state
 * so clients cross-fade to the server's pose. A halved slow effect tints sprites blue and slows
 * the animator until its timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public partial class QuadkenBehavior : NetworkBehaviour, IMoveSpeedEffects
{
	/// <summary>
	/// Server status captured once in Start. QuadkenEvaluateState does nothing unless this is true.
	/// </summary>
	private bool isServerOrig;

	public float shootSpeed = 5f;

	public int maxSpawns = 2;

	public GameObject duopus;

	public Transform fromAim;

	/// <summary>
	/// Live duopus instances. KeepMySpawnsListClean prunes destroyed entries so that Count can be
	/// compared with maxSpawns.
	/// </summary>
	private List<GameObject> mySpawns = new List<GameObject>();

	public ExteriorEnemyTriggerChecker swingTrigger;

	public ExteriorEnemyTriggerChecker leftTrigger;

	public ExteriorEnemyTriggerChecker rightTrigger;

	public ExteriorEnemyTriggerChecker slamTrigger;

	public ExteriorEnemyTriggerChecker shootTrigger;

	private Animator myAnimator;

	public AudioSource[] defendSounds;

	public AudioSource[] attackSounds;

	public AudioSource shootSound;

	public AudioSource swishSound;

	public AudioSource aggroSound;

	[SyncVar(hook = "SetDefendBool")]
	public bool Defend;

	public float moveSpeedMultiplier = 1f;

	public float moveSpeedEffectTimer;

	private static int kRpcRpcSetTrigger;

	private static int kRpcRpcPlayAnimation;

	public bool NetworkDefend
	{
		get
		{
			return Defend;
		}
		[param: In]
		set
		{
			bool syncVar = value;
			// On a host, the hook runs directly, and the guard stops the NetworkDefend assignment
			// inside SetDefendBool from re-entering it. The hook runs before SetSyncVar, so it
			// still sees the old Defend value.
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SetDefendBool(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(syncVar, ref Defend, 1u);
		}
	}

	private void Start()
	{
		isServerOrig = NetworkManagerBehavior.myPlayerNetworking.isServer;
		myAnimator = GetComponent<Animator>();
		StartCoroutine(KeepMySpawnsListClean());
		aggroSound.Play();
	}

	private void OnDisable()
	{
		StopAllCoroutines();
		CancelInvoke();
	}

	private void Update()
	{
		MoveSpeedFX();
	}

	/// <summary>
	/// Gathers every trigger name allowed by the current checkers and picks one uniformly. For
	/// example, with left and slam both active, SwingLeft, DefendLeft and Slam each have a
	/// one-in-three chance.
	/// </summary>
	private void QuadkenEvaluateState()
	{
		if (!isServerOrig || myAnimator == null)
		{
			return;
		}
		bool flag = false;
		List<string> list = new List<string>();
		if (leftTrigger.subInTrigger)
		{
			list.Add("SwingLeft");
			list.Add("DefendLeft");
		}
		if (rightTrigger.subInTrigger)
		{
			list.Add("SwingRight");
			list.Add("DefendRight");
		}
		if (slamTrigger.subInTrigger)
		{
			list.Add("Slam");
		}
		if (swingTrigger.subInTrigger)
		{
			list.Add("Swing");
		}
		// Shoot is offered only below maxSpawns. It is always offered while the shoot trigger is
		// set. Otherwise, with no live spawns the chance is 0.25 + 0.75 × 0.125, about 0.34, and
		// with one or more spawns it is 0.125.
		if (mySpawns.Count < maxSpawns)
		{
			if (shootTrigger.subInTrigger)
			{
				list.Add("Shoot");
			}
			else if (mySpawns.Count < 1 && Random.Range(0f, 1f) <= 0.25f)
			{
				list.Add("Shoot");
			}
			else if (Random.Range(0f, 1f) <= 0.125f)
			{
				list.Add("Shoot");
			}
		}
		if (list.Count > 0)
		{
			int index = Random.Range(0, list.Count);
			string triggerName = list[index];
			CallRpcSetTrigger(triggerName);
		}
		else
		{
			// With no candidate, rolls up to 0.5 hold Defend, rolls between 0.5 and 0.75 fire
			// DefendRight, and rolls of 0.75 or more fire DefendLeft.
			float num = Random.Range(0f, 1f);
			if (num <= 0.5f)
			{
				flag = true;
			}
			else
			{
				flag = false;
				if (num >= 0.75f)
				{
					CallRpcSetTrigger("DefendLeft");
				}
				else
				{
					CallRpcSetTrigger("DefendRight");
				}
			}
		}
		// Defend ends up false whenever a trigger fired. The direct SetBool updates this animator
		// even when the setter does not run the hook.
		NetworkDefend = flag;
		myAnimator.SetBool("Defend", flag);
	}

	private IEnumerator KeepMySpawnsListClean()
	{
		// Runs only while the local player is the server, rebuilding the list without destroyed
		// objects every 0.1 to 0.5 seconds.
		while (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			if (mySpawns != null)
			{
				mySpawns = mySpawns.Where((GameObject item) => item != null).ToList();
			}
			yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		}
	}

	public void ShootDuopus()
	{
		if (base.isServer)
		{
			Vector2 velocity = new Vector2(0f, shootSpeed);
			GameObject gameObject = Object.Instantiate(duopus, fromAim.transform.position, Quaternion.identity);
			gameObject.GetComponent<Rigidbody2D>().velocity = velocity;
			NetworkServer.Spawn(gameObject);
			mySpawns.Add(gameObject);
		}
	}

	[ClientRpc]
	private void RpcSetTrigger(string triggerName)
	{
		if (myAnimator != null)
		{
			// Clears every trigger first, so one that was set earlier but not yet consumed cannot
			// fire after this one.
			myAnimator.ResetTrigger("Shoot");
			myAnimator.ResetTrigger("DefendLeft");
			myAnimator.ResetTrigger("DefendRight");
			myAnimator.ResetTrigger("SwingLeft");
			myAnimator.ResetTrigger("SwingRight");
			myAnimator.ResetTrigger("Swing");
			myAnimator.ResetTrigger("Slam");
			try
			{
				myAnimator.SetTrigger(triggerName);
			}
			catch (System.Exception ex)
			{
				Debug.LogError("Threw exception setting animator trigger in QuadkenBehavior.RpcSetTrigger(): " + ex.Message);
			}
			// Names containing Defend play a defence sound, Shoot plays nothing here, and any
			// other name plays an attack sound.
			if (triggerName.Contains("Defend"))
			{
				PlayRandomDefenseSound();
			}
			else if (!triggerName.Contains("Shoot"))
			{
				PlayRandomAttackSound();
			}
		}
		else
		{
			Debug.LogError("Animator myAnimator was null when running QuadkenBehavior.RpcSetTrigger()");
		}
	}

	private void SetDefendBool(bool value)
	{
		if (myAnimator != null)
		{
			myAnimator.SetBool("Defend", value);
		}
		// Plays only on a false-to-true change, which depends on Defend still holding the old
		// value at this point.
		if (value && !Defend)
		{
			PlayRandomDefenseSound();
		}
		NetworkDefend = value;
	}

	public void PlayRandomDefenseSound()
	{
		if (defendSounds == null || defendSounds.Length <= 0)
		{
			return;
		}
		int num = Random.Range(0, defendSounds.Length);
		AudioSource audioSource = defendSounds[num];
		if (audioSource != null)
		{
			audioSource.Play();
		}
		else
		{
			Debug.LogError("AudioSource chosenSource was null when running QuadkenBehavior.PlayRandomDefenseSound()");
		}
	}

	public void PlayRandomAttackSound()
	{
		if (attackSounds == null || attackSounds.Length <= 0)
		{
			return;
		}
		int num = Random.Range(0, attackSounds.Length);
		AudioSource audioSource = attackSounds[num];
		if (audioSource != null)
		{
			audioSource.Play();
		}
		else
		{
			Debug.LogError("AudioSource chosenSource was null when running QuadkenBehavior.PlayRandomAttackSound()");
		}
	}

	public void PlaySwishSound()
	{
		swishSound.Play();
	}

	public void PlayShootSound()
	{
		shootSound.Play();
	}

	public void AnimationStarted()
	{
		if (base.isServer)
		{
			// Sends the base-layer state hash and normalized time so clients can match the
			// server's pose.
			int fullPathHash = myAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			float normalizedTime = myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			CallRpcPlayAnimation(fullPathHash, normalizedTime);
		}
	}

	[ClientRpc]
	public void RpcPlayAnimation(int stateHash, float stateTime)
	{
		if (!base.isServer)
		{
			if (myAnimator != null)
			{
				try
				{
					// Blends over 0.1 of the target state's length, starting at the server's
					// normalized time.
					myAnimator.CrossFade(stateHash, 0.1f, 0, stateTime);
				}
				catch (System.Exception ex)
				{
					Debug.LogError("Threw exception when performing Animator.CrossFade() in RpcPlayAnimation(): " + ex.Message);
				}
			}
			else
			{
				Debug.LogError("Animator myAnimator was null when running QuadkenBehavior.RpcPlayAnimation()");
			}
		}
	}

	public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
	{
		// The effect is halved for this boss. For example, a multiplier of 0.5 for 4 seconds
		// becomes 0.75 for 2 seconds.
		moveSpeedMultiplier = (newMultiplier + 1f) / 2f;
		moveSpeedEffectTimer = timer / 2f;
	}

	private void MoveSpeedFX()
	{
		// The tint and animator speed are reapplied every frame while the timer runs. The reset
		// branch then runs once, because it sets the multiplier back to 1.
		if (moveSpeedEffectTimer > 0f)
		{
			moveSpeedEffectTimer -= Time.deltaTime;
			List<SpriteRenderer> viableChildSprites = GetViableChildSprites();
			foreach (SpriteRenderer item in viableChildSprites)
			{
				item.color = Color.blue;
			}
			if (myAnimator != null)
			{
				myAnimator.speed = moveSpeedMultiplier;
			}
		}
		else if (moveSpeedMultiplier != 1f)
		{
			moveSpeedMultiplier = 1f;
			List<SpriteRenderer> viableChildSprites2 = GetViableChildSprites();
			foreach (SpriteRenderer item2 in viableChildSprites2)
			{
				item2.color = Color.white;
			}
			if (myAnimator != null)
			{
				myAnimator.speed = 1f;
			}
		}
	}

	private List<SpriteRenderer> GetViableChildSprites()
	{
		List<SpriteRenderer> list = new List<SpriteRenderer>();
		SpriteRenderer[] componentsInChildren = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in componentsInChildren)
		{
			// Leaves out sprites on the Lights layer and any sprite that is currently pure red.
			if (!(spriteRenderer.gameObject.layer == LayerMask.NameToLayer("Lights")) && !(spriteRenderer.color == Color.red))
			{
				list.Add(spriteRenderer);
			}
		}
		return list;
	}

	protected static void InvokeRpcRpcSetTrigger(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSetTrigger called on server.");
		}
		else
		{
			((QuadkenBehavior)obj).RpcSetTrigger(reader.ReadString());
		}
	}

	/// <summary>
	/// Reads a packed uint, then a float, matching the write order in CallRpcPlayAnimation.
	/// </summary>
	protected static void InvokeRpcRpcPlayAnimation(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPlayAnimation called on server.");
		}
		else
		{
			((QuadkenBehavior)obj).RpcPlayAnimation((int)reader.ReadPackedUInt32(), reader.ReadSingle());
		}
	}

	public void CallRpcSetTrigger(string triggerName)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetTrigger called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		// The RPC hash and this object's netId come before the argument so receivers can route the
		// call to the registered handler.
		networkWriter.WritePackedUInt32((uint)kRpcRpcSetTrigger);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(triggerName);
		SendRPCInternal(networkWriter, 0, "RpcSetTrigger");
	}

	public void CallRpcPlayAnimation(int stateHash, float stateTime)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPlayAnimation called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPlayAnimation);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)stateHash);
		networkWriter.Write(stateTime);
		SendRPCInternal(networkWriter, 0, "RpcPlayAnimation");
	}

	static QuadkenBehavior()
	{
		// Each hash sent by a Call method must match the hash registered here with its invoke
		// handler.
		kRpcRpcSetTrigger = -1291990037;
		NetworkBehaviour.RegisterRpcDelegate(typeof(QuadkenBehavior), kRpcRpcSetTrigger, InvokeRpcRpcSetTrigger);
		kRpcRpcPlayAnimation = 850132379;
		NetworkBehaviour.RegisterRpcDelegate(typeof(QuadkenBehavior), kRpcRpcPlayAnimation, InvokeRpcRpcPlayAnimation);
		NetworkCRC.RegisterBehaviour("QuadkenBehavior", 0);
	}

	/// <summary>
	/// With forceAll, only Defend is written. Otherwise the dirty mask is written first, even when
	/// it is empty, followed by Defend if bit 1 is set.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.Write(Defend);
			return true;
		}
		bool flag = false;
		if ((base.syncVarDirtyBits & 1) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				flag = true;
			}
			writer.Write(Defend);
		}
		if (!flag)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return flag;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		// The initial state sets the field without the hook. Later updates route a changed Defend
		// through SetDefendBool.
		if (initialState)
		{
			Defend = reader.ReadBoolean();
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			SetDefendBool(reader.ReadBoolean());
		}
	}
}
