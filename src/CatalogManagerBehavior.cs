/*
 * Builds the shop catalog screen when its scene starts: it loads saved item data, opens the
 * curtain animation, and creates a clone of each assigned button prefab whose item is not yet
 * bought and whose unlock rules pass. InstantiateUnlockedItems walks a fixed list of
 * enum-and-prefab pairs. It filters each pair on purchase state through NeedsInstantiation and
 * hands the survivors to InstantiateCatalogButton, which applies the rank, seen-item and
 * awakened-mode rules stored on the prefab's CatalogItemButtonBehavior. Start must load the item
 * data before that walk, because every rule reads PublicItemVariables or GlobalStats. ExitButton
 * closes the curtains, signals game end through the network manager, and loads the curtains-only
 * scene one second later.
 */
using UnityEngine.AI;
using UnityEngine;
using UnityEngine.Networking;
using Pathfinding;
using UnityEngine.UI;
using Helpers;


using static PublicItemVariables;

public partial class CatalogManagerBehavior : MonoBehaviour
{
    /// <summary>
    /// Played both when the curtains open in Start and when they close in ExitButton, so one clip
    /// serves both directions; both calls need it assigned in the inspector.
    /// </summary>
    public AudioSource curtainSound;
    /// <summary>
    /// Fetched in Start from the scene object named GoldCounterText. The lookup needs that object
    /// to exist and to carry a Text component; otherwise Start stops at that line, before the
    /// curtains open or any button is created.
    /// </summary>
    private Text goldCounter;
    /// <summary>
    /// Found by the name Curtains in Start and used again in ExitButton, so ExitButton depends on
    /// Start having run first; both methods set the open flag on its Animator.
    /// </summary>
    private GameObject curtains;
    /// <summary>
    /// Set to unit scale (1, 1, 1) by the constructor and not written anywhere else in this class.
    /// </summary>
    private Vector3 correctSize;

