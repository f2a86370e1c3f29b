using UnityEngine.Networking;
using UnityEngine;

//****IMPORTANT IF ADDING A NEW COMMAND/ClientRPC****
//Updating to PatchNotes-1.0.23:
//place the command and rpc in the bottom for sanity

public partial class PlayerNetworking : NetworkBehaviour 
{
    /*
	 * *****Updating Layout to Patch Notes 1.0.18a*****
	 * no need for dig armor switch, and item switching 
	 * handled by player networking*
	 */
    [ClientRpc]
    public void RpcSwitchItem(int itemNumber)
    {
        //this prevents the local player from trying twice
        if (!isLocalPlayer)
        {
            // This is reached on every client except the one that owns this player, since the
            // owner already switched before sending.
            HandleWeapons hw = GetComponent<HandleWeapons>();
            if (hw != null)
            {
                //if itemNumber is zero: switch to item slot one
                if(itemNumber == 0)
                {
                    // Any value other than 0, including negatives, selects item2.
                    hw.SwitchItems(ItemSlot.item1);
                } else
                {
                    hw.SwitchItems(ItemSlot.item2);
                }
            } else
            {
                Debug.LogError("weaponScript was null when running PlayerNetworking.RpcSwitchItem()");
            }
        }
    }

    /*
	 * ****Updating Layout to Patch Notes 1.0.18a*****
	 * new method to request DamageScripts to apply damage
	 */

    [Command]
    //updated for networking
    public void CmdRequestApplyDamageBreak(GameObject objectDamagedID, int damageAmount)
    {
        GameObject objectDamaged = objectDamagedID;
        if (objectDamaged != null)
        {
            BreakBehavior breakScript = objectDamaged.GetComponent<BreakBehavior>();
            if (breakScript != null)
            {
                // This runs on the server. The new value is current health minus the damage:
                // health 10 with damageAmount 4 stores 6. This method sets no lower bound, and
                // damageAmount 0 leaves health unchanged.
                breakScript.Networkhealth = breakScript.health - damageAmount;

				//debug to make sure the break behavior is getting it right
				Debug.Log("Player attempted to apply damage to break");
            }
            else
            {
                Debug.LogError("damageScript was null when running PlayerNetworking.CmdRequestApplyDamageBreak()");
            }
        } else
        {
            Debug.LogError("GameObject objectedDamaged was null when running PlayerNetworking.CmdRequestApplyDamageBreak()");
        }
    }

    [Command]
    //updated for networking
    public void CmdRequestApplyDamageDent(GameObject dent, int damageAmount)
    {
        if (dent != null)
        {
            DentBehavior dentScript = dent.GetComponent<DentBehavior>();
            if (dentScript != null)
            {
                // This uses the same subtraction as the break case; for example, health 5 with
                // damageAmount 2 stores 3.
                dentScript.Networkhealth = dentScript.health - damageAmount;
            }
            else
            {
                Debug.LogError("dentScript was null when running PlayerNetworking.CmdRequestApplyDamageDent()");
            }
        } else
        {
            Debug.LogError("CdmRequestApplyDamageDent failed to find dent object");
        }
    }

    [Command]
    //updated for networking GUNSLINGER
    public void CmdRequestApplyDamageInteriorEnemyDamageController(GameObject enemyID, int damageAmount)
    {
        GameObject interiorEnemy = enemyID;
        if (interiorEnemy != null)
        {
            InteriorEnemyDamageController healthControler = interiorEnemy.GetComponent<InteriorEnemyDamageController>();
            if (healthControler != null)
            {
                healthControler.Networkhealth = healthControler.health - damageAmount;
            } else
            {
                Debug.LogError("healthControler was null when running PlayerNetworking.CmdRequestApplyDamageInteriorEnemyDamageController()");
            }
        } else
        {
            Debug.LogError("GameObject interiorEnemy was null when running PlayerNetworking.CmdRequestApplyDamageInteriorEnemyDamageController()");
        }
    }

    [Command]
    //updated for networking GUNSLINGER
    public void CmdRequestApplyDamageInteriorEnemyRagDoll(GameObject ragdoll, int damageAmount)
    {
        if (ragdoll != null)
        {
            InteriorEnemyRagDollBehavior ierdb = ragdoll.GetComponent<InteriorEnemyRagDollBehavior>();
            if (ierdb != null)
            {
                ierdb.Networkhealth = ierdb.health - damageAmount;
            }
            else
            {
                Debug.LogError("InteriorEnemyRagDollBehavior rd was null when running PlayerNetworking.CmdRequestApplyDamageInteriorEnemyRagDoll()");
            }
        }
        else
        {
            Debug.LogError("GameObject ragdoll was null when running PlayerNetworking.CmdRequestApplyDamageInteriorEnemyRagDoll()");
        }
    }

