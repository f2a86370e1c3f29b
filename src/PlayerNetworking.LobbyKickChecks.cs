/*
 * Coroutines that keep a networked session in order. One kicks players whose IDs are on the local
 * or global ban list. Another compares in-game player IDs with lobby membership and kicks a player
 * still missing after a 40 second grace period. Others kick after a delay, keep pulling a player
 * out of the brig, and spawn queued cave chunks one at a time. Each waits with WaitForSeconds, so
 * it only advances while running as a coroutine, and SendCaveViaSpawn reads chunkList, which must
 * be filled before it starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public partial class PlayerNetworking : NetworkBehaviour
{
	/// <summary>
	/// Every member has an explicit value, so reordering the members does not change what a stored
	/// or sent number means.
	/// </summary>
	public enum ChatMessageType
	{
		PLAYER = 0,
		TIMETRAVELER = 1,
		BOT = 2,
		NPC = 3,
		ATLANTEAN = 4,
		ODOBENIAN = 5,
		GHOSTPIRATE = 6,
		LAMPREY = 7,
		BARNACLE = 8,
		TIKI = 9,
		AURELIAN = 10,
		GIGER = 11,
		EGYPTIAN = 12,
		SCHOLAR = 13
	}

	public delegate void SubmarineDamageEvents();

	/// <summary>
	/// Cave chunk objects that SendCaveViaSpawn spawns in index order; null entries are logged and
	/// skipped.
	/// </summary>
	private List<GameObject> chunkList = new List<GameObject>();

	private IEnumerator NoLobbyKickCheck()
	{
		while (true)
		{
			// Zero means there is no lobby yet, so ban checks wait in 2 second steps until a lobby
			// id is set.
			while (TeldavikSteamLobbyAttempt.lobbyID == 0uL)
			{
				yield return new WaitForSeconds(2f);
			}
			foreach (GameObject current in NetworkManagerBehavior.allPlayersInGame)
			{
				// Only the server issues kicks, and the host's own player is never checked.
				if (!(current == NetworkManagerBehavior.myLocalPlayer) && base.isServer)
				{
					PlayerIdentification component = current.GetComponent<PlayerIdentification>();
					if (component != null)
					{
						// The local list is checked first, so a player on both lists gets the
						// host-ban message.
						if (BanList.localBanList.Contains(component.playerSteamId))
						{
							this.CallRpcRequestPlayerToBrig(current, 1f, true, "Kicked: The host has banned you.");
						}
						else if (BanList.globalBanList.Contains(component.playerSteamId))
						{
							this.CallRpcRequestPlayerToBrig(current, 1f, true, "Kicked: You are on the global ban list.");
						}
					}
				}
			}
			// Rechecks every second, so a banned player is sent to the brig again on each pass
			// while still listed as in the game.
			yield return new WaitForSeconds(1f);
		}
	}

	private IEnumerator warpListInvoke()
	{
		while (true)
		{
			bool isMainScene = SceneManager.GetActiveScene().name == "CustomizationScene";
			// Skips the membership check while there is no lobby, in LAN games, or in the
			// customization scene, and polls again every 2 seconds.
			if (TeldavikSteamLobbyAttempt.lobbyID == 0uL || NetworkManagerBehavior.LANGame || isMainScene)
			{
				yield return new WaitForSeconds(2f);
				continue;
			}
			// Each matched ID is removed from the set, so a duplicated in-game ID matches only
			// once and its second copy counts as missing.
			HashSet<string> steamLobbyMembers = new HashSet<string>(this.GetSteamLobbyMembers());
			List<string> playerIds = this.GetPlayerSteamIds();
			for (int playerIndex = 0; playerIndex < playerIds.Count; playerIndex++)
			{
				string playerId = playerIds[playerIndex];
				if (steamLobbyMembers.Contains(playerId))
				{
					steamLobbyMembers.Remove(playerId);
				}
				else
				{
					// A missing ID gets a 40 second grace period, after which both lists are
					// fetched again; only the player at the original index is kicked if still
					// absent. Example: IDs [A, B] and lobby {A}; after 40 s with the lobby still
					// {A}, index 1 (B) is kicked.
					yield return new WaitForSeconds(40f);
					steamLobbyMembers = new HashSet<string>(this.GetSteamLobbyMembers());
					playerIds = this.GetPlayerSteamIds();
					for (int playerIndex2 = 0; playerIndex2 < playerIds.Count; playerIndex2++)
					{
						string playerId2 = playerIds[playerIndex2];
						if (steamLobbyMembers.Contains(playerId2))
						{
							steamLobbyMembers.Remove(playerId2);
						}
						else if (playerIndex2 == playerIndex)
						{
							Debug.Log("Kicking player with steam id: " + playerId2);
							// The object to kick is taken by the same index from allPlayersInGame,
							// so that list and the ID list must be in the same order.
							GameObject gameObject = NetworkManagerBehavior.allPlayersInGame[playerIndex2];
							this.CallRpcRequestPlayerToBrig(gameObject, 1f, true, "Auto-kicked: SteamID mismatch detected");
						}
					}
				}
			}
			yield return new WaitForSeconds(2f);
		}
	}

	private IEnumerator KickPlayerAfterDelay(GameObject playerToKick)
	{
		yield return new WaitForSeconds(3f);
		this.KickPlayer(playerToKick);
		yield break;
	}

	private IEnumerator EnsurePlayerIsRemovedFromBrig(GameObject playerObj)
	{
		yield return new WaitForSeconds(0.5f);
		if (playerObj != null)
		{
			// An x below -40 counts as inside the brig; every half second the player is moved to
			// 1.5 units below the hatch until outside it, and an error is logged on each pass
			// while the hatch is missing.
			while (playerObj.transform.position.x < -40f)
			{
				if (GameControllerBehavior.hatchBehavior != null)
				{
					Vector3 pos = new Vector3(GameControllerBehavior.hatchBehavior.transform.position.x, GameControllerBehavior.hatchBehavior.transform.position.y - 1.5f, 0f);
					playerObj.transform.position = pos;
					Debug.LogWarning("Removed player " + playerObj + "from the brig AGAIN after a 1 second wait!");
				}
				else
				{
					Debug.LogError("GameControllerBehavior.hatchBehavior was null when running PlayerNetworking.EnsurePlayerIsRemovedFromBrig()");
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		yield break;
	}

	private IEnumerator SendCaveViaSpawn()
	{
		int i = 0;
		while (i < this.chunkList.Count)
		{
			if (this.chunkList[i] != null)
			{
				NetworkServer.Spawn(this.chunkList[i]);
			}
			else
			{
				Debug.LogError("Server tried to spawn a cave chunk from index " + i + " but the GameObject was null.");
			}
			i++;
			// One chunk per 0.1 s spreads spawning over time; for example, 50 chunks take about 5
			// seconds before the chunk count is sent.
			yield return new WaitForSeconds(0.1f);
		}
		this.CallRpcSetChunkNumber(CaveGenerationAdvisorBehavior.syncChunkNumber);
		yield break;
	}
}