    /// <summary>
    /// Prefab references for catalog entries, one per item, assigned in the inspector. A field left
    /// empty is tolerated: InstantiateCatalogButton logs a warning for it and returns, so the rest
    /// of the catalog still builds.
    /// </summary>
    public GameObject snowPetButton;
    public GameObject skinSnowButton;
    public GameObject atompunkHelmetButton;
    public GameObject atompunkArmorButton;
    public GameObject atomRayButton;
    public GameObject slimePetButton;
    public GameObject skinSlimeButton;
    public GameObject frobbitPetButton;
    public GameObject powerSwordButton;
    public GameObject crabPetButton;
    public GameObject robertPetButton;
    public GameObject goldfishPetButton;
    public GameObject goatPetButton;
    /// <summary>
    /// Unlike the other button fields, this one reaches InstantiateCatalogButton with no purchase
    /// check, so whether it appears depends only on the rules set on its own
    /// CatalogItemButtonBehavior.
    /// </summary>
    public GameObject awakenedModeTokenButton;
    public GameObject vineEyePetButton;
    public GameObject teethBonePetButton;
    public GameObject squidCatPetButton;
    public GameObject spilobitePetButton;
    public GameObject sharkPetButton;
    public GameObject peanutDogPetButton;
    public GameObject maggotHamsterPetButton;
    public GameObject limeParrotPetButton;
    public GameObject globulePet2Button;
    public GameObject globulePet1Button;
    public GameObject fungusPetButton;
    public GameObject eggEyesPetButton;
    public GameObject bassetSlugPetButton;
    public GameObject eyeCatPetButton;
    public GameObject birdPet1Button;
    public GameObject cultMask2Button;
    public GameObject madSkinButton;
    public GameObject antlersHatButton;
    public GameObject ghostHeadButton;
    public GameObject monsterHeadButton;
    public GameObject dorianSuitButton;
    public GameObject cultHatButton;
    public GameObject cultSuitButton;
    public GameObject icyHatButton;
    public GameObject igpHatButton;
    public GameObject trashPotButton;
    public GameObject peppermintHatButton;
    public GameObject mistletoeButton;
    public GameObject santaHatButton;
    public GameObject weddingDressButton;
    public GameObject weddingSuitButton;
    /// <summary>
    /// Separate from weddingringButton further down. Each field is paired with its own enum member,
    /// WeddingRing and weddingring, so their purchase states are looked up independently and buying
    /// one does not hide the other.
    /// </summary>
    public GameObject WeddingRingButton;
    /// <summary>
    /// Checked against Items.TeslaCrank, which is a different member from Items.teslaGun used for
    /// teslagunButton.
    /// </summary>
    public GameObject TeslaCrankButton;
    public GameObject trashSuitButton;
    public GameObject trashHatButton;
    public GameObject plagueDocSuitButton;
    public GameObject plagueDocHatButton;
    public GameObject scarecrowHeadButton;
    public GameObject onionHeadButton;
    public GameObject eggplantHeadButton;
    public GameObject poubelleButton;
    public GameObject pliersButton;
    public GameObject redDressButton;
    public GameObject greenDressButton;
    public GameObject aztecAcolyteButton;
    public GameObject aztecSnakeButton;
    public GameObject belleAttireButton;
    public GameObject belleHatButton;
    public GameObject prospectorHatButton;
    public GameObject prospectorSuitButton;
    public GameObject pickAxeButton;
    public GameObject scottishHatButton;
    public GameObject kiltRealButton;
    public GameObject kiltCostumeButton;
    public GameObject skinFrecklesButton;
    public GameObject firstMateSuitButton;
    public GameObject firstMateHatButton;
    public GameObject copperJacketButton;
    public GameObject copperHatButton;
    public GameObject purpleDressButton;
    public GameObject afro4Button;
    public GameObject afro3Button;
    public GameObject afro2Button;
    public GameObject afro1Button;
    public GameObject ninjaMaskButton;
    public GameObject ninjaAttireButton;
    public GameObject easterPigButton;
    public GameObject easterBunnyButton;
    public GameObject lonelyAstronautButton;
    public GameObject SharkCatHatButton;
    public GameObject sugarPlumAttireButton;
    public GameObject sugarPlumHairButton;
    public GameObject sugarPlumHatButton;
    public GameObject nutCrackerMask4Button;
    public GameObject nutCrackerMask3Button;
    public GameObject nutCrackerMask2Button;
    public GameObject nutCrackerMask1Button;
    public GameObject piefaceMaskButton;
    public GameObject horsemanAttireButton;
    public GameObject squashMaskButton;
    public GameObject pumpkinMaskButton;
    public GameObject cornMaskButton;
    public GameObject appleMaskButton;
    public GameObject espadonButton;
    public GameObject farmerSuitButton;
    public GameObject farmHatButton;
    public GameObject bessieMaskButton;
    public GameObject aztecSunCrownButton;
    public GameObject aztecTurquoiseMaskButton;
    public GameObject aztecJaguarHatButton;
    public GameObject aztecEagleHatButton;
    public GameObject syringeButton;
    public GameObject monkeyWrenchButton;
    public GameObject dynamiteButton;
    public GameObject eldritchStaffButton;
    public GameObject phonographButton;
    public GameObject markiplierMustacheButton;
    public GameObject septicEyeHatButton;
    public GameObject muyskermHatButton;
    public GameObject lordMinionHatButton;
    public GameObject boglinHatButton;
    public GameObject rabbitMaskButton;
    public GameObject lambMaskButton;
    public GameObject duckMaskButton;
    public GameObject chickMaskButton;
    public GameObject pigeonSuitButton;
    public GameObject rainCoatButton;
    public GameObject spinCapButton;
    public GameObject rainHatButton;
    public GameObject pigeonMaskButton;
    public GameObject voodooHatButton;
    public GameObject waterPumpButton;
    public GameObject dogeHatButton;
    public GameObject navalUniformSuitButton;
    public GameObject grassSkirtButton;
    public GameObject decapodDisguiseSuitButton;
    public GameObject chefSuitButton;
    public GameObject prisonSuitButton;
    public GameObject tragedyMaskButton;
    public GameObject tikiMaskButton;
    public GameObject sunHatButton;
    public GameObject russianHatButton;
    public GameObject prisonCapButton;
    public GameObject navalCaptainHatButton;
    /// <summary>
    /// Paired with Items.sailor rather than a member sharing the field's name, so a rename on
    /// either side has to keep that pairing in InstantiateUnlockedItems in step.
    /// </summary>
    public GameObject sailorOutfitButton;
    public GameObject monocleButton;
    public GameObject knightHelmetButton;
    public GameObject gasMaskButton;
    public GameObject decapodMaskButton;
    public GameObject chefHatButton;
    public GameObject comedyMaskButton;
    /// <summary>
    /// Distinct from rivetgunButton; this one is checked against Items.rivetGun and the other
    /// against Items.rivetgun, two separate purchase flags.
    /// </summary>
    public GameObject rivetGunButton;
    public GameObject julietHatButton;
    public GameObject romeoHatButton;
    public GameObject valentineHatButton;
    public GameObject goatLordHatButton;
    public GameObject roseWeaponButton;
    /// <summary>
    /// Numbered hair variants: each number has its own field and its own enum member, so owning one
    /// variant of a style does not remove the buttons for its siblings.
    /// </summary>
    public GameObject ponytail3Button;
    public GameObject curlyLong3Button;
    public GameObject tosser4Button;
    public GameObject tosser3Button;
    public GameObject tosser2Button;
    public GameObject rose4Button;
    public GameObject rose3Button;
    public GameObject rose2Button;
    public GameObject rich4Button;
    public GameObject rich3Button;
    public GameObject rich2Button;
    public GameObject ponytail4Button;
    public GameObject ponytail2Button;
    public GameObject judge4Button;
    public GameObject judge3Button;
    public GameObject judge2Button;
    public GameObject goody4Button;
    public GameObject goody3Button;
    public GameObject goody2Button;
    public GameObject gentleman4Button;
    public GameObject gentleman3Button;
    public GameObject gentleman2Button;
    public GameObject gelled4Button;
    public GameObject gelled3Button;
    public GameObject gelled2Button;
    public GameObject curlyLong4Button;
    public GameObject curlyLong2Button;
    public GameObject curly4Button;
    public GameObject curly3Button;
    public GameObject curly2Button;
    public GameObject combed4Button;
    public GameObject combed3Button;
    public GameObject combed2Button;
    public GameObject bun4Button;
    public GameObject bun3Button;
    public GameObject bun2Button;
    public GameObject bob4Button;
    public GameObject bob3Button;
    public GameObject bob2Button;
    public GameObject bangPart4Button;
    public GameObject bangPart3Button;
    public GameObject bangPart2Button;
    /// <summary>
    /// The skin variants follow mixed naming (skin_4, skin2_3, skin2_2), and each is matched to the
    /// enum member of exactly the same spelling.
    /// </summary>
    public GameObject skin_4Button;
    public GameObject skin2_3Button;
    public GameObject skin2_2Button;
    public GameObject plaidJacketButton;
    public GameObject ringLeaderSuitButton;
    public GameObject redCoatButton;
    public GameObject chineseSuitButton;
    public GameObject nativeAmericanSuitButton;
    public GameObject germanSoldierSuitButton;
    public GameObject bobbySuitButton;
    public GameObject tutuButton;
    public GameObject poorSuitButton;
    public GameObject pirateSuitButton;
    public GameObject mountainManSuitButton;
    public GameObject cowboySuitButton;
    public GameObject boxerSuitButton;
    public GameObject baseballSuitButton;
    public GameObject safariSuitButton;
    public GameObject duopusHatButton;
    /// <summary>
    /// The special duopus hat has its own enum member, so its button is shown or hidden
    /// independently of the plain duopusHat.
    /// </summary>
    public GameObject duopusHatSpecialButton;
    public GameObject wrenchButton;
    public GameObject medkitButton;
    /// <summary>
    /// Paired with Items.teslaGun, whose casing differs from the field name.
    /// </summary>
    public GameObject teslagunButton;
    public GameObject flintlockButton;
    public GameObject pirateswordButton;
    public GameObject batteryButton;
    public GameObject rivetgunButton;
    public GameObject chemistrykitButton;
    public GameObject tridentButton;
    public GameObject weddingringButton;
    public GameObject clockButton;
    public GameObject rumbottleButton;
    public GameObject waterfilterButton;
    public GameObject whipButton;
    public GameObject lassoButton;
    /// <summary>
    /// Paired with Items.cameraVar, not a member named camera, so searches by name must use that
    /// spelling.
    /// </summary>
    public GameObject cameraButton;
    public GameObject metalDetectorButton;
    public GameObject translationbookButton;
    public GameObject razorbladeButton;
    /// <summary>
    /// Paired with Items.shieldgenerator, written in lower case, while the field uses camel case.
    /// </summary>
    public GameObject shieldGeneratorButton;
    public GameObject portholegunButton;
    public GameObject pipeWrenchButton;
    public GameObject revolverButton;
    public GameObject butcherKnifeButton;
    public GameObject clownAttireButton;
    public GameObject stripedSuitBlueButton;
    public GameObject headDressButton;
    public GameObject tosserButton;
    public GameObject bowlerBrownButton;
    public GameObject fancyButton;
    public GameObject cowboyButton;
    public GameObject bowlerWhiteButton;
    public GameObject sheriffButton;
    public GameObject clown1Button;
    public GameObject pirateButton;
    public GameObject turbanButton;
    public GameObject roseButton;
    public GameObject barbershopButton;
    public GameObject germanButton;
    public GameObject fezButton;
    public GameObject chineseButton;
    public GameObject bonnetButton;
    public GameObject scientistButton;
    public GameObject richButton;
    public GameObject twistedButton;
    public GameObject coonSkinButton;
    public GameObject palaceGuardButton;
    public GameObject irishButton;
    public GameObject goateeButton;
    public GameObject topHatButton;
    public GameObject strawButton;
    public GameObject vestButton;
    public GameObject tinyButton;
    public GameObject jesterButton;
    public GameObject ringMasterButton;
    public GameObject villainButton;
    public GameObject warpedButton;
    public GameObject stovePipeButton;
    public GameObject sherlockButton;
    public GameObject safariButton;
    public GameObject bobbyButton;
    public GameObject baseballButton;

