using UnityEngine;

/**
 * Yellow chem cloud is a speed boost, increases player and enemy speed
 **/
public partial class ChemCloudYellowBehavior : MonoBehaviour {
  private GameObject player;
  private GameObject enemy;

  public float chemSpeedFactor;
  public float chemEnemySpeedFactor;
  public MoveCharacter movementScript;
  public InteriorEnemyWalkerBehavior enemyMovementScript;
  public float timer;

	void OnTriggerEnter2D (Collider2D col) {
		if(col == null){return;} // For some reason when we set these things to inactive, and then back to active we get 
		// OnTriggerEnter2D being called but without a player??
    if(col.gameObject.tag == "Player"){
      player = col.gameObject;
      movementScript = player.GetComponent<MoveCharacter>();
      if(movementScript != null && movementScript.speedFactor < chemSpeedFactor)
      {
        // Add full chemspeed effect, because this could be decreasing from a slow effect
        movementScript.AddSpeedEffect(chemSpeedFactor - movementScript.speedFactor, timer);
      }

    }else if(col.gameObject.tag == "InteriorEnemy"){
      enemy = col.gameObject;
      enemyMovementScript = enemy.GetComponent<InteriorEnemyWalkerBehavior>();
      if(enemyMovementScript != null)
      {
      	//Speed Up
      	enemyMovementScript.SpeedUpEnemy(chemEnemySpeedFactor);
      	
      	//Start a recovery
      	enemyMovementScript.Invoke("RestoreEnemySpeed", timer);
      }
    }
	}



}
