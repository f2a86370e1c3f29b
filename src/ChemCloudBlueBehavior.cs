using UnityEngine;

/**
 * Blue chem clouds are for slowing players down, and don't actually damage anything.
 **/
public partial class ChemCloudBlueBehavior : MonoBehaviour{
  private GameObject player;
  private GameObject enemy;


  public float chemSpeedFactor;
  public float chemEnemySpeedFactor;
  public MoveCharacter movementScript;
  public InteriorEnemyWalkerBehavior enemyMovementScript;
  public float timer;

  void OnDisable(){
    CancelInvoke();
  }

  /// <summary>
  /// Only slows. A player already at or below chemSpeedFactor is left alone.
  /// </summary>
  void OnTriggerEnter2D (Collider2D col) {
    // For some reason when we set these things to inactive, and then back to active we get 
    // OnTriggerEnter2D being called but without a player??
    if(col == null){return;} 
    if(col.gameObject.tag == "Player"){
      player = col.gameObject;
      movementScript = player.GetComponent<MoveCharacter>();

      // Slows down player, does not speed up with this logic so only do this if the cloud's value is less than 
      // the player's current speed factor.
      if(movementScript != null && movementScript.speedFactor > chemSpeedFactor)
      {
        // Add difference from current speed, with a timer
        movementScript.AddSpeedEffect(chemSpeedFactor - movementScript.speedFactor, timer);
      }

    }else if(col.gameObject.tag == "InteriorEnemy"){
      enemy = col.gameObject;
      enemyMovementScript = enemy.GetComponent<InteriorEnemyWalkerBehavior>();
      if(enemyMovementScript != null)
      {
      	//Slow Down
      	enemyMovementScript.SlowDownEnemy(chemEnemySpeedFactor);
      	
      	//Start a recovery
      	enemyMovementScript.Invoke("RestoreEnemySpeed", timer);
      }
    }
  }
}