    /// <summary>
    /// Runs when Unity creates the component, before Start. correctSize is private and has no
    /// SerializeField attribute, so inspector data does not overwrite the value set here.
    /// </summary>
    public CatalogManagerBehavior()
    {
        this.correctSize = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Order matters here. Item data is loaded before InstantiateUnlockedItems reads purchase and
    /// seen state. The curtains and gold counter are found by name, so a renamed scene object makes
    /// Find return null and the chained GetComponent call throws. That stops Start before any
    /// catalog button is created.
    /// </summary>
    private void Start()
    {
        // Called before any GetPurchased or GetSeen lookup made by the catalog walk at the end of
        // Start.
        PublicItemVariables.LoadItemData();
        this.curtains = GameObject.Find("Curtains");
        this.goldCounter = GameObject.Find("GoldCounterText").GetComponent<Text>();
        // Setting the Animator's open flag to true starts the opening state; ExitButton sets the
        // same flag back to false.
        this.curtains.GetComponent<Animator>().SetBool("open", true);
        curtainSound.Play();
        // All button clones are created within this one Start call, in the order the pairs appear
        // in InstantiateUnlockedItems.
        InstantiateUnlockedItems();
    }

    /// <summary>
    /// Closes the curtains, plays the curtain sound, tells NetworkManagerBehavior the game has
    /// ended with PlayMenu as its argument, and schedules the scene load one second later. It needs
    /// Start to have run, since curtains is assigned only there. It also needs
    /// NetworkManager.singleton to exist and carry a NetworkManagerBehavior component.
    /// </summary>
    public void ExitButton()
    {
        this.curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        // If no NetworkManager instance is alive, singleton is null and this line throws. The
        // delayed load on the next line is then never scheduled, and the screen stays with its
        // curtains closed.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");

        // Invoke finds the method by its string name on this component, so renaming
        // ExitButtonFunction without changing this string turns the call into a logged error with
        // no scene change. The delay of 1 second is measured in scaled game time, so a time scale
        // of zero holds the call back.
        Invoke("ExitButtonFunction", 1f);
    }

    /// <summary>
    /// Target of the delayed Invoke in ExitButton. It is public, so it can also be called directly
    /// to load the scene without the delay.
    /// </summary>
    public void ExitButtonFunction()
    {
        // LoadScene with only a scene name replaces the open scene with CurtainsOnly, and this
        // component goes with it.
        UnityEngine.SceneManagement.SceneManager.LoadScene("CurtainsOnly");
    }

    /// <summary>
    /// First filter applied to each pair in InstantiateUnlockedItems: it returns true only while
    /// the enum item is not purchased, so an owned item never reaches the other rules. Rank, seen
    /// and awakened-mode rules are left to InstantiateCatalogButton.
    /// </summary>
    private bool NeedsInstantiation(PublicItemVariables.Items item)
    {
        return !PublicItemVariables.GetPurchased(item);
    }

    /// <summary>
    /// Creates one clone of the prefab when the rank, seen-unlock and awakened-mode tests on its
    /// CatalogItemButtonBehavior all pass. A null prefab only logs a warning. A prefab without that
    /// component leaves buttonBehavior null, and the first field read then throws. Every passing
    /// call makes a new clone, so two calls with the same prefab yield two buttons.
    /// </summary>
    private void InstantiateCatalogButton(GameObject button)
    {
        if (button != null)
        {

            // Read from the prefab asset itself, not from a clone, so the unlock thresholds and
            // flags are whatever the prefab holds.
            CatalogItemButtonBehavior buttonBehavior = button.GetComponent<CatalogItemButtonBehavior>();
            // Read once, so both halves of the rank test compare against the same value.
            Rank globalRank = GlobalStats.rank;
            // Passes when the player's rank is above the threshold, or at the threshold with a
            // subrank at least as high. With unlockAtRank 3 and unlockAtSubrank 2: rank 3 subrank
            // 2 passes, and rank 3 subrank 1 fails both halves. Rank 4 subrank 0 fails the first
            // half because 0 is less than 2, but passes the second half because 4 is greater than
            // 3.
            bool passesRank = ((globalRank.rank >= buttonBehavior.unlockAtRank) &&
                               (globalRank.subrank >= buttonBehavior.unlockAtSubrank))
                 || (globalRank.rank > buttonBehavior.unlockAtRank);

            // A prefab with unlockWhenSeen false passes outright. With it true, the item named by
            // the prefab's itemIdentity must be marked seen and not be purchased. This purchase
            // check uses itemIdentity, which is in addition to the enum the caller already passed
            // to NeedsInstantiation. An unseen item stays hidden however high the player's rank
            // is.
            bool passesSightUnlock = !buttonBehavior.unlockWhenSeen || ((buttonBehavior.unlockWhenSeen) && PublicItemVariables.GetSeen(buttonBehavior.itemIdentity) && !PublicItemVariables.GetPurchased(buttonBehavior.itemIdentity));
            // Non-gem buttons pass outright. A gem button needs zero awakened-mode tokens, plus
            // either hasEverReachedBottom or a globalDepth not below 7900. For example, 0 tokens,
            // depth 8000 and never at the bottom passes. 0 tokens, depth 7899 and never at the
            // bottom fails. Holding 1 token fails whatever the depth.
            bool passesAwakenedUnlock = !buttonBehavior.isAwakenedModeGem || (buttonBehavior.isAwakenedModeGem && (GlobalStats.awakenedModeTokens == 0) && (GlobalStats.hasEverReachedBottom || !(GlobalStats.globalDepth < 7900)));

            // All three tests must pass. A failure leaves the button out silently, unlike the null
            // case, which logs a warning.
            if (passesRank && passesSightUnlock && passesAwakenedUnlock)
            {
                // Given only the prefab, Instantiate places the clone at the scene root using the
                // prefab's own transform. No parent is set here, and the returned clone is not
                // stored.
                Object.Instantiate(button);

            }

        }
        else { Debug.LogWarning("Warning: trying to instantiate a null button in the catalog. Reference was not assigned"); }
    }

    /// <summary>
    /// Walks a fixed list of enum-and-button pairs in source order. Purchased items are skipped
    /// first, and InstantiateCatalogButton decides the rest, so clones are created in list order.
    /// Nothing guards against a second call, which would add another copy of every eligible button.
    /// A new item needs both a field and a block here; a field with no block is never shown.
    /// </summary>
    public void InstantiateUnlockedItems()
    {


        // First pair in the list, so when it passes, its clone is created before any other.
        if (NeedsInstantiation(PublicItemVariables.Items.snowPet))
        {
            InstantiateCatalogButton(snowPetButton);
        }

        // A skin entry goes through exactly the same rules as pets and clothing; nothing in this
        // method treats item kinds differently.
        if (NeedsInstantiation(PublicItemVariables.Items.skinSnow))
        {
            InstantiateCatalogButton(skinSnowButton);
        }

        // The helmet and the armor of the same set are checked separately, so buying the helmet
        // leaves the armor button in the catalog.
        if (NeedsInstantiation(PublicItemVariables.Items.atompunkHelmet))
        {
            InstantiateCatalogButton(atompunkHelmetButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.atompunkArmor))
        {
            InstantiateCatalogButton(atompunkArmorButton);


        }

        // If atomRay is already bought, InstantiateCatalogButton is never called for it, and its
        // rank and seen settings are not read at all.
        if (NeedsInstantiation(PublicItemVariables.Items.atomRay))
        {
            InstantiateCatalogButton(atomRayButton);
        }

        // The slime pet and the slime skin have separate purchase flags; owning the pet has no
        // effect on whether the skin button appears.
        if (NeedsInstantiation(PublicItemVariables.Items.slimePet))
        {
            InstantiateCatalogButton(slimePetButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.skinSlime))
        {
            InstantiateCatalogButton(skinSlimeButton);
        }

        // Each pet block is independent: a false result here only skips this one button and the
        // walk continues with the next pair.
        if (NeedsInstantiation(PublicItemVariables.Items.frobbitPet))
        {
            InstantiateCatalogButton(frobbitPetButton);
        }

        // Even when powerSword is unbought, the prefab's rank threshold still applies. A prefab at
        // rank 2 subrank 0 is hidden for a player at rank 1 of any subrank.
        if (NeedsInstantiation(PublicItemVariables.Items.powerSword))
        {
            InstantiateCatalogButton(powerSwordButton);
        }

        // The crab, robert, goldfish and goat pet pairs that follow use the same pattern, with no
        // spacing between blocks.
        if (NeedsInstantiation(PublicItemVariables.Items.crabPet))
        {
            InstantiateCatalogButton(crabPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.robertPet))
        {
            InstantiateCatalogButton(robertPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.goldfishPet))
        {
            InstantiateCatalogButton(goldfishPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.goatPet))
        {
            InstantiateCatalogButton(goatPetButton);
        }

        // The only call in this walk with no NeedsInstantiation check, so no purchase flag is
        // consulted. If its prefab sets isAwakenedModeGem, it appears only while
        // awakenedModeTokens is 0 and the depth rule holds. After a token is spent and the count
        // is back to 0, it qualifies again.
        InstantiateCatalogButton(awakenedModeTokenButton);

        // Pet pairs resume after the token button; their relative order here is the order in which
        // their clones are created.
        if (NeedsInstantiation(PublicItemVariables.Items.vineEyePet))
        {
            InstantiateCatalogButton(vineEyePetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.teethBonePet))
        {
            InstantiateCatalogButton(teethBonePetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.squidCatPet))
        {
            InstantiateCatalogButton(squidCatPetButton);
        }
        // An unbought pet whose prefab has unlockWhenSeen true still needs GetSeen to report its
        // itemIdentity as seen before the clone is made.
        if (NeedsInstantiation(PublicItemVariables.Items.spilobitePet))
        {
            InstantiateCatalogButton(spilobitePetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.sharkPet))
        {
            InstantiateCatalogButton(sharkPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.peanutDogPet))
        {
            InstantiateCatalogButton(peanutDogPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.maggotHamsterPet))
        {
            InstantiateCatalogButton(maggotHamsterPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.limeParrotPet))
        {
            InstantiateCatalogButton(limeParrotPetButton);
        }
        // globulePet2 is listed before globulePet1, so when both pass, the second variant's clone
        // is created first.
        if (NeedsInstantiation(PublicItemVariables.Items.globulePet2))
        {
            InstantiateCatalogButton(globulePet2Button);
        }
        // The first globule variant uses its own enum member and field; buying either variant
        // leaves the other unaffected.
        if (NeedsInstantiation(PublicItemVariables.Items.globulePet1))
        {
            InstantiateCatalogButton(globulePet1Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.fungusPet))
        {
            InstantiateCatalogButton(fungusPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.eggEyesPet))
        {
            InstantiateCatalogButton(eggEyesPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bassetSlugPet))
        {
            InstantiateCatalogButton(bassetSlugPetButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.eyeCatPet))
        {
            InstantiateCatalogButton(eyeCatPetButton);
        }
        // With this pair the pet run ends; the blocks that follow are masks, skins, hats and
        // suits.
        if (NeedsInstantiation(PublicItemVariables.Items.birdPet1))
        {
            InstantiateCatalogButton(birdPet1Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.cultMask2))
        {
            InstantiateCatalogButton(cultMask2Button);
        }
        // madSkin is a skin entry placed among head and mask items; list position affects only
        // creation order, not eligibility.
        if (NeedsInstantiation(PublicItemVariables.Items.madSkin))
        {
            InstantiateCatalogButton(madSkinButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.antlersHat))
        {
            InstantiateCatalogButton(antlersHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.ghostHead))
        {
            InstantiateCatalogButton(ghostHeadButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.monsterHead))
        {
            InstantiateCatalogButton(monsterHeadButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.dorianSuit))
        {
            InstantiateCatalogButton(dorianSuitButton);
        }
        // The cult hat and cult suit are separate purchases, each with its own button.
        if (NeedsInstantiation(PublicItemVariables.Items.cultHat))
        {
            InstantiateCatalogButton(cultHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.cultSuit))
        {
            InstantiateCatalogButton(cultSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.icyHat))
        {
            InstantiateCatalogButton(icyHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.igpHat))
        {
            InstantiateCatalogButton(igpHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.trashPot))
        {
            InstantiateCatalogButton(trashPotButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.peppermintHat))
        {
            InstantiateCatalogButton(peppermintHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.mistletoe))
        {
            InstantiateCatalogButton(mistletoeButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.santaHat))
        {
            InstantiateCatalogButton(santaHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.weddingDress))
        {
            InstantiateCatalogButton(weddingDressButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.weddingSuit))
        {
            InstantiateCatalogButton(weddingSuitButton);
        }
        // WeddingRing with a capital W is looked up apart from weddingring later in the list; each
        // can be bought and hidden on its own.
        if (NeedsInstantiation(PublicItemVariables.Items.WeddingRing))
        {
            InstantiateCatalogButton(WeddingRingButton);
        }
        // TeslaCrank is checked here, away from the teslaGun pair much further down; their flags
        // do not interact.
        if (NeedsInstantiation(PublicItemVariables.Items.TeslaCrank))
        {
            InstantiateCatalogButton(TeslaCrankButton);
        }


        // The trash suit and trash hat, and then the plague doctor suit and hat, are each paired
        // one-to-one with their own flags.
        if (NeedsInstantiation(PublicItemVariables.Items.trashSuit))
        {
            InstantiateCatalogButton(trashSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.trashHat))
        {
            InstantiateCatalogButton(trashHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.plagueDocSuit))
        {
            InstantiateCatalogButton(plagueDocSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.plagueDocHat))
        {
            InstantiateCatalogButton(plagueDocHatButton);
        }



        // The scarecrow, onion and eggplant head entries follow the same two-stage filter: the
        // purchase check here, then the prefab rules.
        if (NeedsInstantiation(PublicItemVariables.Items.scarecrowHead))
        {
            InstantiateCatalogButton(scarecrowHeadButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.onionHead))
        {
            InstantiateCatalogButton(onionHeadButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.eggplantHead))
        {
            InstantiateCatalogButton(eggplantHeadButton);
        }
        // poubelle has its own enum member and field, separate from trashPot above.
        if (NeedsInstantiation(PublicItemVariables.Items.poubelle))
        {
            InstantiateCatalogButton(poubelleButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.pliers))
        {
            InstantiateCatalogButton(pliersButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.redDress))
        {
            InstantiateCatalogButton(redDressButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.greenDress))
        {
            InstantiateCatalogButton(greenDressButton);
        }
        // The two aztec entries here and the four aztec headwear entries further down are six
        // independent pairs.
        if (NeedsInstantiation(PublicItemVariables.Items.aztecAcolyte))
        {
            InstantiateCatalogButton(aztecAcolyteButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.aztecSnake))
        {
            InstantiateCatalogButton(aztecSnakeButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.belleAttire))
        {
            InstantiateCatalogButton(belleAttireButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.belleHat))
        {
            InstantiateCatalogButton(belleHatButton);
        }
        // Prospector hat, prospector suit and pick axe form three consecutive pairs with no shared
        // condition between them.
        if (NeedsInstantiation(PublicItemVariables.Items.prospectorHat))
        {
            InstantiateCatalogButton(prospectorHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.prospectorSuit))
        {
            InstantiateCatalogButton(prospectorSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.pickAxe))
        {
            InstantiateCatalogButton(pickAxeButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.scottishHat))
        {
            InstantiateCatalogButton(scottishHatButton);
        }
        // The real kilt and the costume kilt are separate items, so owning one still shows the
        // other if its rules pass.
        if (NeedsInstantiation(PublicItemVariables.Items.kiltReal))
        {
            InstantiateCatalogButton(kiltRealButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.kiltCostume))
        {
            InstantiateCatalogButton(kiltCostumeButton);
        }
        // skinFreckles is a skin entry checked like any other; its prefab's rank and seen settings
        // apply unchanged.
        if (NeedsInstantiation(PublicItemVariables.Items.skinFreckles))
        {
            InstantiateCatalogButton(skinFrecklesButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.firstMateSuit))
        {
            InstantiateCatalogButton(firstMateSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.firstMateHat))
        {
            InstantiateCatalogButton(firstMateHatButton);
        }

        // The copper jacket and copper hat are bought separately; buying one leaves the other's
        // button in place.
        if (NeedsInstantiation(PublicItemVariables.Items.copperJacket))
        {
            InstantiateCatalogButton(copperJacketButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.copperHat))
        {
            InstantiateCatalogButton(copperHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.purpleDress))
        {
            InstantiateCatalogButton(purpleDressButton);
        }

        // The afro variants run from 4 down to 1, so when several pass, afro4 is created first and
        // afro1 last.
        if (NeedsInstantiation(PublicItemVariables.Items.afro4))
        {
            InstantiateCatalogButton(afro4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.afro3))
        {
            InstantiateCatalogButton(afro3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.afro2))
        {
            InstantiateCatalogButton(afro2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.afro1))
        {
            InstantiateCatalogButton(afro1Button);
        }

        // Ninja mask and ninja attire are independent pairs; a seen-unlock flag on one prefab does
        // not apply to the other.
        if (NeedsInstantiation(PublicItemVariables.Items.ninjaMask))
        {
            InstantiateCatalogButton(ninjaMaskButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.ninjaAttire))
        {
            InstantiateCatalogButton(ninjaAttireButton);
        }

        // Easter pig and Easter bunny are checked back to back with separate flags.
        if (NeedsInstantiation(PublicItemVariables.Items.easterPig))
        {
            InstantiateCatalogButton(easterPigButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.easterBunny))
        {
            InstantiateCatalogButton(easterBunnyButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.lonelyAstronaut))
        {
            InstantiateCatalogButton(lonelyAstronautButton);
        }
        // The capitalised SharkCatHat member is matched to SharkCatHatButton with the same
        // capitalisation.
        if (NeedsInstantiation(PublicItemVariables.Items.SharkCatHat))
        {
            InstantiateCatalogButton(SharkCatHatButton);
        }
        // The sugar plum attire, hair and hat are three items, each needing its own purchase flag
        // to be false before its button is considered.
        if (NeedsInstantiation(PublicItemVariables.Items.sugarPlumAttire))
        {
            InstantiateCatalogButton(sugarPlumAttireButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.sugarPlumHair))
        {
            InstantiateCatalogButton(sugarPlumHairButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.sugarPlumHat))
        {
            InstantiateCatalogButton(sugarPlumHatButton);
        }
        // The nutcracker masks run from 4 down to 1, in the same descending order as the afro
        // variants.
        if (NeedsInstantiation(PublicItemVariables.Items.nutCrackerMask4))
        {
            InstantiateCatalogButton(nutCrackerMask4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.nutCrackerMask3))
        {
            InstantiateCatalogButton(nutCrackerMask3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.nutCrackerMask2))
        {
            InstantiateCatalogButton(nutCrackerMask2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.nutCrackerMask1))
        {
            InstantiateCatalogButton(nutCrackerMask1Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.piefaceMask))
        {
            InstantiateCatalogButton(piefaceMaskButton);
        }
        // Horseman attire sits between the pie face mask and the squash mask; moving a block
        // changes only when its clone is created.
        if (NeedsInstantiation(PublicItemVariables.Items.horsemanAttire))
        {
            InstantiateCatalogButton(horsemanAttireButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.squashMask))
        {
            InstantiateCatalogButton(squashMaskButton);
        }
        // A player at rank 0 sees this mask only if its prefab's unlockAtRank is 0 and its
        // unlockAtSubrank is not above the player's subrank.
        if (NeedsInstantiation(PublicItemVariables.Items.pumpkinMask))
        {
            InstantiateCatalogButton(pumpkinMaskButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.cornMask))
        {
            InstantiateCatalogButton(cornMaskButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.appleMask))
        {
            InstantiateCatalogButton(appleMaskButton);
        }
        // espadon is checked like the clothing around it; every entry passes through the same
        // InstantiateCatalogButton rules.
        if (NeedsInstantiation(PublicItemVariables.Items.espadon))
        {
            InstantiateCatalogButton(espadonButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.farmerSuit))
        {
            InstantiateCatalogButton(farmerSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.farmHat))
        {
            InstantiateCatalogButton(farmHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bessieMask))
        {
            InstantiateCatalogButton(bessieMaskButton);
        }
        // The four aztec headwear entries follow, each paired with the field of the same base
        // name.
        if (NeedsInstantiation(PublicItemVariables.Items.aztecSunCrown))
        {
            InstantiateCatalogButton(aztecSunCrownButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.aztecTurquoiseMask))
        {
            InstantiateCatalogButton(aztecTurquoiseMaskButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.aztecJaguarHat))
        {
            InstantiateCatalogButton(aztecJaguarHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.aztecEagleHat))
        {
            InstantiateCatalogButton(aztecEagleHatButton);
        }








        // Tools and props start here: syringe, monkey wrench, dynamite, eldritch staff and
        // phonograph, each filtered on its own purchase flag.
        if (NeedsInstantiation(PublicItemVariables.Items.syringe))
        {
            InstantiateCatalogButton(syringeButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.monkeyWrench))
        {
            InstantiateCatalogButton(monkeyWrenchButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.dynamite))
        {
            InstantiateCatalogButton(dynamiteButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.eldritchStaff))
        {
            InstantiateCatalogButton(eldritchStaffButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.phonograph))
        {
            InstantiateCatalogButton(phonographButton);


        }
        // This and the following hat pairs are ordinary entries: the purchase check here, then the
        // prefab rules, with no extra condition in this method.
        if (NeedsInstantiation(PublicItemVariables.Items.markiplierMustache))
        {
            InstantiateCatalogButton(markiplierMustacheButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.septicEyeHat))
        {
            InstantiateCatalogButton(septicEyeHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.muyskermHat))
        {
            InstantiateCatalogButton(muyskermHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.lordMinionHat))
        {
            InstantiateCatalogButton(lordMinionHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.boglinHat))
        {
            InstantiateCatalogButton(boglinHatButton);


        }
        // Rabbit, lamb, duck and chick masks are four separate purchases, checked in that order.
        if (NeedsInstantiation(PublicItemVariables.Items.rabbitMask))
        {
            InstantiateCatalogButton(rabbitMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.lambMask))
        {
            InstantiateCatalogButton(lambMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.duckMask))
        {
            InstantiateCatalogButton(duckMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.chickMask))
        {
            InstantiateCatalogButton(chickMaskButton);


        }
        // Pigeon suit and pigeon mask are split by several other entries; their order in the list
        // does not link them.
        if (NeedsInstantiation(PublicItemVariables.Items.pigeonSuit))
        {
            InstantiateCatalogButton(pigeonSuitButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.rainCoat))
        {
            InstantiateCatalogButton(rainCoatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.spinCap))
        {
            InstantiateCatalogButton(spinCapButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.rainHat))
        {
            InstantiateCatalogButton(rainHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.pigeonMask))
        {
            InstantiateCatalogButton(pigeonMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.voodooHat))
        {
            InstantiateCatalogButton(voodooHatButton);


        }
        // waterPump is a prop entry inside a run of clothing; eligibility is decided per pair
        // whatever its kind.
        if (NeedsInstantiation(PublicItemVariables.Items.waterPump))
        {
            InstantiateCatalogButton(waterPumpButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.dogeHat))
        {
            InstantiateCatalogButton(dogeHatButton);


        }
        // The naval uniform suit and the naval captain hat further down are independent pairs.
        if (NeedsInstantiation(PublicItemVariables.Items.navalUniformSuit))
        {
            InstantiateCatalogButton(navalUniformSuitButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.grassSkirt))
        {
            InstantiateCatalogButton(grassSkirtButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.decapodDisguiseSuit))
        {
            InstantiateCatalogButton(decapodDisguiseSuitButton);


        }
        // Chef suit and chef hat are bought separately; the hat's pair appears later in the list.
        if (NeedsInstantiation(PublicItemVariables.Items.chefSuit))
        {
            InstantiateCatalogButton(chefSuitButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.prisonSuit))
        {
            InstantiateCatalogButton(prisonSuitButton);


        }
        // Tragedy mask here and comedy mask later are independent; owning one does not hide the
        // other.
        if (NeedsInstantiation(PublicItemVariables.Items.tragedyMask))
        {
            InstantiateCatalogButton(tragedyMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.tikiMask))
        {
            InstantiateCatalogButton(tikiMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.sunHat))
        {
            InstantiateCatalogButton(sunHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.russianHat))
        {
            InstantiateCatalogButton(russianHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.prisonCap))
        {
            InstantiateCatalogButton(prisonCapButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.navalCaptainHat))
        {
            InstantiateCatalogButton(navalCaptainHatButton);


        }
        // The enum member is sailor while the field is sailorOutfitButton; this pairing is the
        // only place that links them.
        if (NeedsInstantiation(PublicItemVariables.Items.sailor))
        {
            InstantiateCatalogButton(sailorOutfitButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.monocle))
        {
            InstantiateCatalogButton(monocleButton);


        }
        // A knight helmet prefab with unlockWhenSeen true and an itemIdentity already purchased
        // fails the seen test, even if Items.knightHelmet itself is unbought.
        if (NeedsInstantiation(PublicItemVariables.Items.knightHelmet))
        {
            InstantiateCatalogButton(knightHelmetButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.gasMask))
        {
            InstantiateCatalogButton(gasMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.decapodMask))
        {
            InstantiateCatalogButton(decapodMaskButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.chefHat))
        {
            InstantiateCatalogButton(chefHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.comedyMask))
        {
            InstantiateCatalogButton(comedyMaskButton);


        }
        // rivetGun here and rivetgun later are two enum members with two fields, so each gets its
        // own button when eligible.
        if (NeedsInstantiation(PublicItemVariables.Items.rivetGun))
        {
            InstantiateCatalogButton(rivetGunButton);


        }
        // Juliet hat, romeo hat and valentine hat are three pairs in a row, each with its own
        // purchase flag and prefab rules.
        if (NeedsInstantiation(PublicItemVariables.Items.julietHat))
        {
            InstantiateCatalogButton(julietHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.romeoHat))
        {
            InstantiateCatalogButton(romeoHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.valentineHat))
        {
            InstantiateCatalogButton(valentineHatButton);


        }
        if (NeedsInstantiation(PublicItemVariables.Items.goatLordHat))
        {
            InstantiateCatalogButton(goatLordHatButton);


        }
        // roseWeapon is a different member from rose and from the numbered rose variants below.
        if (NeedsInstantiation(PublicItemVariables.Items.roseWeapon))
        {
            InstantiateCatalogButton(roseWeaponButton);


        }



        // Hair variants begin here, mostly in groups of 4, 3 and 2 per style; ponytail3 and
        // curlyLong3 come ahead of their groups.
        if (NeedsInstantiation(PublicItemVariables.Items.ponytail3))
        {
            InstantiateCatalogButton(ponytail3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.curlyLong3))
        {
            InstantiateCatalogButton(curlyLong3Button);
        }
        // Buying tosser4 hides only tosser4's button; tosser3 and tosser2 are still checked on
        // their own flags.
        if (NeedsInstantiation(PublicItemVariables.Items.tosser4))
        {
            InstantiateCatalogButton(tosser4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.tosser3))
        {
            InstantiateCatalogButton(tosser3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.tosser2))
        {
            InstantiateCatalogButton(tosser2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rose4))
        {
            InstantiateCatalogButton(rose4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rose3))
        {
            InstantiateCatalogButton(rose3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rose2))
        {
            InstantiateCatalogButton(rose2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rich4))
        {
            InstantiateCatalogButton(rich4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rich3))
        {
            InstantiateCatalogButton(rich3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rich2))
        {
            InstantiateCatalogButton(rich2Button);
        }
        // ponytail4 and ponytail2 sit here, apart from ponytail3 at the top of the run; only
        // creation order differs.
        if (NeedsInstantiation(PublicItemVariables.Items.ponytail4))
        {
            InstantiateCatalogButton(ponytail4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.ponytail2))
        {
            InstantiateCatalogButton(ponytail2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.judge4))
        {
            InstantiateCatalogButton(judge4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.judge3))
        {
            InstantiateCatalogButton(judge3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.judge2))
        {
            InstantiateCatalogButton(judge2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.goody4))
        {
            InstantiateCatalogButton(goody4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.goody3))
        {
            InstantiateCatalogButton(goody3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.goody2))
        {
            InstantiateCatalogButton(goody2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.gentleman4))
        {
            InstantiateCatalogButton(gentleman4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.gentleman3))
        {
            InstantiateCatalogButton(gentleman3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.gentleman2))
        {
            InstantiateCatalogButton(gentleman2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.gelled4))
        {
            InstantiateCatalogButton(gelled4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.gelled3))
        {
            InstantiateCatalogButton(gelled3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.gelled2))
        {
            InstantiateCatalogButton(gelled2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.curlyLong4))
        {
            InstantiateCatalogButton(curlyLong4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.curlyLong2))
        {
            InstantiateCatalogButton(curlyLong2Button);
        }
        // The curly variants are separate from the curlyLong variants above; each number and style
        // pair has its own member.
        if (NeedsInstantiation(PublicItemVariables.Items.curly4))
        {
            InstantiateCatalogButton(curly4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.curly3))
        {
            InstantiateCatalogButton(curly3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.curly2))
        {
            InstantiateCatalogButton(curly2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.combed4))
        {
            InstantiateCatalogButton(combed4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.combed3))
        {
            InstantiateCatalogButton(combed3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.combed2))
        {
            InstantiateCatalogButton(combed2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bun4))
        {
            InstantiateCatalogButton(bun4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bun3))
        {
            InstantiateCatalogButton(bun3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bun2))
        {
            InstantiateCatalogButton(bun2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bob4))
        {
            InstantiateCatalogButton(bob4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bob3))
        {
            InstantiateCatalogButton(bob3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bob2))
        {
            InstantiateCatalogButton(bob2Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bangPart4))
        {
            InstantiateCatalogButton(bangPart4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bangPart3))
        {
            InstantiateCatalogButton(bangPart3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bangPart2))
        {
            InstantiateCatalogButton(bangPart2Button);
        }
        // Skin variants follow the hair run and use the same two-stage filter.
        if (NeedsInstantiation(PublicItemVariables.Items.skin_4))
        {
            InstantiateCatalogButton(skin_4Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.skin2_3))
        {
            InstantiateCatalogButton(skin2_3Button);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.skin2_2))
        {
            InstantiateCatalogButton(skin2_2Button);
        }
        // Suits and outfits start here, each matched one-to-one with its field.
        if (NeedsInstantiation(PublicItemVariables.Items.plaidJacket))
        {
            InstantiateCatalogButton(plaidJacketButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.ringLeaderSuit))
        {
            InstantiateCatalogButton(ringLeaderSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.redCoat))
        {
            InstantiateCatalogButton(redCoatButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.chineseSuit))
        {
            InstantiateCatalogButton(chineseSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.nativeAmericanSuit))
        {
            InstantiateCatalogButton(nativeAmericanSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.germanSoldierSuit))
        {
            InstantiateCatalogButton(germanSoldierSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bobbySuit))
        {
            InstantiateCatalogButton(bobbySuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.tutu))
        {
            InstantiateCatalogButton(tutuButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.poorSuit))
        {
            InstantiateCatalogButton(poorSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.pirateSuit))
        {
            InstantiateCatalogButton(pirateSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.mountainManSuit))
        {
            InstantiateCatalogButton(mountainManSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.cowboySuit))
        {
            InstantiateCatalogButton(cowboySuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.boxerSuit))
        {
            InstantiateCatalogButton(boxerSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.baseballSuit))
        {
            InstantiateCatalogButton(baseballSuitButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.safariSuit))
        {
            InstantiateCatalogButton(safariSuitButton);
        }
        // The plain duopus hat and the special duopus hat are checked in consecutive blocks with
        // different enum members.
        if (NeedsInstantiation(PublicItemVariables.Items.duopusHat))
        {
            InstantiateCatalogButton(duopusHatButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.duopusHatSpecial))
        {
            InstantiateCatalogButton(duopusHatSpecialButton);
        }
        // Tools and weapons begin with wrench and medkit, each skipped once purchased.
        if (NeedsInstantiation(PublicItemVariables.Items.wrench))
        {
            InstantiateCatalogButton(wrenchButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.medkit))
        {
            InstantiateCatalogButton(medkitButton);
        }
        // Uses Items.teslaGun, while the field is spelled teslagunButton.
        if (NeedsInstantiation(PublicItemVariables.Items.teslaGun))
        {
            InstantiateCatalogButton(teslagunButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.flintlock))
        {
            InstantiateCatalogButton(flintlockButton);
        }

        // piratesword is a separate member from pirate and pirateSuit, so each has its own
        // purchase state.
        if (NeedsInstantiation(PublicItemVariables.Items.piratesword))
        {
            InstantiateCatalogButton(pirateswordButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.battery))
        {
            InstantiateCatalogButton(batteryButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rivetgun))
        {
            InstantiateCatalogButton(rivetgunButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.chemistrykit))
        {
            InstantiateCatalogButton(chemistrykitButton);
        }


        if (NeedsInstantiation(PublicItemVariables.Items.trident))
        {
            InstantiateCatalogButton(tridentButton);
        }
        // The lower-case weddingring is looked up apart from WeddingRing checked earlier.
        if (NeedsInstantiation(PublicItemVariables.Items.weddingring))
        {
            InstantiateCatalogButton(weddingringButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.clock))
        {
            InstantiateCatalogButton(clockButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.rumbottle))
        {
            InstantiateCatalogButton(rumbottleButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.waterfilter))
        {
            InstantiateCatalogButton(waterfilterButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.whip))
        {
            InstantiateCatalogButton(whipButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.lasso))
        {
            InstantiateCatalogButton(lassoButton);
        }
        // Uses Items.cameraVar for the camera button.
        if (NeedsInstantiation(PublicItemVariables.Items.cameraVar))
        {
            InstantiateCatalogButton(cameraButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.metalDetector))
        {
            InstantiateCatalogButton(metalDetectorButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.translationbook))
        {
            InstantiateCatalogButton(translationbookButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.razorblade))
        {
            InstantiateCatalogButton(razorbladeButton);
        }
        // Uses Items.shieldgenerator for shieldGeneratorButton.
        if (NeedsInstantiation(PublicItemVariables.Items.shieldgenerator))
        {
            InstantiateCatalogButton(shieldGeneratorButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.portholegun))
        {
            InstantiateCatalogButton(portholegunButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.pipeWrench))
        {
            InstantiateCatalogButton(pipeWrenchButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.revolver))
        {
            InstantiateCatalogButton(revolverButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.butcherKnife))
        {
            InstantiateCatalogButton(butcherKnifeButton);
        }
        // Clown attire here and clown1 further down are separate entries.
        if (NeedsInstantiation(PublicItemVariables.Items.clownAttire))
        {
            InstantiateCatalogButton(clownAttireButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.stripedSuitBlue))
        {
            InstantiateCatalogButton(stripedSuitBlueButton);
        }

        // Hats and headwear begin with headDress, each pair filtered the same way as everything
        // above.
        if (NeedsInstantiation(PublicItemVariables.Items.headDress))
        {
            InstantiateCatalogButton(headDressButton);
        }
        // tosser is the base entry, distinct from the numbered tosser variants checked earlier.
        if (NeedsInstantiation(PublicItemVariables.Items.tosser))
        {
            InstantiateCatalogButton(tosserButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.bowlerBrown))
        {
            InstantiateCatalogButton(bowlerBrownButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.fancy))
        {
            InstantiateCatalogButton(fancyButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.cowboy))
        {
            InstantiateCatalogButton(cowboyButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.bowlerWhite))
        {
            InstantiateCatalogButton(bowlerWhiteButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.sheriff))
        {
            InstantiateCatalogButton(sheriffButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.clown1))
        {
            InstantiateCatalogButton(clown1Button);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.pirate))
        {
            InstantiateCatalogButton(pirateButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.turban))
        {
            InstantiateCatalogButton(turbanButton);
        }

