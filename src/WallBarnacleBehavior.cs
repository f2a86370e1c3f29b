/*
 * A networked growth that starts tiny and swells every frame at a rate the server sets. On the
 * server it hatches one of three brood prefabs once its x scale reaches the threshold of a
 * randomly chosen stage. The growth rate rises with crew size and is synced so every peer grows
 * the barnacle alike. Hatched is synced with a hook that stops growth, swaps the sounds and fires
 * the hatch animation.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class WallBarnacleBehavior : NetworkBehaviour 
{
	
	Animator myAnimator;
	
	float xModifier;
		
	/// <summary>
	/// The server replaces the inspector value with a random 1 to 3 in Start; the value is not
	/// synced and is only read on the server.
	/// </summary>
	[Range (1, 3)]
	public int stageTarget;
	
	[SyncVar(hook="SetHatched")]
	public bool hatched;

	[SyncVar]
	public Vector3 growScale;

	Vector3 growScaleModifier;

	Vector3 myScale;

	public Vector3 stageOneScale;

	public Vector3 stageTwoScale;

	public Vector3 stageThreeScale;

	public GameObject stageOne;

	public GameObject stageTwo;

	public GameObject stageThree;

	GameObject myBrood;
		
	InteriorEnemyWalkerBehavior myBroodBehavior;
	
	public AudioSource growSound;
	
	public AudioSource hatchSound;
	
	// Use this for initialization
	void Start () 
	{		
		// Every peer starts from 0.1 in x and y with zero depth.
		transform.localScale = new Vector3 (0.1f, 0.1f, 0.0f);
		
		myAnimator = GetComponentInChildren<Animator>();
		
		if (isServer)
		{		
			// Adds per-barnacle jitter to the rate; for example, 4 crew members and a jitter of
			// 0.0002 give a step of 0.0022 in x and y.
			xModifier = Random.Range(-0.0005f, 0.0005f);
			
			growScaleModifier = new Vector3 (xModifier, xModifier, 0.0f);
			
			// The int overload excludes 4, so the result is 1, 2 or 3.
			stageTarget = Random.Range(1,4);
			
			NetworkgrowScale = new Vector3 (0.0005f * NetworkManagerBehavior.crewMembers.Count, 0.0005f * NetworkManagerBehavior.crewMembers.Count, 0.0f) + growScaleModifier;			
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!hatched)
		{
			// Multiplying by deltaTime times 60 makes growScale a step per sixtieth of a second,
			// whatever the frame rate.
			transform.localScale += growScale * Time.deltaTime * 60.0f;
		}
		
		myScale = transform.localScale;
		
		if (isServer)
		{		
			// Each branch also requires !hatched, so a brood spawns at most once; only the x scale
			// is compared with the stage threshold.
			if (stageTarget == 1 && myScale.x >= stageOneScale.x && !hatched)
			{
				Networkhatched = true;
				
				SetHatched (hatched);
				
				myBrood = Instantiate (stageOne, transform.position, Quaternion.identity) as GameObject;
					
				NetworkServer.Spawn (myBrood);
			}
			
			else if (stageTarget == 2 && myScale.x >= stageTwoScale.x && !hatched)
			{
				Networkhatched = true;
				
				SetHatched (hatched);
				
				myBrood = Instantiate (stageTwo, transform.position, Quaternion.identity) as GameObject;
				
				NetworkServer.Spawn (myBrood);
			}
			
			else if (stageTarget == 3 && myScale.x >= stageThreeScale.x && !hatched)
			{
				Networkhatched = true;
				
				SetHatched (hatched);
				
				myBrood = Instantiate (stageThree, transform.position, Quaternion.identity) as GameObject;
			
				NetworkServer.Spawn (myBrood);
			}
		} // end if isServer
		
	}
	
	void SetHatched (bool newHatchedVal)
	{
		Networkhatched = newHatchedVal;
		
		// Only a true value stops the grow sound, plays the hatch sound and fires the animation;
		// each missing part is logged and skipped.
		if (hatched)
		{
			
			if (growSound != null)
			{
			
				growSound.Stop();
			
			}
			
			else
			{
				Debug.LogError ("AudioSource growSound was null when running WallBarnacleBehavior.SetHatched()");
			}
			
			

			
			if (hatchSound != null)
			{
						
				hatchSound.Play();
			}
			
			else
			{
				Debug.LogError ("AudioSouce hatchSound was null when running WallBarnacleBehavior.SetHatched()");
			}
			
			if (myAnimator != null)
			{
				try 
				{
					myAnimator.SetTrigger ("hatch");
				}
				catch (System.Exception ex)
				{
					Debug.LogError ("Threw exception when setting animator trigger in WallBarnacleBehavior.SetHatched(): " + ex.Message);
				}
			}
			
			else
			{
				Debug.LogError ("Animator myAnimator was null when running WallBarnacleBehavior.SetHatched()");
			}
		}
		
		
	}


	// ---------------------------------------------- UNET VERSION 2.0 -----------------------------


	void UNetVersion() {
	}


	public Vector3 NetworkgrowScale
	{
		get {
			return growScale;
		}
		set {
			SetSyncVar(value, ref growScale, 1u);
		}
	}


	public bool Networkhatched
	{
		get {
			return hatched;
		}
		set {
			// On a host the hook runs before the value is stored, and the guard keeps SetHatched,
			// which assigns this property, from recursing.
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SetHatched(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(value, ref hatched, 2u);
		}
	}

	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{

		if (forceAll)
		{
			writer.Write(growScale);
			writer.Write(hatched);
			return true;
		}
		bool flag = false;
		// growScale uses bit 1 and hatched uses bit 2, and both sides write and read them in that
		// order.
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!flag)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				flag = true;
			}
			writer.Write(growScale);
		};
		if ((base.syncVarDirtyBits & 2u) != 0u)
		{
			if (!flag)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				flag = true;
			}
			writer.Write(hatched);
		};
		if (!flag)
		{
			writer.WritePackedUInt32 (base.syncVarDirtyBits);
		}
		return flag;

	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{

		if (initialState)
		{
			growScale = reader.ReadVector3();
			hatched = reader.ReadBoolean();
			return;
		}
		int num = (int)reader.ReadPackedUInt32 ();
		if ((num & 1) != 0)
		{
			growScale = reader.ReadVector3();
		};
		if ((num & 2) != 0)
		{
			// A changed hatched flag goes through SetHatched so remote clients play the hatch
			// effects, while the initial state only stores it.
			SetHatched(reader.ReadBoolean());
		};

	}
}
