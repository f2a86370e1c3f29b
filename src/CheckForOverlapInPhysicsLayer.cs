using UnityEngine;
using System.Collections.Generic;
using System.Collections;

// Because Unity collision/trigger events need a player to do some collision with something, you can't really
// catch all objects exiting a layer, and maintain this state of "is there anything colliding."
// Additionally, not all colliders are controlled by a rigidbody, which is required for collisions to occur.
public class CheckForOverlapInPhysicsLayer : MonoBehaviour{

    // Layer to check for overlapping colliders.
    public LayerMask layerToCheck; 
    public bool isOverlapping;

		// Time in seconds between overlap checks.
		public float checkRate = 1f;

    // Radius for physics checks
    public float checkRadius = 3f;

    // Use this for initialization
    void Start () {
      StartCoroutine(CheckLayer());
    }

    /// <summary>
    /// Polls instead of relying on trigger events, so isOverlapping can be up to checkRate seconds
    /// stale. The first check runs in Start.
    /// </summary>
    IEnumerator CheckLayer(){
      while(true){
        Collider2D[] c = Physics2D.OverlapCircleAll(this.transform.position, checkRadius, layerToCheck.value);
        if(c != null && c.Length > 0){
          isOverlapping = true;
        }else{
          isOverlapping = false;
        }
        yield return new WaitForSeconds(checkRate);
      }
    }
}
