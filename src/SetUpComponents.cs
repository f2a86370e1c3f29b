/*
 * Instantiates the obj_head resource at this object's position and rotation on Start, keeping it
 * in leftArm.
 */
using UnityEngine;

public partial class SetUpComponents : MonoBehaviour {
    //Fields
    private GameObject leftArm;
    //Methods
    //AWAKE & START METHODS
    void Start() {
        leftArm = Instantiate(Resources.Load("obj_head"), transform.position, transform.rotation) as GameObject;
    }
}
