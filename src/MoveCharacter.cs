/*
 * Drives a networked 2D player character: each frame, Update turns input into crouch, dodge, jump,
 * jetpack and walk state, and FixedUpdate turns that state into Rigidbody2D velocity and impulses.
 * Horizontal speed is scaled by a speed factor that timed SpeedEffects raise or lower and that
 * LateUpdate expires. Movement, crouch and dodge input are read only for the local player, which
 * sends crouch, roll, periscope and explosion changes to the server through commands; other copies
 * mirror them through ClientRpcs or synced fields. The component also toggles the journal, tab,
 * command wheel and relic windows, the periscope view of the sub, help calls and out-of-bounds
 * rescue. It runs a chain of timed tool-tip prompts that stop once each control has been used.
 * Start calls MainSceneChange first because it caches the rigidbody, renderer transforms, rest
 * collider values and scene objects that everything else reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

using UnityEngine.SceneManagement;


public partial class MoveCharacter : NetworkBehaviour, IMainSceneChange
{
    /// <summary>
    /// Duck resizes this collider, and the standing branches restore it from the offset and height
    /// cached in MainSceneChange.
    /// </summary>
    public BoxCollider2D myBodyCollider;
    public BoxCollider2D myHeadCollider;
    public GameObject jetpack;
    public GameObject tox;
    public GameObject repairTox;
    public GameObject periscope;
    /// <summary>
    /// Marker objects used in pairs as opposite corners of the overlap boxes: lul and llr for
    /// CheckTouchingWallLeft, rul and rlr for CheckTouchingWallRight.
    /// </summary>
    public GameObject lul, llr, rul, rlr;
    /// <summary>
    /// Instance created in MainSceneChange; shown locally by CheckShowSub and on remote copies by
    /// RpcShowPeriscope.
    /// </summary>
    private GameObject myPeriscope;
    private GameObject myRenderer;
    private GameObject subInterior;
    private GameObject myJournal;
    private GameObject tabMenu;
    private GameObject commandWheel;
    private GameObject relicInfoWindow;
    private GameObject toolTipsObj;
    /// <summary>
    /// Scale captured in Start and written back by ResetPlayerScale after a temporary rescale.
    /// </summary>
    private Vector3 resetScale;
    /// <summary>
    /// Together with prevVel, holds the two most recent rigidbody velocity samples; their vertical
    /// difference triggers jetpack particles.
    /// </summary>
    private Vector2 currVel;
    private Vector2 prevVel;
    public ParticleSystem myDust;
    private ToolTipsBehavior toolTips;
    public float crouchDistance;
    public bool crouching;
    public bool crouchingPrevious;
    public bool dodging;
    /// <summary>
    /// When true, Update shows the jetpack object and switches jumping from grounded jumps to held
    /// thrust.
    /// </summary>
    [SyncVar]
    public bool hasJetpack;
    [SyncVar]
    public JetPackType myJetpackType;
    [SyncVar]
    public ExplosionType myExplosionType;
    [SyncVar]
    public bool hasRollExplosion;
    /// <summary>
    /// The setter goes through SetSyncVar with dirty bit 4, so a server-side change is marked for
    /// sending to clients; writing the field directly does not go through it.
    /// </summary>
    public ExplosionType NetworkmyExplosionType
    {
        get { return myExplosionType; }
        set { SetSyncVar(value, ref myExplosionType, 4u); }
    }
    /// <summary>
    /// Same pattern with dirty bit 8; the flag decides whether a roll spawns an explosion and
    /// whether the tox objects show.
    /// </summary>
    public bool NetworkhasRollExplosion
    {
        get { return hasRollExplosion; }
        set { SetSyncVar(value, ref hasRollExplosion, 8u); }
    }
    public float crouchCollidePos;
    public float standCollidePos;
    /// <summary>
    /// These rest values are read in MainSceneChange before any crouch. Duck offsets from them, and
    /// standing writes them back.
    /// </summary>
    private float originalUpperBodyPosition;
    private float originalHeadPosition;
    private float originalBodyColliderPosition;
    private float originalBodyColliderSize;
    /// <summary>
    /// Speed factor at Start; LateUpdate snaps back to it once no effects remain and the factor has
    /// fallen below it.
    /// </summary>
    private float initialSpeeed;
    public Animator anim;
    public float inputHAxis;
    public float inputVAxis;
    private bool inputJump;
    public bool brigged;
    /// <summary>
    /// Static, so every instance shares it; true while the periscope view is open, which makes
    /// moveLock true. Cleared by ResetAllStatics at game end.
    /// </summary>
    public static bool viewingSub;
    private bool grounded;
    public bool jumping;
    public bool incapacitatedByEnemy;
    public bool inMenu;
    public bool incapacitatedByAffliction;
    public bool revivingTeamMate;
    public bool atDinner;
    public bool inKnockback;
    public bool inScholarEncounter;
    private Rigidbody2D rb;
    [SerializeField]
    private CheckGrounded groundChecker;
    public bool touchingWallLeft;
    public bool touchingWallRight;
    private bool touchingLadder;
    private float moveHorizontal;
    private float mouseX;
    private float myX;
    public Camera interiorCamera;
    public MyPlayer myPlayer;
    private Transform myUpperBody;
    private Transform myHead;
    public FollowPlayer cameraBehavior;
    public HealthController myHealthController;
    private SpriteRenderer sr;
    public bool callingForHelp;
    private AlertArrowFollowBehavior alertArrowScript;
    private Text myHelpMessageText;
    public LayerMask wallCheckLayers;
    private PlayerNetworking myPlayerNetworkBehavior;
    public AudioSource step1Sound;
    public AudioSource step2Sound;
    public HandleWeapons myWeaponScript;
    public AudioSource jumpSound;
    public AudioSource dodgeSound;
    public AudioSource jetpackSound;
    /// <summary>
    /// Static gate read by PlayingGame; cleared by ResetAllStatics.
    /// </summary>
    public static bool FinishedCustomizing;
    public bool zoomedOut;
    public bool onConsole;
    private bool moveTipDone;
    private bool interactTipDone;
    private bool periscopeTipDone;
    private bool commandTipDone;
    private bool itemTipDone;
    private bool swapTipDone;
    private bool reviveTipDone;
    /// <summary>
    /// isLocalPlayer is captured in Start so OnDestroy removes the OnGameEnd handler in exactly the
    /// case where Start added it.
    /// </summary>
    private bool isLocalPlayerOrig;
    public float moveSpeedScalar = 100f;
    public float jumpForce = 100f;
    /// <summary>
    /// Seconds between jump impulses; FixedUpdate reloads jumpTimer with this value after each
    /// impulse.
    /// </summary>
    public float customJumpTimer = 0.5f;
    public float crouchSpeed = 150f;
    public float dodgeSpeed = 50f;
    /// <summary>
    /// Counts down in Update, and an impulse fires only at zero, so no jump fires during the first
    /// 0.1 s.
    /// </summary>
    private float jumpTimer = 0.1f;
    /// <summary>
    /// Seconds the jump animation flag is held after a jump start or jetpack burst before it may
    /// clear while airborne.
    /// </summary>
    private double jumpAnimationTime = 0.7;
    private DateTime startJumpAnimationTime = DateTime.Now;
    private DateTime endJumpAnimationTime = DateTime.Now;
    /// <summary>
    /// Multiplier on every horizontal walk, crouch and dodge speed; only the speed-effect methods
    /// and LateUpdate change it.
    /// </summary>
    private float _speedFactor = 1.3f;
    /// <summary>
    /// Facing hysteresis, in world units, used by PlayerScale so the sprite doesn't flip back and
    /// forth when the aim point sits on the player.
    /// </summary>
    private float buffer = 0.13f;
    /// <summary>
    /// History of the last five FixedUpdate x positions, with index 0 the newest.
    /// </summary>
    private float[] oldXPositions = new float[5];
    /// <summary>
    /// Far-off start value, so the first PlayerScale call sees a large move and records the real
    /// position.
    /// </summary>
    private float prevX = 100000f;
    private UnityEngine.Object speedEffectsLock = new UnityEngine.Object();
    private List<SpeedEffect> speedEffects = new List<SpeedEffect>();

    /// <summary>
    /// Read-only view of _speedFactor; changes must go through the speed-effect methods so the
    /// effect list stays in step with the factor.
    /// </summary>
    public float speedFactor
    {
        get { return _speedFactor; }
    }

    /// <summary>
    /// Any of these states stops movement. Update then zeroes the axes, and FixedUpdate zeroes
    /// horizontal velocity unless knockback is active. A false canDisarm on the weapon script also
    /// counts as locked.
    /// </summary>
    public bool moveLock
    {
        get
        {
            return ChatBoxSwitch.isChatting || onConsole || myHealthController.dead || viewingSub || incapacitatedByEnemy || !myWeaponScript.canDisarm || inMenu || incapacitatedByAffliction || atDinner || inKnockback || inScholarEncounter;
        }
    }

    private void Start()
    {
        // References must be cached before the lines below and before the first Update.
        MainSceneChange();
        initialSpeeed = speedFactor;
        isLocalPlayerOrig = isLocalPlayer;
        resetScale = transform.localScale;
        CaveSceneBehavior.OnCaveSceneLoadedLocal += LeavePeriscopeOnCave;
        DiscordBehavior.joining = false;
        // Only the local player subscribes, so the shared statics are reset by one handler rather
        // than one per player copy.
        if (isLocalPlayerOrig)
        {
            NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
        }
        // Both explosion objects start out matching hasRollExplosion; after that, Update refreshes
        // only the one for the current explosion type.
        repairTox.SetActive(hasRollExplosion);
        tox.SetActive(hasRollExplosion);
    }

    private void OnDestroy()
    {
        CaveSceneBehavior.OnCaveSceneLoadedLocal -= LeavePeriscopeOnCave;
        if (isLocalPlayerOrig)
        {
            NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
        }
    }

    private void ResetAllStatics()
    {
        FinishedCustomizing = false;
        viewingSub = false;
    }

    public void SetOnConsole(bool state)
    {
        onConsole = state;
    }

    /// <summary>
    /// The pending reset is cancelled first, so the latest call's duration wins. Example: rescale
    /// for 3 s, then again at 1 s for 2 s, and the scale returns at 3 s, not at the first timer.
    /// </summary>
    public void SetPlayerScaleTemporary(Vector3 scale, float time)
    {
        transform.localScale = scale;
        CancelInvoke("ResetPlayerScale");
        Invoke("ResetPlayerScale", time);
    }

    private void ResetPlayerScale()
    {
        transform.localScale = resetScale;
    }

    /// <summary>
    /// Finds scene objects by name and null-checks each, except the Renderers hierarchy, which must
    /// exist. Each call instantiates a new hidden periscope. The local player also finds and hides
    /// the UI canvases, and every call schedules the tool-tip chains.
    /// </summary>
    public void MainSceneChange()
    {
        rb = GetComponent<Rigidbody2D>();
        subInterior = GameObject.Find("obj_SubInterior");
        GameObject interiorCameraObj = GameObject.Find("InteriorCamera");
        if (interiorCameraObj != null)
        {
            interiorCamera = interiorCameraObj.GetComponent<Camera>();
        }
        GameObject cameraFollowerObj = GameObject.Find("obj_CameraFollower");
        if (cameraFollowerObj != null)
        {
            cameraBehavior = cameraFollowerObj.GetComponent<FollowPlayer>();
        }
        GameObject myPlayerObj = GameObject.Find("obj_MyPlayer");
        if (myPlayerObj != null)
        {
            myPlayer = myPlayerObj.GetComponent<MyPlayer>();
        }
        myRenderer = transform.Find("Renderers").gameObject;
        // Only the local player's object registers itself with MyPlayer.
        if (isLocalPlayer && myPlayer != null)
        {
            myPlayer.setMyPlayer(gameObject);
            myPlayer.myPlayer = gameObject;
        }
        myUpperBody = transform.Find("Renderers").Find("obj_UpperBody");
        myHead = transform.Find("Renderers").Find("obj_UpperBody").Find("obj_Head");
        // Rest positions are taken here, before any crouch, because Duck and the standing branches
        // both compute from them.
        originalUpperBodyPosition = myUpperBody.localPosition.y;
        originalHeadPosition = myHead.localPosition.y;
        originalBodyColliderPosition = myBodyCollider.offset.y;
        originalBodyColliderSize = myBodyCollider.size.y;
        myPeriscope = Instantiate(periscope);
        myPeriscope.SetActive(false);
        if (isLocalPlayer)
        {
            myJournal = GameObject.Find("JournalCanvas");
            if (myJournal != null)
            {
                myJournal.SetActive(false);
            }
            else
            {
                Debug.LogWarning("myJournal not found in MainSceneChange for MoveCharacter");
            }
            tabMenu = GameObject.Find("TabCanvas");
            if (tabMenu != null)
            {
                tabMenu.SetActive(false);
            }
            else
            {
                Debug.LogWarning("tabMenu not found in MainSceneChange for MoveCharacter");
            }
            commandWheel = GameObject.Find("CommandCanvas");
            if (commandWheel != null)
            {
                commandWheel.SetActive(false);
            }
            else
            {
                Debug.LogWarning("commandWheel not found in MainSceneChange for MoveCharacter");
            }
            relicInfoWindow = GameObject.Find("RelicInfoPopup");
            if (relicInfoWindow != null)
            {
                relicInfoWindow.SetActive(false);
            }
            else
            {
                Debug.LogWarning("relicInfoWindow not found in MainSceneChange for MoveCharacter");
            }
            toolTipsObj = GameObject.Find("ToolTipsCanvas");
        }
        myPlayerNetworkBehavior = GetComponent<PlayerNetworking>();
        // MoveTip first shows after 1 s and ItemTip after 200 s; each then repeats itself every 15
        // s until its done flag is set by input.
        Invoke("MoveTip", 1f);
        Invoke("ItemTip", 200f);
        // Fills the history with the current x, so early readings are real positions rather than
        // zeros.
        for (int i = 0; i < oldXPositions.Length; i++)
        {
            oldXPositions[i] = transform.position.x;
        }
    }

    /// <summary>
    /// Starts the main tip chain: it re-prompts every 15 s until the player walks (moveTipDone, set
    /// in Update). It then hands off 15 s later to InteractTip, which hands off to CommandTip,
    /// which hands off to PeriscopeTip, each after its own flag is set.
    /// </summary>
    public void MoveTip()
    {
        if (!moveTipDone)
        {
            if (toolTipsObj != null)
            {
                toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
                toolTips.ShowBasicPrompt(15f);
            }
            Invoke("MoveTip", 15f);
        }
        else
        {
            Invoke("InteractTip", 15f);
        }
    }

    /// <summary>
    /// Separate chain: re-prompts every 15 s until the Action key is held while unlocked.
    /// </summary>
    public void ItemTip()
    {
        if (!itemTipDone)
        {
            if (toolTipsObj != null)
            {
                toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
                toolTips.ShowItemUsePrompt(15f);
            }
            Invoke("ItemTip", 15f);
        }
    }

    /// <summary>
    /// Re-prompts every 15 s until the Swap key is held while unlocked.
    /// </summary>
    public void SwapTip()
    {
        if (!swapTipDone)
        {
            if (toolTipsObj != null)
            {
                toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
                toolTips.ShowItemSwapPrompt(15f);
            }
            Invoke("SwapTip", 15f);
        }
    }

    /// <summary>
    /// Last link of the chain; stops once QuickLook has opened the sub view.
    /// </summary>
    public void PeriscopeTip()
    {
        if (!periscopeTipDone)
        {
            toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
            toolTips.ShowPeriscopePrompt(8f);
            Invoke("PeriscopeTip", 15f);
        }
    }

    public void InteractTip()
    {
        if (!interactTipDone)
        {
            toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
            toolTips.ShowInteractPrompt(8f);
            Invoke("InteractTip", 15f);
        }
        else
        {
            Invoke("CommandTip", 15f);
        }
    }

    public void CommandTip()
    {
        if (!commandTipDone)
        {
            toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
            toolTips.ShowCommandPrompt(8f);
            Invoke("CommandTip", 15f);
        }
        else
        {
            Invoke("PeriscopeTip", 15f);
        }
    }

    /// <summary>
    /// One-shot prompt with no repeat, like WeaponsTip.
    /// </summary>
    public void DrivingTip()
    {
        toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
        toolTips.ShowDrivingPrompt(10f);
    }

    public void WeaponsTip()
    {
        toolTips = toolTipsObj.GetComponent<ToolTipsBehavior>();
        toolTips.ShowWeaponsPrompt(10f);
    }

    /// <summary>
    /// True only in the two main scenes and only after customizing has finished; CheckShowSub
    /// requires it before opening the periscope.
    /// </summary>
    public static bool PlayingGame
    {
        get
        {
            Scene activeScene = SceneManager.GetActiveScene();
            string sceneName = activeScene.name;
            return (sceneName == "StableMainScene" || sceneName == "UnstableMainScene") && FinishedCustomizing;
        }
    }

    /// <summary>
    /// Adding cannot take the factor below 0.3. Example: with factor 1.3 and addSpeed -1.2, the sum
    /// 0.1 is too low, so effect becomes 0.3 - 1.3 = -1.0 and the factor lands at 0.3. Positive
    /// additions are not capped. The returned object holds the amount actually applied.
    /// </summary>
    public SpeedEffect AddSpeedEffect(float addSpeed, float time)
    {
        SpeedEffect speedEffect = new SpeedEffect(addSpeed, time, time);
        lock (speedEffectsLock)
        {
            if (_speedFactor + addSpeed < 0.3f)
            {
                speedEffect.effect = 0.3f - speedFactor;
            }
            speedEffects.Add(speedEffect);
            _speedFactor += speedEffect.effect;
        }
        return speedEffect;
    }

    /// <summary>
    /// Subtracts the stored effect rather than the requested amount, so a clamped addition is
    /// undone exactly. An effect that is not in the list, because it expired or was already
    /// removed, is ignored.
    /// </summary>
    public void RemoveSpeedEffect(SpeedEffect se)
    {
        if (speedEffects.Contains(se))
        {
            _speedFactor -= se.effect;
            speedEffects.Remove(se);
        }
    }

    /// <summary>
    /// Matches are collected first and removed in a second loop, because removing from a List while
    /// iterating it with foreach throws.
    /// </summary>
    public void RemoveAllNegativeSpeedEffects()
    {
        List<SpeedEffect> toRemove = new List<SpeedEffect>();
        foreach (SpeedEffect speedEffect in speedEffects)
        {
            if (speedEffect.effect < 0f)
            {
                toRemove.Add(speedEffect);
            }
        }
        foreach (SpeedEffect speedEffect in toRemove)
        {
            _speedFactor -= speedEffect.effect;
            speedEffects.Remove(speedEffect);
        }
    }

    /// <summary>
    /// The local player has already played the roll animation; this relays it to all clients.
    /// </summary>
    [Command]
    private void CmdRollCharacter(bool forward)
    {
        RpcRollCharacter(forward);
    }

    [ClientRpc]
    private void RpcRollCharacter(bool forward)
    {
        // The sender skips the animation here because it played the roll before sending the
        // command.
        if (!isLocalPlayer)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                if (forward)
                {
                    animator.Play("RollForward");
                }
                else
                {
                    animator.Play("RollBackward");
                }
            }
        }
    }

    private void Update()
    {
        // In the customization scene the player counts as in a menu, which feeds moveLock.
        if (SceneManager.GetActiveScene().name == "CustomizationScene")
        {
            inMenu = true;
        }
        jetpack.SetActive(hasJetpack);
        SampleVelocityForJetpackParticles();
        if (myExplosionType == ExplosionType.TOXIC)
        {
            tox.SetActive(hasRollExplosion);
        }
        if (myExplosionType == ExplosionType.REPAIR)
        {
            repairTox.SetActive(hasRollExplosion);
        }
        bool locked = moveLock || ChatBoxSwitch.isChatting;
        if (isLocalPlayer)
        {
            // Keeps last frame's crouch state so the server is told only on the frame it changes.
            crouchingPrevious = crouching;
            if (hardInput.GetKey("Action") && !locked)
            {
                itemTipDone = true;
            }
            if (hardInput.GetKey("Swap") && !locked)
            {
                swapTipDone = true;
            }
            // Holding Duck re-applies the crouch pose every frame; otherwise the rest pose and
            // collider are written back.
            if (hardInput.GetKey("Duck") && !locked)
            {
                Duck();
            }
            else
            {
                myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x, originalUpperBodyPosition);
                myHead.localPosition = new Vector2(myHead.localPosition.x, originalHeadPosition);
                myBodyCollider.offset = new Vector2(myBodyCollider.offset.x, originalBodyColliderPosition);
                myBodyCollider.size = new Vector2(myBodyCollider.size.x, originalBodyColliderSize);
                crouching = false;
            }
            if (crouching != crouchingPrevious)
            {
                myPlayerNetworkBehavior.CmdSetCrouch(crouching);
            }
        }
        else
        {
            // Remote copies apply the crouch pose from their crouching flag.
            NetworkedDucking();
        }
        // A dodge with no horizontal input does nothing. The sign picks the roll animation, which
        // goes to other clients through CmdRollCharacter. With hasRollExplosion, the roll also
        // asks for an explosion of the current type at the player's position.
        if (isLocalPlayer && hardInput.GetKeyDown("Dodge"))
        {
            if (inputHAxis < 0f)
            {
                anim.Play("RollBackward");
                CmdRollCharacter(false);
                if (hasRollExplosion)
                {
                    NetworkManagerBehavior.myPlayerNetworking.CmdCreateExplosion(transform.position, myExplosionType);
                }
            }
            if (inputHAxis > 0f)
            {
                anim.Play("RollForward");
                CmdRollCharacter(true);
                if (hasRollExplosion)
                {
                    NetworkManagerBehavior.myPlayerNetworking.CmdCreateExplosion(transform.position, myExplosionType);
                }
            }
        }
        grounded = groundChecker.grounded;
        touchingLadder = groundChecker.touchingLadder;
        if (hardInput.GetKeyDown("Escape") && myJournal != null)
        {
            myJournal.SetActive(!myJournal.activeSelf);
        }
        if (hardInput.GetKeyDown("Tab") && tabMenu != null)
        {
            tabMenu.SetActive(!tabMenu.activeSelf);
        }
        if (hardInput.GetKeyDown("CommandWheel") && commandWheel != null)
        {
            commandWheel.SetActive(!commandWheel.activeSelf);
            commandTipDone = true;
        }
        // callingForHelp blocks repeats until ResetHelpCall clears it 30 s later, so at most one
        // alert goes out per 30 s.
        if (hardInput.GetKeyDown("Holler") && !callingForHelp && isLocalPlayer && !ChatBoxSwitch.isChatting)
        {
            myPlayerNetworkBehavior.CmdCreateAlert(gameObject, 10f);
            callingForHelp = true;
            Invoke("ResetHelpCall", 30f);
        }
        if (hardInput.GetKeyDown("Interact"))
        {
            interactTipDone = true;
        }
        // Toggles the popup and fills it with the last relic seen. Both steps are skipped if the
        // popup object was not found.
        if (hardInput.GetKeyDown("Relic") && !ChatBoxSwitch.isChatting && isLocalPlayer && Relic_InGameBehavior.seenRelic)
        {
            RelicsController.Relic relic = RelicsController.GetRelic(Relic_InGameBehavior.lastSeenRelic);
            RelicInfoPopupController popup = relicInfoWindow != null ? relicInfoWindow.GetComponent<RelicInfoPopupController>() : null;
            if (relicInfoWindow != null)
            {
                relicInfoWindow.SetActive(!relicInfoWindow.activeSelf);
            }
            if (popup != null)
            {
                popup.SetInfo(relic.inGameSprite, relic.name, relic.description);
            }
        }
        if (isLocalPlayer)
        {
            if (!locked)
            {
                // Axes are rounded so analog input becomes -1, 0 or 1 for the speed and direction
                // tests.
                inputHAxis = Mathf.Round(hardInput.GetAxis("Right", "Left"));
                inputVAxis = Mathf.Round(hardInput.GetAxis("Up", "Down"));
                inputJump = hardInput.GetKey("Jump");
            }
            else
            {
                inputHAxis = 0f;
                inputVAxis = 0f;
            }
            // Without a jetpack, a jump starts only when grounded and off a ladder. The animation
            // flag stays on until landing, touching a ladder, or 0.7 s after the start.
            if (!hasJetpack)
            {
                jumpTimer -= Time.deltaTime;
                if (jumpTimer < 0f)
                {
                    jumpTimer = 0f;
                }
                if (inputJump && grounded && !touchingLadder)
                {
                    jumping = true;
                    anim.SetBool("isJumping", true);
                    startJumpAnimationTime = DateTime.Now;
                    endJumpAnimationTime = startJumpAnimationTime.AddSeconds(jumpAnimationTime);
                    if (!jumpSound.isPlaying)
                    {
                        PlayJumpSound();
                    }
                }
                else
                {
                    jumping = false;
                    if (grounded || touchingLadder || DateTime.Now > endJumpAnimationTime)
                    {
                        anim.SetBool("isJumping", false);
                    }
                }
            }
            // With a jetpack, holding Jump thrusts in the air as well.
            // SampleVelocityForJetpackParticles pushes the flag's end time forward whenever upward
            // velocity grows.
            if (hasJetpack)
            {
                jumpTimer -= Time.deltaTime;
                if (jumpTimer < 0f)
                {
                    jumpTimer = 0f;
                }
                if (inputJump && !touchingLadder)
                {
                    jumping = true;
                    anim.SetBool("isJumping", true);
                    if (!jetpackSound.isPlaying)
                    {
                        jetpackSound.Play();
                    }
                }
                else
                {
                    jumping = false;
                    if (grounded || touchingLadder || DateTime.Now > endJumpAnimationTime)
                    {
                        anim.SetBool("isJumping", false);
                    }
                }
            }
        }
        // Ladders cancel gravity so the vertical velocity set in FixedUpdate holds the player in
        // place. Gravity returns to 1 only while unlocked.
        if (touchingLadder)
        {
            rb.gravityScale = 0f;
        }
        else if (!moveLock)
        {
            rb.gravityScale = 1f;
        }
        if (isLocalPlayer)
        {
            PlayerScale();
            // Any nonzero horizontal input counts as walking and ends the move tip.
            if (inputHAxis > 0f || inputHAxis < 0f)
            {
                anim.SetBool("isWalking", true);
                moveTipDone = true;
            }
            else
            {
                anim.SetBool("isWalking", false);
            }
        }
        if (isLocalPlayer)
        {
            CheckShowSub();
            TestOutOfBounds();
        }
    }

    /// <summary>
    /// Toggles the periscope view. viewingSub itself makes moveLock true, so the zoomedOut clause
    /// is what lets an open view be closed again.
    /// </summary>
    private void CheckShowSub()
    {
        if (!moveLock || zoomedOut && moveLock)
        {
            if (hardInput.GetKeyDown("QuickLook") && PlayingGame && !ChatBoxSwitch.isChatting && !AIDMBehavior.inCave && !onConsole)
            {
                if (!zoomedOut)
                {
                    if (myPeriscope != null)
                    {
                        myPeriscope.gameObject.SetActive(true);
                        // The periscope is placed 0.5 units above the player, the same offset
                        // RpcShowPeriscope uses on remote copies.
                        myPeriscope.gameObject.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.5f, 0f);
                        CmdShowPeriscope(true);
                    }
                    zoomedOut = true;
                    viewingSub = true;
                    InteriorCameraBehavior.ZoomOut(true);
                    periscopeTipDone = true;
                }
                else
                {
                    zoomedOut = false;
                    viewingSub = false;
                    ExteriorCameraVariables.ZoomIn(true);
                    if (myPeriscope != null)
                    {
                        myPeriscope.gameObject.SetActive(false);
                        CmdShowPeriscope(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the aim x. It uses the mouse's world x; with a controller, the right stick offset from
    /// the player; if the stick is idle and the player moved more than 0.05 since prevX, 1 unit
    /// ahead in the movement direction; otherwise the last aim.
    /// </summary>
    private void PlayerScale()
    {
        bool locked = moveLock || ChatBoxSwitch.isChatting;
        float distanceMoved = Mathf.Abs(transform.position.x - prevX);
        if (!locked && interiorCamera != null)
        {
            if (!GameControllerBehavior.usingController)
            {
                mouseX = interiorCamera.ScreenToWorldPoint(Input.mousePosition).x;
            }
            else
            {
                float rightStickX = Input.GetAxis("HARD_JOY-RIGHT_X");
                if (Mathf.Abs(rightStickX) > 0f)
                {
                    mouseX = transform.position.x + rightStickX;
                }
                else if (distanceMoved > 0.05f)
                {
                    if (transform.position.x - prevX > 0f)
                    {
                        mouseX = transform.position.x + 1f;
                    }
                    else
                    {
                        mouseX = transform.position.x - 1f;
                    }
                }
            }
            myX = transform.position.x;
            // Hysteresis: facing right (+1) flips left only when aim < x - 0.13, and facing left
            // (-1) stays left while aim < x + 0.13. With x = 5 and aim 5.05, a right-facing player
            // stays right and a left-facing one stays left.
            float facing = Mathf.Sign(myRenderer.transform.localScale.x);
            myRenderer.transform.localScale = new Vector3(1f, myRenderer.transform.localScale.y, myRenderer.transform.localScale.z);
            if (mouseX < myX - buffer * facing)
            {
                myRenderer.transform.localScale = new Vector3(-1f, myRenderer.transform.localScale.y, myRenderer.transform.localScale.z);
            }
        }
        // prevX moves only after a change of more than 0.01, so slow drift adds up until it counts
        // as movement.
        if (distanceMoved > 0.01f)
        {
            prevX = transform.position.x;
        }
    }

    private void FixedUpdate()
    {
        bool locked = moveLock || ChatBoxSwitch.isChatting;
        if (subInterior != null)
        {
            // Matching the sub interior's rotation also tilts the renderer's up vector, which the
            // jump impulse uses.
            myRenderer.transform.rotation = subInterior.transform.rotation;
        }
        if (!locked && isLocalPlayer)
        {
            CheckTouchingWallLeft();
            CheckTouchingWallRight();
            // Dodge overrides crouch, and crouching without a dodge keeps crouchSpeed. Walking
            // with the monkey wrench adds 0.6 to the scalar: with input 1 and factor 1.3, speed is
            // 130, or 130.78 with the wrench.
            if (crouching)
            {
                moveHorizontal = inputHAxis * crouchSpeed * speedFactor;
            }
            if (dodging)
            {
                moveHorizontal = inputHAxis * dodgeSpeed * speedFactor;
            }
            else if (!dodging && !crouching)
            {
                if (myWeaponScript.GetCurrentItem() == ItemType.monkeyWrench)
                {
                    moveHorizontal = inputHAxis * (moveSpeedScalar + 0.6f) * speedFactor;
                }
                else
                {
                    moveHorizontal = inputHAxis * moveSpeedScalar * speedFactor;
                }
            }
            // Velocity into a wall becomes a small push away from it. Left wall with -100: 101 is
            // added, giving +1. Right wall with 100: the result is -1. Velocity away from the wall
            // is unchanged.
            if (touchingWallLeft)
            {
                moveHorizontal += Mathf.Abs(Mathf.Min(moveHorizontal, 0f)) * 1.01f;
            }
            else if (touchingWallRight)
            {
                moveHorizontal += -1.01f * Mathf.Max(moveHorizontal, 0f);
            }
            rb.velocity = new Vector2(moveHorizontal, rb.velocity.y);
            // After an impulse the timer reloads with customJumpTimer, so held jetpack thrust
            // repeats at that interval. Holding the wrench adds 100 to the force.
            if (jumping && jumpTimer <= 0f)
            {
                if (myWeaponScript.GetCurrentItem() == ItemType.monkeyWrench)
                {
                    rb.AddForce(myRenderer.transform.up * (jumpForce + 100f), ForceMode2D.Impulse);
                }
                else
                {
                    rb.AddForce(myRenderer.transform.up * jumpForce, ForceMode2D.Impulse);
                }
                jumpTimer = customJumpTimer;
            }
            // On a ladder, vertical velocity is set straight from the rounded axis times
            // moveSpeedScalar, without speedFactor.
            if (touchingLadder)
            {
                rb.velocity = new Vector2(rb.velocity.x, inputVAxis * moveSpeedScalar);
            }
        }
        else if (!inKnockback)
        {
            // When locked, horizontal velocity is zeroed and vertical velocity kept. Knockback is
            // excluded so its push is not cancelled.
            rb.velocity = new Vector2(0f, rb.velocity.y);
        }
        // Shifts the history one slot toward the old end, dropping the oldest entry.
        oldXPositions[4] = oldXPositions[3];
        oldXPositions[3] = oldXPositions[2];
        oldXPositions[2] = oldXPositions[1];
        oldXPositions[1] = oldXPositions[0];
        oldXPositions[0] = transform.position.x;
    }

    /// <summary>
    /// Counts down each effect by the frame time and removes expired ones after the loop. Removing
    /// them inside the loop would throw.
    /// </summary>
    private void LateUpdate()
    {
        List<SpeedEffect> expired = new List<SpeedEffect>();
        foreach (SpeedEffect speedEffect in speedEffects)
        {
            speedEffect.timeRemaining -= Time.deltaTime;
            if (speedEffect.timeRemaining <= 0f)
            {
                _speedFactor -= speedEffect.effect;
                expired.Add(speedEffect);
            }
        }
        foreach (SpeedEffect speedEffect in expired)
        {
            speedEffects.Remove(speedEffect);
        }
        // This fallback only raises the factor. A factor above its start value with no effects
        // left is kept as it is.
        if (speedEffects.Count == 0 && speedFactor < initialSpeeed)
        {
            _speedFactor = initialSpeeed;
        }
    }

    private void CheckTouchingWallLeft()
    {
        touchingWallLeft = false;
        // Any collider on wallCheckLayers inside the box spanned by the two markers counts as a
        // wall.
        Collider2D[] hits = Physics2D.OverlapAreaAll(lul.transform.position, llr.transform.position, wallCheckLayers);
        if (hits.Length > 0)
        {
            touchingWallLeft = true;
        }
    }

    private void CheckTouchingWallRight()
    {
        touchingWallRight = false;
        Collider2D[] hits = Physics2D.OverlapAreaAll(rul.transform.position, rlr.transform.position, wallCheckLayers);
        if (hits.Length > 0)
        {
            touchingWallRight = true;
        }
    }

    /// <summary>
    /// With crouchDistance 0.4, the upper body drops 0.4 and the head a further 0.2, since it is a
    /// child of the upper body (0.6 in total). The collider's offset is lowered 0.5 and its height
    /// shortened 1.0.
    /// </summary>
    private void Duck()
    {
        myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x, originalUpperBodyPosition - crouchDistance);
        myHead.localPosition = new Vector2(myHead.localPosition.x, originalHeadPosition - crouchDistance / 2f);
        myBodyCollider.offset = new Vector2(myBodyCollider.offset.x, originalBodyColliderPosition - crouchDistance - 0.1f);
        myBodyCollider.size = new Vector2(myBodyCollider.size.x, originalBodyColliderSize - crouchDistance - 0.6f);
        crouching = true;
    }

    public void NetworkedDucking()
    {
        if (crouching)
        {
            Duck();
        }
        else if (myUpperBody != null)
        {
            myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x, originalUpperBodyPosition);
            myHead.localPosition = new Vector2(myHead.localPosition.x, originalHeadPosition);
            myBodyCollider.offset = new Vector2(myBodyCollider.offset.x, originalBodyColliderPosition);
            myBodyCollider.size = new Vector2(myBodyCollider.size.x, originalBodyColliderSize);
        }
    }

    /// <summary>
    /// Rescues the player to the sub hatch when y is between 15 and 80 or below -30. For example, y
    /// = 20 is moved, while y = 90 and y = 0 are not. The check is skipped at dinner and while
    /// inDimension.
    /// </summary>
    private void TestOutOfBounds()
    {
        if (!atDinner && !GameControllerBehavior.myPlayerHandleCaves.inDimension)
        {
            if (transform.position.y > 15f && transform.position.y < 80f || transform.position.y < -30f)
            {
                transform.position = GameControllerBehavior.hatchBehavior.transform.position;
                Debug.LogError("Player out of bounds. Moving to submarine hatch.");
            }
        }
    }

    /// <summary>
    /// Clearing this stops FixedUpdate from copying the sub's rotation onto the renderer.
    /// </summary>
    public void LeaveSubmarine()
    {
        subInterior = null;
    }

    public void EnterSubmarine()
    {
        subInterior = GameObject.Find("obj_SubInterior");
    }

    private void ResetHelpCall()
    {
        callingForHelp = false;
    }

    /// <summary>
    /// Sends the text through the networking component, tagged with this object's instance ID.
    /// </summary>
    private void ChatMessageSend(string chatText)
    {
        myPlayerNetworkBehavior.CmdCreateMessage(chatText, 0, gameObject.GetInstanceID());
    }

    /// <summary>
    /// Pitch is re-rolled on every step, and the sound and dust play only while grounded.
    /// </summary>
    public void StepOneSound()
    {
        step1Sound.pitch = UnityEngine.Random.Range(1.1f, 0.9f);
        if (grounded)
        {
            step1Sound.Play();
            myDust.Play();
        }
    }

    public void StepTwoSound()
    {
        step2Sound.pitch = UnityEngine.Random.Range(1.1f, 0.9f);
        if (grounded)
        {
            step2Sound.Play();
            myDust.Play();
        }
    }

    /// <summary>
    /// Relays periscope visibility to all clients; the local player already changed its own in
    /// CheckShowSub.
    /// </summary>
    [Command]
    private void CmdShowPeriscope(bool show)
    {
        RpcShowPeriscope(show);
    }

    [ClientRpc]
    private void RpcShowPeriscope(bool show)
    {
        if (!isLocalPlayer)
        {
            if (myPeriscope != null)
            {
                if (show)
                {
                    myPeriscope.gameObject.SetActive(true);
                    myPeriscope.gameObject.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.5f, 0f);
                }
                else if (myPeriscope != null)
                {
                    myPeriscope.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("GameObject myPeriscope was null when running MoveCharacter.RpcShowPeriscope()");
            }
        }
    }

    /// <summary>
    /// On cave load, hides the periscope and clears viewingSub. A local player who is zoomed out or
    /// locked also gets the camera zoomed back in.
    /// </summary>
    private void LeavePeriscopeOnCave()
    {
        if (myPeriscope != null)
        {
            myPeriscope.gameObject.SetActive(false);
            viewingSub = false;
        }
        if (moveLock || zoomedOut)
        {
            if (isLocalPlayer)
            {
                zoomedOut = false;
                ExteriorCameraVariables.ZoomIn(true);
            }
        }
    }

    public void PlayJumpSound()
    {
        jumpSound.Play();
    }

    /// <summary>
    /// FixedUpdate reads dodging and uses dodgeSpeed until StopDodge clears it.
    /// </summary>
    public void StartDodge()
    {
        dodging = true;
    }

    public void StopDodge()
    {
        dodging = false;
    }

    public void PlayDodgeSound()
    {
        if (grounded)
        {
            dodgeSound.Play();
        }
    }

    /// <summary>
    /// Compares the two stored samples before taking a new one. With a jetpack, a rise in upward
    /// velocity plays the particles and extends the jump flag by 0.7 s.
    /// </summary>
    private void SampleVelocityForJetpackParticles()
    {
        if (hasJetpack)
        {
            if ((currVel - prevVel).y > 0f)
            {
                startJumpAnimationTime = DateTime.Now;
                endJumpAnimationTime = startJumpAnimationTime.AddSeconds(jumpAnimationTime);
                jetpack.GetComponentInChildren<ParticleSystem>().Play();
            }
        }
        prevVel = currVel;
        currVel = rb.velocity;
    }

    /// <summary>
    /// Only the local copy applies jump forces in FixedUpdate, so only it stores the new values.
    /// </summary>
    [ClientRpc]
    public void RpcAdjustJumpStatsForJetpack(float newJumpForce, float newJumpTimer)
    {
        if (isLocalPlayer)
        {
            jumpForce = newJumpForce;
            customJumpTimer = newJumpTimer;
        }
    }

    /// <summary>
    /// effect is the amount actually applied, which may have been clamped by AddSpeedEffect;
    /// LateUpdate counts timeRemaining down.
    /// </summary>
    public class SpeedEffect
    {
        public float effect;
        public float timeRemaining;
        public float originalTime;

        public SpeedEffect(float effect, float timeRemaining, float originalTime)
        {
            this.effect = effect;
            this.timeRemaining = timeRemaining;
            this.originalTime = originalTime;
        }
    }

    /// <summary>
    /// Selects which of tox and repairTox Update toggles, and is passed to CmdCreateExplosion on a
    /// roll.
    /// </summary>
    public enum ExplosionType
    {
        TOXIC = 0,
        REPAIR = 1,
    }

    public enum JetPackType
    {
        STANDARD = 0,
        TRASH = 1,
    }
}