    [Command]
    //NEW: UPDATED GUNSLINGER
    public void CmdRequestApplyDamageShopCase(GameObject shop, int damage)
    {
        if (shop != null)
        {
            // Unlike the other damage commands, the health controller may sit on the shop object
            // or on a child. GetComponentInChildren checks the object itself first, then its
            // active children, and the first one found takes all the damage.
            ShopCaseHealthController shopHealth = shop.GetComponentInChildren<ShopCaseHealthController>();
            if (shopHealth != null)
            {
                shopHealth.Networkhealth = shopHealth.health - damage;
            }
            else
            {
                Debug.LogError("shopHealth was null when running PlayerNetworking.CmdRequestApplyDamageShopCase()");
            }
        }
        else
        {
            Debug.LogError("GameObject shop was null when running PlayerNetworking.CmdRequestApplyDamageShopCase()");
        }
    }

	[Command]
	//GUNSLINGER
	public void CmdProposePlayer(GameObject playerProposing, GameObject playerProposedTo)
	{
		// If both players are null, only the proposer error is logged, because the checks are
		// chained with else-if.
		if (playerProposing != null && playerProposedTo != null)
		{
			RpcProposePlayer (playerProposing, playerProposedTo);
		} 
		//log errors for player specified
		else if(playerProposing == null)
		{
			Debug.LogError ("Player proposing using wedding ring is null");
		}
		else if(playerProposedTo == null)
		{
			Debug.LogError ("Player being proposed to using wedding ring is null");
		}
	}
		
	/// <summary>
	/// This runs on every client, but only the client whose player is being proposed to opens the
	/// popup. All others do nothing.
	/// </summary>
	[ClientRpc]
	public void RpcProposePlayer(GameObject playerProposing, GameObject playerProposedTo)
	{
		//open popup for the client player being proposed to
		if (playerProposedTo == NetworkManagerBehavior.myLocalPlayer) 
		{
			//open weddingring Yes/No popup
			GameControllerBehavior.weddingRingPopup.OpenPopup (playerProposing, playerProposedTo);
		}
	}
		
	[Command]
	public void CmdRespondProposePlayer(GameObject playerProposing, GameObject playerProposedTo, bool accept)
	{
		// The command relays without checking its arguments. Null players are caught by the RPC on
		// each client.
		RpcRespondProposePlayer (playerProposing, playerProposedTo, accept);
	}

	[ClientRpc]
	public void RpcRespondProposePlayer(GameObject playerProposing, GameObject playerProposedTo, bool accept)
	{
		//the client players function directly
		if (playerProposing == null) 
		{
			Debug.LogError ("Player proposing is null in RpcRespondProposePlayer");
			// Returning here leaves rings and marriage state untouched on this client.
			return;
		}
		if (playerProposedTo == null) 
		{
			Debug.LogError ("Player proposed to is null in RpcRespondProposePlayer");
			return;
		}

		HealthController married = null;
		PlayerIdentification partner = null;

		//match healthcontroller with playerProposing
		if (playerProposing == NetworkManagerBehavior.myLocalPlayer) 
		{
			// When the local player is the proposer, this branch wins even if it is also the
			// player proposed to. A self-proposal is handled only as the proposer side.
			married = NetworkManagerBehavior.myLocalPlayer.GetComponent<HealthController> ();
			partner = playerProposedTo.GetComponent<PlayerIdentification> ();

			//denied explanation
			if (!accept) 
			{
				// Only the proposer sees the denial text; the player who declined is shown none
				// here.
				GameControllerBehavior.afflictionText.RunText ("Proposal Denied");
			}
				
		} else if (playerProposedTo == NetworkManagerBehavior.myLocalPlayer) 
		{
			// On a client that is neither party, married and partner both stay null. The marriage
			// state below is therefore changed only for the two players involved, each on their
			// own client.
			married = playerProposedTo.GetComponent<HealthController> ();
			partner = playerProposing.GetComponent<PlayerIdentification> ();
		}

		//we need to play the wedding ring animation for player proposed to
		//if the player proposing is not found on the ring, ring wont play animation
		WeddingRingBehavior weddingRing = playerProposing.GetComponentInChildren<WeddingRingBehavior> ();
		if (weddingRing != null) 
		{
			weddingRing.PlayMarriageAnimation ();
		}

		//if the local player is found in either then the accept/deny is applied to them
		if (married != null && partner != null) 
		{
			if (accept) 
			{
				// Only an acceptance writes marriage state. A refusal leaves any earlier married
				// or partnersId value as it was.
				married.married = true;
                married.partnersId = partner;
			} 
		}

		//find all our wedding rings
		WeddingRingBehavior[] weddings = FindObjectsOfType<WeddingRingBehavior> ();
		// FindObjectsOfType scans every active ring in the scene on each response. On accept, the
		// loop stops at the first ring owned by the proposer. On refusal it keeps going, so every
		// ring owned by the proposer has waitingOnPlayerResponse cleared.
		foreach (WeddingRingBehavior wrb in weddings) 
		{
			//finding the one that asked the question
			if (wrb.myPlayer == playerProposing) 
			{
				if (accept) 
				{
					//play the marriage animation! (musical notes and little hearts floating)	
					wrb.PlayMarriageAnimation();
					break;
				} 
				else 
				{
					//we are no longer waiting on a response and we can stop looking
					wrb.waitingOnPlayerResponse = false;
				}
			}
		}
	}

