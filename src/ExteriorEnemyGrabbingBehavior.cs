/*
 * Attaches an enemy's root to the submarine on its first trigger contact once the sub is known,
 * matching the sub's rotation, x scale and position, disabling a configured script and freezing
 * the animator; LetGo undoes each step. The submarine reference comes from GameControllerBehavior,
 * retried through Invoke and in Update until it exists. The network serialization overrides write
 * and read nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class ExteriorEnemyGrabbingBehavior : NetworkBehaviour {

    [Header("Adjustable settings")]
    public bool detachOnHardCollision;
    public int tentacleCount;

    [Header("Properties to watch for debugging")]

    public bool grabbed;
    public int tentaclesRemaining;
    public MonoBehaviour scriptToDisableOnGrab;
    public Collider2D grabTrigger;
    public Animator myAnimator;
    public GameObject grabberRootParent;
    GameObject submarine;

    void Start() {
        FindSubmarine();
    }

    void Update() {
        if (submarine == null) {
            submarine = GameControllerBehavior.submarine;
        }
    }


    void FindSubmarine() {
        submarine = GameControllerBehavior.submarine;

        if (submarine == null) {
            Invoke("FindSubmarine", Time.deltaTime);
        }
    }

    void OnTriggerEnter2D( Collider2D col ) {     
        // Any collider entering the trigger starts the grab; there is no tag check, and grabbed
        // keeps it to one grab until LetGo.
        if (!grabbed && submarine != null) {
            Grab(submarine);           
        }
    }




    public void Grab( GameObject objectToGrab ) {
        grabbed = true;

        grabberRootParent.transform.rotation = objectToGrab.transform.rotation;
        // Copying only the x scale mirrors the enemy along with the sub; LetGo resets the scale to
        // 1.
        grabberRootParent.transform.localScale = new Vector3(objectToGrab.transform.localScale.x, 1, 1);
        grabberRootParent.transform.position = objectToGrab.transform.position;

        grabberRootParent.transform.parent = objectToGrab.transform;

        scriptToDisableOnGrab.enabled = false;
        myAnimator.speed = 0;
    }

    public void LetGo() {
        grabbed = false;

        grabberRootParent.transform.parent = null;
        grabberRootParent.transform.localScale = new Vector3(1, 1, 1);

        scriptToDisableOnGrab.enabled = true;
        myAnimator.speed = 1;
    }


    #region UNET

    void UNetVersion() {

    }


    public override bool OnSerialize( NetworkWriter writer, bool forceAll ) {
        bool wroteSyncVar = false;

        return wroteSyncVar;
    }

    public override void OnDeserialize( NetworkReader reader, bool initialState ) {

    }
#endregion
}
