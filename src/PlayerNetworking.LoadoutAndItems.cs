/*
 * Server-side requests and client broadcasts for a networked player: effects, enemy aggro, loadout
 * and stat sync, readiness lists, the submarine, pickups and drops, and the altar exchange. Each
 * Cmd method runs on the server when a client calls it on its own player object. Many of them only
 * forward their arguments to a matching Rpc method, which then runs on every client. Most Rpc
 * handlers skip the local player because that client already applied the change itself. Spawned
 * objects get their starting networked values set before NetworkServer.Spawn, so clients receive
 * those values when the object appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
#pragma warning disable 618

public partial class PlayerNetworking : NetworkBehaviour
{
    /// <summary>
    /// Prefab that RpcDestroyCaveSpine instantiates locally on each client at the spine's position.
    /// </summary>
    public GameObject caveSpineDestroyer;
    /// <summary>
    /// Drop prefabs indexed by the integer value of an item type, as CmdDropItem and
    /// CmdSetItemOnAltar use it. The entry at the index of ItemType.none must also be non-null, or
    /// CmdSetItemOnAltar rejects the no-item case.
    /// </summary>
    public GameObject[] itemDropPrefabs;
    public GameObject lobbyPlayerListingButtonPrefab;
    /// <summary>
    /// Prefab for CmdCreatePuke. It needs an InteriorEnemyProjectileBehavior on its root, or it is
    /// never spawned.
    /// </summary>
    public GameObject pukePrefab;

    //Create smoke effect when cloud dissipates
    [Command]
    public void CmdCreateChemistryCloud(int cloudColor, Vector3 cloudPosition)
    {
        GameObject cloud = null;
        // The six valid color codes are 1 to 6. Any other value, such as 0 or 7, logs an error and
        // returns before anything is loaded.
        switch (cloudColor)
        {
            case 1: cloud = (GameObject)Resources.Load("obj_ChemistryExplosionBlue"); break;
            case 2: cloud = (GameObject)Resources.Load("obj_ChemistryExplosionGreen"); break;
            case 3: cloud = (GameObject)Resources.Load("obj_ChemistryExplosionOrange"); break;
            case 4: cloud = (GameObject)Resources.Load("obj_ChemistryExplosionPurple"); break;
            case 5: cloud = (GameObject)Resources.Load("obj_ChemistryExplosionRed"); break;
            case 6: cloud = (GameObject)Resources.Load("obj_ChemistryExplosionYellow"); break;
            default: Debug.LogError("Attempted to create a chemistry explosion with an invalid color value"); return;
        }
        // Resources.Load returns null when no asset has the given name, so a missing prefab ends
        // up in the error branch rather than in Instantiate.
        if (cloud != null)
        {
            GameObject smoke = Instantiate(cloud, cloudPosition, Quaternion.identity);
            // Spawning on the server makes the smoke appear on every client, not just the caller.
            NetworkServer.Spawn(smoke);
        }
        else
        {
            Debug.LogError("GameObject cloud was null when running PlayerNetworking.CmdCreateChemistryCloud()");
        }

    }
    //Let the server know when a player loads into the interior
    [Command]
    public void CmdLoadedCave(GameObject playerID)
    {
        // A null player is ignored without logging. Repeated calls for the same player increment
        // the static counter again and call Add again.
        if (playerID != null)
        {
            NetworkManagerBehavior.numPlayersLoadedCave++;
            NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadedCave.Add(playerID);
        }
    }

    //allow a client to request an enemy of either Type to start targeting a player on the server side. Server side only function
    [Command]
    public void CmdRequestAggro(GameObject enemyID, bool walkerType)
    {
        GameObject enemy = enemyID;
        if (enemy != null)
        {
            // walkerType chooses which enemy component to look for. True means the walker
            // behaviour and false means the swim behaviour. If the flag does not match the enemy's
            // actual component, the lookup finds nothing and only an error is logged.
            if (walkerType)
            {
                InteriorEnemyWalkerBehavior w = enemy.GetComponent<InteriorEnemyWalkerBehavior>();
                if (w != null)
                {
                    // Sets Networkaggroed on the server-side enemy, so the aggro state comes from
                    // server state rather than from the requesting client.
                    w.Networkaggroed = true;
                }
                else
                {
                    Debug.LogError("InteriorEnemyWalkerBehavior w was null when running PlayerNetworking.CmdRequestAggro()");
                }
            } else
            {
                InteriorEnemySwimBehavior s = enemy.GetComponent<InteriorEnemySwimBehavior>();
                if (s != null)
                {
                    s.Networkaggroed = true;
                }
                else
                {
                    Debug.LogError("InteriorEnemySwimBehavior s was null when running PlayerNetworking.CmdRequestAggro()");
                }
            }
        }
        else
        {
            Debug.LogError("GameObject enemy was null when running PlayerNetworking.CmdRequestAggro()");
        }
        
    }

//PRE:  two item types, index 0 = main weapon, index 1 = top weapon(sub weapons)
//POST: synchronizes item types
    [Command]
    public void CmdSendLoadoutItems(int item1Type, int item2Type, int itemSlotActive)
    {
        // The server does not apply the loadout itself. It relays the arguments unchanged to every
        // client.
        RpcSendLoadoutItems(item1Type, item2Type, itemSlotActive);
    }

    [ClientRpc]
    public void RpcSendLoadoutItems(int item1Type, int item2Type, int itemSlotActive)
    {
        // The owning client already holds its own loadout, so only the remote copies of this
        // player are updated.
        if (!isLocalPlayer) {
            HandleWeapons handleWeapons = GetComponent<HandleWeapons>();
            if (handleWeapons != null)
            {
                // Both slots are set before the active slot is chosen. SwitchItems then acts on
                // the new items rather than the old ones.
                handleWeapons.SetItem(ItemFactory.IntToItemType(item1Type), ItemSlot.item1);
                handleWeapons.SetItem(ItemFactory.IntToItemType(item2Type), ItemSlot.item2);

                // Only 0 selects item1. Any other value, such as 1 or -1, selects item2.
                if (itemSlotActive == 0) handleWeapons.SwitchItems(ItemSlot.item1);
                else handleWeapons.SwitchItems(ItemSlot.item2);
            }
            else
            {
                Debug.LogError("handleWeapons was null when running PlayerNetworking.RpcSendLoadoutItems()");
            }
        }
    }

    [Command]
    public void CmdSyncStats(string name, int deaths, float damage, float healing, int revivals, int torpedoes)
    {
        // Relays the caller's stats to all clients without checking or storing them on the server.
        RpcSyncStats(name, deaths, damage, healing, revivals, torpedoes);
    }

    [ClientRpc]
    public void RpcSyncStats(string name, int deaths, float damage, float healing, int revivals, int torpedoes)
    {
        // The owning client keeps its own PlayerStats values, and every other client overwrites
        // its copy with the five numbers and the name.
        if (!isLocalPlayer) {
            PlayerStats stats = GetComponent<PlayerStats>();
            if (stats != null)
            {
                stats.player_name = name;
                stats.deaths = deaths;
                stats.damage = damage;
                stats.healing = healing;
                stats.revivals = revivals;
                stats.torpedoes = torpedoes;
            }
            else
            {
                Debug.LogError("PlayerStats stats was null when running PlayerNetworking.RpcSyncStats()");
            }
        }
    }

//PRE:  Called from the client
//POST: Executed on the server. Adds the game object making the call to the player list.
    [Command]
    public void CmdSetLoadoutReady()
    {
        // Adds the player object this component sits on, as the server sees it, not an object
        // passed by the client. The client therefore cannot mark another player ready.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadoutReady.Add(gameObject);
    }

    [Command]
    public void CmdSetLoadoutNotReady()
    {
        // Undoes CmdSetLoadoutReady for the same server-side player object.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadoutReady.Remove(gameObject);
    }

//PRE:  Called from CustomizeRoomManager when a new player connects.  Refers to networkmanagerbehaviour.
//POST: Makes sure the local player class is updated to invoke the function.
    public void InvokeSendInfoAboutMyPlayerToNewPlayers(){
        Debug.Log("Invoking SendInfoAboutMyPlayerToNewPlayers");
        // Runs the send on the static local PlayerNetworking rather than on this instance. Any
        // player object, including a remote one, can therefore trigger the local player's
        // broadcast. While that static is null, only a warning is logged.
        if (NetworkManagerBehavior.myPlayerNetworking != null) NetworkManagerBehavior.myPlayerNetworking.SendInfoAboutMyPlayerToNewPlayers();
        else Debug.LogWarning("Failed to send player info. Normal in customization room, serious in game scene.");
        Debug.Log("Finsihed invoking SendInfoAboutMyPlayerToNewPlayers");
    }
    //PRE:  Local player does refers to the accurate local player.
    //POST: Accurate local player calls SendInfoAboutMyPlayerToNewPlayers
    private void MidGameSendInfoAboutMyPlayerToNewPlayers(GameObject newPlayer)
    {
        Debug.Log("MidGameJoining: Calling MidGameSendInfoAboutMyPlayerToNewPlayers()");
        InvokeSendInfoAboutMyPlayerToNewPlayers();
    }

    /// <summary>
    /// Rebroadcasts three independent pieces of the local player's state: costume, weapon loadout
    /// and rank. Each piece is checked for null on its own, so a missing customization object only
    /// warns and the loadout and rank are still sent.
    /// </summary>
    public void SendInfoAboutMyPlayerToNewPlayers(){
        CustomizationVariables myCustomization = FindObjectOfType<CustomizationVariables>();
        if (myCustomization != null) {
            // The costume is loaded before SendNewCustomization, so the broadcast carries the
            // loaded values.
            myCustomization.LoadCostume();
            myCustomization.SendNewCustomization();
        }
        else
        {
            Debug.LogWarning("CustomizationVariables myCustomization was null when running PlayerNetworking.SendInfoAboutMyPlayerToNewPlayers()");
        }
        
        HandleWeapons h = GetComponent<HandleWeapons>();
        if (h != null) h.SendLoadoutInfo();
        else Debug.LogError("HandleWeapons h was null when running PlayerNetworking.SendInfoAboutMyPlayerToNewPlayers()");

        // The rank display is searched in child objects as well, not only on the player's root
        // object.
        PlayerRankDisplayBehavior myRankDisplay = GetComponentInChildren<PlayerRankDisplayBehavior>();

        if (myRankDisplay != null) myRankDisplay.SendMyRank();
        else Debug.LogError("PlayerRankDisplayBehavior myRankDisplay was null when running PlayerNetworking.SendInfoAboutMyPlayerToNewPlayers()");
    }

    //For-each loop through a list of game objects, spawn each
    //PRE:  gos must contain GameObject's with a networkIdentity attached
    //POST: Each go in gos will be spawned using NetworkServer.Spawn()
    public void SpawnListOfGameObjects(List<GameObject> gos){
        // NetworkServer.Spawn only works while the server is active, so this is meant for
        // server-side callers. An empty list does nothing. Null entries are logged and skipped,
        // and the remaining items are still spawned.
        foreach(GameObject go in gos){
            if(go != null){
                NetworkServer.Spawn(go);
            } else {
                Debug.LogError("GameObject go was null when running PlayerNetworking.SpawnListOfGameObjects()");
            }
        }
    }
    
    //Destroy the game object going through a thingSpawner
    //POST: Destroys the game object on the serverside.
    public void DestroyListOfGameObjects(List<GameObject> gos){
        // Null entries are skipped without logging. Any exception from NetworkServer.Destroy is
        // swallowed, so one failing object does not stop the loop from destroying the rest.
        foreach(GameObject go in gos){
            if (go != null)
            {
                try
                {
                    NetworkServer.Destroy(go);
                }
                catch (System.Exception) { }
            }
        }
    }

    [Command]
    public void CmdMakeBreakOrDent(int breakOrDentConstant, bool cameraShake, string reason)
    {
        if (GameControllerBehavior.subStats != null)
        {
            // The damage is applied on the server's subStats whatever the reason string is. The
            // reason only decides which event, if any, is raised afterwards.
            GameControllerBehavior.subStats.MakeBreakOrDent(breakOrDentConstant, cameraShake, 60);

            // The comparison is exact and case-sensitive. "Crash" or any other string still
            // damages the sub but raises neither event.
            if (reason == "crash")
            {
                // A null event means there are no subscribers, so nothing is invoked.
                if (SubmarineDamageCrash != null)
                {
                    SubmarineDamageCrash();
                }
            }
            else if (reason == "dynamite")
            {
                if (SubmarineDamageDynamite != null)
                {
                    SubmarineDamageDynamite();
                }
            }
        }
        else
        {
            Debug.LogError("GameControllerBehavior.subStats was null when running PlayerNetworking.CmdMakeBreakOrDent()");
        }
    }

    [ClientRpc]
    public void RpcAddForceToSub(Vector2 force)
    {
        // Runs on every client and adds the same impulse to each client's own submarine
        // Rigidbody2D.
        if (GameControllerBehavior.submarine != null)
        {
            Rigidbody2D subRb = GameControllerBehavior.submarine.GetComponent<Rigidbody2D>();
            if(subRb != null)
            {
                subRb.AddForce(force, ForceMode2D.Impulse);
            } else
            {
                Debug.LogError("RigidBody2D subRb was null when running PlayerNetworking.RpcAddForceToSub()");
            }
        }
        else
        {
            Debug.LogError("GameControllerBehavior.submarine was null when running PlayerNetworking.RpcAddForceToSub()");
        }
    }

    [Command]
    public void CmdMakeInteriorEnemyProjectile(GameObject projectilePrefab, Vector3 spawnPos, Vector3 desiredScale, Quaternion spawnRotation)
    {
        if (projectilePrefab != null)
        {
            GameObject proj = Instantiate(projectilePrefab, spawnPos, spawnRotation);
            InteriorEnemyProjectileBehavior thisProjBehav = proj.GetComponent<InteriorEnemyProjectileBehavior>();
            // The projectile behaviour may sit on a child object, so the root is checked first and
            // the children second.
            if(thisProjBehav == null)
            {
                thisProjBehav = proj.GetComponentInChildren<InteriorEnemyProjectileBehavior>();
            }
            
            if(thisProjBehav != null)
            {
                // The starting scale is set before Spawn so that clients receive it with the
                // spawned object.
                thisProjBehav.NetworkstarterScale = desiredScale;
                NetworkServer.Spawn(proj);
            } else
            {
                Debug.LogError("PlayerNetworking.CmdMakeInteriorEnemyProjectile tried to instantiate a prefab which had no projectile behavior! Deleting faulty projectile before spawn!");
                // The faulty instance exists only on the server, because it was never spawned. A
                // plain Destroy removes it without any client ever seeing it.
                Destroy(proj);
            }
        } else
        {
            Debug.LogError("PlayerNetworking.CmdMakeInteriorEnemyProjectile was given a null projectile prefab!");
        }
    }

    //opens the treasure chest
    //PRE:  called by TreasureChestBehavior.OpenChest()
    //POST: calls a rpc to open the chest
    [Command]
    public void CmdOpenTreasureChest(GameObject chest)
    {
        // A null chest is ignored without logging. Only a chest with a TreasureChestBehavior
        // passes its open call on to clients.
        if (chest != null)
        {
            TreasureChestBehavior chestScript = chest.GetComponent<TreasureChestBehavior>();
            if (chestScript != null)
            {
                chestScript.CallRpcOpenChest();
            } else
            {
                Debug.LogError("TreasureChestBehavior chestScript was null when running PlayerNetworking.CmdOpenTreasureChest()");
            }
        }
    }

    [Command]
    public void CmdRequestDestroyObject(GameObject obj)
    {
        if (obj != null)
        {
            // A failure in NetworkServer.Destroy is logged with its message instead of propagating
            // out of the command.
            try
            {
                NetworkServer.Destroy(obj);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Threw exception running NetworkServer.Destroy(obj) on PlayerNetworking.CmdRequestDestroyObject(). Exception: " + e.Message);
            }
        }
        else
        {
            Debug.LogError("Server failed to find object when running CmdRequestDestroyObject");
        }
    }

    //send true game over state to all players
    [Command]
    public void CmdSendGameOver()
    {
        // Broadcast so that every client, including the caller, fires the game-over event.
        RpcGameOver();
    }

    [ClientRpc]
    public void RpcGameOver()
    {
        // Runs on every client with no isLocalPlayer filter, so the sender fires FireOnGameOver as
        // well.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().FireOnGameOver();
    }

    //turns the player red, synchronizes the color change across all players
    [Command]
    public void CmdTurnPlayerRed()
    {

        RpcTurnPlayerRed();
    }

    [ClientRpc]
    public void RpcTurnPlayerRed()
    {
        // Only remote copies turn red. The owning client is expected to have changed its own
        // colour already.
        if (!isLocalPlayer)
        {
            HealthController hc = GetComponent<HealthController>();
            if (hc != null)
            {
                hc.TurnRed();
            } else
            {
                Debug.LogError("HealthController hc was null when running PlayerNetworking.RpcTurnPlayerRed()");
            }
        }
    }

    //turns the player yellow, synchronizes the color change across all players
    [Command]
    public void CmdTurnPlayerYellow()
    {
        
        RpcTurnPlayerYellow();
    }

    [ClientRpc]
    public void RpcTurnPlayerYellow()
    {
        // Same rule as the red case: only clients that do not own this player call TurnYellow.
        if (!isLocalPlayer)
        {
            HealthController hc = GetComponent<HealthController>();
            if (hc != null)
            {
                hc.TurnYellow();
            }
            else
            {
                Debug.LogError("HealthController hc was null when running PlayerNetworking.RpcTurnPlayerYellow()");
            }
        }
    }

    [Command]
    public void CmdHitShields(int dmgAmount)
    {
        // The shield hit is applied only on the server's shield behaviour, using the amount sent
        // by the client.
        if (GameControllerBehavior.shieldBehavior != null)
        {
            GameControllerBehavior.shieldBehavior.HitShields(dmgAmount);
        } else
        {
            Debug.LogError("GameControllerBehavior.shieldBehavior was null when running PlayerNetworking.CmdHitShields()");
        }
    }

    [Command]
    public void CmdRequestDestroyCaveSpine(Vector3 spinePosition)
    {
        RpcDestroyCaveSpine(spinePosition);
    }

    [ClientRpc]
    public void RpcDestroyCaveSpine(Vector3 spinePosition)
    {
        // Each client instantiates its own local destroyer with Instantiate rather than
        // NetworkServer.Spawn, so no networked object is created.
        if (caveSpineDestroyer != null)
        {
            GameObject destroyer = Instantiate(caveSpineDestroyer, spinePosition, Quaternion.identity);
        }
        else
        {
            Debug.LogError("Prefab caveSpineDestroyer was null when running PlayerNetworking.RpcDestroyCaveSpine()");
        }
    }

    [Command]
    public void CmdSendStartLoadout()
    {
        // Relays to all clients, which fire the start-loadout event through the network manager.
        RpcSendStartLoadout();
        Debug.Log("CmdSendStartLoadout fired");
    }

    [ClientRpc]
    public void RpcSendStartLoadout()
    {
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().FireOnStartLoadout();
        Debug.Log("RpcSendStartLoadout fired.");
    }

    [Command]
    public void CmdCreateLobbyPlayerButton(string playerSteamName, GameObject ownerObj)
    {
        if (ownerObj != null)
        {
            if (lobbyPlayerListingButtonPrefab != null)
            {
                // The name is set before Spawn so that clients receive it with the button. The
                // owner object is assigned on the server-side instance.
                GameObject newPlayerButton = Instantiate(lobbyPlayerListingButtonPrefab);
                newPlayerButton.GetComponent<LobbyPlayerListingButtonBehavior>().NetworkmyNameString = playerSteamName;
                newPlayerButton.GetComponent<LobbyPlayerListingButtonBehavior>().playerOwner = ownerObj;
                NetworkServer.Spawn(newPlayerButton);
            }
            else
            {
                Debug.LogError("Prefab lobbyPlayerListingButtonPrefab was null when running PlayerNetworking.CmdCreateLobbyPlayerButton()");
            }
        }
        else
        {
            Debug.LogError("GamObject ownerObj was null when running PlayerNetworking.CmdCreateLobbyPlayerButton()");
        }
    }

    [Command]
    public void CmdSetPlayerLoadedGame()
    {
        // Adds this player's server-side object, not a client-supplied one, to the loaded-game
        // list.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadedGame.Add(gameObject);
    }

    [Command]
    public void CmdUnSetPlayerLoadedGame()
    {
        NetworkManagerBehavior nmb = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>();
        // Remove is only attempted when the player is in the list, so calling this for a player
        // that never loaded does nothing.
        if (nmb.playersLoadedGame.Contains(gameObject))
        {
            nmb.playersLoadedGame.Remove(gameObject);
        }
    }

    //On the server, run the HitCrate function on the behavior specified by the CmdHitUpgradeCrate
    [Command]
    public void CmdHitUpgradeCrate(GameObject crateObj)
    {
        if (crateObj != null)
        {
            UpgradeCrateBehavior ugb = crateObj.GetComponent<UpgradeCrateBehavior>();
            if (ugb != null)
            {
                // The server does not apply the hit itself. It asks the crate behaviour to
                // broadcast the hit to clients.
                ugb.CallRpcHitCrate();
            } else
            {
                Debug.LogError("UpgradeCrateBehavior ugb was null when running PlayerNetworking.CmdHitUpgradeCrate()");
            }
        } else
        {
            Debug.LogError("Attempted to hit upgrade crate which server cannot find.");
        }
    }

    //Command for an item being picked up
    //Parameters: item being picked up, player that requested the pick up
    [Command]
    public void CmdGrabPickup(GameObject pickupObj, GameObject playerRequesting)
    {
        if (pickupObj != null)
        {
            if (playerRequesting != null)
            {
                PickupParent pp = pickupObj.GetComponent<PickupParent>();
                if (pp != null) {
                    // Only an item whose pickedUp flag is still false is handed over. A request
                    // that arrives after the flag is true is logged and ignored, so two players
                    // cannot both collect the same pickup through this path.
                    if (!pp.pickedUp) {
                        pp.PickUpObject(playerRequesting);
                    } else
                    {
                        Debug.LogError("Pickup object " + pickupObj + " has already been picked up by another player.");
                    }
                }
                else
                {
                    Debug.LogError("PickupParent pp was null when running PlayerNetworking.CmdGrabPickup with pickupObj " + pickupObj);
                }
            }
            else
            {
                Debug.LogError("GameObject playerRequesting was null when running PlayerNetworking.CmdGrabPickup()");
            }

        }
        else
        {
            Debug.LogError("GameObject pickupObj was null when running PlayerNetworking.CmdGrabPickup()");
        }
    }

    //Drop an item
    //Parameters: item type to drop, position to drop it at
    [Command]
    public void CmdDropItem(int itemType, Vector3 spawnPos)
    {
        // Only the upper bound is checked. For example, with five prefabs, item types 5 and above
        // are rejected, and 0 to 4 are looked up.
        if(itemType >= itemDropPrefabs.Length) {
            Debug.LogError("PlayerNetworking.CmdDropItem() attempted to a access an out of bounds item from itemDropPrefabs[]. Returning before execution.");
            return;
        }
        if(itemDropPrefabs[itemType] != null)
        {
            GameObject dropped = Instantiate(itemDropPrefabs[itemType], spawnPos, Quaternion.identity);
            ItemPickupBehavior ipb = dropped.GetComponent<ItemPickupBehavior>();
            if(ipb != null) {
                // NetworkshowDeadBody is turned off before Spawn, so clients receive the dropped
                // item with it already off.
                ipb.NetworkshowDeadBody = false;
            }
            NetworkServer.Spawn(dropped);
        } else
        {
            Debug.LogError("GameObject itemDropPrefabs[itemType] was null when running PlayerNetworking.CmdDropItem()");
        }
    }

    [Command]
    public void CmdSetAltarPickup(GameObject playerPickingUp)
    {
        // Relays to every client. Each client then decides locally whether it should answer with
        // an altar request.
        RpcPickupObject(playerPickingUp);
    }

    [ClientRpc]
    public void RpcPickupObject(GameObject playerPickingUp)
    {
        // Only the client that owns the player stepping onto the altar answers. It sends the type
        // of its currently active weapon.
        if (playerPickingUp == NetworkManagerBehavior.myLocalPlayer) {
            HandleWeapons thisPlayerWeaponsHandler = playerPickingUp.GetComponent<HandleWeapons>();

            // item1 is the default. item2 is chosen only when it exists and reports itself active.
            WeaponParent selectedWeapon = thisPlayerWeaponsHandler.item1;

            if(thisPlayerWeaponsHandler.item2 != null) {
                if (thisPlayerWeaponsHandler.item2.Active()) {
                    selectedWeapon = thisPlayerWeaponsHandler.item2;
                }
            }

            NetworkManagerBehavior.myPlayerNetworking.CallCmdSetItemOnAltar(playerPickingUp, (int)selectedWeapon.myItemType);
            // The flag is set locally right after the request is sent, without waiting for the
            // server to accept it.
            thisPlayerWeaponsHandler.placedWeaponAtAltar = true;
        }
        else {
            // For an NPC, no client owns the object, so the response is left to the client whose
            // player runs on the server. That client sends ItemType.none, which CmdSetItemOnAltar
            // treats as the no-item case.
            bool is_npc = playerPickingUp.GetComponent<NPC_Module_Weapons>() != null;
            if (is_npc && NetworkManagerBehavior.myPlayerNetworking.isServer) {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdSetItemOnAltar(playerPickingUp, (int)ItemType.none);
            }
        }
    }

    [Command]
    public void CmdSetItemOnAltar(GameObject player, int itemType)
    {
        // The altar is marked as used before the index check, so it stays marked even when the
        // request is rejected below.
        if (GameControllerBehavior.altar != null) GameControllerBehavior.altar.pickedUp = true;
        if (itemType >= itemDropPrefabs.Length)
        {
            Debug.LogError("PlayerNetworking.CmdDropItem() attempted to a access an out of bounds item from itemDropPrefabs[]. Returning before execution.");
            return;
        }
        if (itemDropPrefabs[itemType] != null)
        {
            GameObject dropped = null;
            // ItemType.none triggers the good scene and spawns no item, leaving dropped null. Any
            // real item triggers the bad scene and is placed on the altar.
            if (itemType == (int)ItemType.none) {
                GameControllerBehavior.ancientOneInterior.SendAncientInteriorSceneRpc_Good();
            } else {
                GameControllerBehavior.ancientOneInterior.SendAncientInteriorSceneRpc_Bad();
                dropped = Instantiate(itemDropPrefabs[itemType]);
                if (GameControllerBehavior.altar != null && GameControllerBehavior.altar.itemPlacement != null) {
                    // Without a placement transform, the item stays at the prefab's default
                    // position.
                    dropped.transform.position = GameControllerBehavior.altar.itemPlacement.position;
                }
                ItemPickupBehavior ipb = dropped.GetComponent<ItemPickupBehavior>();
                if (ipb != null) {
                    ipb.NetworkshowDeadBody = false;
                }
                Rigidbody2D droppedRB = dropped.GetComponent<Rigidbody2D>();

                if (droppedRB != null) {
                    // Zero gravity, velocity and mass keep the item resting where it was placed
                    // instead of falling off the altar.
                    droppedRB.gravityScale = 0f;
                    droppedRB.velocity = new Vector2(0, 0);
                    droppedRB.mass = 0f;
                }
                
                PickupParent pp = dropped.GetComponent<PickupParent>();
                if (pp != null) {
                    // Marked as already picked up so CmdGrabPickup refuses it, and kept visible so
                    // it stays on display on the altar.
                    pp.pickedUp = true;
                    pp.turnInvisibleAfterPickup = false;
                }
                    
                NetworkServer.Spawn(dropped);
            }

            HandleWeapons hndwps = player.GetComponent<HandleWeapons>();
            if (hndwps != null) {
                // The placed type is removed from whichever of the player's two slots holds it,
                // checking item1 first. A player without HandleWeapons is treated as an NPC and
                // disarmed instead.
                if (itemType == (int)hndwps.item1.myItemType) {
                    hndwps.SetItem(ItemType.none, ItemSlot.item1);
                } else if (itemType == (int)hndwps.item2.myItemType) {
                    hndwps.SetItem(ItemType.none, ItemSlot.item2);
                }
            } else {
                NPC_Module_Weapons npc_hndwps = player.GetComponent<NPC_Module_Weapons>();
                if (npc_hndwps != null) {
                    npc_hndwps.Disarm();
                }
            }

            // dropped is null in the ItemType.none case, and clients use that null to show the
            // phonograph instead of freezing an item.
            CallRpcSetItemOnAltar(player, dropped);
        }
        else
        {
            Debug.LogError("GameObject itemDropPrefabs[itemType] was null when running PlayerNetworking.CmdDropItem()");
        }
    }

    [ClientRpc]
    public void RpcSetItemOnAltar(GameObject player, GameObject item)
    {
        // Clients repeat the same physics freeze and pickup flags that the server set, applying
        // them to their own copy of the item.
        if (GameControllerBehavior.altar != null) GameControllerBehavior.altar.pickedUp = true;
        if (item != null)
        {
            Rigidbody2D droppedRB = item.GetComponent<Rigidbody2D>();

            if (droppedRB != null)
            {
                droppedRB.gravityScale = 0f;
                droppedRB.velocity = new Vector2(0, 0);
                droppedRB.mass = 0f;
            }

            PickupParent pp = item.GetComponent<PickupParent>();
            if (pp != null)
            {
                pp.pickedUp = true;
                pp.turnInvisibleAfterPickup = false;
            }
        } else {
            // A null item means no weapon was placed, which is the ItemType.none case, so the
            // phonograph is shown instead.
            GameControllerBehavior.altar.ShowPhonograph();
        }

        // Repeats the NPC disarm on each client, so an NPC loses its weapon on every client's
        // copy.
        NPC_Module_Weapons hndwps = player.GetComponent<NPC_Module_Weapons>();
        if (hndwps != null)
        {
            hndwps.Disarm();
        }

        // Altar music stops on every client after a placement, in both the good and the bad
        // outcome.
        AncientOneAudioHandlerBehavior audioHandler = FindObjectOfType<AncientOneAudioHandlerBehavior>();

        if (audioHandler != null)
        {
            audioHandler.StopMusic();
        }
    }

    [Command]
    public void CmdSwitchLocalItem(bool ignoreLocal, ItemSlot slot)
    {
        RpcSwitchLocalItem(ignoreLocal, slot);
    }

    [ClientRpc]
    public void RpcSwitchLocalItem(bool ignoreLocal, ItemSlot slot)
    {
        HandleWeapons hndWps = GetComponent<HandleWeapons>();
        if (hndWps != null )
        {
            // When ignoreLocal is true, the owning client skips the switch and every other client
            // performs it. When it is false, every client switches, including the owner.
            if(!isLocalPlayer || !ignoreLocal)
            {
                hndWps.SwitchItems(slot);
            }
        } else
        {
            Debug.LogError("PlayerNetworking.RpcSwitchLocalItemAfterDrop found no local HandleWeapons component!");
        }
    }

    [Command]
    public void CmdDoubleSwitchLocalItem(bool ignoreLocal)
    {
        RpcDoubleSwitchLocalItem(ignoreLocal);
    }

    [ClientRpc]
    public void RpcDoubleSwitchLocalItem(bool ignoreLocal)
    {
        HandleWeapons hndWps = GetComponent<HandleWeapons>();
        if (hndWps != null)
        {
            // Same ownership rule as RpcSwitchLocalItem. With ignoreLocal true the owner is
            // skipped, and otherwise all clients run both switches.
            if (!isLocalPlayer || !ignoreLocal)
            {
                hndWps.SwitchItems();
                hndWps.SwitchItems();
            }
        }
        else
        {
            Debug.LogError("PlayerNetworking.RpcDoubleSwitchLocalItemAfterDrop found no local HandleWeapons component!");
        }
    }

    //slime gun puke particle effect
    [Command]
    public void CmdCreatePuke(GameObject playerRequesting)
    {
        GameObject player = playerRequesting;
        if (player != null)
        {
            if (pukePrefab != null)
            {
                // The pile appears at the requesting player's position as it is known on the
                // server, not at a position sent by the client.
                GameObject pukePile = Instantiate(pukePrefab, player.transform.position, Quaternion.identity);
                InteriorEnemyProjectileBehavior thisProjBehav = pukePile.GetComponent<InteriorEnemyProjectileBehavior>();
                if(thisProjBehav != null)
                {
                    // The prefab's own local scale is used as the starting scale and is set before
                    // Spawn so that clients receive it.
                    thisProjBehav.NetworkstarterScale = pukePile.transform.localScale;
                    NetworkServer.Spawn(pukePile);
                }
                else
                {
                    Debug.LogError("Tried to make a puke pile that had no projectile behavior. Destroying puke pile on server side without ever spawning.");
                }
                
            }
            else
            {
                Debug.LogError("Prefab pukePrefab was null when running PlayerNetworking.CmdCreatePuke()");
            }
        }
        else
        {
            Debug.LogError("GameObject player was null when running PlayerNetworking.CmdCreatePuke()");
        }
    }
}