	/*
	 * *****Updating Layout to Patch Notes 1.0.23*****
	 * since we're doing a lot with this one rpc, for sanity
	 * brought it back down from the top
	 * 
	 * **UPDATE FOR 1.0.10** networking has been removed as a step
	 * after command
	 */

	[Command]
	//**UPDATED TO PATCH NOTES 1.0.21a**
	public void CmdRequestApplyDamagePlayer(GameObject playerID, int damageAmount, bool overrideCanHit, bool sentFromPartner)
	{
		// The server applies no player damage itself. It only relays, so the owning client, or the
		// server for NPCs, acts on it in the RPC.
		RpcRequestApplyDamagePlayer (playerID, damageAmount, overrideCanHit, sentFromPartner);
	}
		
	[ClientRpc]
	//**UPDATED TO PATCH NOTES 1.0.21a**
	public void RpcRequestApplyDamagePlayer(GameObject playerID, int damageAmount, bool overrideCanHit, bool sentFromPartner)
	{
		//networking found - rpc commands comes from client and sent out to server and all other clients
		//this makes us have to deal with authority (pg.111) only let our local player run a lot of this,
		//or the server will run the non-local players logic for us from here.
		GameObject playerObj = playerID;
		if (playerObj != null) 
		{
			//********<>Local Player runs this chunk of logic<>
			if (playerObj == NetworkManagerBehavior.myLocalPlayer) 
			{
				HealthController playerHealth = playerObj.GetComponent<HealthController>();
				if (playerHealth != null) 
				{
					//***COMBAT HEAD UPDATE
					playerHealth.ApplyDamage(damageAmount, true, playerHealth.transform.position, this.gameObject, sentFromPartner, overrideCanHit);

				} 
				else 
				{
					Debug.LogError ("HealthController playerHealth was null when running PlayerNetworking.RpcRequestApplyDamagePlayer()");
				}

			}//NPC's runs this chunk of logic (specifically level 3 and 5 soldiers):
			else if (isServer && playerObj.GetComponent<NPC_Module_Health>() != null)
			{
				playerObj.GetComponent<NPC_Module_Health> ().ApplyDamage (damageAmount, true, playerObj.transform.position, this.gameObject, false);
			}
		} 
		else 
		{
			Debug.LogError ("GameObject playerObj was null when running PlayerNetworking.RpcRequestApplyDamagePlayer()");
		}
			//there is no ***else*** here since nonlocal players do not
			//need to run any of the damage logic
	 }

    [Command]
    //updated for networking GUNSLINGER
    /*
     * Patch Notes 1.0.18a:
     * parameters include body part as enum type
     */
    public void CmdRequestApplyDamageLairGuardian(GameObject lairBoss, int dmgAmount, int bodyPartHash)
    {
        if (lairBoss != null)
        {
            LairGuardianBossBehavior bossBehav = lairBoss.GetComponent<LairGuardianBossBehavior>();
            if (bossBehav != null)
            {
                //updated for patch notes 1.0.18b
                bossBehav.RemoveBossHealth(dmgAmount, (LairGuardianBossBehavior.BodyPart)bodyPartHash);
            }
            else
            {
                Debug.LogError("LairGuardianBossBehavior bossBehav was null when running PlayerNetworking.CmdRequestApplyDamageLairGuardian");
            }
        }
        else
        {
            Debug.LogError("GameObject lairBoss was null when running PlayerNetworking.CmdRequestApplyDamageLairGuardian");
        }
    }