        // rose is the base entry; the numbered rose variants and roseWeapon are separate members.
        if (NeedsInstantiation(PublicItemVariables.Items.rose))
        {
            InstantiateCatalogButton(roseButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.barbershop))
        {
            InstantiateCatalogButton(barbershopButton);
        }



        if (NeedsInstantiation(PublicItemVariables.Items.german))
        {
            InstantiateCatalogButton(germanButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.fez))
        {
            InstantiateCatalogButton(fezButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.chinese))
        {
            InstantiateCatalogButton(chineseButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.bonnet))
        {
            InstantiateCatalogButton(bonnetButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.scientist))
        {
            InstantiateCatalogButton(scientistButton);
        }

        // rich is the base entry; rich2 to rich4 were checked earlier under their own members.
        if (NeedsInstantiation(PublicItemVariables.Items.rich))
        {
            InstantiateCatalogButton(richButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.twisted))
        {
            InstantiateCatalogButton(twistedButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.coonSkin))
        {
            InstantiateCatalogButton(coonSkinButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.palaceGuard))
        {
            InstantiateCatalogButton(palaceGuardButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.irish))
        {
            InstantiateCatalogButton(irishButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.goatee))
        {
            InstantiateCatalogButton(goateeButton);
        }

