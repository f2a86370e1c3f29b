/*
 * Drives the interior camera, which follows a target and stays inside the bounds of the current
 * area. FixedUpdate eases it toward the followed object with a lookahead that depends on facing,
 * plus optional shake. LateUpdate chooses a rotation and a bounds rectangle for the current area
 * and clamps the camera so its visible extent stays inside. Update handles spectator mode by
 * cycling among living crew. The player, bound markers and submarine are looked up by name or
 * static field, with Invoke retries until they exist.
 */
using System.Collections.Generic;
using UnityEngine;

//follows the player
public partial class FollowPlayer : MonoBehaviour
{

    //variables
    public int followSpeed = 10;
    /// <summary>
    /// Lookahead added to the target's position in FixedUpdate; xOffset is flipped by the target's
    /// facing.
    /// </summary>
    public float xOffset = 1.3f;
    public float yOffset = 0.4f;

    public MyPlayer findPlayer;
    Camera cam;
    /// <summary>
    /// shakeTime drops by 0.02 per FixedUpdate while shakeAmount, the jitter range, is divided by
    /// 1.05 each step.
    /// </summary>
    public float shakeTime = 0;
    public float shakeAmount = 1f;
    public float shakeHardAmount = 1f;
    public float shakeLightAmount = 0.1f;
    //cam in cave
    [SerializeField]
    float camWidth = 0, camHeight = 0;

    //place holders for x and y axis
    public float xDif, yDif, newX, newY, xMin, xMax, yMin, yMax;

    float xMinOffset = -4.92f, xMaxOffset = -4.7f, yMinOffset = -1.15f, yMaxOffset = -1.49f;

    private MoveCharacter myMoveCharacter;
    public bool spectatorMode;
    public GameObject player;
    public GameObject objectFollowing;
    public GameObject skeleton;
    GameObject camObj;
    GameObject submarine;
    /// <summary>
    /// Bound markers are found lazily by name: upper-left gives xMin and yMax, lower-right gives
    /// xMax and yMin.
    /// </summary>
    GameObject UpperLeftChunk, LowerRightChunk;
    GameObject dimUL, dimLR, civUL, civLR;
    public GameObject caveUL, caveLR;
    GameObject dinnerSceneCenter;
    Vector2 positionVector;
    Vector2 tempPosition;

    public bool inCave { get { return this.transform.position.y > 70 && this.transform.position.y < 165; } } // NOTE, TECHNICALLY CAN BE INTERPRETED AS THE INTERIOR OF THE INITIAL SHIP, THOUGH CALLED CAVE HERE

    //should load after the player loads
    void Start()
    {
        tempPosition = new Vector2(0, 0);

        //finds player
        player = findPlayer.myPlayer;

        objectFollowing = player;

        GameControllerBehavior.interiorCameraFollower = this;

        FindCameraBounds();
        // The player may not exist yet, so FindPlayer runs after a delay and reschedules itself.
        Invoke("FindPlayer", 0.5f);
        camObj = GameObject.Find("InteriorCamera");
        cam = camObj.GetComponent<Camera>();

        positionVector = new Vector2();
        camHeight = 0;
        camWidth = 0;
        // camHeight and camWidth stay zero until the first LateUpdate invokes these.
        UpdateSize += UpdateCameraSizeVars;
        UpdateSize += EmptyFunc;
        FindSubmarine();
    }

    void OnDestroy()
    {
        UpdateSize -= UpdateCameraSizeVars;
        UpdateSize -= EmptyFunc;
        // Stops pending FindPlayer, FindCameraBounds and FindSubmarine retries so none fire after
        // destruction.
        CancelInvoke();
    }
    void FindCameraBounds()
    {
        UpperLeftChunk = GameObject.Find("UpperLeftCameraBound");
        if (UpperLeftChunk != null)
        {
            LowerRightChunk = GameObject.Find("LowerRightCameraBound");
        }
        else
        {
            // Retries every 0.6 s until the upper-left marker exists; the lower-right one is
            // looked up once alongside it.
            Invoke("FindCameraBounds", .6f);
        }

    }

    delegate void UpdateSizeFunc();
    /// <summary>
    /// Starts as an empty delegate so LateUpdate can invoke it without a null check even with no
    /// subscribers.
    /// </summary>
    UpdateSizeFunc UpdateSize = delegate() { };

