/*
 * Slides a slot horizontally between its starting x and xActive, covering a fixed fraction of the
 * remaining distance each physics step. Clicking a slot deactivates its paired otherSlot and
 * activates itself.
 */
using UnityEngine;
using Smooth;

public partial class SlotBehavior : MonoBehaviour {
    //Fields
    public bool activeSlot;
    [SerializeField]
    float dPosition;
    public float x0;
    public float xActive;
    SlotBehavior otherSlotBehavior;
    public GameObject otherSlot;
    public GameObject IconArea;
    Vector3 positionVector;
    //Methods
    //START, AWAKE, FIXEDUPDATE METHODS
    public void Start(){
        x0 = transform.position.x;
        otherSlotBehavior = otherSlot.GetComponent<SlotBehavior>();
        positionVector = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }

    public void FixedUpdate(){
        if (activeSlot){
            // Each step covers 1/dPosition of the gap, so dPosition must be nonzero. With
            // dPosition 4, x0 0 and xActive 8, x goes 2, 3.5, 4.625, and dPosition 1 jumps there
            // at once.
            positionVector.x = positionVector.x + (xActive - positionVector.x)/dPosition;
        } else {
            positionVector.x = positionVector.x + (x0 - positionVector.x)/dPosition;
        }
        transform.position = positionVector;
    }


    //MOUSE UDATE METHODS
    public void OnMouseDown() {
        otherSlotBehavior.DeActivate();
        Activate();
    }

    

    public void Activate(){
        activeSlot = true;
    }

    public void DeActivate(){
        activeSlot = false;
    }

}
