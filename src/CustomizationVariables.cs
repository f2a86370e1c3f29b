/*
 * Drives character customization for the local player: it keeps an index and an item name per body
 * part, resolves them into sprites on the player's renderer hierarchy, spawns the chosen pet, and
 * saves or loads the whole set. Each Next/Prev handler steps one index (or the pet type) by one
 * and then re-resolves every part through SetCustomizationForSelf. That method clears the stored
 * names so the static SetCustomization searches by index, stepping with the given GetNext until
 * the UseCustomization check accepts an item. Start defers FindPlayer, which retries until a
 * player object exists, binds it and loads the saved costume. Loading tries the SaveHelper format
 * first and falls back to a legacy BinaryFormatter file, which is then rewritten through
 * SaveCostume. The resolved names, indices, gender and pet are what SaveCostume_V2 writes and
 * SendNewCustomization sends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// This script handles all of the variables needed for the customization scene or loading the customization
/// from a previous save.
/// </summary>
public partial class CustomizationVariables : MonoBehaviour {

    /// <summary>
    /// Defines function that takes an index and returns the next index to try.
    /// </summary>
    /// <returns>Returns the next index.</returns>
    public delegate int GetNext(int n);

    /// <summary>
    /// Function to check if costume item is owned by the player.
    /// </summary>
    /// <param name="n">Customization item used for check.</param>
    public delegate bool UseCustomization(CustomizationItem n);

    /// <summary>
    /// Looks up an item of one part by its stored name for the given gender; GetCustomizationItem
    /// uses it when a name is already known.
    /// </summary>
    private delegate CustomizationItem getCustomizationItem(string name, CustomizationSelector.Gender g);

    /// <summary>
    /// Looks up an item of one part by index for the given gender; GetCustomizationItem calls it
    /// repeatedly while stepping the index with GetNext.
    /// </summary>
    private delegate CustomizationItem getCustomizationItemByIndex(int index, CustomizationSelector.Gender g);

    /// <summary>
    /// Index values to keep track of items clothes.
    /// </summary>
    public int skinIndex, hatIndex, facialHairIndex, hairIndex, headIndex, noseIndex, mouthIndex, attireIndex;

    /// <summary>
    /// Gender Variable
    /// </summary>
    public int genderIndex;
    /// <summary>
    /// Flipped by ChangeGender; its hash code is what gets sent, saved and passed to
    /// SetCustomization as the gender number.
    /// </summary>
    public CustomizationSelector.Gender gender;
    /// <summary>
    /// Resolved through GetPurchasedPet on every SetCustomizationForSelf call, so it can move past
    /// the value NextPet or PrevPet set if that pet is not purchased.
    /// </summary>
    public PetType petType;

    /// <summary>
    /// Sprite Renderers for the body of the character.
    /// </summary>
    [SerializeField] SpriteRenderer shirt, pantsLegR, pantsLegL, sleeveR, sleeveL;
    /// <summary>
    /// Bound from the player's child hierarchy in FindPlayer; SetCustomization does its own lookup
    /// of the same paths rather than using these fields.
    /// </summary>
    [SerializeField] SpriteRenderer head, nose, facialHair, mouth, hair, hat, torso, armR, armL, legR, legL;

    /// <summary>
    /// Player's name, also used for the name text box.
    /// </summary>
    [SerializeField] Text playerName;
    /// <summary>
    /// Optional; FindPlayer only copies the current name into it when it is assigned.
    /// </summary>
    [SerializeField] InputField NameTextBox;
    /// <summary>
    /// Set in FindPlayer; OnDestroy dereferences it, so it must have been found before this
    /// component is destroyed.
    /// </summary>
    MoveCharacter moveCharacterScript;
    /// <summary>
    /// Null until FindPlayer succeeds; SetCustomization returns without doing anything while it is
    /// null.
    /// </summary>
    GameObject player;
    /// <summary>
    /// Chosen at random in FindPlayer and not read elsewhere in this class.
    /// </summary>
    CustomizationSelector.Gender headGender;

    /// <summary>
    /// Upper bound on how many indices GetCustomizationItem tries per part before giving up and
    /// returning null.
    /// </summary>
    const int maxChecks = 500;

    /// <summary>
    /// Max name length is defined here to restrict the player from having a name that is too long
    /// to display.
    /// </summary>
	public int maxNameLength = 15;

    /// <summary>
    /// Array of randomized names.(rare chance of generated name being inappropriate)
    /// </summary>
    public string[] randomNames = new string[] { "Chris Crungle", "Fetcher Portsworth", "Wally Waldfield"
        , "Grand Old Joe", "Ratchet Snatcher", "Prudence Pridejudice", "Edgar P. Toe"};

    /// <summary>
    /// Holds the uncensored name that is saved and sent over the network, while playerName.text
    /// shows the censored version.
    /// </summary>
    string myName;
    /// <summary>
    /// Strings for names of assets for LoadCostume
    /// </summary>
    public string attireName = string.Empty, skinName = string.Empty, noseName = string.Empty, 
        mouthName = string.Empty, headName = string.Empty, hairName = string.Empty, facialHairName = string.Empty,
        hatName = string.Empty, genderName = string.Empty;

    public void Start()
    {
        // Waits half a second before the first player search; FindPlayer then reschedules itself
        // every 0.1 seconds until a player exists.
        Invoke("FindPlayer", 0.5f);
    }
    /// <summary>
    /// This function simply makes a quick call to get information so a random player may be generated.
    /// </summary>
    public void RandomCustomization()
    {
        // Name text on the player object; it is only overwritten below when the random name has to
        // be shortened.
        Text networkName = player.GetComponentInChildren<Text>();

        // Random.value lies in [0, 1] inclusive, so with 7 names a value of 1.0 gives 7, which the
        // check below clamps to 6.
        int randomNameInd = (int)(UnityEngine.Random.value * randomNames.Length);
        // In case UnityEngine.Random.value is 1.0
        if (randomNameInd >= randomNames.Length)
        {
            randomNameInd = randomNames.Length - 1;
        }
        string randomName = randomNames[randomNameInd];
        if (randomName.Length > maxNameLength)
        {
            // A name longer than maxNameLength keeps only its first maxNameLength - 1 characters,
            // e.g. 14 characters when the limit is 15.
            myName = randomName.Substring(0, maxNameLength - 1);
            playerName.text = Censor.CensorString(randomName.Substring(0, maxNameLength - 1));
            networkName.text = randomName.Substring(0, maxNameLength - 1);
        }
        else
        {
            myName = randomName;
            playerName.text = Censor.CensorString(randomName);
        }

        // Removes every pet in the scene before a new pet type is picked.
        DeletePet();

        int numberOfPets = System.Enum.GetNames(typeof(PetType)).Length;
        petType = (PetType)UnityEngine.Random.Range(0, numberOfPets);

        // The gender chosen here is flipped again by ChangeGender below, so the final gender is
        // still random either way.
        gender = (UnityEngine.Random.value > 0.5f) ? CustomizationSelector.Gender.Male : CustomizationSelector.Gender.Female; 

        // Each index starts somewhere in 0..100 (100 only when Random.value is exactly 1.0); the
        // Next calls below advance it and search forward for a usable item from there.
        skinIndex = (int)(UnityEngine.Random.value * 100);
        hatIndex = (int)(UnityEngine.Random.value * 100);
        facialHairIndex = (int)(UnityEngine.Random.value * 100);
        hairIndex = (int)(UnityEngine.Random.value * 100);
        headIndex = (int)(UnityEngine.Random.value * 100);
        noseIndex = (int)(UnityEngine.Random.value * 100);
        mouthIndex = (int)(UnityEngine.Random.value * 100);
        attireIndex = (int)(UnityEngine.Random.value * 100);
        // ChangeGender and every Next call below each trigger a full SetCustomizationForSelf pass,
        // so the parts are resolved repeatedly with step +1.
        ChangeGender();
        NextCostume();
        NextFacialHair();
        NextHair();
        NextHat();
        NextHead();
        NextMouth();
        NextNose();
        NextSkin();
        // Advances from the random pet type, wrapping modulo the pet type count, and then skips
        // forward past unpurchased pets.
        NextPet();

        // Sends only after every part has been resolved, so the names sent are the ones chosen by
        // the last pass.
        SendNewCustomization();
    }

    public void SendNewCustomization()
    {
        // Passes the current names and indices, the gender as its hash code, the uncensored name
        // and the pet type to the local player's networking component.
        NetworkManagerBehavior.myPlayerNetworking.CallCmdSetCustomization(attireName, skinName, noseName, mouthName,
            headName, hairName, facialHairName, hatName, genderName, attireIndex, skinIndex, noseIndex, mouthIndex,
            headIndex, hairIndex, facialHairIndex, hatIndex, gender.GetHashCode(), 
            myName, petType);
    }

    /// <summary>
    /// Takes the name from the input field's "Text" child, shortens it as RandomCustomization does,
    /// and reapplies the costume so the new name reaches the player object.
    /// </summary>
    public void TextChange()
    {
        //Text playerName is customized with text entered in the textbox.
        Text networkName = NameTextBox.transform.Find("Text").gameObject.GetComponent<Text>();

        //makes sure name is not too long
        if (networkName.text.Length > maxNameLength)
        {
            myName = networkName.text.Substring(0, maxNameLength - 1);
            playerName.text = Censor.CensorString(networkName.text.Substring(0, maxNameLength - 1));
            networkName.text = networkName.text.Substring(0, maxNameLength - 1);
        }
        else
        {
            myName = networkName.text;
            playerName.text = Censor.CensorString(networkName.text);
        }
        
        // Reapplying with the indices unchanged keeps the same items, because the search tests the
        // current index before it steps.
        SetCustomizationForSelf(i => i += 1);
    }

    public void ChangeGender()
    {
        if (gender == CustomizationSelector.Gender.Male)
        {
            gender = CustomizationSelector.Gender.Female;
        }
        else
        {
            gender = CustomizationSelector.Gender.Male;
        }

        // The decrements cancel the increments in NextCostume and NextSkin, so both parts are
        // searched again from their old index under the new gender.
        attireIndex--;
        skinIndex--;

        NextCostume();
        NextSkin();
    }

    //cycles pet to next pet
    public void NextPet()
    {
        DeletePet();
        int length = PetBehavior.petTypeLength;
        // Wraps forward, e.g. with 4 pet types, type 3 becomes 0.
        petType = (PetType)(((int)petType + 1) % length);
        SetCustomizationForSelf(i => i + 1);
    }

    public void PrevPet()
    {
        DeletePet();
        int length = PetBehavior.petTypeLength;
        // Adding length before the modulo keeps the result non-negative, e.g. with 4 pet types,
        // type 0 becomes (0 + 4 - 1) % 4 = 3.
        petType = (PetType)(((int)petType + length - 1) % length);
        SetCustomizationForSelf(i => i - 1);
    }

    private void DeletePet()
    {
        // Destroys every pet in the scene, not just the one following this player;
        // SetCustomization then spawns the newly chosen pet.
        PetBehavior[] pets = FindObjectsOfType<PetBehavior>();
        foreach (PetBehavior pet in pets)
        {
            Destroy(pet.gameObject);
        }
    }


    public void NextCostume()
    {
        attireIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevCostume()
    {
        attireIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextSkin()
    {
        skinIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevSkin()
    {
        skinIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextHat()
    {
        hatIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevHat()
    {
        hatIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextFacialHair()
    {
        facialHairIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevFacialHair()
    {
        facialHairIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextHair()
    {
        hairIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevHair()
    {
        hairIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextHead()
    {
        headIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevHead()
    {
        headIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextMouth()
    {
        mouthIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevMouth()
    {
        mouthIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void NextNose()
    {
        noseIndex++;
        SetCustomizationForSelf(i => i += 1);
    }

    public void PrevNose()
    {
        noseIndex--;
        SetCustomizationForSelf(i => i -= 1);
    }

    public void OnDestroy()
    {
        // Releases the player's menu flag when the customization component goes away.
        moveCharacterScript.inMenu = false;
    }

    void FindPlayer()
    {
        // Defaults to the network's local player; in the customization scene the first active
        // tagged object named "obj_player(Clone)" takes its place.
        player = NetworkManagerBehavior.myLocalPlayer;
        if (SceneManager.GetActiveScene().name == "CustomizationScene")
        {
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject temp in players)
            {
                if (temp.activeSelf && temp.name.Equals("obj_player(Clone)"))
                {
                    player = temp;
                    break;
                }
            }
        }

        // No player yet, so the search is retried after 0.1 seconds and nothing below runs.
        if (player == null)
        {
            Invoke("FindPlayer", 0.1f);
            return;
        }

        // Fixed hierarchy paths; a missing child makes Find return null and the following
        // GetComponent call throw.
        moveCharacterScript = player.GetComponent<MoveCharacter>();
        Transform upperBody = player.transform.Find("Renderers").Find("obj_UpperBody");
        head = upperBody.Find("obj_Head").gameObject.GetComponent<SpriteRenderer>();
        nose = upperBody.Find("obj_Head").Find("obj_Nose").gameObject.GetComponent<SpriteRenderer>();
        facialHair = upperBody.Find("obj_Head").Find("obj_FaceHair").gameObject.GetComponent<SpriteRenderer>();
        mouth = upperBody.Find("obj_Head").Find("obj_Mouth").gameObject.GetComponent<SpriteRenderer>();
        hair = upperBody.Find("obj_Head").Find("obj_Hair").gameObject.GetComponent<SpriteRenderer>();
        hat = upperBody.Find("obj_Head").Find("obj_Hat").gameObject.GetComponent<SpriteRenderer>();
        torso = upperBody.Find("obj_Torso").gameObject.GetComponent<SpriteRenderer>();
        armR = upperBody.Find("obj_ArmRight").gameObject.GetComponent<SpriteRenderer>();
        armL = upperBody.Find("obj_ArmLeft").gameObject.GetComponent<SpriteRenderer>();
        legR = player.transform.Find("Renderers").Find("obj_LegRight").gameObject.GetComponent<SpriteRenderer>();
        legL = player.transform.Find("Renderers").Find("obj_LegLeft").gameObject.GetComponent<SpriteRenderer>();
        shirt = player.transform.Find("Renderers").Find("obj_UpperBody").Find("obj_Torso").Find("obj_Shirt").gameObject.GetComponent<SpriteRenderer>(); ;
        sleeveR = player.transform.Find("Renderers").Find("obj_UpperBody").Find("obj_ArmRight").Find("obj_SleeveRight").gameObject.GetComponent<SpriteRenderer>();
        sleeveL = player.transform.Find("Renderers").Find("obj_UpperBody").Find("obj_ArmLeft").Find("obj_SleeveLeft").gameObject.GetComponent<SpriteRenderer>();
        pantsLegR = player.transform.Find("Renderers").Find("obj_LegRight").Find("obj_PantsRight").gameObject.GetComponent<SpriteRenderer>();
        pantsLegL = player.transform.Find("Renderers").Find("obj_LegLeft").Find("obj_PantsLeft").gameObject.GetComponent<SpriteRenderer>();
        playerName = player.transform.Find("WorldCanvas").Find("PlayerName").gameObject.GetComponent<Text>();
        headGender = (UnityEngine.Random.value > 0.5f) ? CustomizationSelector.Gender.Male : CustomizationSelector.Gender.Female;
        // Each Next call resolves every part once; LoadCostume then overwrites indices and names
        // with the saved data, or gives a random costume when no save exists.
        NextCostume();
        NextSkin();
        NextNose();
        NextMouth();
        NextHead();
        NextHair();
        NextFacialHair();
        NextHat();
        LoadCostume();

        // Copies the displayed name into the input field; this needs an object named "PlayerName"
        // to exist in the scene.
        if (NameTextBox != null)
        {
            GameObject tempName = GameObject.Find("PlayerName");
            Text nameText = tempName.GetComponent<Text>();
            NameTextBox.text = nameText.text;
        }

    }

    /// <summary>
    /// Clears the stored names so SetCustomization resolves each part by index instead of by name,
    /// accepting only non-null purchased items and stepping with getNext.
    /// </summary>
    void SetCustomizationForSelf(GetNext getNext)
    {
        attireName = string.Empty;
        skinName = string.Empty;
        noseName = string.Empty;
        mouthName = string.Empty;
        hairName = string.Empty;
        facialHairName = string.Empty;
        hatName = string.Empty;
        headName = string.Empty;
        // headName is cleared above but no head item is resolved from it; the head follows the
        // skin's name inside SetCustomization.
        SetCustomization(player, ref attireName, ref skinName, ref noseName, ref mouthName, ref hairName, ref facialHairName,
            ref hatName, ref headName, ref attireIndex, ref skinIndex, ref noseIndex, ref mouthIndex, ref headIndex, ref hairIndex,
            ref facialHairIndex, ref hatIndex, gender.GetHashCode(), myName, item => item != null && item.Purchased, getNext, ref petType);
    }
    /// <summary>
    /// This function is the main function for customizing the player. It is used to update the PlayerCustomization, LoadCostume, and RandomCustomization
    /// as well as anything else that needs to change the character's appearance. If updating this function, make
    /// sure to update the other name change functions as well as this function uses its own selection.
    /// </summary>
    public static void SetCustomization(GameObject tempPlayer, ref string costumeN, ref string skinN, ref string noseN, ref string mouthN, ref string hairN,
        ref string facialHairN, ref string hatN, ref string headN, ref int costumeInd, ref int skinInd, ref int noseInd, ref int mouthInd, ref int headInd,
        ref int hairInd, ref int facialHairInd, ref int hatInd, int genderInd, string newName, UseCustomization UseItem, GetNext getNext, ref PetType pet)
    {
        // Nothing is applied before a player object exists, which covers Next/Prev calls made
        // before FindPlayer succeeds.
        if (tempPlayer == null)
        {
            return;
        }

        Transform upperBody = tempPlayer.transform.Find("Renderers").Find("obj_UpperBody");
        SpriteRenderer head = upperBody.Find("obj_Head").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer nose = upperBody.Find("obj_Head").Find("obj_Nose").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer facialHair = upperBody.Find("obj_Head").Find("obj_FaceHair").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer mouth = upperBody.Find("obj_Head").Find("obj_Mouth").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer hair = upperBody.Find("obj_Head").Find("obj_Hair").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer hat = upperBody.Find("obj_Head").Find("obj_Hat").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer torso = upperBody.Find("obj_Torso").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer armR = upperBody.Find("obj_ArmRight").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer armL = upperBody.Find("obj_ArmLeft").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer legR = tempPlayer.transform.Find("Renderers").Find("obj_LegRight").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer legL = tempPlayer.transform.Find("Renderers").Find("obj_LegLeft").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer shirt = tempPlayer.transform.Find("Renderers").Find("obj_UpperBody").Find("obj_Torso").Find("obj_Shirt").gameObject.GetComponent<SpriteRenderer>(); ;
        SpriteRenderer sleeveR = tempPlayer.transform.Find("Renderers").Find("obj_UpperBody").Find("obj_ArmRight").Find("obj_SleeveRight").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer sleeveL = tempPlayer.transform.Find("Renderers").Find("obj_UpperBody").Find("obj_ArmLeft").Find("obj_SleeveLeft").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer pantsLegR = tempPlayer.transform.Find("Renderers").Find("obj_LegRight").Find("obj_PantsRight").gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer pantsLegL = tempPlayer.transform.Find("Renderers").Find("obj_LegLeft").Find("obj_PantsLeft").gameObject.GetComponent<SpriteRenderer>();
        // First Text among the player's children; its grandparent is what PlayerStats.SetName
        // receives below.
        Text playerName = tempPlayer.GetComponentInChildren<Text>();
        CustomizationSelector.Gender newGender;

        // Gender numbers map 0 to Male, 1 to Female and 2 to Neutral; any other number falls back
        // to Male.
        if (genderInd == 0)
        {
            newGender = CustomizationSelector.Gender.Male;
        }

        else if (genderInd == 1)
        {
            newGender = CustomizationSelector.Gender.Female;
        }

        else if (genderInd == 2)
        {
            newGender = CustomizationSelector.Gender.Neutral;
        }

        else
        {
            newGender = CustomizationSelector.Gender.Male;
        }

        // Each part either comes from its stored name or from an index search that updates the
        // caller's index and name through the ref parameters.
        Costume newCostume = GetCustomizationItem(ref costumeN, ref costumeInd,
            newGender, CustomizationSelector.GetCostumeByName, CustomizationSelector.GetCostume,
            UseItem, getNext) as Costume;
        Skin newSkin = GetCustomizationItem(ref skinN, ref skinInd,
            newGender, CustomizationSelector.GetSkinByName, CustomizationSelector.GetSkin,
            UseItem, getNext) as Skin;
        Nose newNose = GetCustomizationItem(ref noseN, ref noseInd,
            newGender, CustomizationSelector.GetNoseByName, CustomizationSelector.GetNose,
            UseItem, getNext) as Nose;
        Mouth newMouth = GetCustomizationItem(ref mouthN, ref mouthInd,
            newGender, CustomizationSelector.GetMouthByName, CustomizationSelector.GetMouth,
            UseItem, getNext) as Mouth;
        Hair newHair = GetCustomizationItem(ref hairN, ref hairInd,
            newGender, CustomizationSelector.GetHairByName, CustomizationSelector.GetHair,
            UseItem, getNext) as Hair;
        FacialHair newFacialHair = GetCustomizationItem(ref facialHairN, ref facialHairInd,
            newGender, CustomizationSelector.GetFacialHairByName, CustomizationSelector.GetFacialHair, 
            UseItem, getNext) as FacialHair;
        Hat newHat = GetCustomizationItem(ref hatN, ref hatInd,
            newGender, CustomizationSelector.GetHatByName, CustomizationSelector.GetHat,
            UseItem, getNext) as Hat;

        // Steps the pet with the same getNext as the other parts until a purchased pet, None, or
        // the 100-step limit is reached.
        pet = GetPurchasedPet(pet, getNext);

        Head newHead;
        // The head is not chosen by its own index; it is looked up by the resolved skin's name, so
        // head and skin always change together.
        if (newSkin != null)
        {
            newHead = CustomizationSelector.GetHeadByName(newSkin.Name, newGender);
        }
        else
        {
            newHead = null;
        }

        // Only parts that resolved to an item change their sprite; a null result leaves the
        // current sprite in place.
        if (newHead != null)
        {
            head.sprite = newHead.Sprite;
        }

        if (newNose != null)
        {
            nose.sprite = newNose.Sprite;
        }

        if (newMouth != null)
        {
            mouth.sprite = newMouth.Sprite;
        }

        if (newHair != null)
        {
            hair.sprite = newHair.Sprite;
        }

        if (newFacialHair != null)
        {
            facialHair.sprite = newFacialHair.Sprite;
        }

        if (newHat != null)
        {
            hat.sprite = newHat.Sprite;
        }
        
        // One costume supplies the shirt, both sleeves and a single pant sprite used on both legs.
        if (newCostume != null)
        {
            shirt.sprite = newCostume.Shirt;
            sleeveR.sprite = newCostume.RightSleeve;
            sleeveL.sprite = newCostume.LeftSleeve;

            pantsLegR.sprite = newCostume.PantLeg;
            pantsLegL.sprite = newCostume.PantLeg;
        }

        // One skin supplies the torso, both arms and a single leg sprite used on both legs.
        if (newSkin != null)
        {
            torso.sprite = newSkin.Torso;
            armR.sprite = newSkin.RightArm;
            armL.sprite = newSkin.LeftArm;

            legR.sprite = newSkin.Leg;
            legL.sprite = newSkin.Leg;
        }

        // Shows the censored name, while PlayerStats receives the name as passed in.
        playerName.text = Censor.CensorString(newName);
        PlayerStats.SetName(playerName.gameObject.transform.parent.parent.gameObject, newName);

        // Only pets following this player's pet point are destroyed, so other players' pets stay;
        // the new pet is then spawned and attached to that point.
        Transform petPoint = tempPlayer.GetComponentInChildren<PetPoint>().transform;
        foreach (PetBehavior oldPet in FindObjectsOfType<PetBehavior>())
        {
            if (oldPet.playerPetPointToFollow == petPoint)
            {
                Destroy(oldPet.gameObject);
            }
        }
        // A null info or a null prefab leaves the player without a pet.
        PetFactory.PetInfo petInfo = GameControllerBehavior.petFactory.GetPetInfo(pet);
        if (petInfo != null)
        {
            GameObject petPrefab = petInfo.prefab;
            if (petPrefab != null)
            {
                GameObject petGameObject = Instantiate(petPrefab);
                PetBehavior petBehavior = petGameObject.GetComponent<PetBehavior>();
                petBehavior.playerPetPointToFollow = petPoint;
            }
        }
    }

    public static PetType GetPurchasedPet(PetType pet, GetNext getNext)
    {
        // Tests at most 100 pet types; if none is purchased in that many steps the result is None.
        int petMod = (int)pet;
        //safeguard for no infinite loops
        for (int i = 0; i < 100; i++)
        {
            // None stops the search at once, including when stepping lands on it.
            if (petMod == (int)PetType.None)
            {
                return PetType.None;
            }
            // Each pet type is checked through the purchase state of its item in the pet factory.
            PublicItemVariables.Items i1 = GameControllerBehavior.petFactory.GetPetInfo(pet).petItemEnum;
            bool purchased = PublicItemVariables.GetPurchased(i1);
            if (purchased)
            {
                return (PetType)petMod;
            }
            else
            {
                // Adding petTypeLength keeps a step of -1 in range, e.g. with 4 types, 0 steps to
                // (-1 + 4) % 4 = 3.
                petMod = (getNext(petMod) + PetBehavior.petTypeLength) % PetBehavior.petTypeLength;
                pet = (PetType)petMod;
            }
        }
        return PetType.None;
        
    }

    /// <summary>
    /// Resolves one part; a stored name wins without any purchase check, otherwise the index is
    /// searched and, on success, the found item's name is written back.
    /// </summary>
    private static CustomizationItem GetCustomizationItem(ref string name, ref int index,
        CustomizationSelector.Gender g, getCustomizationItem getCustomItem, 
        getCustomizationItemByIndex getCustomItemIndex,
        UseCustomization useItem, GetNext getNext)
    {
        // A non-empty name skips the index search, so a part loaded by name is returned even if it
        // is null or not purchased.
        if (!string.IsNullOrEmpty(name))
        {
            return getCustomItem(name, g);
        }

        CustomizationItem item = null;

        // The current index is tested before any step, so a usable item at the current index keeps
        // the index unchanged.
        for (int i = 0; !useItem(item) && i < maxChecks; i++)
        {
            int indexCopy = index;
            item = getCustomItemIndex(indexCopy, g);

            if (!useItem(item))
            {
                // E.g. index 5 with items 5 and 6 unusable and 7 usable: the loop tries 5, steps
                // to 6, tries 6, steps to 7, finds 7 and stops with index 7.
                index = getNext(index);
            }
        }

        // After maxChecks attempts without a usable item, the part resolves to null and the index
        // stays wherever the last step left it.
        if (item == null || !useItem(item))
        {
            return null;
        }

        // Storing the name makes later calls that keep this name reuse the item without searching
        // again.
        name = item.Name;

        return item;
    }

    /// <summary>
    /// Function is what saves the costumes during runtime. This is mostly called when validating a name.
    /// </summary>
    public void SaveCostume()
    {
        // Both save entry points write the SaveHelper format.
        SaveCostume_V2();
    }

    public void SaveCostume_V2()
    {
        try
        {

            // The saving flag stays set for the whole save and is cleared in the finally block
            // even when an exception is thrown.
            GlobalStats.saving = true;

            //creates a container to push integers to
            PlayerCostumeData playerContainer = new PlayerCostumeData();

            //sets integers to their respective counterparts
            playerContainer.attireIndex = attireIndex;
            playerContainer.skinIndex = skinIndex;
            playerContainer.noseIndex = noseIndex;
            playerContainer.mouthIndex = mouthIndex;
            playerContainer.headIndex = headIndex;
            playerContainer.hairIndex = hairIndex;
            playerContainer.facialHairIndex = facialHairIndex;
            playerContainer.hatIndex = hatIndex;
            playerContainer.gender = gender.GetHashCode();
            playerContainer.playerName = myName;
            playerContainer.attireName = attireName;
            playerContainer.skinName = skinName;
            playerContainer.noseName = noseName;
            playerContainer.mouthName = mouthName;
            playerContainer.headName = headName;
            playerContainer.hairName = hairName;
            playerContainer.facialHairName = facialHairName;
            playerContainer.hatName = hatName;
            playerContainer.genderName = genderName;
            playerContainer.pet = petType;

            // A false result or an exception is only logged; the in-memory costume is left as it
            // is either way.
            if (SaveHelper.SaveData("playercostume.dat", playerContainer))
            {
                Debug.Log("Costume Data Save Successful!");
            }
            else
            {
                Debug.Log("Costume data was not saved successfully!");
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Could not save costume data. Exception: " + ex.ToString());
        }
        finally
        {
            GlobalStats.saving = false;
        }
    }

    /// <summary>
    /// Function loads the costumes from a binary format when you start the game. It is also used for the 
    /// other costumes when reinitialized on each scene.
    /// </summary>
    public void LoadCostume()
    {
        // A false V2 result covers both a failed load and a cast or customization exception; the
        // legacy path is then tried.
        if (!LoadCostume_V2())
        {
            // Whatever the legacy path produced, including a random costume when the file is
            // missing, is rewritten in the V2 format by SaveCostume.
            LoadCostume_V1();
            //this likely means that we are using a new version, so convert to new version and save it
            SaveCostume();
        }
    }

    public bool LoadCostume_V2()
    {
        try
        {
            GlobalStats.loading = true;
            Debug.Log("Loading costume");

            {
                object loadObj;
                // The -1 is passed through to SaveHelper unchanged.
                if (SaveHelper.LoadData("playercostume.dat", out loadObj, -1))
                {
                    // A stored object of another type makes this cast throw, which the catch below
                    // turns into a false result.
                    PlayerCostumeData playerContainer = (PlayerCostumeData)loadObj;

                    //sets the integers back to their original value
                    attireIndex = playerContainer.attireIndex;
                    skinIndex = playerContainer.skinIndex;
                    noseIndex = playerContainer.noseIndex;
                    mouthIndex = playerContainer.mouthIndex;
                    headIndex = playerContainer.headIndex;
                    hairIndex = playerContainer.hairIndex;
                    facialHairIndex = playerContainer.facialHairIndex;
                    hatIndex = playerContainer.hatIndex;

                    attireName = playerContainer.attireName;
                    skinName = playerContainer.skinName;
                    noseName = playerContainer.noseName;
                    mouthName = playerContainer.mouthName;
                    headName = playerContainer.headName;
                    hairName = playerContainer.hairName;
                    hatName = playerContainer.hatName;
                    facialHairName = playerContainer.facialHairName;
                    genderName = playerContainer.genderName;
                    petType = playerContainer.pet;
                    gender = (CustomizationSelector.Gender)playerContainer.gender;

                    playerName.text = Censor.CensorString(playerContainer.playerName);
                    myName = playerContainer.playerName;

                    // Saved names are resolved by name and only empty names fall back to the index
                    // search; the name passed in is the censored display text.
                    SetCustomization(player, ref attireName, ref skinName, ref noseName, ref mouthName, ref hairName, ref facialHairName,
                        ref hatName, ref headName, ref attireIndex, ref skinIndex, ref noseIndex, ref mouthIndex, ref headIndex, ref hairIndex,
                        ref facialHairIndex, ref hatIndex, gender.GetHashCode(), playerName.text, item => item != null && item.Purchased, 
                        i => i += 1, ref petType);

                    Debug.Log("Costume Data Load Successful!");
                    return true;
                }

                Debug.Log("Couldn't load costume data using V2 loading");
                return false;
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Could not load costume data. Exception: " + ex.ToString());
            return false;
        }
        finally
        {
            GlobalStats.loading = false;
        }
    }

    public void LoadCostume_V1()
    {
        try
        {
            GlobalStats.loading = true;
            Debug.Log("Loading costume");

            // The legacy file lives at the same file name under the persistent data path.
            if (File.Exists(Application.persistentDataPath + "/playercostume.dat"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder limits deserialization to the costume data and pet types; any other
                // type throws and is caught below.
                bf.Binder = new CostumeDataBinder();
                FileStream file = File.Open(Application.persistentDataPath + "/playercostume.dat", FileMode.Open);
                // The stream is only closed after a successful deserialize.
                PlayerCostumeData playerContainer = (PlayerCostumeData)bf.Deserialize(file);
                file.Close();

                //sets the integers back to their original value
                attireIndex = playerContainer.attireIndex;
                skinIndex = playerContainer.skinIndex;
                noseIndex = playerContainer.noseIndex;
                mouthIndex = playerContainer.mouthIndex;
                headIndex = playerContainer.headIndex;
                hairIndex = playerContainer.hairIndex;
                facialHairIndex = playerContainer.facialHairIndex;
                hatIndex = playerContainer.hatIndex;

                attireName = playerContainer.attireName;
                skinName = playerContainer.skinName;
                noseName = playerContainer.noseName;
                mouthName = playerContainer.mouthName;
                headName = playerContainer.headName;
                hairName = playerContainer.hairName;
                hatName = playerContainer.hatName;
                facialHairName = playerContainer.facialHairName;
                genderName = playerContainer.genderName;
                gender = (CustomizationSelector.Gender)playerContainer.gender;

                playerName.text = Censor.CensorString(playerContainer.playerName);
                myName = playerContainer.playerName;

                // The legacy path keeps a local pet of None, so the petType field is not changed
                // here and GetPurchasedPet returns None for it.
                PetType pet = PetType.None;
                SetCustomization(player, ref attireName, ref skinName, ref noseName, ref mouthName, ref hairName, ref facialHairName,
                    ref hatName, ref headName, ref attireIndex, ref skinIndex, ref noseIndex, ref mouthIndex, ref headIndex, ref hairIndex,
                    ref facialHairIndex, ref hatIndex, gender.GetHashCode(), playerName.text, item => item != null && item.Purchased, i => i += 1,
                    ref pet);

                Debug.Log("Costume Data Load Successful!");
            }
            else
            {
                Debug.Log("Costume Data file does not exist.");
                //if this is the first time the player is loading, give it a random costume
                RandomCustomization();
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Could not load costume data. Exception: " + ex.ToString());
        }
        finally
        {
            GlobalStats.loading = false;
        }
    }

    /// <summary>
    /// Restricts the legacy costume file to the costume data types only.
    /// </summary>
    private sealed class CostumeDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Matches on the full type name only and ignores the assembly name; PlayerCostumeData and
        /// PetType are the only types it maps, and everything else throws SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(PlayerCostumeData).FullName)
            {
                return typeof(PlayerCostumeData);
            }
            if (typeName == typeof(PetType).FullName)
            {
                return typeof(PetType);
            }
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in costume data: " + typeName);
        }
    }
}