    void ResetUpdateSize()
    {
        if (UpdateSize != null)
            UpdateSize -= UpdateCameraSizeVars;
    }

    /// <summary>
    /// Half-extents of the orthographic view: size 5 at 16:9 gives camHeight 5 and camWidth about
    /// 8.89.
    /// </summary>
    void UpdateCameraSizeVars()
    {
        camHeight = cam.orthographicSize;
        camWidth = camHeight * cam.aspect;
    }

    void EmptyFunc()
    {
        int r = 1;
        r++;
    }

    // Actions can't be executed from here because MoveCharacter is run after this script and methods can't be assigned to freshly reset delegates
    void Update()
    {
        if (spectatorMode)
        {
            if (myMoveCharacter != null)
                myMoveCharacter.zoomedOut = false;
            ExteriorCameraVariables.ZoomIn();


            if (hardInput.GetKeyDown("SwitchCannonAmmoRight"))
            {
                SwitchPlayerSpectating();
            }
            else if (hardInput.GetKeyDown("SwitchCannonAmmoLeft"))
            {
                SwitchPlayerSpectating(true);
            }

            if (objectFollowing != null)
            {
                // Jumps straight to the target when it is over 6 units away in the XY plane
                // instead of panning across.
                if (((Vector2)(transform.position - objectFollowing.transform.position)).sqrMagnitude > 36) // 36 == 6 * 6
                    transform.position = objectFollowing.transform.position;
                bool found = false;
                // skeleton tracks the watched player; once a dead body matches it as body object
                // or owner, the view moves on to the next living player.
                foreach (SkeletonBehavior body in NetworkManagerBehavior.deadBodies)
                {
                    if (body.gameObject == skeleton || body.myPlayer == skeleton) found = true;
                }
                if (found)
                {
                    SwitchPlayerSpectating();
                }
            }
            else
            {
                SwitchPlayerSpectating();
            }
        }
    }
    
