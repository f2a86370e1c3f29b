/*
 * Handles player-driven network actions: grabbing or releasing a player by a shambler, removing a
 * bot from the crew listing, relaying a custom string to every client, and leaving the session.
 * Commands run on the server and then fan out to clients through ClientRpc calls, either on
 * ShamblerBehavior or on this object. Bot removal relies on the static playerListingsHandler and
 * its eight numbered slots. Disconnecting works differently for a host and a client, and each
 * teardown step is guarded on its own.
 */
using UnityEngine;
using UnityEngine.Networking;
using NobleConnect;

public partial class PlayerNetworking : NetworkBehaviour 
{
    /// <summary>
    /// Runs on the server. The shambler's playerHolding field acts as a claim: a grab goes through
    /// only while it is null, so if two players request at once, only the first is grabbed. A letGo
    /// request broadcasts the release without that check.
    /// </summary>
    [Command]
    public void CmdRequestGrabbedByShambler(GameObject playerRequesting, GameObject shambler, bool letGo)
    {
        if(playerRequesting!=null && shambler != null)
        {
            ShamblerBehavior sb = shambler.GetComponent<ShamblerBehavior>();
            if(sb!=null)
            {
                if(!letGo)
                {
                    if(sb.playerHolding == null)
                    {
                        // The claim is set before the RPC, so a second request arriving later
                        // finds the shambler already holding someone.
                        sb.playerHolding = playerRequesting;
                        sb.CallRpcShamblerGrabPlayer(playerRequesting, false);
                    }
                }
                else
                {
                    sb.CallRpcShamblerGrabPlayer(playerRequesting, true);
                }
            }
            else
            {
                Debug.LogError("ShamblerBehavior sb was null when running PlayerNetworking.CmdRequestGrabbedByShambler()");
            }
        }
        else
        {
            Debug.LogError("Either playerRequesting or shambler was null when running PlayerNetworking.CmdRequestGrabbedByShambler()");
        }   
    }

    /// <summary>
    /// The bot is destroyed across the network first, then its listing slot is cleared and the crew
    /// reordered. For example, buttonIndex 3 clears NetworkplayerObj3. An index outside 0 to 7
    /// clears no slot, but the crew is still reordered.
    /// </summary>
    public void RemoveBotFromGame(GameObject bot, int buttonIndex)
    {
        if(bot != null)
        {
			// NetworkServer.Destroy works on networked objects, so a bot without a NetworkIdentity
			// is rejected here before anything changes.
			if(bot.GetComponent<NetworkIdentity> ()!=null)
            {
                if(isServer)
                {
	                NetworkServer.Destroy(bot);
	                if(GameControllerBehavior.playerListingsHandler != null)
	                {
		                    switch (buttonIndex) {
			                case 0:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj0 = null;
					                break;
			                case 1:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj1 = null;
					                break;
			                case 2:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj2 = null;
					                break;
			                case 3:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj3 = null;
					                break;
			                case 4:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj4 = null;
					                break;
			                case 5:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj5 = null;
					                break;
			                case 6:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj6 = null;
					                break;
			                case 7:
				                GameControllerBehavior.playerListingsHandler.NetworkplayerObj7 = null;
					                break;
		                }
		                // This runs after any slot is nulled, so the ordering is rebuilt without
		                // the removed bot.
		                GameControllerBehavior.playerListingsHandler.ArrangeOrderedCrew();
	                }
                }
                else
                {
                    Debug.LogError("Failed to remove bot from game because this instance of PlayerNetworking is not the server");
                }
            }
            else
            {
                Debug.LogError("Failed to remove bot from game because NetworkIdentity component on bot is missing");
            }
        }
        else
        {
            Debug.LogError("Failed to remove bot from game because bot object was null");
        }
    }
    
    /// <summary>
    /// The server echoes the string to every client, the sender included, through the ClientRpc
    /// below.
    /// </summary>
    [Command]
    public void CmdSendCustomData(string customData)
    {
        RpcReceiveCustomData(customData);
    }
    [ClientRpc]
    public void RpcReceiveCustomData(string customData)
    {
        // The try block keeps a payload that fails to parse from throwing out of the RPC handler;
        // only the exception message is logged.
        try
        {
            ParseCustomData(customData);
        }
        catch(System.Exception e)
        {
            Debug.LogError("Threw exception when running ParseCustomData: " + e.Message);
        }
    }
    void ParseCustomData(string customData)
    {
        
    }

    /// <summary>
    /// Acts only on the local player's object, so calling it on a remote player's copy does
    /// nothing.
    /// </summary>
    public void RunSpecialDisconnect()
    {
        if(isLocalPlayer)
        {
            NetworkManagerBehavior netManager = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>();
            if(isServer)
            {
                // Each step has its own try block, so if StopHost throws, the network manager
                // object is still destroyed.
                try
                {
                    netManager.StopHost();
                }
                catch(System.Exception e)
                {
                    Debug.LogError("RunSpecialDisconnect threw exception when stopping netManager: " + e.Message);
                }
                try
                {
                    Destroy(NetworkManager.singleton.gameObject);
                }
                catch(System.Exception e)
                {
                    Debug.LogError("RunSpecialDisconnect threw exception when destroying netManager gameObject: " + e.Message);
                }

            }
            else
            {
                // A client shuts down all its NetworkClient instances and then stops the manager's
                // client. Its player objects are not destroyed by the server, so they are
                // destroyed locally.
                try
                {
                    NetworkClient.ShutdownAll();
                }
                catch(System.Exception e)
                {
                    Debug.LogError("RunSpecialDisconnect threw exception when running NetworkClient.ShutdownALl(): " + e.Message);
                }
                try
                {
                    netManager.StopClient();
                }
                catch(System.Exception e)
                {
                    Debug.LogError("RunSpecialDisconnect threw exception when running netManager.StopClient(): " + e.Message);
                }
                foreach(GameObject playerInGame in NetworkManagerBehavior.allPlayersInGame)
                {
                    // This object is skipped in the loop and destroyed last. Unity's Destroy takes
                    // effect at the end of the frame, so the loop is not cut short.
                    if(playerInGame != null && playerInGame != gameObject)
                    {
                        Destroy(playerInGame);
                    }
                }
                Destroy(gameObject);
            }
        }
    }
}
