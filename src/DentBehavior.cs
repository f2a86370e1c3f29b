/*
 * Networked dent on the sub that takes hits until its synced health drops below 1. On the server,
 * Start subtracts damageToSub from both sub health counters, and Update adds it back once when the
 * dent is destroyed and also counts a repair. Hits are limited to one per half second and shrink
 * the dent towards a minimum scale. A hit from a non-server local player is also sent to the
 * server as a command. OnSerialize and OnDeserialize carry health and shakeOnStart between server
 * and clients.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class DentBehavior : NetworkBehaviour, IDamageable {

	[SyncVar]
	public int health = 2;
	/// <summary>
	/// Setting health through this property marks dirty bit 1, so health goes out in the next
	/// OnSerialize.
	/// </summary>
	public int Networkhealth { get { return health; } set { SetSyncVar(value, ref health, 1u); } }

	public bool canHit;

	private int randomSpawnObject;
	private GameObject[] spawnableObjects;
	private GameObject chosenSpawnObject;
	private Vector3 newPosition;
	private Vector3 minScale;

	public NetworkInstanceId myNetId;

	public int damageToSub = 2;
	private bool destroyed;

	[SyncVar]
	public bool shakeOnStart = false;

	// Use this for initialization
	void Start () {

		if (shakeOnStart) {
			GameControllerBehavior.exteriorCameraFollower.ShakeGentle ();
			GameControllerBehavior.interiorCameraFollower.ShakeGentle ();

			AudioSource mySrc = GetComponent<AudioSource> ();
			if (mySrc != null) {
				mySrc.Play ();
			}
		}

		canHit = true;
		myNetId = GetComponent<NetworkIdentity> ().netId;

		// Only the server changes the sub stats, so each dent lowers them once rather than once
		// per client.
		if (isServer) {
			GameControllerBehavior.subStats.subHealth -= damageToSub;
			GameControllerBehavior.subStats.subHealthCheat -= damageToSub;
		}

		minScale = new Vector3 (0.2f, 0.2f, 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
		if (health < 1) {
			// The destroyed flag stops the refund and the destroy from running again on later
			// frames while the object still exists.
			if (!destroyed) {
				destroyed = true;
				if (isServer) {
					GameControllerBehavior.subStats.subHealth += damageToSub;
					GameControllerBehavior.subStats.subHealthCheat += damageToSub;
					if (GameControllerBehavior.xpHandler != null) {
						GameControllerBehavior.xpHandler.AddRepair ();
					}
					NetworkServer.Destroy (gameObject);
				}
			}

		}
	}

	public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit=false){
		if ((canHit == true) || (overrideCanHit == true)) {
			if (isServer) {
		
				health = health - damage;
			}
			canHit = false;
			Invoke ("ResetCanHit", 0.5f);
			// Each hit shrinks x and y by 0.2, and if x falls under 0.2 the whole scale snaps to
			// (0.2, 0.2, 1).
			transform.localScale -= new Vector3 (0.2f, 0.2f, 0.0f);
			if (transform.localScale.x < minScale.x) {
				transform.localScale = minScale;
			}
			// A client's own hit is passed on through the local player's command so the server can
			// apply the damage there.
			if ((!isServer) && (isMyPlayer == true)) {
				NetworkManagerBehavior.myPlayerNetworking.CmdRequestApplyDamageDent (gameObject, damage);
			}
		}
	}

	void ResetCanHit(){
		canHit = true;
	}

	/// <summary>
	/// Picks a random BreakZone-tagged object and moves the dent to a random point inside its 2D
	/// collider bounds.
	/// </summary>
	void GetSpawnPosition(){
		spawnableObjects = GameObject.FindGameObjectsWithTag ("BreakZone");
		randomSpawnObject = Random.Range (0, spawnableObjects.Length);
		chosenSpawnObject = spawnableObjects [randomSpawnObject];

		BoxCollider2D boxCol = chosenSpawnObject.GetComponent<BoxCollider2D> ();
		float minX = boxCol.bounds.min.x;
		float minY = boxCol.bounds.min.y;
		float maxX = boxCol.bounds.max.x;
		float maxY = boxCol.bounds.max.y;

		float randomX = Random.Range (minX, maxX);
		float randomY = Random.Range (minY, maxY);

		newPosition = new Vector3 (randomX, randomY, 0f);

		transform.position = newPosition;

	}

	private void UNetVersion()
	{
	}

	public bool NetworkshakeOnStart
	{
		get
		{
			return shakeOnStart;
		}
		set
		{
			SetSyncVar(value, ref shakeOnStart, 2u);
		}
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)health);
			writer.Write(shakeOnStart);
			return true;
		}
		bool flag = false;
		// In the delta format the dirty mask is written once, followed by each changed field in
		// bit order. With nothing dirty, only the mask is written and false is returned.
		if ((syncVarDirtyBits & 1u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.WritePackedUInt32((uint)health);
		}
		if ((syncVarDirtyBits & 2u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(shakeOnStart);
		}
		if (!flag)
		{
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
		return flag;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			health = (int)reader.ReadPackedUInt32();
			shakeOnStart = reader.ReadBoolean();
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			health = (int)reader.ReadPackedUInt32();
		}
		if ((num & 2) != 0)
		{
			shakeOnStart = reader.ReadBoolean();
		}
	}
}
