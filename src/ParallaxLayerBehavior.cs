using UnityEngine;
using Random = System.Random;

public partial class ParallaxLayerBehavior : MonoBehaviour {
    // Reference enum to tell which Parallax Layer this is
    public enum ParallaxLayer {
        Layer1,     // This is the farthest away layer, implemented to be at the darkness layer
        Layer2,     // This is the middle layer, that every game object should be by default
        Layer3      // This is the closest layer that is enabled for foreground effects
    }

    // This layer's type
    [Header("Which Parallax Layer this is")]
    public ParallaxLayer myLayer;

    // Layer Size
    [Header("Values for controlling parallax")]
    public float mySize;

    // How much slower has the motion of exterior camera
    public float myMoveReduction;

    private GameObject exteriorCamera;
    private Vector3 initialDistToSub;
    private Vector3 initialPosition;

    void Start() {
        // Set size to whatever is told
        transform.localScale = new Vector2(mySize, mySize);


    } // End of Start Method

    // Update is called once per frame
    void Update() {
        if (exteriorCamera != null) {
            // Set position to an offset from the exterior camera
            Vector3 nextPosition = exteriorCamera.transform.position - initialPosition - initialDistToSub;
            // A reduction of 0 moves the layer fully with the camera and 1 keeps it still.
            // Example: camera moves 10 with reduction 0.8, so the layer moves 2.
            nextPosition *= (1 - myMoveReduction);
            transform.position = new Vector3(initialPosition.x + nextPosition.x, initialPosition.y + nextPosition.y, transform.position.z);

        }
        else {
            // The search repeats every frame until an object named ExteriorCamera exists.
            exteriorCamera = GameObject.Find("ExteriorCamera");
            if (exteriorCamera != null) {
                initialDistToSub = new Vector2(exteriorCamera.transform.position.x - transform.position.x, exteriorCamera.transform.position.y - transform.position.y);
                initialPosition = new Vector2(transform.position.x, transform.position.y);
            }
           
        }
    } // End of Update Method
} // End of ParallaxLayerBehavior Class
