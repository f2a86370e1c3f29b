/*
 * Server commands and client RPCs carried by each player's networked object: spawning hazards and
 * treasures at a requesting player, sharing gold, relaying lobby, power-console and battery
 * requests, staff projectiles, brigging, and the dinner and ending scenes. A [Command] runs on the
 * server, and most of them either spawn a prefab with NetworkServer.Spawn or call a [ClientRpc]
 * that runs on every client. Brigging is a round trip through RpcRequestPlayerToBrig,
 * CmdForceMeToBrig and RpcAddPlayerToBrig. Shared state sits in static fields of
 * GameControllerBehavior, MoveCharacter and NetworkManagerBehavior, and the move RPCs act only on
 * the client whose local player matches the argument.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerNetworking : NetworkBehaviour
{
    /// <summary>
    /// Prefabs the spawn commands clone. In the phlegm, crab, cough, ghost, meat and gem commands,
    /// a null prefab is logged and nothing is spawned.
    /// </summary>
    public GameObject phlegmPrefab;
    public GameObject barnaclePrefab;
    public GameObject coughPrefab;
    public GameObject ghostCursedPrefab;
    public GameObject meatPrefab;
    /// <summary>
    /// Default prefab for CmdCreateExplosion, used for any explosion type other than REPAIR.
    /// </summary>
    public GameObject toxicRollExplosionPrefab;
    public GameObject repairRollExplosionPrefab;
    /// <summary>
    /// CmdCreateGem picks one entry at random, and a null or empty array makes it log and return.
    /// </summary>
    public GameObject[] gemPrefabs;
    /// <summary>
    /// Cloned locally by RpcInitializeStaffProjectile on each client that did not fire, and never
    /// passed to NetworkServer.Spawn here.
    /// </summary>
    public GameObject staffProjectile;
    /// <summary>
    /// Prefab that CmdSpawnEldritchHorror instantiates and network-spawns at the position it is
    /// given.
    /// </summary>
    public GameObject eldritchStaffEnemy;

    // Phlegm
    [Command]
    public void CmdCreatePhlegm(GameObject playerRequesting)
    {
        // Positions come from the playerRequesting argument's transform, not from this script's
        // own object.
        GameObject player = playerRequesting;

        if (player != null)
        {
            if (phlegmPrefab != null)
            {
                // Two copies are made from the same prefab at the same spot, and they differ only
                // in the sign of NetworkstarterScale.x: 1 here and -1 below.
                GameObject phlegm = Instantiate(phlegmPrefab, player.transform.position, Quaternion.identity);

                InteriorEnemyProjectileBehavior iep = phlegm.GetComponent<InteriorEnemyProjectileBehavior>();
                if (iep != null)
                {
                    // Set before NetworkServer.Spawn so the value is already in place when the
                    // object is spawned. A copy without the projectile component stays on the
                    // server as an unspawned instance and is only logged.
                    iep.NetworkstarterScale = new Vector3(1, 1, 1);
                    NetworkServer.Spawn(phlegm);
                }
                else
                {
                    Debug.LogError("Tried to make a phlegm that had no projectile behavior. Destroying phlegm on server side without ever spawning.");
                }

                GameObject phlegm2 = Instantiate(phlegmPrefab, player.transform.position, Quaternion.identity);

                InteriorEnemyProjectileBehavior iep2 = phlegm2.GetComponent<InteriorEnemyProjectileBehavior>();
                if (iep2 != null)
                {
                    // The second copy with x scale -1 is still created even when the first copy
                    // lacked the component.
                    iep2.NetworkstarterScale = new Vector3(-1, 1, 1);
                    NetworkServer.Spawn(phlegm2);
                }
                else
                {
                    Debug.LogError("Tried to make a phlegm2 that had no projectile behavior. Destroying phlegm on server side without ever spawning.");
                }
            }

            else
            {
                Debug.LogError("Prefab phlegmPrefab was null when running PlayerNetworking.CmdCreatePhlegm()");
            }

        }

        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreatePhlegm()");
        }
    }

    // Crab
    [Command]
    public void CmdCreateBarnacleCrab(GameObject playerRequesting)
    {
        GameObject crab = barnaclePrefab;
        GameObject player = playerRequesting;

        // The prefab check comes first and returns early, so the player check is never reached
        // with a missing prefab. The cough, ghost and meat commands below keep the same order and
        // differ only in prefab and log text.
        if(barnaclePrefab == null)
        {
            Debug.LogError("PlayerNetworking.CmdCreateBarnacleCrab() attempted to use null prefab barnaclePrefab. Returning early.");
            return;
        }

        if (player != null)
        {
            // Instantiated on the server at the player's position with no rotation, then passed to
            // NetworkServer.Spawn so that clients receive it.
            GameObject CrabSummonner = Instantiate(crab, player.transform.position, Quaternion.identity);
            NetworkServer.Spawn(CrabSummonner);
        }

        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreateBarnacleCrab()");
        }  
    }

    // Time Cough
    [Command]
    public void CmdCreateTimeCough(GameObject playerRequesting)
    {
        GameObject cough = coughPrefab;
        GameObject player = playerRequesting;

        if (coughPrefab == null)
        {
            Debug.LogError("PlayerNetworking.CmdCreateTimeCough() attempted to use null prefab coughPrefab. Returning early.");
            return;
        }

        if (player != null)
        {
            GameObject Coughsummoner = Instantiate(cough, player.transform.position, Quaternion.identity);
            NetworkServer.Spawn(Coughsummoner);
        }

        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreateTimeCough()");
        }
    }

    // Ghost
    [Command]
    public void CmdCreateCursedGhost(GameObject playerRequesting)
    {
        GameObject cursedGhost = ghostCursedPrefab;
        GameObject player = playerRequesting;

        if (ghostCursedPrefab == null)
        {
            Debug.LogError("PlayerNetworking.CmdCreateCursedGhost() attempted to use null prefab ghostCursedPrefab. Returning early.");
            return;
        }

        if (player != null)
        {
            GameObject ghostSummoner = Instantiate(cursedGhost, player.transform.position, Quaternion.identity);
            NetworkServer.Spawn(ghostSummoner);
        }

        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreateCursedGhost()");
        }
    }

    // Networking for giving a player gold
    [Command]
    public void CmdGiveAllPlayersGold(int goldAmount)
    {
        // Halve gold for players in custom game
        if(GameControllerBehavior.gameSessionOptions != null && GameSessionOptions.customGameStatic == true)
        {
            // Custom games halve the award before it is broadcast, and this needs both a non-null
            // gameSessionOptions and the static customGameStatic flag. RoundToInt sends halves to
            // the even integer, so 5 becomes 2 and 7 becomes 4.
            goldAmount = Mathf.RoundToInt(goldAmount / 2.0f);
        }

        // The possibly halved amount goes out once to every client, and each client adds it to its
        // own static totals.
        RpcGiveAllPlayersGold(goldAmount);
    }

    [ClientRpc]
    public void RpcGiveAllPlayersGold(int value)
    {
        // Looked up by object name on each client. If it is missing, the gold is still added and
        // only the display update is skipped.
        GameObject goldUIText = GameObject.Find("GoldText");

        // add to player
        GoldControllerBehavior.gold += value;
        // Both static totals change by the same value, so a negative value lowers both.
        GlobalStats.globalGold += value;

        if(goldUIText != null)
        {
            // SendMessage calls any ApplyValue method on the text object's components, passing the
            // amount just added.
            goldUIText.SendMessage("ApplyValue", value);
        }

        else
        {
            Debug.LogError("GameObject goldUIText was null when running PlayerNetworking.RpcGiveAllPlayersGold()");
        }
        
    }

    // Networking for creating the meat steaks
    [Command]
    public void CmdCreateMeat(GameObject playerRequesting)
    {
        GameObject meat = meatPrefab;
        GameObject player = playerRequesting;

        if (meatPrefab == null)
        {
            Debug.LogError("PlayerNetworking.CmdCreateMeat() attempted to use null prefab meatPrefab. Returning early.");
            return;
        }

        if (player != null)
        {
           
            GameObject meatObj = Instantiate(meat, player.transform.position, Quaternion.identity);
            NetworkServer.Spawn(meatObj);
        }

        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreateMeat()");
        }
    }

    // Networking for spawning in roll explosions
    [Command]
    public void CmdCreateExplosion(Vector3 spawnPos, MoveCharacter.ExplosionType myExplosionType)
    {
        // Starts with the toxic prefab and switches only for REPAIR, so every other ExplosionType
        // spawns the toxic explosion.
        GameObject explosionPrefabToUse = toxicRollExplosionPrefab;

        if(myExplosionType == MoveCharacter.ExplosionType.REPAIR)
        {
            explosionPrefabToUse = repairRollExplosionPrefab;
        }

        // Spawned at the caller-supplied position rather than at a player's transform.
        GameObject explosionObj = Instantiate(explosionPrefabToUse, spawnPos, Quaternion.identity);
        NetworkServer.Spawn(explosionObj);
    }

    // Networking for creating the gem treasures
    [Command]
    public void CmdCreateGem(GameObject playerRequesting)
    {
        if (gemPrefabs == null || gemPrefabs.Length == 0)
        {
            Debug.LogError("PlayerNetworking.CmdCreateGem() attempted to use null prefab gemPrefab. Returning early.");
            return;
        }

        // Random.Range with ints excludes the upper bound, so with three prefabs the index is 0, 1
        // or 2.
        GameObject gem = gemPrefabs[Random.Range(0, gemPrefabs.Length)];
        GameObject player = playerRequesting;

        if (player != null)
        {

            GameObject gemObj = Instantiate(gem, player.transform.position, Quaternion.identity);
            NetworkServer.Spawn(gemObj);
        }

        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreateGem()");
        }
    }

    // Start/stop game in lobby
    [Command]
    public void CmdHostHitLobbyStartButton()
    {
        // The host's click is relayed through the server so that every client's lobby runs
        // StartButtonNetworkedResponse.
        RpcHostHitLobbyStartButton();
    }

    [ClientRpc]
    public void RpcHostHitLobbyStartButton()
    {
        // Found by name on each client, and a missing canvas or missing LobbyManagerBehavior is
        // only logged.
        GameObject managerObj = GameObject.Find("LobbyMenuCanvas");

        if (managerObj != null)
        {
            LobbyManagerBehavior lobbyManager = managerObj.GetComponent<LobbyManagerBehavior>();

            if (lobbyManager != null)
            {
                lobbyManager.StartButtonNetworkedResponse();
            }

            else
            {
                Debug.LogError("LobbyManagerBehavior lobbyManager was null when running PlayerNetworking.RpcHostHitLobbyStartButton()");
            }
        }

        else
        {
            Debug.LogError("GameObject managerObj was null when running PlayerNetworking.RpcHostHitLobbyStartButton()");
        }
    }

    // rpc robot movement during a player death
    [ClientRpc]
    public void RpcForcePlayerToPostition(Vector2 newPos)
    {
        // The Vector2 converts to a Vector3 with z set to 0, so the player is also put on the z =
        // 0 plane.
        this.transform.position = newPos;
    }

    // cmd change in puddle volume
    [Command]
    public void CmdRequestNewPuddleVolume(GameObject puddle, float newVolume, Vector3 puddleScale)
    {
        // The server applies the caller's scale and volume directly to its own copy of the puddle,
        // whether the volume goes up or down.
        if(puddle != null)
        {
            puddle.transform.localScale = puddleScale;
            puddle.GetComponent<PuddleBehavior>().volume = newVolume;
            Debug.Log("Decreased puddle volume for " + puddle);
        }

        else
        {
            Debug.LogError("Ran PlayerNetworking.CmdRequestNewPuddleVolume but could not find the puddle object.");
        }
    }

    // cmd to let server know we loaded sub interior
    [Command]
    public void CmdSetLoadedSubInterior()
    {
        // Adds this player's own object, not an argument, to a list kept on the
        // NetworkManagerBehavior attached to the NetworkManager singleton.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadedSubInterior.Add(this.gameObject);
        Debug.Log("Added my player to list of players who have loaded sub interior");
    }

    // cmd to let server know we loaded main scene
    [Command]
    public void CmdSetLoadedStableMainScene()
    {
        // Works like the sub-interior signal but fills the stable-main-scene list instead.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadedStableMainScene.Add(this.gameObject);
        Debug.Log("Added my player to list of players who have loaded stable main scene");
    }

    [Command]
    public void CmdRequestPowerConsoleSwitchChange(int requestedState)
    {
        // Computed before the switch but used only for state 1, where a vessel index of 5 calls
        // the purge RPC instead of the EMP.
        bool underVesselIsShield = GameControllerBehavior.shieldBehavior != null && GameControllerBehavior.shieldBehavior.syncVesselIndex == 5;

        // Nothing happens when the request matches the current switchState or when no main switch
        // exists.
        if (GameControllerBehavior.mainPowerConsoleSwitch != null && GameControllerBehavior.mainPowerConsoleSwitch.switchState != requestedState) // State is different, proceed with change
        {
            // The recognised states are -1, 0 and 1, and any other value falls through every case
            // and changes nothing.
            switch (requestedState)
            {
                case -1:
                    GameControllerBehavior.mainPowerConsoleSwitch.CallRpcDisablePower(); // RPC this to all so lights powerdown
                    break;

                case 0:
                    GameControllerBehavior.mainPowerConsoleSwitch.CallRpcEnablePower(); // RPC this to all so lights wake up power
                    break;

                case 1: // EMP
                    // While AIDMBehavior.inCave is set, a request for state 1 is dropped without
                    // any RPC.
                    if (!AIDMBehavior.inCave)
                    {
                        if (underVesselIsShield)
                            GameControllerBehavior.mainPowerConsoleSwitch.CallRpcPurgeAtomique();
                        else
                            GameControllerBehavior.mainPowerConsoleSwitch.CallRpcEMP(true); // RPC this to all so lights PowerDown
                    }
                    break;
            }

        }
    }

    //Sets the scale of the interior enemies
    [ClientRpc]
    public void RpcSetInteriorEnemyScale(GameObject interiorEnemy, Vector3 newScale)
    {
        // Runs on every client, so each client applies the same local scale to its copy of the
        // enemy.
        if(interiorEnemy != null)
        {
            interiorEnemy.transform.localScale = newScale;
        }

        else
        {
            Debug.LogError("GameObject interiorenemy was null when running PlayerNetworking.RpcSetInteriorEnemyScale()");
        }
    }

    [Command]
    public void CmdSetEldritchStaffProjectileTarget(GameObject enemyId, string projectileId)
    {
        // Relays the target so every client can retarget its own local copy of the projectile,
        // which is matched by the string id.
        RpcSetEldritchStaffProjectileTarget(enemyId, projectileId);
    }

    [ClientRpc]
    public void RpcSetEldritchStaffProjectileTarget(GameObject enemyId, string projectileId)
    {
        // Projectiles are looked up by the id string passed through the command, and a client with
        // no projectile of that id does nothing.
        eldritchStaffProjectileBehavior projBehavior = eldritchStaffProjectileBehavior.GetStaffProjectileWithId(projectileId);
        
        if(projBehavior != null)
        {
            projBehavior.SetTarget(enemyId);
        }
    }

    // Create the staff projectile on the server so it can be fired
    [Command]
    public void CmdCreateStaffProjectile(Vector3 pos, Vector3 direction, int damage, NetworkInstanceId playerId, string projectileId)
    {
        // The server spawns nothing itself here; it only forwards the firing data to all clients.
        RpcInitializeStaffProjectile(pos, direction, damage, playerId, projectileId);
    }

    // Fire it all over
    [ClientRpc]
    public void RpcInitializeStaffProjectile(Vector3 pos, Vector3 direction, int damage, NetworkInstanceId playerId, string projectileId)
    {
        // isLocalPlayer refers to the player object this RPC was sent through. The client that
        // owns the firing player therefore skips this, and every other client builds its own copy.
        if (!isLocalPlayer)
        {
            // Resolves the firing player's NetworkInstanceId to that player's object on this
            // client.
            GameObject playerObj = FindObjectWithNetworkID(playerId);

            if (playerObj != null)
            {
                HandleWeapons hw = playerObj.GetComponent<HandleWeapons>();

                eldritchStaffBehavior db = null;

                // Find staff
                if (hw != null)
                {
                    // item1 is checked first, so item2 is never examined when item1 holds a staff.
                    // If neither slot holds one, the method returns with a warning.
                    if (hw.item1 != null && hw.item1.myItemType == ItemType.eldritchStaff)
                    {
                        db = hw.item1.gameObject.GetComponent<eldritchStaffBehavior>();
                    }

                    // Check right if left is nothing
                    else if (hw.item2 != null && hw.item2.myItemType == ItemType.eldritchStaff)
                    {
                        db = hw.item2.gameObject.GetComponent<eldritchStaffBehavior>();
                    }

                    else
                    {
                        Debug.LogWarning("WARNING: Trying to make staff projectile but can't find one on player");
                        return;
                    }

                    // Make projectile
                    if (db != null)
                    {
                        if (staffProjectile != null)
                        {
                            if (db.staffEnd != null)
                            {
                                // The clone starts at the staff's staffEnd on this client and is
                                // not network-spawned. Initialize receives the direction, damage,
                                // owner id and the shared projectile id.
                                GameObject spell = Instantiate(staffProjectile, db.staffEnd.position, Quaternion.identity);
                                eldritchStaffProjectileBehavior esb = spell.GetComponent<eldritchStaffProjectileBehavior>();
                                esb.Initialize(direction, damage, playerId, projectileId);

                            }

                            else
                            {
                                Debug.LogError("eldritchStaffBehavior.staffEnd db.staffEnd was null when running PlayerNetworking.RpcInitializeStaffProjectile()");
                            }
                        }

                        else
                        {
                            Debug.LogError("Prefab staffProjectile was null when running PlayerNetworking.RpcInitializeStaffProjectile()");
                        }
                    }

                    else
                    {
                        Debug.LogError("eldrichStaffBehavior db was null when running PlayerNetworking.RpcInitializeStaffProjectile()");
                    }
                }

                else
                {
                    Debug.LogError("HandleWeapons hw was null when running PlayerNetworking.RpcInitializeStaffProjectile()");
                }
            }
        }
    }

    // So when we kill the start projectile we can summon the evil enemy
    [Command]
    public void CmdSpawnEldritchHorror(Vector3 spawnPos)
    {
        if(eldritchStaffEnemy != null)
        {
            // Spawned on the server at the position the client supplied, so every client receives
            // the enemy.
            GameObject horror = Instantiate(eldritchStaffEnemy, spawnPos, Quaternion.identity);
            NetworkServer.Spawn(horror);
        }

        else
        {
            Debug.LogError("Eldritch staff enemy was null and could not be spawned.");
        }
    }

    [ClientRpc]
    public void RpcRequestPlayerToBrig(GameObject playerObj, float timeoutDuration, bool kickPlayer, string message)
    {
        // Runs on every client. Only the client whose local player is playerObj runs the
        // eligibility checks, while the host also handles kicks of other players.
        if (playerObj != null)
        {
            // if my player was sent, I can confirm it eligibility for being sent to brig
            if (playerObj.GetComponent<PlayerNetworking>().isLocalPlayer)
            {
                // A kick bypasses the health and brig checks: the message goes to
                // TechLogCanvasBehavior.SetDisplayString with 180 as its second argument, and the
                // game is left after a delay.
                if (kickPlayer)
                {
                    TechLogCanvasBehavior.SetDisplayString(message, 180);
                    StartCoroutine(KickSelfFromGame());
                    Debug.Log("!!! Own player has been kicked from PlayerNetworking.RpcRequestPlayerToBrig() !!!");
                }

                else
                {
                    // Only a living player is brigged, so playerHealth must be above 0 and dead
                    // must be false.
                    if (playerObj.GetComponent<HealthController>().playerHealth > 0 && playerObj.GetComponent<HealthController>().dead == false)
                    {
                        // Don't already send me to the brig, it's already done
                        if (CheckIfPlayerIsAlreadyInBrig(playerObj) == false)
                        {
                            // The targeted client adds itself immediately and then confirms
                            // through its own PlayerNetworking. RpcAddPlayerToBrig later skips
                            // this client, so its entry is not added twice.
                            AddPlayerToBrig(playerObj, timeoutDuration);                     
                            playerObj.GetComponent<PlayerNetworking>().CallCmdForceMeToBrig(playerObj, timeoutDuration);
                            Debug.Log("Confirming as local player that I can be sent to brig.");
                        }

                        else
                        {
                            Debug.LogWarning("Failed to confirm as local player that I can be brigged because I am in the brig.");
                        }
                    }

                    else
                    {
                        Debug.LogWarning("Failed to confirm as local player that I can be brigged because I am dead.");
                    }
                }
            }

            // If this is a different player being kicked, the host makes sure their connection drops
            else
            {
                // isServer is true only on the host here, so only the host starts the delayed
                // KickPlayer for the other player, and other clients ignore the message.
                if(isServer && kickPlayer)
                {
                    StartCoroutine(HostGuaranteeConnectionDropOfKickedPlayer(playerObj));                   
                }
            }
        }
    }
    /// <summary>
    /// Waits two seconds before asking the NetworkManagerBehavior to end the game with "PlayMenu".
    /// </summary>
    IEnumerator KickSelfFromGame()
    {
        yield return new WaitForSeconds(2);
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
    }
    /// <summary>
    /// Waits three seconds, one second longer than the kicked client's own exit delay, before the
    /// host calls KickPlayer on that player's object.
    /// </summary>
    IEnumerator HostGuaranteeConnectionDropOfKickedPlayer(GameObject playerToKick)
    {
        yield return new WaitForSeconds(3);
        KickPlayer(playerToKick);
    }

    // This sequence is the player confirming to the server that they can be brigged
    [Command]
    public void CmdForceMeToBrig(GameObject playerObj, float timeoutDuration)
    {
        Debug.Log("Player has confirmed that they can be brigged and has brigged themself.");
        // Forwarded to every client. The confirming client is skipped in RpcAddPlayerToBrig
        // because it already added itself.
        CallRpcAddPlayerToBrig(playerObj, timeoutDuration);
    }

    [ClientRpc]
    public void RpcAddPlayerToBrig(GameObject playerObj, float timeoutDuration)
    {
        if(playerObj != null)
        {
            // Comparing with myLocalPlayer stops the brigged player's own client from adding a
            // second entry.
            if(playerObj != NetworkManagerBehavior.myLocalPlayer)
            {
                AddPlayerToBrig(playerObj, timeoutDuration);
            }
        }

        else
        {
            Debug.LogError("Couldn't find player object to add to brig list.");
        }
    }

    [ClientRpc]
    public void RpcStartDinnerScene(int day)
    {
        // The static flag is set before the scene starts and stays set even when dinnerSetBehavior
        // is missing.
        DinnerSetBehavior.runningDinnerScene = true;

        if (GameControllerBehavior.dinnerSetBehavior != null)
        {
            GameControllerBehavior.dinnerSetBehavior.StartDinner(day);
        }

        else
        {
            Debug.LogError("Dinner set behavior not set in GameControllerBehavior during RpcStartDinnerScene");
        }
    }

    [ClientRpc]
    public void RpcStartGoodEnding()
    {
        // Set on every client before the scene starts, even when ancientOneInterior is missing.
        AncientOneInteriorBehavior.runningAncientOneInteriorScene = true;

        if (GameControllerBehavior.ancientOneInterior != null)
        {
            GameControllerBehavior.ancientOneInterior.StartGoodScene();
        }

        else
        {
            Debug.LogError("ancientOneInterior not set in GameControllerBehavior during RpcStartAncientInteriorScene");
        }

        // Kills the AudioManager exterior noises so that they don't continue annoying us in the cutscene
        AudioManagerBehavior am = FindObjectOfType<AudioManagerBehavior>();
        // Both exterior and interior effects are switched off on the AudioManagerBehavior that
        // FindObjectOfType returned.
        if (am != null)
        {
            am.TurnOffExteriorSFX();
            am.TurnOffInteriorSFX();
        }

        // One extra flag that'll make MoveCharacter extra sure that we're in AncientOne Ending (not just the successful end)
       GameControllerBehavior.goodEnding = true;
    }

    [ClientRpc]
    public void RpcStartBadEnding()
    {
        AncientOneInteriorBehavior.runningAncientOneInteriorScene = true;

        if (GameControllerBehavior.ancientOneInterior != null)
        {
            GameControllerBehavior.ancientOneInterior.StartBadScene();
        }

        else
        {
            Debug.LogError("ancientOneInterior not set in GameControllerBehavior during RpcStartAncientInteriorScene");
        }

        // Unlike the good ending, this leaves the audio effects running and sets badEnding instead
        // of goodEnding.
        GameControllerBehavior.badEnding = true;
    }

    [ClientRpc]
    public void RpcMoveToDinner(GameObject player, Vector3 position, Vector3 cameraPosition)
    {
        // Broadcast to all clients but applied only where the argument is this client's local
        // player, so each player is moved by its own client.
        if(player != null && player == NetworkManagerBehavior.myLocalPlayer)
        {
            player.transform.position = position;

            MoveCharacter mc = player.GetComponent<MoveCharacter>();
            if(mc != null)
            {
                // atDinner is set for both the dinner table and the ancient-one table, and the
                // matching return RPCs clear it.
                mc.atDinner = true;
            }

            // The interior camera follower jumps to the supplied position, and the static
            // viewingSub flag is cleared at the same time.
            GameControllerBehavior.interiorCameraFollower.transform.position = cameraPosition;
            MoveCharacter.viewingSub = false;
        }       
    }

    [ClientRpc]
    public void RpcMoveToAncientOneInteriorTable(GameObject player, Vector3 position, Vector3 cameraPosition)
    {
        // Takes the same steps as RpcMoveToDinner with its own caller-supplied player and camera
        // positions.
        if (player != null && player == NetworkManagerBehavior.myLocalPlayer)
        {
            player.transform.position = position;

            MoveCharacter mc = player.GetComponent<MoveCharacter>();
            if (mc != null)
            {
                mc.atDinner = true;
            }

            GameControllerBehavior.interiorCameraFollower.transform.position = cameraPosition;
            MoveCharacter.viewingSub = false;
        }
    }

    [ClientRpc]
    public void RpcMoveBackFromDinner(GameObject player)
    {
        if (player != null && player == NetworkManagerBehavior.myLocalPlayer)
        {
            // Without a hatch the player stays where it is, though atDinner is still cleared.
            if(GameControllerBehavior.hatchBehavior != null)
            {
                player.transform.position = GameControllerBehavior.hatchBehavior.transform.position;
            }

            MoveCharacter mc = player.GetComponent<MoveCharacter>();
            if (mc != null)
            {
                mc.atDinner = false;
            }      
        }
    }

    [ClientRpc]
    public void RpcMoveBackFromAncientInteriorScene(GameObject player)
    {
        // Only clears atDinner; unlike the dinner return, the player is not moved.
        if (player != null && player == NetworkManagerBehavior.myLocalPlayer)
        {
            MoveCharacter mc = player.GetComponent<MoveCharacter>();
            if (mc != null)
            {
                mc.atDinner = false;
            }
        }
    }

    private bool CheckIfPlayerIsAlreadyInBrig(GameObject playerObj)
    {
        // A missing brig counts as already brigged, so RpcRequestPlayerToBrig does not add the
        // player.
        if(GameControllerBehavior.brig == null)
        {
            Debug.LogError("GameControllerBehavior.brig was null when running PlayerNetworking.CheckIfPlayerIsAlreadyInBrig(). Returning true.");
            return true;
        }

        // A linear scan of playersInBrig that compares object references, and the first match ends
        // the search.
        foreach(BrigBehavior.BriggedPlayer bp in GameControllerBehavior.brig.playersInBrig)
        {
            if(bp.playerObj == playerObj)
            {
                Debug.LogError("Player " + playerObj + " is already in the brig!");

                // On the host, the duplicate is also reported through the tech log display.
                if (isServer)
                {
                    TechLogCanvasBehavior.SetDisplayString("Player is already in the brig.",100);
                }

                return true;
            }
        }

        return false;
    }

    private void AddPlayerToBrig(GameObject playerObj, float timeoutDuration)
    {
        if (playerObj != null)
        {
            // Searches every Console in the scene to release the player from the one it is using.
            Console[] allConsoles = FindObjectsOfType<Console>();

            // Find any consoles they were using and have them disengage
            if (allConsoles != null && allConsoles.Length > 0)
            {
                foreach (Console c in allConsoles)
                {
                    if (c.playerUsing == playerObj)
                    {
                        c.Disengage();
                        break; /// Assume there's only 1 console per person, since they have to disengage to switch console.
                    }
                }
            }

            else
            {
                Debug.LogError("Console[] allConsoles was null or empty when running PlayerNetworking.AddPlayerToBrig()");
            }

            // The entry pairs the player with timeoutDuration as its starting timer value.
            BrigBehavior.BriggedPlayer newBriggedPlayer = new BrigBehavior.BriggedPlayer();
            newBriggedPlayer.playerObj = playerObj;
            newBriggedPlayer.timer = timeoutDuration;

            // disable player's controls if the player being sent to brig is my player
            if (NetworkManagerBehavior.myLocalPlayer != null && playerObj == NetworkManagerBehavior.myLocalPlayer)
            {
                // Only on the brigged player's own client: the camera moves to the brig, movement
                // is flagged as brigged and viewingSub is cleared.
                GameControllerBehavior.interiorCameraFollower.transform.position = GameControllerBehavior.brig.transform.position;

               playerObj.GetComponent<MoveCharacter>().brigged = true;
                MoveCharacter.viewingSub = false;
            }

            if (GameControllerBehavior.brig != null)
            {
                // Each client that runs this adds its own entry and moves its own copy of the
                // player to the brig's position.
                GameControllerBehavior.brig.playersInBrig.Add(newBriggedPlayer);

                playerObj.transform.position = GameControllerBehavior.brig.transform.position;

                Debug.Log("Added player " + playerObj + "to the brig!");
            }

            else
            {
                Debug.LogError("GameControllerBehavior.brig was null when running PlayerNetworking.AddPlayerToBrig()");
            }
        }

        else
        {
            Debug.LogError("GameObject playerObj was null when running PlayerNetworking.AddPlayerToBrig()");
        }
    }

    [ClientRpc]
    public void RpcRemovePlayerFromBrig(GameObject playerObj)
    {
        if (playerObj != null)
        {
            // Runs on every client and clears brigged on each copy of the player.
            MoveCharacter mc = playerObj.GetComponent<MoveCharacter>();
            if(mc != null)
            {
                mc.brigged = false;
            }

            if (GameControllerBehavior.hatchBehavior != null)
            {
                // The player is placed 1.5 units below the hatch with z forced to 0. For example,
                // a hatch at (4, 2, 5) puts the player at (4, 0.5, 0).
                Vector3 removePos = new Vector3(GameControllerBehavior.hatchBehavior.transform.position.x, GameControllerBehavior.hatchBehavior.transform.position.y - 1.5f, 0);
                playerObj.transform.position = removePos;

                Debug.Log("Removed player " + playerObj + "from the brig!");
            }

            else
            {
                Debug.LogError("GameControllerBehavior.hatchBehavior was null when running PlayerNetworking.RpcRemovePlayerFromBrig()");
            }

            // Started whether or not the hatch was found.
            StartCoroutine(EnsurePlayerIsRemovedFromBrig(playerObj));
        }

        else
        {
            Debug.LogError("Couldn't find player object to remove from brig.");
        }
    }

    [Command]
    public void CmdRequestAddBatteryToConsole(GameObject powerConsole, GameObject playerRequesting)
    {
        if (powerConsole != null)
        {
            PowerConsole pc = powerConsole.GetComponent<PowerConsole>();

            if (pc != null)
            {
                // FindOpenBatterySlot(1) returns a slot index, and a negative result means no slot
                // is free.
                int openSlot = pc.FindOpenBatterySlot(1);

                if (openSlot >= 0)
                {
                    if (playerRequesting != null)
                    {
                        // Broadcast through the PowerConsole so every client adds the battery to
                        // the same slot index.
                        pc.CallRpcAddBatteryToSlot(openSlot, playerRequesting, true, 0); // tell everyone to add battery
                    }

                    else
                    {
                        Debug.LogError("GameObject playerRequesting was null when running PlayerNetworking.CmdRequestAddBatteryToConsole()");
                    }
                }

                else
                {
                    Debug.LogError("NO battery slot is available! No RPC will be forwarded to PowerConsole to add battery!");
                }
            }

            else
            {
                Debug.LogError("Failed to get PowerConsole.cs component on PowerConsole when adding battery");
            }
        }

        else
        {
            Debug.LogError("Failed to find power console object when running CmdRequestAddBatteryToConsole()!");
        }
    }

    [Command]
    public void CmdRequestZapPowerConsole(GameObject powerConsole, GameObject playerRequesting, int chargeAmount)
    {
        if (powerConsole != null)
        {
            PowerConsole pc = powerConsole.GetComponent<PowerConsole>();

            if (pc != null)
            {
                // Every currently open slot index, in the order PowerConsole returns them.
                List<int> openSlots = pc.FindAllOpenBatterySlots();

                // A null player or no open slots makes the zap do nothing, without logging.
                if (playerRequesting != null && (openSlots.Count > 0))
                {
                    // Fills the smaller of chargeAmount and the open-slot count, in list order.
                    // For example, chargeAmount 3 with open slots [2, 5] fills slots 2 and 5, and
                    // a chargeAmount of 0 or less fills none.
                    for(int i = 0; i < Mathf.Min(chargeAmount,openSlots.Count); i++) // add battery for every open slot up to the requested amount
                    {
                        // Zap batteries are sent with false and 1 as the last two arguments, where
                        // the single-battery request uses true and 0.
                        pc.CallRpcAddBatteryToSlot(openSlots[i], playerRequesting, false, 1); // tell everyone to add battery
                    }                  
                }
            }

            else
            {
                Debug.LogError("Failed to get PowerConsole.cs component on PowerConsole when adding battery (power zap)");
            }
        }

        else
        {
            Debug.LogError("Failed to find power console object when running PlayerNetworking.CmdRequestZapPowerConsole()!");
        }
    }
}
