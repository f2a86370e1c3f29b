using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class BrigBehavior : NetworkBehaviour
{
	public List<BriggedPlayer> playersInBrig;
	public bool testAllPlayersToBrig = false;
	public GameObject ULPoint;
	public GameObject BRPoint;


	// INIT
	void Awake()
	{
		playersInBrig = new List<BriggedPlayer>();
		// Registers the single brig instance through which other code reaches it.
		GameControllerBehavior.brig = this;
	}

	// Update is called once per frame
	void Update() 
    {
		if (testAllPlayersToBrig)
		{
			if (NetworkManagerBehavior.myPlayerNetworking.isServer)
			{
				foreach (GameObject player in NetworkManagerBehavior.allPlayersInGame)
				{
					// Test switch: puts every player in the brig for 30 seconds, then turns itself
					// off.
					NetworkManagerBehavior.myPlayerNetworking.CallRpcAddPlayerToBrig(player, 30f);
				}
				testAllPlayersToBrig = false;
			}
		}

		if (playersInBrig.Count > 0)
		{
			List<BriggedPlayer> toBeRemoved = new List<BriggedPlayer>();
			foreach (BriggedPlayer bp in playersInBrig)
			{
				// This could technically be null if this spawns while someone is in the brig
				if (bp.playerObj != null)
				{
					// Every client counts the timers down, but only the server sends the release
					// RPC.
					if (bp.timer > 0)
					{
						bp.timer = bp.timer - Time.deltaTime;
					}
					else
					{
						// Timer over, remove this guy
						if (NetworkManagerBehavior.myPlayerNetworking.isServer)
						{
							NetworkManagerBehavior.myPlayerNetworking.CallRpcRemovePlayerFromBrig(bp.playerObj);
						}
						// Entries are removed after the loop, because removing during a foreach
						// throws. Entries whose player object is null are never timed out or
						// removed.
						toBeRemoved.Add(bp);
					}
				}
			}

			foreach (BriggedPlayer bp in toBeRemoved)
			{
				// Remove if over
				playersInBrig.Remove(bp);
			}
		}
	}


	/// <summary>
	/// Runs after movement in Update. Only the local player is checked, since each client moves its
	/// own player.
	/// </summary>
	private void LateUpdate()
	{
		if (playersInBrig.Count > 0)
		{
			// Search for our player
			foreach (BriggedPlayer bp in playersInBrig)
			{
				if (bp.playerObj != null)
				{
					if (bp.playerObj == NetworkManagerBehavior.myLocalPlayer)
					{
						// This is us!
						if (bp.playerObj.transform.position.x < this.ULPoint.transform.position.x || bp.playerObj.transform.position.y > this.ULPoint.transform.position.y || bp.playerObj.transform.position.x > this.BRPoint.transform.position.x || bp.playerObj.transform.position.y < this.BRPoint.transform.position.y)
						{
							// We are out of the fences! Place us back in the middle
							bp.playerObj.transform.position = this.transform.position;
						}

						break;

					}
				}
			}

		}
	}


	/// <summary>
	/// 
	/// GET PLAYERS CREATED AND BRIGGED TIMER STARTS
	/// 
	/// </summary>
	public partial class BriggedPlayer
	{
		public GameObject playerObj;
		public float timer;
	}
}
