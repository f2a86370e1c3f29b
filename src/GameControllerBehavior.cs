using System.Collections;
using UnityEngine;

public partial class GameControllerBehavior : MonoBehaviour
{
    //all the static components are stored in here
  
	public static FloodSystemControllerBehavior floodSystemController;
  public static ShieldBehavior shieldBehavior;
  public static AIDMBehavior AIDM;
  public static CaveSceneBehavior caveScene;
	public static SubmarineHatchBehavior hatchBehavior;
    public static CameraPositionScript exteriorCameraFollower;
    public static FollowPlayer interiorCameraFollower;
    public static ExteriorLevelGeneratorBehavior exteriorLevelGenerator;
    public static AStarFollowLevelGenerator aStarGenerator;
    public static UnityEngine.UI.Image caveOverlayImage;
    public static BossCanvasBehavior bossUI;
    public static MainPowerConsoleBehavior mainPowerConsole;
    public static MainPowerConsoleSwitchBehavior mainPowerConsoleSwitch;
    public static SubInteriorLightsManager subInteriorLightsManager;
    public static BrigBehavior brig;
    public static GameSessionOptions gameSessionOptions;
    public static PlayerListingsHandler playerListingsHandler;
    public static SubmarineInteriorPickerBehavior subInteriorPickerBehavior;
    public static CommandWheelBehavior commandWheel;
    public static TacticalViewBehavior tacticalView;
    public static XPHandler xpHandler;
    public static DinnerSetBehavior dinnerSetBehavior;
    public static PickupManagerBehavior pickupManager;
    public static OilOverlayBehavior oilOverlay;
    public static InteractableCaveSubBehavior caveSubmarine;
    public static WeddingRingPopupBehavior weddingRingPopup;
    public static AfflictionTextBehavior afflictionText;
    public static InteriorCameraBehavior interiorCameraBehavior;
    public static AchievementManagerBehavior achievementManager;
    public static AncientOneInteriorBehavior ancientOneInterior;
  public static GoodEndingSetter goodEndingVideoPlayer;
    public static AltarBehavior altar;
    public static CreditsCanvasBehavior credits;
	public static SubStats subStats = null;
	public static GameObject submarine;
	public static GameObject cannon;
	public static GameObject playerInNavigation;
	public static GameObject playerInWeapons;
	public static GameObject naughtyBox;
	public static GameObject cavePlayerSpawnPoint;
	public static GameObject caveOverlayCanvas;
	public static GameObject lobbyPlayerListObject;
	public static GameObject chatField;
	public static GameObject subInteriorRoot;
	public static GameObject PlayerBoundariesObject;
	public static GameObject currentExteriorBoss;
	public static GameObject shamblerDimensionSpawnPoint;
	
	public static bool goodEnding = false;
	public static bool badEnding = false;
	
	public static bool canEarnDiseaseCheevo;
  public static bool canEarnCloseCallCheevo;

  public static int batteriesUsed = 0;


  public static PetFactory petFactory;

  public static HandleCaves myPlayerHandleCaves;

  public static ActivityLogBehavior activityLog;
  public static System.Collections.ArrayList ExteriorWeaponPoints;
    public static System.Collections.ArrayList AllConsoles;

  public static bool startWithBackpacks = false;

  public static AStar Astar;
  static bool usingJoystick = false;
    /// <summary>
    /// True only while a joystick is connected and the right stick has moved since the last left
    /// click. Unplugging every pad turns it off at once.
    /// </summary>
    public static bool usingController
    {
        get
        {
            return Input.GetJoystickNames().Length > 0 && usingJoystick;
        }
    }
    
    void Start() {
        // The lists are created here and only cleared by ResetAllStatics, so they stay non-null
        // after a game ends.
        ExteriorWeaponPoints = new System.Collections.ArrayList();
        AllConsoles = new System.Collections.ArrayList();
        // Paired with the unsubscribe in OnDisable, so a disabled controller no longer resets the
        // statics.
        NetworkManagerBehavior.OnGameEndLate += ResetAllStatics;
    }

    void OnDisable()
    {
        NetworkManagerBehavior.OnGameEndLate -= ResetAllStatics;
    }