    //running this on lateupdate prevents the camera from shaking 
    void LateUpdate()
    {
        UpdateSize();
        // Set only when a branch has a full set of bounds, so frames with missing markers, and the
        // dinner scene, skip the clamp.
        bool liveUpdate = false;
        //position limiter
        if (DinnerSetBehavior.runningDinnerScene)
        {
            transform.rotation = new Quaternion();
            if (dinnerSceneCenter == null)
            {
                dinnerSceneCenter = GameObject.Find("DinnerCenter");
            }
            if (dinnerSceneCenter != null)
            {
                Vector3 wp = dinnerSceneCenter.transform.position;
                Vector3 nwp = new Vector3(wp.x, wp.y, transform.position.z);
                transform.position = nwp;
            }
        }
        else if (GameControllerBehavior.myPlayerHandleCaves.inDimension)
        {
             transform.rotation = Quaternion.identity;
            if (dimUL == null || dimLR == null)
            {
                dimUL = GameObject.Find("DimUpperLeft");
                dimLR = GameObject.Find("DimLowerRight");
            }
            else
            {
                xMin = dimUL.transform.position.x;
                xMax = dimLR.transform.position.x;
                yMin = dimLR.transform.position.y;
                yMax = dimUL.transform.position.y;
                liveUpdate = true;
            }
        }
        else if (!AIDMBehavior.inCave && transform.position.y < 70)
        {
            if (submarine != null)
            {

                float targetRotation = submarine.transform.rotation.eulerAngles.z;
                // Tilts the camera by a quarter of the submarine's rotation. DeltaAngle maps the
                // angle into -180..180, and the sign flips for a positive x scale. Adding 1440
                // before dividing by 4 adds one full turn. A submarine at 40 degrees with positive
                // scale gives -40, then 1400 / 4 = 350, which is -10 degrees.
                float tr = Mathf.DeltaAngle(0, targetRotation);
                if (submarine.transform.localScale.x > 0)
                {
                    tr *= -1;
                }
                tr += 360 * 4;
                tr /= 4;
                Quaternion targetEuler = Quaternion.identity;
                // Covers a quarter of the remaining angle each frame, taking the shorter way
                // round.
                float newRotation = Mathf.LerpAngle(transform.localRotation.eulerAngles.z, tr, 0.25f);
                targetEuler = Quaternion.Euler(0, 0, newRotation);
                transform.localRotation = targetEuler;
            }
            else
            {
                submarine = GameControllerBehavior.submarine;
            }
            
            if (UpperLeftChunk == null || LowerRightChunk == null)
            {
                UpperLeftChunk = GameObject.Find("UpperLeftCameraBound");
                LowerRightChunk = GameObject.Find("LowerRightCameraBound");
            }
            else 
            {

                MoveCharacter mc = null;
                if (NetworkManagerBehavior.myLocalPlayer != null)
                {
                    mc = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();
                }
                // Bounds apply only once the local MoveCharacter exists and the player is neither
                // at dinner nor in the brig.
                if (mc != null && !mc.atDinner && !mc.brigged)
                {
                    
                    xMin = UpperLeftChunk.transform.position.x;
                    xMax = LowerRightChunk.transform.position.x;
                    yMin = LowerRightChunk.transform.position.y;
                    yMax = UpperLeftChunk.transform.position.y;
                    liveUpdate = true;
                }
            }
        }
        else if (AIDMBehavior.inCave && (transform.position.y > 70))
        {
            transform.rotation = Quaternion.identity;
            if (!AIDMBehavior.inCiv && !GameControllerBehavior.myPlayerHandleCaves.inDimension)
            {
                if (caveUL == null || caveLR == null)
                {
                    caveUL = GameObject.Find("CaveUpperLeft");
                    caveLR = GameObject.Find("CaveLowerRight");
                }
                else
                {
                    xMin = caveUL.transform.position.x;
                    xMax = caveLR.transform.position.x;
                    yMin = caveLR.transform.position.y;
                    yMax = caveUL.transform.position.y;
                    liveUpdate = true;
                }
            }
            else if(!GameControllerBehavior.myPlayerHandleCaves.inDimension)
            {
                if (civUL == null || civLR == null)
                {
                    civUL = GameObject.Find("CivUpperLeft");
                    civLR = GameObject.Find("CivLowerRight");
                }
                else
                {
                    xMin = civUL.transform.position.x;
                    xMax = civLR.transform.position.x;
                    yMin = civLR.transform.position.y;
                    yMax = civUL.transform.position.y;
                    liveUpdate = true;
                }
            }
        }
        else if (AIDMBehavior.inCave)
        {
            // Reached when AIDM reports a cave but y is 70 or below. When AIDM reports no cave and
            // y is 70 or above, no branch matches and nothing is clamped.
            transform.rotation = Quaternion.identity;
            if (UpperLeftChunk == null || LowerRightChunk == null)
            {
                UpperLeftChunk = GameObject.Find("UpperLeftCameraBound");
                LowerRightChunk = GameObject.Find("LowerRightCameraBound");
            }
            else
            {
                MoveCharacter mc = null;
                if (NetworkManagerBehavior.myLocalPlayer != null)
                {
                    mc = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();
                }
                if (mc != null && !mc.atDinner && !mc.brigged)
                {
                    xMin = UpperLeftChunk.transform.position.x;
                    xMax = LowerRightChunk.transform.position.x;
                    yMin = LowerRightChunk.transform.position.y;
                    yMax = UpperLeftChunk.transform.position.y;
                    liveUpdate = true;
                }
            }
        }

        //the below code puts a hard camBorder on the x and y axis if the player is>= to the borders (in the inspector)
        if (liveUpdate)
        {
            //the ifs below play a fix that ensures the camera is 
            //lower than the border max, and higher than the border min
            positionVector.x = transform.position.x;
            positionVector.y = transform.position.y;
            // Moves the center so each visible edge stays inside: with xMin 0 and camWidth 8.89, a
            // center at 5 becomes 8.89. The min test comes first, so an area narrower than the
            // view aligns the left or bottom edge and the other side overflows.
            if (positionVector.x - camWidth < xMin)
            {
                positionVector.x = (xMin + camWidth);
            }
            else if (positionVector.x + camWidth > xMax)
            {
                positionVector.x = (xMax - camWidth);
            }
            if (positionVector.y - camHeight < yMin)
            {
                positionVector.y = (yMin + camHeight);
            }
            else if (positionVector.y + camHeight > yMax)
            {
                positionVector.y = (yMax - camHeight);
            }
            transform.position = positionVector;
        }

        
    }
    

