/*
 * Represents a hull breach whose health sets its size, sound and sprite, and which is turned into
 * damage points taken off the submarine's health. On the server, Start places the breach in a
 * random BreakZone, spawns its water stream and subtracts its points. Update recomputes the points
 * each frame and gives the difference back as health falls, and OnDisable gives back whatever is
 * left. ApplyDamage lowers health on the server or forwards the hit from a client, with a
 * half-second cooldown. SetFinalPosition leads, on the server, to merging with an overlapping
 * breach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class BreakBehavior : NetworkBehaviour, IDamageable {
	[SyncVar] public bool hasTentacle = false;
	[SyncVar] public int health = 2;
	public int healthPerDamageToSub = 12;
	public int remainingDamageToSub = 5;
	private int remainingDamageToSubPrevious = 5;
	public int maxHealth = 240;

	public Sprite regularLeakSprite;
	public Sprite dentSprite;
	public Sprite largeLeakSprite;
	private NetworkIdentity myNetworkID;
	public AudioSource floodSound;
	public AudioSource subtleRepairSound;
	private AudioSourceHandler myAudioSourceHandler;
	public LayerMask breakLayer;
	public Vector3 minScale;
	public Vector3 maxScale;
	public GameObject breakPrefab;
	public GameObject stream;
	private GameObject myStream;

	private int healthPrev = 0;
	public bool canHit;
	public bool dontFindSafeZone = false;
	private int randomSpawnObject;
	private GameObject[] spawnableObjects;
	private GameObject chosenSpawnObject;
	private Vector3 newPosition;
	private Vector3 finalPosition;
	private SpriteRenderer mySprite;
	private bool destroyed;
	private bool scheduleDestroy;
	private float initialFloodVolume;

	public bool cameraShakeOnStart = true;

	// Use this for initialization
	void Start () {
		myAudioSourceHandler = GetComponent<AudioSourceHandler> ();
		// Slot 0 of the audio handler's multipliers is the one Update scales for the flood sound;
		// its starting value is kept here.
		initialFloodVolume = myAudioSourceHandler.volumeMultipliers [0];
		mySprite = GetComponent<SpriteRenderer> ();

		if (cameraShakeOnStart) {
			GameControllerBehavior.exteriorCameraFollower.Shake ();
			GameControllerBehavior.interiorCameraFollower.Shake ();
		}

		// One damage point is counted for each started healthPerDamageToSub of health. For
		// example, health 30 with 12 per point gives ceil(2.5) = 3, and the default health of 2
		// gives 1.
		remainingDamageToSub = Mathf.CeilToInt ((float)health / (float)healthPerDamageToSub);
		// A breach never takes more than the submarine's current health. For example, 3 points
		// against a submarine at 2 gives 2.
		remainingDamageToSub = Mathf.Clamp (remainingDamageToSub, 0, GameControllerBehavior.subStats.subHealth);
		if (remainingDamageToSub > GameControllerBehavior.subStats.subHealth) { //We need to do this clamp check in case we load up on a subHealth < full
			remainingDamageToSub = GameControllerBehavior.subStats.subHealth;
			health = remainingDamageToSub * healthPerDamageToSub;
		}
		remainingDamageToSubPrevious = remainingDamageToSub;

		myNetworkID = GetComponent<NetworkIdentity> ();

		if(isServer) {
			if (!dontFindSafeZone) GetSpawnPosition ();
            if (GameControllerBehavior.subStats.subHealth <= 0)
            {
                NetworkServer.Destroy(this.gameObject);
            }
			MakeMyStream ();
			// The points taken here are given back as health drops in Update and when the breach
			// is disabled, so together they keep the submarine's health in balance.
			GameControllerBehavior.subStats.subHealth = GameControllerBehavior.subStats.subHealth - remainingDamageToSub;
			GameControllerBehavior.subStats.subHealthCheat -= remainingDamageToSub;
		}
		canHit = true;
		GameControllerBehavior.floodSystemController.breaks.Add (this);
	}

	void OnDestroy() {
		GameControllerBehavior.floodSystemController.breaks.Remove (this);
	}

	void OnDisable() {
		StopAllCoroutines ();
		CancelInvoke ();
		if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
			if (remainingDamageToSub > 0) {
				GameControllerBehavior.subStats.subHealth = GameControllerBehavior.subStats.subHealth + remainingDamageToSub;
				GameControllerBehavior.subStats.subHealthCheat += remainingDamageToSub;
			}
			if (myStream != null) {
				NetworkServer.Destroy (myStream);
			}
		}
	}

	private void SetFinalPosition(Vector3 newPos) {
		finalPosition = newPos;
		transform.position = newPos;
		// The scale runs linearly from minScale.x to maxScale.x as health goes from 0 to
		// maxHealth. For example, health 120 of 240 gives the midpoint.
		float scaleFactor = (float)health / (float)maxHealth;
		float myScale = scaleFactor * (maxScale.x - minScale.x) + minScale.x;
		transform.localScale = new Vector3 (myScale, myScale, 1);
		StartCoroutine (WaitForServerOrClient ());
	}

	IEnumerator WaitForServerOrClient() {
		// Waits until isClient is true, then one more frame, before the server checks for an
		// overlapping breach.
		while (!isClient) {
			yield return null;
		}
		yield return null;

		if (isServer) {
			DetermineIfOverlapWithOtherBreak ();
		}
	}

	void DetermineIfOverlapWithOtherBreak() {
		if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer && !hasTentacle) {
			// The search radius is the collider's x extent plus 5 percent.
			Collider2D[] breaks = Physics2D.OverlapCircleAll (transform.position, GetComponent<CircleCollider2D> ().bounds.extents.x * 1.05f, breakLayer);
			foreach (Collider2D objectInArea in breaks) {
				if (objectInArea != null && objectInArea.gameObject != this.gameObject) {
					BreakBehavior breakInArea = objectInArea.GetComponent<BreakBehavior> ();
					if (breakInArea != null && !breakInArea.hasTentacle
				    	&& ((float)remainingDamageToSub + (float)breakInArea.remainingDamageToSub) < (float)maxHealth / (float)healthPerDamageToSub) {
						MergeWithOtherBreak (breakInArea);
						return;
					}
				}
			}
		}
	}

	void MergeWithOtherBreak(BreakBehavior otherBreak) {
		int newTotalDamage = remainingDamageToSub + otherBreak.remainingDamageToSub;
		// The combined points times 12 become the new health. For example, 3 + 4 points gives 84.
		// The replacement's Start subtracts 7 points, while OnDisable on both destroyed breaches
		// adds their 3 and 4 back.
		int newHealth = newTotalDamage * 12;
		Vector3 newPosition = (otherBreak.transform.position + transform.position) / 2f;

		GameObject newBreak = Instantiate (breakPrefab, transform.position, transform.rotation);
		BreakBehavior newBreakBehavior = newBreak.GetComponent<BreakBehavior> ();
		// The replacement skips the random BreakZone placement, so it stays where this breach was,
		// and it does not shake the cameras.
		newBreakBehavior.dontFindSafeZone = true;
		newBreakBehavior.health = newHealth;
		newBreakBehavior.cameraShakeOnStart = false;
		NetworkServer.Spawn (newBreak);
		NetworkServer.Destroy (otherBreak.gameObject);
		NetworkServer.Destroy (gameObject);
	}

	void Update() {
		if (health < 0) {
			health = 0; 
		}
		remainingDamageToSub = Mathf.CeilToInt ((float)health / (float)healthPerDamageToSub);

		float scaleFactor = (float)health / (float)maxHealth;

		if (isServer == true) {
			// The drop in points since the last frame goes back to the submarine. For example,
			// health falling from 36 to 24 lowers the points from 3 to 2 and returns 1.
			GameControllerBehavior.subStats.subHealth = GameControllerBehavior.subStats.subHealth + (remainingDamageToSubPrevious - remainingDamageToSub);		
			GameControllerBehavior.subStats.subHealthCheat = GameControllerBehavior.subStats.subHealthCheat + (remainingDamageToSubPrevious - remainingDamageToSub);
			// At 20 health or less the stream is removed. At zero or less, the breach is destroyed
			// at the end of this Update.
			if (health <= 20) {
				if (myStream != null) {
					NetworkServer.Destroy (myStream);
				}
				if(health <= 0) {
					scheduleDestroy = true;
				}
			} else if (myStream == null) {
				MakeMyStream ();
			}
		}
		// At 20 or less the breach no longer counts in the flood system's list, its sound stops
		// and it shows as a dent.
		if (health <= 20) {
			GameControllerBehavior.floodSystemController.breaks.Remove (this);
			if (floodSound.isPlaying) floodSound.Stop ();
			mySprite.sprite = dentSprite;
		} else {
			if (!floodSound.isPlaying) floodSound.Play ();
			// Volume runs from 0.05 to 0.20 and pitch from 0.85 to 1.15 with health / maxHealth.
			// For example, full health of 240 gives 0.20 and 1.15.
			myAudioSourceHandler.volumeMultipliers[0] = (scaleFactor)*(0.20f-0.05f)+0.05f;
			floodSound.pitch = (scaleFactor)*(1.15f-0.85f)+0.85f;

			// At 120 health or more the large leak sprite is shown; between 21 and 119 the regular
			// one is used.
			if (health >= 120) {
				mySprite.sprite = largeLeakSprite;
			} else {
				mySprite.sprite = regularLeakSprite;
			}
		}

		float myScale = scaleFactor * (maxScale.x - minScale.x) + minScale.x;
		transform.localScale = new Vector3 (myScale, myScale, 1);
		remainingDamageToSubPrevious = remainingDamageToSub;



		if (scheduleDestroy && isServer) {
			remainingDamageToSub = Mathf.CeilToInt ((float)health / (float)healthPerDamageToSub);
			NetworkServer.Destroy (gameObject);
		}
		// Health is a SyncVar, so a drop that arrives from the server also plays the repair sound
		// on clients.
		if (health < healthPrev) {
			subtleRepairSound.PlayOneShot (subtleRepairSound.clip);
		}
		healthPrev = health;
    }

	private void MakeMyStream() {
		myStream = Instantiate (stream, new Vector3 (transform.position.x, transform.position.y, 0), Quaternion.identity);
		myStream.GetComponent<WaterStreamBehavior> ().SetBreakParent (this.gameObject);
		NetworkServer.Spawn (myStream);
	}

	public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) {
		// After a hit, further hits are ignored for half a second unless overrideCanHit is set.
		if (canHit || overrideCanHit) {
			if (!hasTentacle) {
				// Only the server changes health, and the SyncVar carries the new value to
				// clients. A client's own hit is sent to the server through
				// CmdRequestApplyDamageBreak instead.
				if (isServer && isMyPlayer) {
					health = health - damage;			
				}
				canHit = false;
				Invoke ("ResetCanHit", 0.5f);

				// The breach shrinks at once, but only down to minScale, to show the hit. Update
				// then resets the scale from health on the next frame.
				transform.localScale -= new Vector3 (0.2f, 0.2f, 0f);
				if (transform.localScale.x < minScale.x) {
					transform.localScale = minScale;
				}
				if (!isServer && isMyPlayer) {
					NetworkManagerBehavior.myPlayerNetworking.CmdRequestApplyDamageBreak (this.gameObject, damage);
				}
			}
		}
	}

	private void ResetCanHit() {
		canHit = true;
	}

	private void GetSpawnPosition() {
		spawnableObjects = GameObject.FindGameObjectsWithTag ("BreakZone");
		// The integer Random.Range excludes its upper bound, so the index is always valid when at
		// least one BreakZone exists. With none, the array is empty and indexing it fails.
		randomSpawnObject = Random.Range (0, spawnableObjects.Length);
		chosenSpawnObject = spawnableObjects [randomSpawnObject];

		BoxCollider2D col = chosenSpawnObject.GetComponent<BoxCollider2D> ();
		float minX = col.bounds.min.x;
		float minY = col.bounds.min.y;
		float maxX = col.bounds.max.x;
		float maxY = col.bounds.max.y;

		float width = maxX - minX;
		float height = maxY - minY;

		// The position is picked inside the inner 60 percent of the zone's box. For example, a box
		// from x 0 to 10 gives x between 2 and 8.
		float randX = Random.Range (minX + 0.2f * width, maxX - 0.2f * width);
		float randY = Random.Range (minY + 0.2f * height, maxY - 0.2f * height);
		newPosition = new Vector3 (randX, randY, 0);
		transform.position = newPosition;
		finalPosition = transform.position;
	}

	/// <summary>
	/// The setters go through SetSyncVar with dirty bits 1 and 2, so the change is marked for
	/// sending to clients.
	/// </summary>
	public bool NetworkhasTentacle
	{
		get
		{
			return hasTentacle;
		}
		set
		{
			SetSyncVar(value, ref hasTentacle, 1u);
		}
	}

	public int Networkhealth
	{
		get
		{
			return health;
		}
		set
		{
			SetSyncVar(value, ref health, 2u);
		}
	}
}
