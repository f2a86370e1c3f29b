/*
 * A networked torpedo station. The server sets the stock, spawns one torpedo object and tells
 * every client which object it is, while each client checks whether its own local player is inside
 * the pickup rectangle. Start finds the local player, retrying until one exists, and keeps this
 * dispenser in SubStats.torpedoDispensers until OnDisable. Each frame the highlight shows for the
 * local player in range, Interact hands the torpedo to that player's HandleWeapons, and the
 * spawned torpedo stays visible only while the synced count is above zero.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public partial class TorpedoDispenserBehavior : NetworkBehaviour
{
	public int startingTorpedoes = 100;
	
	[SyncVar]
	public int numTorpedoes;
	/// <summary>
	/// The setter marks dirty bit 1, so OnSerialize sends the new count to clients.
	/// </summary>
	public int NetworknumTorpedoes { get { return numTorpedoes; } set { SetSyncVar(value, ref numTorpedoes, 1u); } }
	
	//Private exposed variables
	private float topLeftX = .970f;
	private float topLeftY = -.490f;
	private float bottomRightX = 1.040f;
	private float bottomRightY = -.800f;
	private Collider2D[] playersColliding;
	private NetworkInstanceId myNetworkIdentity;
	private bool foundMyPlayer = false;
	public GameObject torpedoType;
	public GameObject interactionHighlight;
	private GameObject currentTorpedo;
	private GameObject myPlayer;
	private Vector2 topLeft;
	private Vector2 bottomRight;
	
	void Start()
	{		
		FindMyPlayer();
		
		myNetworkIdentity = GetComponent<NetworkIdentity>().netId;

		SubStats.torpedoDispensers.Add(this);
		
		// Left and top offsets are subtracted and right and bottom offsets added, so a dispenser
		// at (0,0) gets a box from (-0.97, 0.49) to (1.04, -0.8).
		topLeft = new Vector2(transform.position.x - topLeftX, transform.position.y - topLeftY);
		bottomRight = new Vector2(transform.position.x + bottomRightX, transform.position.y + bottomRightY);
		playersColliding = new Collider2D[0];
		
		if (isServer)
		{
			// Custom games take their stock from the session options; otherwise the inspector
			// value applies.
			if (GameControllerBehavior.gameSessionOptions != null && GameControllerBehavior.gameSessionOptions.customGame)
			{
				numTorpedoes = GameControllerBehavior.gameSessionOptions.startingTorpedoes;
			}
			else
			{
				numTorpedoes = startingTorpedoes;
			}
			
			CmdCreateTorpedo();
		}
	}

	void OnDisable(){
		SubStats.torpedoDispensers.Remove(this);
	}
	
	//Spawns a new torpedo on server
	[Command]
	public void CmdCreateTorpedo()
	{		
		GameObject newObject = Instantiate(torpedoType, transform.position, transform.rotation);
		NetworkServer.Spawn(newObject);
		
		RpcCreateTorpedo(newObject);
	}
	
	//Updates torpedo instance on all clients
	[ClientRpc]
	public void RpcCreateTorpedo(GameObject torpedoID)
	{
		currentTorpedo = torpedoID;
	}


	void FixedUpdate()
	{
		Debug.DrawLine(topLeft, bottomRight);
		playersColliding = Physics2D.OverlapAreaAll(topLeft, bottomRight);	
	}

	void Update()
	{	
		CheckPlayers();
		
		if (foundMyPlayer)
		{
			interactionHighlight.SetActive(true);
		}
		else
		{
			interactionHighlight.SetActive(false);
		}
		
		if (currentTorpedo != null)
		{
			if (numTorpedoes > 0)
			{
				currentTorpedo.SetActive(true);
			}
			else
			{
				currentTorpedo.SetActive(false);
			}
		}
	}


	
	
	
	public void FindMyPlayer()
	{
		PlayerNetworking[] allPlayers = FindObjectsOfType<PlayerNetworking>();
		if (allPlayers.Length > 0)
		{
			for (int i = 0; i < allPlayers.Length; i++)
			{
				if (allPlayers[i].isLocalPlayer)
				{
					myPlayer = allPlayers[i].gameObject;
					break;
				}
			}
		}
		if (myPlayer == null)
		{
			// Retries about two frames later until a local player exists.
			Invoke("FindMyPlayer", Time.deltaTime*2);
		}
	}
	
	private void CheckPlayers()
	{
		foundMyPlayer = false;
		foreach (Collider2D playerCollider in playersColliding)
		{
			if (playerCollider != null)
			{
				GameObject player = playerCollider.gameObject;
				if (playerCollider.gameObject == myPlayer)
				{
					foundMyPlayer = true;
					// Pickup needs the Interact key, no open chat and no move lock; the loop stops
					// after one handover.
					if (hardInput.GetKeyDown("Interact") && ! ChatBoxSwitch.isChatting && ! player.GetComponent<MoveCharacter>().moveLock)
					{
						HandleWeapons playerWeaponHandler = player.GetComponent<HandleWeapons>();
						playerWeaponHandler.HandleTorpedo(torpedoType, gameObject);
						break;
					}
				}
			}
		}
		return;
	}

	private void UNetVersion()
	{
	}

	/// <summary>
	/// A full state writes only the count. Otherwise the dirty mask comes first and the count
	/// follows only when bit 1 is set, which is the layout OnDeserialize reads.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)numTorpedoes);
			return true;
		}
		bool flag = false;
		if ((syncVarDirtyBits & 1u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.WritePackedUInt32((uint)numTorpedoes);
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
			numTorpedoes = (int)reader.ReadPackedUInt32();
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			numTorpedoes = (int)reader.ReadPackedUInt32();
		}
	}
}