    void Update()
    {
        bool mouseDown = Input.GetMouseButtonDown(0);
        // Sticky flag: any right-stick movement sets it and it stays set on later frames. A left
        // click clears it, and it stays cleared until the stick moves again.
        usingJoystick = !mouseDown && (usingJoystick || Input.GetAxisRaw("HARD_JOY-RIGHT_X") != 0 || Input.GetAxisRaw("HARD_JOY-RIGHT_Y") != 0);
    }

    /// <summary>
    /// Fields not assigned here keep their values into the next game, for example goodEnding,
    /// badEnding, startWithBackpacks, achievementManager, activityLog and Astar.
    /// </summary>
    void ResetAllStatics()
    {
        /* This is why we NEED this function:
         * Unity does not destroy static variables once the game is reloaded. Statics are sustained between scenes.
         * Some (very few) statics are results of persistent DDOL objects, and so are not necessary to reset.
         * BUT for those that are tied to temporary gameobjects to an instance of a game (i.e. during an exterior session), they MUST be reset
         * In layman terms:
         * While the game is running, statics are maintained in the exterior level (through spawn, explore, and death)
         * When the game ends, all of that temporary content is no longer relevant, but you STILL HAVE THE STATICS! 
         * SO, when the game ends, we must clear away those old concepts (i.e. setting it to null when gameobject no longer exists)
         * 
         * Sleaker way to do this: instead of nulling statics, store everything game specific in GAMEOBJECTS and reset those 
         * PER GAME
         * Pro - don't need to do this and can simplify code overall
         * Cons: if a bug happens with the statics, you have to reset the entire game. This isn't a really a problem in the data integrity sense, but
         * worth mentioning.
         * 
         * Combination: Provide framework so having variables declared is simple (i.e. convert to [game error])
         * Pro - Allows us to debug without restarting the game, also raises awareness on whats important
         * Cons - Not as simple, meaning we won't have the same chances to develop convert over (though risk/reward guaranteed to increase)
         * */

        subStats = null;
        // The fuel meters test subStats and playerInNavigation for null, so clearing them here
        // stops those meters updating between games.
        playerInNavigation = null;
        playerInWeapons = null;
        submarine = null;
        cannon = null;
        naughtyBox = null;
        floodSystemController = null;
        shieldBehavior = null;
        AIDM = null;
        caveScene = null;
        cavePlayerSpawnPoint = null;
        hatchBehavior = null;
        exteriorCameraFollower = null;
        interiorCameraFollower = null;
        exteriorLevelGenerator = null;
        aStarGenerator = null;
        caveOverlayCanvas = null;
        caveOverlayImage = null;
        bossUI = null;
        lobbyPlayerListObject = null;
        chatField = null;
        subInteriorRoot = null;
        PlayerBoundariesObject = null;
        mainPowerConsole = null;
        mainPowerConsoleSwitch = null;
        subInteriorLightsManager = null;
        brig = null;
        gameSessionOptions = null;
        playerListingsHandler = null;
        subInteriorPickerBehavior = null;
        commandWheel = null;
        tacticalView = null;
        currentExteriorBoss = null;
        xpHandler = null;
        pickupManager = null;
        oilOverlay = null;
        weddingRingPopup = null;
        afflictionText = null;
        caveSubmarine = null;
        interiorCameraBehavior = null;
        petFactory = null;
        shamblerDimensionSpawnPoint = null;
        myPlayerHandleCaves = null;

        // The lists are cleared rather than nulled, so code that adds to them between games does
        // not need to recreate them.
        if (ExteriorWeaponPoints != null)
            ExteriorWeaponPoints.Clear();
        if (AllConsoles != null)
            AllConsoles.Clear();

        // Both achievement flags start every new game false, and batteriesUsed restarts at zero.
        canEarnDiseaseCheevo = false;
        canEarnCloseCallCheevo = false;

        batteriesUsed = 0;
    }

    /// <summary>
    /// Needs achievementManager assigned, and ResetAllStatics never clears it. The two checks are
    /// independent, so one call can unlock both achievements.
    /// </summary>
    void CheckForCheevos() {
        if (GlobalStats.globalDepth >= 20000)
            achievementManager.UnlockAchievement("Leagues");
        if (RelicsController.FoundAllRelics())
            achievementManager.UnlockAchievement("Curator");
    }
}
