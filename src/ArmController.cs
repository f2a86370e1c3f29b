using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings (channel = 4, sendInterval = 0.1f)]
public class NPC_Module_ArmController : NPC_Module {

	public Animator animator;
	private int swingingIndex;
	private NPC_Module_AI myAI;

	private bool overrideSetSwingTrue;
	private bool civAngered;
    private bool attackingEnemy;

	public float distToDoorForSwing = 2f;
	
	protected override void ModuleAwake() {
		swingingIndex = Animator.StringToHash("Swinging");
		animator.SetBool(swingingIndex, false);
		myAI = GetComponent<NPC_Module_AI> ();

		ShopCaseBehavior.OnShopBroken += CivilizationAngered;
		NetworkManagerBehavior.LeaveCave += ResetAngered;
	}

	void OnDestroy () {
		// The events are static, so handlers must be removed or a destroyed NPC would still be
		// called.
		ShopCaseBehavior.OnShopBroken -= CivilizationAngered;
		NetworkManagerBehavior.LeaveCave -= ResetAngered;
	}

	void CivilizationAngered () {
        civAngered = true;
	}

	void ResetAngered () {
		civAngered = false;
	}

	// Update is called once per frame
	void Update () {
		//This can ONLY be called by server - so if you're a client, it won't do ANYTHING - it will just skip through all of the code
		if (NetworkManagerBehavior.myPlayerNetworking.isServer) {

			//If we are near a door, SetSwing(true), else, SetSwing(false)

			bool nearDoor = false;
			foreach (var door in myAI.doors) {
				// sqrMagnitude is the squared distance, so the default of 2 means a door within
				// about 1.41 units. Several nearby doors just repeat the same SetSwing(true).
				if ((door.transform.position - transform.position).sqrMagnitude < distToDoorForSwing) {
					nearDoor = true;
					SetSwing(true);
				}
			}

			//If we are not near a door, and overrideSetSwingTrue == false, then there's no reason to be swinging, so don't start swinging.
			//Don't set if the overrideSetSwing is true because the Move() command of NPC_Module_Move is just meant to return a bool, and if we receive a bool of FALSE from NPC_Module_Move, we should go ahead and just intert the bool directly from NPC_Module_Move.
			if (!nearDoor && !overrideSetSwingTrue) {
				SetSwing(false);
			}

			bool swinging;
			blackboard.GetValue("swinging", out swinging);
			
			//if in town...
			if(AIDMBehavior.inCiv) {

				//if above a certain Y position...
				if(transform.position.y > 60f) {

					//if not angry, not attacking, and swinging, stop swinging! (DON'T override!)
					if(!civAngered && swinging && !attackingEnemy) {
						SetSwing(false);
					} else if(attackingEnemy || civAngered){ //if attacking or angry, just do whatever the animator says to do (override!)
						if(overrideSetSwingTrue) {
							SetSwing(true, attackingEnemy);
						}
					}
				}

			}
		}
	}
	
	protected override void ReceiveArmData (NPC_ModuleController.ArmMessage message) {
		// The override stays in effect until the next arm message changes it.
		overrideSetSwingTrue = message.swing;
		SetSwing(message.swing, message.attacking);
	}

    void SetSwing (bool swing, bool attacking = false) {
        // Every call resets attackingEnemy, so any SetSwing call without the second argument (the
        // door checks included) clears the attacking state.
        attackingEnemy = attacking;

        //If the Animator exists, its setting doesn't match, and we are the server...
        if(animator != null && animator.GetBool (swingingIndex) != swing && NetworkManagerBehavior.myPlayerNetworking.isServer ) {
            // The RPC and blackboard write happen only when the animator value differs, so
            // per-frame calls with an unchanged value send nothing.
            RpcSetNPCSwing(swing);
            blackboard.SetValue("swinging", swing);
        }
    }

    [ClientRpc]
    void RpcSetNPCSwing(bool newVal) {
        if(animator != null) {
            animator.SetBool (swingingIndex, newVal);
        }
    }

}
