/*
 * Each physics step, this script places its own transform as a camera target and then moves the
 * exterior camera toward that target. While the boss flag is set and a boss exists, the target is
 * the midpoint between submarine and boss, pushed so the submarine stays a buffer inside the view.
 * Otherwise, the target is offset along the cannon's aim while the local player uses the cannon,
 * or is reset to its starting local offset. The shake methods add to shakeTime and shakeAmount,
 * which FixedUpdate uses up as decaying random jitter. The music events that set the boss flag are
 * subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

public partial class CameraPositionScript : MonoBehaviour {

    public Transform CannonPosition;
    public Transform CannonEndPosition;
    public IExteriorWeapon cannonBehavior;
    public float shakeTime;
    public AudioSource CameraShakeSound;
    public float hardShakeSoundVolume;
    public float gentleShakeSoundVolume;
    public float shakeAmountHard = 2f;
    public float shakeAmountGentle = 1f;

    /// <summary>
    /// Distance from the parent at Start, reused as the radius of the cannon-aim offset.
    /// </summary>
    private float initialDistance;
    [Range(0f, 1f)]
    private MyPlayer myPlayer;
    protected bool fightingBoss = false;
    private float bufferSpaceAroundSubInBossFight = 23;

    /// <summary>
    /// Divisor for the per-step approach: with the camera at x=0 and the target at x=28, one step
    /// moves it to x=1.
    /// </summary>
    private float interpConst = 28;

    private float shakeAmount = 2f;
    private GameObject myCamera;
    private Vector3 cameraPos;
    private Vector3 initialLocalPosition;

    // Use this for initialization
    void Start () {
        myPlayer = GameObject.Find("obj_MyPlayer").GetComponent<MyPlayer>();

        // Captured before any cannon repositioning, so it reflects the scene's placed offset.
        initialDistance = (transform.position - transform.parent.position).magnitude;

        initialLocalPosition = transform.localPosition;

        MusicManagerBehavior.OnBossMusic += SetFightingBossToTrue;
        MusicManagerBehavior.OnSeaMusic += SetFightingBossToFalse;
    }

    void Awake() {
        myCamera = GameObject.Find("ExteriorCamera");
        // Registering in Awake rather than Start lets other scripts find this follower during
        // their own Start.
        GameControllerBehavior.exteriorCameraFollower = this;
    }


    void OnDestroy() {
        MusicManagerBehavior.OnBossMusic -= SetFightingBossToTrue;
        MusicManagerBehavior.OnSeaMusic -= SetFightingBossToFalse;
    }

    /// <summary>
    /// Refetches references only when the controller's cannon is a different transform than the
    /// cached one. The barrel end is taken from the first SubmarineLightBehavior under the cannon.
    /// </summary>
    void FindCannonTransforms() {
        if (GameControllerBehavior.cannon != null && CannonPosition != GameControllerBehavior.cannon.transform)
        {
            cannonBehavior = GameControllerBehavior.cannon.GetComponent<IExteriorWeapon>();
            CannonPosition = GameControllerBehavior.cannon.transform;
            CannonEndPosition = GameControllerBehavior.cannon.GetComponentInChildren<SubmarineLightBehavior>().transform;
        }
    }

    void FixedUpdate () {
        if (fightingBoss && GameControllerBehavior.currentExteriorBoss != null) {
            FindOptimalMidpointForBoss();
        } else {
            UpdatePositionForCannon();
        }
        
        // The follower is positioned first so the camera chases this step's target.
        cameraPos = myCamera.transform.position;
        float dx = transform.position.x - cameraPos.x;
        float dy = transform.position.y - cameraPos.y;
        float interpx = cameraPos.x + dx / interpConst;
        float interpy = cameraPos.y + dy / interpConst;

        if (shakeTime > 0) {
            // Every FixedUpdate subtracts 0.02, so a 0.8 shake lasts 40 steps.
            shakeTime -= 0.02f;

            float zoomAmount = ExteriorCameraVariables.extCamera.orthographicSize;
            float maxZoomAmount = myCamera.GetComponent<ExteriorCameraVariables>().maxSize;
            // Scales jitter by current zoom relative to maximum zoom, so a zoomed-in camera shakes
            // less in world units.
            float shakeResize = zoomAmount / maxZoomAmount;
            
            float newx = interpx + Random.Range(-shakeAmount, shakeAmount) * shakeResize;
            float newy = interpy + Random.Range(-shakeAmount, shakeAmount) * shakeResize;
            interpx = newx;
            interpy = newy;

            // Dividing by 1.05 each step makes the jitter fade geometrically while shakeTime
            // counts down.
            shakeAmount /= 1.05f;
        }

        Vector2 newCameraPos = new Vector2(interpx, interpy);
        // Vector2.Lerp clamps its factor to 1, so with interpConst of 28 this assigns newCameraPos
        // directly; the easing comes from the division above.
        myCamera.transform.position = Vector2.Lerp(myCamera.transform.position, newCameraPos, interpConst);
    }

    void UpdatePositionForCannon() {
        FindCannonTransforms();
        // The cannon counts as in use only when its reported user equals this client's player.
        bool usingCannon = myPlayer != null && cannonBehavior != null && cannonBehavior.GetPlayerUsing() == myPlayer.myPlayer;
        if (usingCannon) {          
            
            if (CannonPosition != null && CannonEndPosition != null) {
                // The aim direction is normalized and scaled to initialDistance, so the target
                // orbits the parent at a fixed radius in the barrel's direction.
                Vector3 newLocalPos = (CannonEndPosition.position - CannonPosition.position);
                newLocalPos = newLocalPos / newLocalPos.magnitude;
                newLocalPos *= initialDistance;
                transform.position = transform.parent.position + newLocalPos;
            } else {
                FindCannonTransforms();
                Debug.LogWarning("Cannon missing references to cannon position and cannon end position");
            }
        } else {
            transform.localPosition = initialLocalPosition;
        }
    }

    void FindOptimalMidpointForBoss() {
        if (GameControllerBehavior.currentExteriorBoss != null && GameControllerBehavior.submarine != null) {
            
            float dx = (GameControllerBehavior.submarine.transform.position.x + GameControllerBehavior.currentExteriorBoss.transform.position.x) / 2;
            float dy = (GameControllerBehavior.submarine.transform.position.y + GameControllerBehavior.currentExteriorBoss.transform.position.y) / 2;

            //put sub onto screen
            Camera myExteriorCamera = myCamera.GetComponent<Camera>();
            // Screen aspect turns the orthographic half-height into a half-width.
            float myCameraWidth = myExteriorCamera.orthographicSize * ((float)Screen.width / (float)Screen.height);
            float myCameraHeight = myExteriorCamera.orthographicSize;

            float halfSubWidth = bufferSpaceAroundSubInBossFight;
            float xmax, xmin, ymax, ymin, correction;

            // Example: the sub is at x=0, the boss at x=100, and the half-width is 40. This gives
            // dx=50 and a left edge of 10. With xmax=-23, the correction is 33, so dx=17 and the
            // left edge lands at -23.
            if ((GameControllerBehavior.submarine.transform.position.x < GameControllerBehavior.currentExteriorBoss.transform.position.x)) {
                //sub is on left
                xmax = GameControllerBehavior.submarine.transform.position.x - halfSubWidth;
                if (dx - myCameraWidth > xmax) {
                    //move camera to left
                    correction = Mathf.Abs(xmax - (dx - myCameraWidth));
                    dx -= correction;
                }
            } else {
                //sub is on right
                xmin = GameControllerBehavior.submarine.transform.position.x + halfSubWidth;
                if (dx + myCameraWidth < xmin) {
                    //move camera to right
                    correction = Mathf.Abs(xmin - (dx + myCameraWidth));
                    dx += correction;
                }
            }

            // Same clamp vertically, using the orthographic half-height and the same buffer.
            if (GameControllerBehavior.submarine.transform.position.y < GameControllerBehavior.currentExteriorBoss.transform.position.y) {
                //sub is down
                ymin = GameControllerBehavior.submarine.transform.position.y - halfSubWidth;
                if (dy - myCameraHeight > ymin) {
                    //move camera down
                    correction = Mathf.Abs(ymin - (dy - myCameraHeight));
                    dy -= correction;
                }
            } else {
                //sub is up
                ymax = GameControllerBehavior.submarine.transform.position.y + halfSubWidth;
                if (dy + myCameraHeight < ymax) {
                    //move camera up
                    correction = Mathf.Abs(ymax - (dy + myCameraHeight));
                    dy += correction;
                }
            }

            Vector2 newCameraPosition = new Vector2(dx, dy);
            transform.position = Vector2.Lerp(transform.position, newCameraPosition, interpConst);
        }
    }

    public void Shake() {
        if (CameraShakeSound != null) {
            CameraShakeSound.volume = hardShakeSoundVolume;
            CameraShakeSound.Play();
        }
        // Shakes stack until shakeTime passes 1. For example, 0.5 left plus 0.8 gives 1.3, which
        // is capped to 1 with shakeAmount reset to 1.5 times shakeAmountHard.
        shakeTime += 0.8f;
        shakeAmount += shakeAmountHard;
        if (shakeTime > 1) {
            shakeTime = 1.0f;
            shakeAmount = shakeAmountHard * 1.5f;
        }
    }

    public void ShakeGentle() {
        if (CameraShakeSound != null) {
            CameraShakeSound.volume = gentleShakeSoundVolume;
            CameraShakeSound.Play();
        }
        // The gentle variant adds less time and amplitude and caps amplitude at 1.5 times
        // shakeAmountGentle.
        shakeTime += 0.5f;
        shakeAmount += shakeAmountGentle;
        if (shakeTime > 1) {
            shakeTime = 1.0f;
            shakeAmount = shakeAmountGentle * 1.5f;
        }
    }

    /// <summary>
    /// Plays no sound. Each call adds a third of the gentle amount, capped at shakeAmountGentle
    /// once shakeTime would pass 1.
    /// </summary>
    public void ShakeVeryGentle() {
        shakeTime += 0.5f;
        shakeAmount += shakeAmountGentle / 3.0f;
        if (shakeTime > 1) {
            shakeTime = 1.0f;
            shakeAmount = shakeAmountGentle;
        }
    }

    /// <summary>
    /// Handler for boss music. FixedUpdate switches to boss framing only if a boss object also
    /// exists.
    /// </summary>
    void SetFightingBossToTrue() {
        fightingBoss = true;
    }

    void SetFightingBossToFalse() {
        fightingBoss = false;
    }
}