    [Command]
    //updated for networking GUNSLINGER
    public void CmdRequestApplyDamageDoor(GameObject door, int dmgAmount)
    {
        if (door != null)
        {
            DoorBehaviorScript doorBehav = door.GetComponent<DoorBehaviorScript>();
            if (doorBehav != null)
            {
                doorBehav.Networkhealth = doorBehav.health - dmgAmount;
            }
            else
            {
                Debug.LogError("DoorBehavior doorBehav was null when running PlayerNetworking.CmdRequestApplyDamageDoor");
            }
        }
        else
        {
            Debug.LogError("GameObject door was null when running PlayerNetworking.CmdRequestApplyDamageDoor");
        }
    }


	[Command]
	//updated for networking
	public void CmdShootFlintlock(GameObject playerShooting)
	{
		//the shoot function may be ran only by local player
		//but networking will only call it up on the server,
		//and then back down to the other local players.
		//we can check isLocalPlayer here and only execute on them

		//move onto rpc BUT keep in mind can only be sent down to local players
        // GUNSLINGER
		RpcShootFlintlock(playerShooting);
	}

	[ClientRpc]
	//updated for networking
	public void RpcShootFlintlock(GameObject shooter)
	{
		//**UPDATED PATCH NOTES ***1.0.15
		if (!isLocalPlayer) 
		{
			//shooter is like saying the self of the sender
			//in this case we'll pass it the GameObject player without any fancy commands
			//in order to aquire his handleweapons, and find his flintlock
			GameObject player = shooter;
			// The RPC is sent from the shooter's own PlayerNetworking, so isLocalPlayer is true
			// only on the shooter's client, which has already fired. Every other client replays
			// the shot here.
			if (player != null) 
			{
				FlintlockBehavior flintScript = null;

				//search for the flintlock
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();

				// item1 is checked first, so if both slots hold a flintlock, the one in item1
				// fires.
				if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.flintlock) 
				{
					flintScript = itemSearchScript.item1.gameObject.GetComponent<FlintlockBehavior> ();
				} 
				else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.flintlock) 
				{
					flintScript = itemSearchScript.item2.gameObject.GetComponent<FlintlockBehavior> ();
				} 
				else 
				{
					Debug.LogError ("RpcShootFlintlock() failed to find a flintlock.");
					return;
				}

				//found the flintlock, we will now ask it to shoot
				//anything ran inside RpcShootFlintlock() is run on the client
				//so on the client where this is being run we should do all it can and doesn't need to be sorted
				//through the network

				flintScript.Action ();
			}
		}
	}



	/// <summary>
	/// Unlike the other weapon commands, this one takes a NetworkInstanceId rather than a
	/// GameObject and relays the id unchanged.
	/// </summary>
	[Command]
	public void CmdShootRevolver(NetworkInstanceId playerShooting)
	{
		//the shoot function may be ran only by local player
		//but networking will only call it up on the server,
		//and then back down to the other local players.
		//we can check isLocalPlayer here and only execute on them

		RpcShootRevolver(playerShooting);
	}



	
	[ClientRpc]
	//updated for networking
	public void RpcShootRevolver(NetworkInstanceId shooter)
	{
		if (!isLocalPlayer) 
		{
			//we had to pass NetworkInstance Id for our commands
			//but now have to find the host of the playerObject so we
			//can find our revolver on him
			GameObject player = FindObjectWithNetworkID (shooter);
			// The revolver shooter arrives as a NetworkInstanceId and is resolved here. If no
			// object matches on this client, the call ends with nothing fired and nothing logged.
			if (player != null) 
			{
				RevolverBehavior itemscript = null;

				//run the search!
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();

				if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.revolver) 
				{
					itemscript = itemSearchScript.item1.gameObject.GetComponent<RevolverBehavior> ();
				} 
				else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.revolver) 
				{
					itemscript = itemSearchScript.item2.gameObject.GetComponent<RevolverBehavior> ();
				} 
				else 
				{
					Debug.LogError ("PlayerNetworking.RpcShootRevolver() failed to find a six shooter.");
					return;
				}

				//now we're asking on the client side retrieve from the server
				//instead of finding it over there, and passing it across, brah.
				itemscript.Action ();
			}
		}
	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdShootRivetGun(GameObject playerShooting)
	{
		//the shoot function may be ran only by local player
		//but networking will only call it up on the server,
		//and then back down to the other local players.
		//we can check isLocalPlayer here and only execute on them

		RpcShootRivetGun(playerShooting);
	}

	[ClientRpc]
	//updated for networking GUNSLINGER
	public void RpcShootRivetGun(GameObject shooter)
	{
		if (!isLocalPlayer) 
		{
			//shooter is like saying the self of the sender
			//in this case we'll pass it the GameObject player without any fancy commands
			//in order to aquire his handleweapons, and find his rivet gun
			GameObject player = shooter;
			if (player != null) 
			{
				RivetGunBehavior gunScript = null;

				//search for the rivet gun
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();

				// item1 is checked first. If neither slot holds a rivet gun, the call ends after
				// logging.
				if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.rivetGun) 
				{
					gunScript = itemSearchScript.item1.gameObject.GetComponent<RivetGunBehavior> ();
				} 
				else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.rivetGun) 
				{
					gunScript = itemSearchScript.item2.gameObject.GetComponent<RivetGunBehavior> ();
				} 
				else 
				{
					Debug.LogError ("PlayerNetworking.RpcShootRivetGun() failed to find a rivet gun.");
					return;
				}

				//found the rivetgun gang, we will now ask it to shoot
				//on the client where this is being run we should do all it can and doesn't need to be sorted
				//through the network

				gunScript.Action ();
			}
			else 
			{
				Debug.LogError ("GameObject shootingPlayer was null when running PlayerNetworking.RpcShootRivetGun()");
			}
		}
	}

	[Command]
	//works for NoClothingDisselect as well
	public void CmdSetCustomization(string costumeName, string skinName, string noseName, string mouthName, string headName, string hairName, string facialHairName, string hatName, string genderName,
		int costumeInd, int skinInd, int noseInd, int mouthInd, int headInd, int hairInd, int facialHairInd, int hatInd, int genderInd, string newName, PetType petType)
	{
		// The command forwards every argument unchanged. Nothing is applied on the server before
		// the RPC.
		RpcSetCustomization (costumeName, skinName, noseName, mouthName, headName, hairName, facialHairName, hatName, genderName,
			costumeInd, skinInd, noseInd, mouthInd, headInd, hairInd, facialHairInd, hatInd, genderInd, newName, petType);
	}

	[ClientRpc]
	//works for NoClothingDisselect as well.
	public void RpcSetCustomization(string costumeName, string skinName, string noseName, string mouthName, 
		string headName, string hairName, string facialHairName, string hatName, string genderName,
		int costumeInd, int skinInd, int noseInd, int mouthInd, int headInd, int hairInd, int facialHairInd, int hatInd, int genderInd, string newName, PetType petType)
	{
		//we have to remember that rpc calls will run down to anything that isn't
		//on the isServer, so localPlayer stuff won't matter this time
		//we also have to check if the client is the server, because all other
		//clients network draw from the server - the server will not receive rpcs
		//unless its was subsequently sent from a network command from the server

		//as far as i can tell all we should have to do here is isLocalPlayer checks
		//and then call customization variable
		if (!isLocalPlayer) 
		{
			// Every argument is passed by ref except genderInd, newName and the two delegates.
			// SetCustomization may write back into these locals, but nothing here reads them
			// afterwards.
			CustomizationVariables.SetCustomization(this.gameObject, ref costumeName, ref skinName, ref noseName, ref mouthName, ref hairName, ref facialHairName, ref hatName, ref headName, 
													ref costumeInd, ref skinInd, ref noseInd, ref mouthInd, ref headInd, ref hairInd, ref facialHairInd, ref hatInd, genderInd, newName,
													//lambdas
													(item) => 
													{
														//UseCustomization()
														if (item == null)
														{
															// This reports whether the looked-up item exists:
															// null gives false, anything else gives true.
															return false;
														}
														return true;
													},
													(i) =>
													{
														//GetNext()
														//increment
														int oldInd = i;
														// This advances an index by exactly one, so 3
														// becomes 4. No wrap-around happens in this
														// delegate.
														return oldInd + 1;
													},
													ref petType
													);
		}
	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdSetChemistryKitColor(GameObject playerRequesting, int colorConstant)
	{
		//for networking commands, there is a weird - marked as red line
		//to explain my technique: this is because only what's inside
		//Cmd's will get networked to the server, then network from the
		//server to the client and do animations.  It's important to break them up
		//because only sync vars must be called in order to carry variable changes
		//up to the server, so we use automatic calls with the when, isServer and such
		//commands to pass the sync vars down to the clients, even straight from the
		//client... a lot of these also may be ran on the host itself (because he is
		//both!) so many functions will get run twice from sprites to variable updates
		RpcSetChemistryKitColor (playerRequesting, colorConstant);
	}

	/// <summary>
	/// colorConstant is used directly as an index into kit.flaskColors, so it must be in range
	/// there. Nothing in this method checks it. item1 takes precedence when both slots hold a
	/// chemistry kit.
	/// </summary>
	[ClientRpc]
	//updated for networking GUNSLINGER
	public void RpcSetChemistryKitColor(GameObject playerRequesting, int colorConstant)
	{
		if (!isLocalPlayer) 
		{
			{
				//we have to find a way to pass the color in here that has meaning.  We're
				//going to accomplish it by setting a
				GameObject player = playerRequesting;
				if (player != null) 
				{
					HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
					ChemistryKitBehavior kit = null;

					if (itemSearchScript != null) 
					{
						if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.chemistryKit) 
						{
							kit = itemSearchScript.item1.gameObject.GetComponent<ChemistryKitBehavior>();
						} 
						else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.chemistryKit) 
						{
							kit = itemSearchScript.item2.gameObject.GetComponent<ChemistryKitBehavior>();
						} 
						else 
						{
							Debug.LogError ("PlayerNetworking.RpcSetChemistryKitColor() failed to return a chemistry kit");
							return;
						}


						//we need to match the colorConstant to a color in the kit prefab flaskColors list
						kit.myRenderer.sprite = kit.flaskColors [colorConstant];
						kit.isFilled = true;

						//***PREVENTING DOUBLE CLICKS ON CHEMISTRY KIT
						kit.armAction = ArmInteraction.aim;
						kit.GetArmScript ().SetNetworkedSwingState (true);
						kit.GetArmScript().SetSwing(ArmInteraction.aim);

					}
					else 
					{
						Debug.LogError ("handleWeapons was null when running PlayerNetworking.RpcSetChemistryKitColor()");
					}
				}
				else 
				{
					Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcSetChemistryKitColor()");
				}
			}
		}

	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdThrowFlask(GameObject playerRequesting, float mouseX, float mouseY)
	{
		//see CmdSetChemistryKitColor(string) for detailed explanation
		//of the bolded red line warnings that probably pop up in your editor 
		//ignore them! :)

		RpcThrowFlask (playerRequesting, mouseX, mouseY);
	}

	[ClientRpc]
	public void RpcThrowFlask(GameObject playerRequesting, float mouseX, float mouseY)
	{
		//**UPDATED FOR PATCH NOTES 1.0.15
		if (!isLocalPlayer) 
		{
			{
				//throw the damn thang
				GameObject player = playerRequesting;
				if (player != null) 
				{
					HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
					ChemistryKitBehavior kit = null;

					if (itemSearchScript != null) 
					{
						if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.chemistryKit) 
						{
							kit = itemSearchScript.item1.gameObject.GetComponent<ChemistryKitBehavior>();
						} 
						else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.chemistryKit) 
						{
							kit = itemSearchScript.item2.gameObject.GetComponent<ChemistryKitBehavior>();
						} 
						else 
						{
							Debug.LogError ("RpcSetChemistryKitColor() failed to return a chemistry kit");
							return;
						}

						// These are set before Action(), so anything Action reads from netMouseX
						// and netMouseY is the position sent with this call, not this client's
						// cursor.
						kit.netMouseX = mouseX;
						kit.netMouseY = mouseY;
						//throw it!
						kit.Action();
					}
					else 
					{
						Debug.LogError ("handleWeapons was null when running PlayerNetworking.RpcThrowFlask()");
					}
				}
				else 
				{
					Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcThrowFlask()");
				}
			}
		}
	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdActionTeslaCrank(GameObject playerRequesting)
	{

        //for networking commands, there is a weird - marked as red line
		//to explain my technique: this is because only what's inside
		//Cmd's will get networked to the server, then network from the
		//server to the client and do animations.  It's important to break them up
		//because only sync vars must be called in order to carry variable changes
		//up to the server, so we use automatic calls with the when, isServer and such
		//commands to pass the sync vars down to the clients, even straight from the
		//client... a lot of these also may be ran on the host itself (because he is
		//both!) so many functions will get run twice from sprites to variable updates

		//let the client know:
		//keep in mind we are on the server now, and we are sending to all clients
		RpcActionTeslaCrank(playerRequesting);
	}

	[ClientRpc]
	//updated for networking GUNSLINGER
	public void RpcActionTeslaCrank(GameObject playerRequesting)
	{
		//we're going to cease animating for the local player, because
		//the host has already handled it for us, as well as we have already
		//locally played the soundscript
		if (!isLocalPlayer) 
		{
			
			GameObject player = playerRequesting;
			if (player != null) 
			{
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
				TeslaCrankBehavior teslaCrank = null;

				if (itemSearchScript != null) 
				{
					//find the crank
					if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.TeslaCrank) 
					{
						teslaCrank = itemSearchScript.item1.gameObject.GetComponent<TeslaCrankBehavior>();
					} 
					else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.TeslaCrank) 
					{
						teslaCrank = itemSearchScript.item2.gameObject.GetComponent<TeslaCrankBehavior>();
					} 

					// The slot search has no else branch. With no crank in either slot, teslaCrank
					// stays null and the case is logged with Debug.Log, not as an error.
					if (teslaCrank != null) 
					{
						teslaCrank.Action ();
					} 
					else 
					{
						Debug.Log ("TeslaCrankBehavior tcb was null when running PlayerNetworking.RpcActionTeslaCrank()");
					}
				}
				else 
				{
					Debug.LogError ("HandleWeapons hw was null when running PlayerNetworking.RpcActionTeslaCrank()");
				}
			}
			else 
			{
				Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcActionTeslaCrank()");
			}
		}
	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdActionUpTeslaCrank(GameObject playerRequesting)
	{
		//let the client know:
		//keep in mind we are on the server now, and we are sending to all clients
		RpcActionUpTeslaCrank(playerRequesting);
	}

	[ClientRpc]
	//updated for networking GUNSLINGER
	public void RpcActionUpTeslaCrank(GameObject playerRequesting)
	{
		if (!isLocalPlayer) 
		{
			
			GameObject player = playerRequesting;
			if (player != null) 
			{
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
				TeslaCrankBehavior teslaCrank = null;

				if (itemSearchScript != null) 
				{
					//find the crank
					if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.TeslaCrank) 
					{
						teslaCrank = itemSearchScript.item1.gameObject.GetComponent<TeslaCrankBehavior>();
					} 
					else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.TeslaCrank) 
					{
						teslaCrank = itemSearchScript.item2.gameObject.GetComponent<TeslaCrankBehavior>();
					} 

					if (teslaCrank != null) 
					{
						teslaCrank.ActionUp ();
					} 
					else 
					{
						Debug.LogError ("TeslaGunBehavior tcb was null when running PlayerNetworking.RpcActionUpTeslaCrank()");
					}
				}
				else 
				{
					Debug.LogError ("HandleWeapons hw was null when running PlayerNetworking.RpcActionUpTeslaCrank()");
				}
			}
			else 
			{
				Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcActionUpTeslaCrank()");
			}
		}
	}



	[Command]
	//updated for networking GUNSLINGER
	public void CmdActionTeslaAndRay(GameObject playerRequesting)
	{

        //for networking commands, there is a weird - marked as red line
		//to explain my technique: this is because only what's inside
		//Cmd's will get networked to the server, then network from the
		//server to the client and do animations.  It's important to break them up
		//because only sync vars must be called in order to carry variable changes
		//up to the server, so we use automatic calls with the when, isServer and such
		//commands to pass the sync vars down to the clients, even straight from the
		//client... a lot of these also may be ran on the host itself (because he is
		//both!) so many functions will get run twice from sprites to variable updates

		//let the client know:
		//keep in mind we are on the server now, and we are sending to all clients
		RpcActionTeslaAndRay(playerRequesting);
	}

	[ClientRpc]
	//updated for networking GUNSLINGER
	public void RpcActionTeslaAndRay(GameObject playerRequesting)
	{
		//we're going to cease animating for the local player, because
		//the host has already handled it for us, as well as we have already
		//locally played the soundscript
		if (!isLocalPlayer) 
		{
			GameObject player = playerRequesting;
			if (player != null) 
			{
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
				TeslaGunBehavior teslaGun = null;
				AtomRayBehavior atomRay = null;

				if (itemSearchScript != null) 
				{
					//find the teslaGun - patch notes 1.0.24 uses active to not find a gun in a quickslot 
					if (itemSearchScript.item1 != null && itemSearchScript.item1.Active()) 
					{
						teslaGun = itemSearchScript.item1.gameObject.GetComponent<TeslaGunBehavior>();
						atomRay = itemSearchScript.item1.gameObject.GetComponent<AtomRayBehavior>();
					}

					//quickslot based item2 is skipped if quickslotted and not the active slot 
					if (itemSearchScript.item2 != null && itemSearchScript.item2.Active()) 
					{
						teslaGun = itemSearchScript.item2.gameObject.GetComponent<TeslaGunBehavior>();
						atomRay = itemSearchScript.item2.gameObject.GetComponent<AtomRayBehavior>();
					}

					// If the chosen item carries both components, the Tesla gun takes precedence
					// and the atom ray is not triggered.
					if (teslaGun != null) 
					{
						teslaGun.Action ();
					} 
					else if(atomRay != null)
					{
						atomRay.Action();
					}
					else 
					{
						Debug.Log ("TeslaGunBehavior tgb was null when running PlayerNetworking.RpcActionTesla()");
					}
				}
				else 
				{
					Debug.LogError ("HandleWeapons hw was null when running PlayerNetworking.RpcActionTesla()");
				}
			}
			else 
			{
				Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcActionTesla()");
			}
		}
	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdActionUpTeslaAndRay(GameObject playerRequesting)
	{
		//let the client know:
		//keep in mind we are on the server now, and we are sending to all clients
		RpcActionUpTeslaAndRay(playerRequesting);
	}

	[ClientRpc]
	//updated for networking GUNSLINGER
	//handles both the tesla rifle and the atom ray
	public void RpcActionUpTeslaAndRay(GameObject playerRequesting)
	{
		if (!isLocalPlayer) 
		{
			GameObject player = playerRequesting;
			if (player != null) 
			{
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
				TeslaGunBehavior teslaGun = null;
				AtomRayBehavior atomRay = null;

				if (itemSearchScript != null) 
				{
					//find the teslaGun - patch notes 1.0.24 uses active to not find a gun in a quickslot 
					if (itemSearchScript.item1 != null && itemSearchScript.item1.Active()) 
					{
						teslaGun = itemSearchScript.item1.gameObject.GetComponent<TeslaGunBehavior>();
						atomRay = itemSearchScript.item1.gameObject.GetComponent<AtomRayBehavior>();
					}

					//quickslot based item2 is skipped if quickslotted and not the active slot 
					if (itemSearchScript.item2 != null && itemSearchScript.item2.Active()) 
					{
						teslaGun = itemSearchScript.item2.gameObject.GetComponent<TeslaGunBehavior>();
						atomRay = itemSearchScript.item2.gameObject.GetComponent<AtomRayBehavior>();
					}

					if (teslaGun != null) 
					{
						teslaGun.ActionUp ();
					} 
					else if(atomRay != null)
					{
						atomRay.ActionUp();
					}
					else 
					{
						Debug.LogError ("TeslaGunBehavior tgb and AtomRayBehavior arb were null when running PlayerNetworking.RpcActionUpOnGun()");
					}
				}
				else 
				{
					Debug.LogError ("HandleWeapons hw was null when running PlayerNetworking.RpcActionUpOnGun()");
				}
			}
			else 
			{
				Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcActionUpTesla()");
			}
		}
	}

	[Command]
	//updated for networking GUNSLINGER
	public void CmdThrowDynamite(GameObject playerRequesting, Vector2 mouse)
	{
		//let the client know:
		//keep in mind we are on the server now, and we are sending to all clients
		RpcThrowDynamite(playerRequesting, mouse.x, mouse.y);
	}

	[ClientRpc]
	//updated for networking GUNSLINGER
	public void RpcThrowDynamite(GameObject playerRequesting, float mouseX, float mouseY)
	{
		//we're going to cease animating for the local player, because
		//the host has already handled it for us, as well as we have already
		//locally played the soundscript
		if (!isLocalPlayer) 
		{
			
			GameObject player = playerRequesting;
			if (player != null) 
			{
				HandleWeapons itemSearchScript = player.GetComponent<HandleWeapons>();
				DynamiteBehavior db = null;

				if (itemSearchScript != null) 
				{
					// item1 is checked first, so if both slots hold dynamite, the item1 stick is
					// thrown.
					if (itemSearchScript.item1 != null && itemSearchScript.item1.myItemType == ItemType.dynamite) 
					{
						db = itemSearchScript.item1.gameObject.GetComponent<DynamiteBehavior>();
					} 
					else if (itemSearchScript.item2 != null && itemSearchScript.item2.myItemType == ItemType.dynamite) 
					{
						db = itemSearchScript.item2.gameObject.GetComponent<DynamiteBehavior>();
					}
					else 
					{
						Debug.LogWarning ("WARNING: Trying to throw dynamite but can't find one on player");
						// A missing dynamite only warns and returns, where the other weapon
						// lookups log an error.
						return;
					}

					// db can still be null here when a slot is typed dynamite but carries no
					// DynamiteBehavior.
					if (db != null) 
					{
						db.netMouseX = mouseX;
						db.netMouseY = mouseY;
						db.Action ();
					} 
					else 
					{
						Debug.LogError ("DynamiteBehavior db was null when running PlayerNetworking.RpcThrowDynamite()");
					}
				}
				else 
				{
					Debug.LogError ("HandleWeapons hw was null when running PlayerNetworking.RpcThrowDynamite()");
				}
			}
			else 
			{
				Debug.LogError ("GameObject player was null when running PlayerNetworking.RpcThrowDynamite()");
			}
		}
	}
}