        // A prefab with unlockAtRank 1 and unlockAtSubrank 3 is shown to a player at rank 2
        // subrank 0 through the strictly-greater half of the rank test.
        if (NeedsInstantiation(PublicItemVariables.Items.topHat))
        {
            InstantiateCatalogButton(topHatButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.straw))
        {
            InstantiateCatalogButton(strawButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.vest))
        {
            InstantiateCatalogButton(vestButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.tiny))
        {
            InstantiateCatalogButton(tinyButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.jester))
        {
            InstantiateCatalogButton(jesterButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.ringMaster))
        {
            InstantiateCatalogButton(ringMasterButton);
        }



        // Villain and warped are two consecutive pairs; skipping one does not affect the other.
        if (NeedsInstantiation(PublicItemVariables.Items.villain))
        {
            InstantiateCatalogButton(villainButton);
        }
        if (NeedsInstantiation(PublicItemVariables.Items.warped))
        {
            InstantiateCatalogButton(warpedButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.stovePipe))
        {
            InstantiateCatalogButton(stovePipeButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.sherlock))
        {
            InstantiateCatalogButton(sherlockButton);
        }

        // safari is a different member from safariSuit checked earlier, so the two buttons appear
        // independently.
        if (NeedsInstantiation(PublicItemVariables.Items.safari))
        {
            InstantiateCatalogButton(safariButton);
        }

        if (NeedsInstantiation(PublicItemVariables.Items.bobby))
        {
            InstantiateCatalogButton(bobbyButton);
        }


        // Last pair in the walk. After it, no further buttons are created until
        // InstantiateUnlockedItems is called again.
        if (NeedsInstantiation(PublicItemVariables.Items.baseball))
        {
            InstantiateCatalogButton(baseballButton);
        }
    }
}