    //called every frame, less chunky animation
    void FixedUpdate()
    {
        // Nothing is followed until FindPlayer caches the MoveCharacter, nor while the player is
        // in the brig.
        if(objectFollowing != null && myMoveCharacter != null && !myMoveCharacter.brigged)
        {
            // Assumes the target has at least two children; the second one's x-scale sign gives
            // the facing.
            Transform pChild = objectFollowing.transform.GetChild(1);
            float modifXOffset = Mathf.Sign(pChild.localScale.x) * xOffset;
            xDif = (objectFollowing.transform.position.x + (modifXOffset) * objectFollowing.transform.localScale.x) - this.transform.position.x;
            yDif = (objectFollowing.transform.position.y + yOffset) - this.transform.position.y;
            //if lookahead is on, camera has a lookahead offset (to look ahead)
            tempPosition.x = transform.position.x + xDif / followSpeed;
            tempPosition.y = transform.position.y + yDif / followSpeed;
            //camera shake
            if (shakeTime > 0)
            {
                shakeTime -= 0.02f;
                tempPosition.x += UnityEngine.Random.Range(-shakeAmount, shakeAmount);
                tempPosition.y += UnityEngine.Random.Range(-shakeAmount, shakeAmount);
                shakeAmount /= 1.05f;
            }

            //waits based on follow speed before going to desired position
            transform.position = Vector3.Lerp(transform.position, tempPosition, followSpeed);
        }
    }

    //tries to find the player after a certain time
    void FindPlayer()
    {
        player = NetworkManagerBehavior.myLocalPlayer;
        objectFollowing = player;

        if (findPlayer.myPlayer == null)
        {
            // Retries every 0.1 s until findPlayer has a player, refreshing player and
            // objectFollowing from the network manager on each attempt.
            Invoke("FindPlayer", 0.1f);
        }
        else
        {
            myMoveCharacter = null;
            if (NetworkManagerBehavior.myLocalPlayer != null)
            {
                myMoveCharacter = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();
            }
        }
    }

    //shakes camera
    public void Shake()
    {
        // Repeated calls add up to a cap: 0.6 then 1.2 is capped at 0.9, with shakeAmount reset to
        // 1.5 times shakeHardAmount, lasting about 45 physics steps.
        shakeTime += 0.6f;
        shakeAmount += shakeHardAmount;
        if (shakeTime >= 0.9f)
        {
            shakeTime = 0.9f;
            shakeAmount = shakeHardAmount * 1.5f;
        }
    }


    //shakes gently
    public void ShakeGentle()
    {
        shakeTime += 0.5f;
        shakeAmount += shakeLightAmount;
        if (shakeTime >= 0.9f)
        {
            shakeTime = 0.9f;
            shakeAmount = shakeLightAmount * 1.5f;
        }
    }

    public void ShakeVeryGentle()
    {
        shakeTime += 0.5f;
        shakeAmount += (shakeLightAmount / 8.0f);
        if (shakeTime >= 0.9f)
        {
            shakeTime = 0.9f;
            shakeAmount = shakeLightAmount;
        }
    }

    private void FindSubmarine()
    {
        submarine = GameControllerBehavior.submarine;
        if (submarine == null)
        {
            Invoke("FindSubmarine", 0.5f);
        }
    }

    private void SwitchPlayerSpectating(bool previous = false)
    {
        if (spectatorMode)
        {
            GameObject player = GetLivePlayerToWatch(previous);
            if (player != null)
            {
                // Both fields point at the chosen player so Update can match it against dead
                // bodies; a null result keeps the current target.
                objectFollowing = player;
                skeleton = player;
            }
        }
    }

    private GameObject GetLivePlayerToWatch(bool previous = false)
    {
        GameObject player = null;
        List<GameObject> players = new List<GameObject>();
        foreach (GameObject crewMember in NetworkManagerBehavior.crewMembers) {
            players.Add(crewMember);
        }
        foreach (SkeletonBehavior body in NetworkManagerBehavior.deadBodies) {
            players.Remove(body.myPlayer);
        }

        // If the current target isn't among the living, index 0 is the base, so the next choice is
        // index 1.
        int ind = 0;
        if (players.Contains(objectFollowing)) {
            ind = players.IndexOf(objectFollowing);
        }
        int targetIndex = ind;
        if (previous) {
            // Adding Count - 1 and taking the remainder steps back one place with wrap-around:
            // with 3 players at index 0, previous gives 2.
            targetIndex += players.Count - 1; // trying to avoid negative indices, so its like subtracting back by 1
        } else {
            ++targetIndex;
        }

        if (players.Count > 0) {
            targetIndex = targetIndex % players.Count;
            player = players[targetIndex];
        }
        return player;
    }

}
