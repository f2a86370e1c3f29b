/*
 * Keeps a flag, TouchingWall, that is true while this trigger overlaps any collider not tagged
 * GroundAngle. The flag is set on every stay callback and cleared on exit. It is also cleared when
 * the remembered collider is destroyed or its own GameObject is deactivated.
 */
using UnityEngine;

/// <summary>
/// Check's for Wall collisions between the pilot and the "Wall" layer
/// </summary>
public class CheckWallCollisions : MonoBehaviour {

    [SerializeField]
	bool touchingWall = false;
	LayerMask wall;
	Collider2D currentCollider = null;

    public bool TouchingWall {
        get { return touchingWall; }
    }

    private void Start () {
		wall = LayerMask.NameToLayer("Wall");
	}
	
	private void Update () {
		// Unity's == null is also true for a destroyed collider. This clears the flag, since no
		// exit event arrives in that case.
		if (currentCollider == null || (currentCollider != null && ! currentCollider.gameObject.activeSelf)) {
			touchingWall = false;
		}
	}

	private void OnTriggerStay2D(Collider2D col){
		if(col.gameObject.tag.Equals("GroundAngle")){
			return;
		}
		touchingWall = true;
		currentCollider = col;
	}
	
	/// <summary>
	/// Any exit clears the flag, even while another collider still overlaps. The next stay callback
	/// sets it again.
	/// </summary>
	private void OnTriggerExit2D(Collider2D col){
		touchingWall = false;
		currentCollider = null;
	}

}
