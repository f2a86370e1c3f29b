using UnityEngine;
using System.Collections.Generic;

/**
 * Red chem clouds damage players, NPC players and enemies that enter them.
 **/
public class ChemCloudRedBehavior : MonoBehaviour{

	//Chem Variable
	public int healAmount;

	//Store non-damageable objects collider in here
	private HashSet<string> notDamageableSet;
	

	void Start () {
		notDamageableSet = new HashSet<string> {
			"InteractableWall"
		};
	}

	/**
	 * Called when another 2D object enters this cloud's trigger, and damages it if it can be damaged.
	 **/
	void OnTriggerEnter2D (Collider2D col) {

		if(col == null){return;} // For some reason when we set these things to inactive, and then back to active we get 
		// OnTriggerEnter2D being called but without a player??

		IDamageable other = col.GetComponent<IDamageable>();

    if(other != null){

      // Enemies take ten times healAmount, and only on the server. Example: healAmount 2 deals 20.
      if(col.gameObject.tag == "InteriorEnemy"){	
        PlayerNetworking player = NetworkManagerBehavior.myPlayerNetworking;
        // Only damage enemies from the server
        if(player.isServer){
          other.ApplyDamage(healAmount * 10, player.isServer, transform.position, this.gameObject, false);
        }
	    }

	    if(col.gameObject.tag == "Player"){
	      PlayerNetworking player = NetworkManagerBehavior.myPlayerNetworking;
		      // Players are damaged on every client, with the local isServer passed along.
		      other.ApplyDamage(healAmount, player.isServer, transform.position, this.gameObject, false);
	    }

      if(col.gameObject.tag == "NPCPlayer"){
        if(NetworkManagerBehavior.myPlayerNetworking.isServer){
          // NPC players are damaged only on the server, and only if they have a health module.
          if(col.GetComponent<NPC_Module_Health>() != null){
            col.GetComponent<NPC_Module_Health>().ApplyDamage(healAmount, true, transform.position, this.gameObject, false);
          }
        }
      }
    }


	}//END OntriggerEnter

}
