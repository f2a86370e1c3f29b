/*
 * Loads character customization sprites from several Resources folders and groups them into items
 * by splitting each sprite name on underscores, then serves the items through static lookups.
 * OnEnable runs one initializer per kind, filling static arrays and name dictionaries, and then
 * destroys its own GameObject, so the data lives on in static fields. Gendered kinds keep a male
 * set and a female set, and Neutral items go into both; hats and facial hair share one set. The
 * getters need OnEnable to have run first. Before returning the shared instance, each getter
 * refreshes its unlocked and purchased flags from PublicItemVariables.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class CustomizationSelector : MonoBehaviour
{
    /// <summary>
    /// The gender is read from the first segment of a sprite name; a Neutral item belongs to both
    /// the male set and the female set.
    /// </summary>
    public enum Gender {Male, Female, Neutral};

    /// <summary>
    /// Each flag assigned in OnEnable becomes true once its initializer finishes without throwing,
    /// since every initializer returns only true.
    /// </summary>
    public static bool costumesReady = false;
    public static bool skinsReady = false;
    public static bool hatsReady = false;
    public static bool facialHairsReady = false;
    public static bool hairsReady = false;
    public static bool headsReady = false;
    public static bool mouthsReady = false;
    public static bool nosesReady = false;
    public static bool petReady = false;

    /// <summary>
    /// Index-ordered item lists for each gender, in the order the items were completed; a Neutral
    /// item appears in both the male and the female array.
    /// </summary>
    private static Costume[] costumesMale;
    private static Costume[] costumesFemale;
    private static Skin[] skinsMale;
    private static Skin[] skinsFemale;
    private static Hair[] hairsMale;
    private static Hair[] hairsFemale;
    private static Head[] headsMale;
    private static Head[] headsFemale;
    private static Mouth[] mouthsMale;
    private static Mouth[] mouthsFemale;
    private static Nose[] nosesMale;
    private static Nose[] nosesFemale;
    private static FacialHair[] facialHairs;
    private static Hat[] hats;

    /// <summary>
    /// Name lookups that hold the same instances as the arrays; Dictionary.Add throws
    /// ArgumentException when two items of one set share a name, which aborts that initializer.
    /// </summary>
    private static Dictionary<string, CustomizationItem> costumesMaleDictionary;
    private static Dictionary<string, CustomizationItem> costumesFemaleDictionary;
    private static Dictionary<string, CustomizationItem> skinsMaleDictionary;
    private static Dictionary<string, CustomizationItem> skinsFemaleDictionary;
    private static Dictionary<string, CustomizationItem> hairsMaleDictionary;
    private static Dictionary<string, CustomizationItem> hairsFemaleDictionary;
    private static Dictionary<string, CustomizationItem> headsMaleDictionary;
    private static Dictionary<string, CustomizationItem> headsFemaleDictionary;
    private static Dictionary<string, CustomizationItem> mouthsMaleDictionary;
    private static Dictionary<string, CustomizationItem> mouthsFemaleDictionary;
    private static Dictionary<string, CustomizationItem> nosesMaleDictionary;
    private static Dictionary<string, CustomizationItem> nosesFemaleDictionary;
    private static Dictionary<string, CustomizationItem> hatsDictionary;
    private static Dictionary<string, CustomizationItem> facialHairsDictionary;

    /// <summary>
    /// Runs the initializers in sequence; an exception in one stops the rest, leaving the later
    /// ready flags false and their collections unset.
    /// </summary>
    void OnEnable()
    {
        costumesReady = InitializeCostumes();
        skinsReady = InitializeSkins();
        hatsReady = InitializeHats();
        facialHairsReady = InitializeFacialHairs();
        hairsReady = InitializeHairs();
        headsReady = InitializeHeads();
        mouthsReady = InitializeMouths();
        nosesReady = InitializeNoses();

        // Removes the loader object right after loading; the loaded data stays available because
        // it lives in static fields.
        Destroy(gameObject);
    }


    /// <summary>
    /// Cycles an index over the male array only, then for Female swaps in the female item with the
    /// same name. So a female-only costume is never reached by index, and a male-only name makes
    /// the female lookup throw KeyNotFoundException.
    /// </summary>
    public static Costume GetCostume(int i, Gender g)
    {
        // C# remainder keeps the sign of i, so Abs maps negatives into range: with 5 costumes, i =
        // -7 gives -2 and then index 2, and i = 7 also gives 2. An empty array makes the remainder
        // throw DivideByZeroException.
        int ind = Mathf.Abs(i % costumesMale.Length);
        Costume c = costumesMale[ind];
        if(g == Gender.Female)
        {
            c = GetCostumeByName(c.Name, g);
        }
        // The flags are written onto the shared instance on every call, so anything holding this
        // item sees the latest unlock and purchase state.
        c.SetUnlocked(PublicItemVariables.CheckUnlocked(c.Name));
        c.SetPurchased(PublicItemVariables.CheckPurchased(c.Name));
        return c;
    }

    /// <summary>
    /// Female reads the female dictionary, while Male and Neutral both read the male one; an
    /// unknown name throws KeyNotFoundException.
    /// </summary>
    public static Costume GetCostumeByName(string s, Gender g)
    {
        Costume c;
        if(g == Gender.Female)
        {
            c = (Costume)costumesFemaleDictionary[s];
        }
        else
        {
            c = (Costume)costumesMaleDictionary[s];
        }
        c.SetUnlocked(PublicItemVariables.CheckUnlocked(c.Name));
        c.SetPurchased(PublicItemVariables.CheckPurchased(c.Name));
        return c;
    }

    /// <summary>
    /// Same scheme as GetCostume: index into the male skins, then for Female fetch again by name
    /// from the female set.
    /// </summary>
    public static Skin GetSkin(int i, Gender g)
    {
        Skin s = skinsMale[Mathf.Abs(i % skinsMale.Length)];
        if (g == Gender.Female) 
        {
            s = GetSkinByName(s.Name, g);
        }
        s.SetUnlocked(PublicItemVariables.CheckUnlocked(s.Name));
        s.SetPurchased(PublicItemVariables.CheckPurchased(s.Name));
        return s;
    }

    /// <summary>
    /// Split the same way as GetCostumeByName: only Female uses the female dictionary.
    /// </summary>
    public static Skin GetSkinByName(string s, Gender g)
    {
        Skin skin;
        if(g == Gender.Female)
        {
            skin = (Skin)skinsFemaleDictionary[s];
        }
        else
        { 
            skin = (Skin) skinsMaleDictionary[s];
        }
        skin.SetUnlocked(PublicItemVariables.CheckUnlocked(skin.Name));
        skin.SetPurchased(PublicItemVariables.CheckPurchased(skin.Name));
        return skin;
    }

    /// <summary>
    /// Hats have a single shared set, so g is ignored and the index cycles over all hats.
    /// </summary>
    public static Hat GetHat(int i, Gender g)
    {
        Hat h = hats[Mathf.Abs(i % hats.Length)];
        h.SetUnlocked(PublicItemVariables.CheckUnlocked(h.Name));
        h.SetPurchased(PublicItemVariables.CheckPurchased(h.Name));
        return h;
    }

    /// <summary>
    /// Looks up the shared hat set whatever g is; a missing name throws KeyNotFoundException.
    /// </summary>
    public static Hat GetHatByName(string name, Gender g)
    {
        Hat h = (Hat)hatsDictionary[name];
        h.SetUnlocked(PublicItemVariables.CheckUnlocked(h.Name));
        h.SetPurchased(PublicItemVariables.CheckPurchased(h.Name));
        return h;
    }

    /// <summary>
    /// Ignores gender like GetHat and cycles over the single facial hair array.
    /// </summary>
    public static FacialHair GetFacialHair(int i, Gender g)
    {
        FacialHair f = facialHairs[Mathf.Abs(i % facialHairs.Length)];
        f.SetUnlocked(PublicItemVariables.CheckUnlocked(f.Name));
        f.SetPurchased(PublicItemVariables.CheckPurchased(f.Name));
        return f;
    }

    /// <summary>
    /// Reads the one facial hair dictionary; g has no effect.
    /// </summary>
    public static FacialHair GetFacialHairByName(string name, Gender g)
    {
        FacialHair fh = (FacialHair)facialHairsDictionary[name];
        fh.SetUnlocked(PublicItemVariables.CheckUnlocked(fh.Name));
        fh.SetPurchased(PublicItemVariables.CheckPurchased(fh.Name));
        return fh;
    }


    /// <summary>
    /// Same scheme as GetCostume: male index first, then the female item by name.
    /// </summary>
    public static Hair GetHair(int i, Gender g)
    {
        Hair h = hairsMale[Mathf.Abs(i % hairsMale.Length)];
        if (g == Gender.Female)
        {
            h = GetHairByName(h.Name, g);
        }
        h.SetUnlocked(PublicItemVariables.CheckUnlocked(h.Name));
        h.SetPurchased(PublicItemVariables.CheckPurchased(h.Name));
        return h;
    }

    /// <summary>
    /// Only Female selects the female hair dictionary; every other value uses the male one.
    /// </summary>
    public static Hair GetHairByName(string s, Gender g)
    {
        Hair h;
        if(g == Gender.Female)
        {
            h = (Hair)hairsFemaleDictionary[s];
        }
        else
        {
            h = (Hair)hairsMaleDictionary[s];
        }
        h.SetUnlocked(PublicItemVariables.CheckUnlocked(h.Name));
        h.SetPurchased(PublicItemVariables.CheckPurchased(h.Name));
        return h;
    }

    /// <summary>
    /// Unlike the other gendered getters, this one ignores g and cycles over male and female heads
    /// as one joined sequence, so a Neutral head, which sits in both arrays, comes up twice per
    /// cycle.
    /// </summary>
    public static Head GetHead(int i, Gender g)
    {
        // Example with 3 male and 2 female heads: i = 9 gives 9 % 5 = 4, which is past the male
        // range, so headsFemale[4 - 3], that is headsFemale[1], is returned.
        int ind = Mathf.Abs(i % (headsMale.Length + headsFemale.Length));
        Head h;
        if (ind < (headsMale.Length))
        { 
            h = headsMale[ind];
        }
        else
        { 	
            h = headsFemale[ind - headsMale.Length];
        }
        h.SetUnlocked(PublicItemVariables.CheckUnlocked(h.Name));
        h.SetPurchased(PublicItemVariables.CheckPurchased(h.Name));
        return h;

    }

    /// <summary>
    /// Looks up by gender; Neutral reads the male dictionary, which also holds the Neutral heads.
    /// </summary>
    public static Head GetHeadByName(string s, Gender g)
    {
        Head h;
        if(g == Gender.Female)
        {
            h = (Head)headsFemaleDictionary[s];
        }
        else
        {
            h = (Head)headsMaleDictionary[s];
        }
        h.SetUnlocked(PublicItemVariables.CheckUnlocked(h.Name));
        h.SetPurchased(PublicItemVariables.CheckPurchased(h.Name));
        return h;
    }

    /// <summary>
    /// Cycles over the male mouths, then for Female takes the female mouth with the same name.
    /// </summary>
    public static Mouth GetMouth(int i, Gender g)
    {
        Mouth m = mouthsMale[Mathf.Abs(i % mouthsMale.Length)];
        if (g == Gender.Female)
        {
            m = GetMouthByName(m.Name, g);
        }
        m.SetUnlocked(PublicItemVariables.CheckUnlocked(m.Name));
        m.SetPurchased(PublicItemVariables.CheckPurchased(m.Name));
        return m;
    }

    /// <summary>
    /// Female uses the female mouth dictionary and every other value uses the male one.
    /// </summary>
    public static Mouth GetMouthByName(string s, Gender g)
    {
        Mouth m;
        if(g == Gender.Female)
        {
            m = (Mouth)mouthsFemaleDictionary[s];
        }
        else
        {
            m = (Mouth)mouthsMaleDictionary[s];
        }
        m.SetUnlocked(PublicItemVariables.CheckUnlocked(m.Name));
        m.SetPurchased(PublicItemVariables.CheckPurchased(m.Name));
        return m;
    }

    /// <summary>
    /// Same scheme for noses: index into the male array, then fetch again by name for Female.
    /// </summary>
    public static Nose GetNose(int i, Gender g)
    {
        Nose n = nosesMale[Mathf.Abs(i % nosesMale.Length)];
        if (g == Gender.Female)
        {
            n = GetNoseByName(n.Name, g);
        }
        n.SetUnlocked(PublicItemVariables.CheckUnlocked(n.Name));
        n.SetPurchased(PublicItemVariables.CheckPurchased(n.Name));
        return n;
    }

    /// <summary>
    /// Female reads the female nose dictionary; Male and Neutral read the male one.
    /// </summary>
    public static Nose GetNoseByName(string s, Gender g)
    {
        Nose n;
        if(g == Gender.Female)
        {
            n = (Nose)nosesFemaleDictionary[s];
        }
        else
        {
            n = (Nose)nosesMaleDictionary[s];
        }
        n.SetUnlocked(PublicItemVariables.CheckUnlocked(n.Name));
        n.SetPurchased(PublicItemVariables.CheckPurchased(n.Name));
        return n;
    }

    /// <summary>
    /// Builds costumes from sprites named Gender_Part_Name. Four slot variables keep the latest
    /// pant leg, right sleeve, left sleeve and shirt seen so far. A costume is created whenever
    /// setting a part leaves all four slots sharing one name, so each costume is produced on its
    /// last-loaded part.
    /// </summary>
    private bool InitializeCostumes()
    {
        costumesMaleDictionary = new Dictionary<string, CustomizationItem>();
        costumesFemaleDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Costumes/Attire");
        ArrayList mItems = new ArrayList();
        ArrayList fItems = new ArrayList();
        // Placeholder slots; SetReady refuses to build while any slot is null. Slots are never
        // cleared, so the next costume starts with the previous costume's parts and waits until
        // each of them is replaced.
        Sprite pantLeg = Sprite.Create(null, Rect.zero, Vector2.zero);
        Sprite sleeve1 = Sprite.Create(null, Rect.zero, Vector2.zero);
        Sprite sleeve2 = Sprite.Create(null, Rect.zero, Vector2.zero);
        Sprite shirt = Sprite.Create(null, Rect.zero, Vector2.zero);

        // All four parts of a costume must be the latest of their kind at the same moment. For the
        // order A shirt, B shirt, A pant leg, A sleeves, the shirt slot holds B, so A is not built
        // from those sprites.
        foreach (Sprite sprite in sprites)
        {
            // Example: Male_Shirt_Pirate splits into Male, Shirt and Pirate, giving gender Male,
            // part Shirt and item name Pirate. A name without an underscore throws
            // IndexOutOfRangeException at the switch.
            string[] nameS = Regex.Split(sprite.name, "_");
            Gender g = GetGender(nameS[0]);
            switch(nameS[1])
            {
                // A Lady pant leg is skipped for Male-prefixed names; a Lady prefix or any other
                // prefix fills the slot, giving a Female or Neutral costume.
                case "LadyPantLeg":
                    if (g != Gender.Male)
                    {
                        pantLeg = sprite;
                        if (SetReady(pantLeg, sleeve1, sleeve2, shirt))
                        {
                            // The costume's gender comes from the sprite that completed it, not
                            // from the sprites already in the other three slots.
                            CustomizationItem c = new Costume(nameS[2], pantLeg, sleeve2, sleeve1, shirt);
                            PlaceGenderedItem(g, ref c, ref costumesMaleDictionary, ref costumesFemaleDictionary, ref mItems, ref fItems);
                        }
                    }
                    break;
                // Mirror case: a Male pant leg is used unless the prefix is Lady.
                case "MalePantLeg":
                    if (g != Gender.Female)
                    {
                        pantLeg = sprite;
                        if (SetReady(pantLeg, sleeve1, sleeve2, shirt))
                        {
                            CustomizationItem c = new Costume(nameS[2], pantLeg, sleeve2, sleeve1, shirt);
                            PlaceGenderedItem(g, ref c, ref costumesMaleDictionary, ref costumesFemaleDictionary, ref mItems, ref fItems);

                        }
                    }
                    break;
                // sleeve2 holds the left sleeve and sleeve1 the right, and the constructor call
                // passes sleeve2 before sleeve1 to match its LeftSleeve, RightSleeve parameter
                // order.
                case "LeftSleeve":
                    sleeve2 = sprite;
                    if (SetReady(pantLeg, sleeve1, sleeve2, shirt))
                    {
                        CustomizationItem c = new Costume(nameS[2], pantLeg, sleeve2, sleeve1, shirt);
                        PlaceGenderedItem(g, ref c, ref costumesMaleDictionary, ref costumesFemaleDictionary, ref mItems, ref fItems);

                    }
                    break;
                case "RightSleeve":
                    sleeve1 = sprite;
                    if (SetReady(pantLeg, sleeve1, sleeve2, shirt))
                    {
                        CustomizationItem c = new Costume(nameS[2], pantLeg, sleeve2, sleeve1, shirt);
                        PlaceGenderedItem(g, ref c, ref costumesMaleDictionary, ref costumesFemaleDictionary, ref mItems, ref fItems);
                    }
                    break;
                case "Shirt":
                    shirt = sprite;
                    if (SetReady(pantLeg, sleeve1, sleeve2, shirt))
                    {
                        CustomizationItem c = new Costume(nameS[2], pantLeg, sleeve2, sleeve1, shirt);
                        PlaceGenderedItem(g, ref c, ref costumesMaleDictionary, ref costumesFemaleDictionary, ref mItems, ref fItems);

                    }
                    break;
            }
        }
        // ToArray with the element type gives typed arrays, in the order the costumes were
        // completed.
        costumesMale = (Costume[])mItems.ToArray(typeof(Costume));
        costumesFemale = (Costume[])fItems.ToArray(typeof(Costume));
        return true;
    }

    /// <summary>
    /// Same slot scheme as InitializeCostumes, for skins named Gender_Part_Name with parts LadyLeg
    /// or MaleLeg, LeftArm, RightArm and Torso; arm2 is the left arm and arm1 the right.
    /// </summary>
    private bool InitializeSkins()
    {
        skinsMaleDictionary = new Dictionary<string, CustomizationItem>();
        skinsFemaleDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Skins");
        ArrayList mItems = new ArrayList();
        ArrayList fItems = new ArrayList();
        Sprite leg = Sprite.Create(null, Rect.zero, Vector2.zero);
        Sprite arm1 = Sprite.Create(null, Rect.zero, Vector2.zero);
        Sprite arm2 = Sprite.Create(null, Rect.zero, Vector2.zero);
        Sprite torso = Sprite.Create(null, Rect.zero, Vector2.zero);

        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            Gender g = GetGender(nameS[0]);
            switch (nameS[1])
            {
                // Legs follow the pant-leg rule: Lady legs are used unless the prefix is Male, and
                // Male legs unless the prefix is Lady.
                case "LadyLeg":
                    if (g != Gender.Male)
                    {
                        leg = sprite;
                        if (SetReady(leg, arm1, arm2, torso))
                        {
                            // As with costumes, the prefix of the completing sprite decides which
                            // gender sets receive the skin.
                            CustomizationItem c = new Skin(nameS[2], leg, arm2, arm1, torso);
                            PlaceGenderedItem(g, ref c, ref skinsMaleDictionary, ref skinsFemaleDictionary, ref mItems, ref fItems);
                        }
                    }
                    break;
                case "MaleLeg":
                    if (g != Gender.Female)
                    {
                        leg = sprite;
                        if (SetReady(leg, arm1, arm2, torso))
                        {
                            CustomizationItem c = new Skin(nameS[2], leg, arm2, arm1, torso);
                            PlaceGenderedItem(g, ref c, ref skinsMaleDictionary, ref skinsFemaleDictionary, ref mItems, ref fItems);

                        }
                    }
                    break;
                case "LeftArm":
                    arm2 = sprite;
                    if (SetReady(leg, arm1, arm2, torso))
                    {
                        CustomizationItem c = new Skin(nameS[2], leg, arm2, arm1, torso);
                        PlaceGenderedItem(g, ref c, ref skinsMaleDictionary, ref skinsFemaleDictionary, ref mItems, ref fItems);

                    }
                    break;
                case "RightArm":
                    arm1 = sprite;
                    if (SetReady(leg, arm1, arm2, torso))
                    {
                        CustomizationItem c = new Skin(nameS[2], leg, arm2, arm1, torso);
                        PlaceGenderedItem(g, ref c, ref skinsMaleDictionary, ref skinsFemaleDictionary, ref mItems, ref fItems);
                    }
                    break;
                case "Torso":
                    torso = sprite;
                    if (SetReady(leg, arm1, arm2, torso))
                    {
                        CustomizationItem c = new Skin(nameS[2], leg, arm2, arm1, torso);
                        PlaceGenderedItem(g, ref c, ref skinsMaleDictionary, ref skinsFemaleDictionary, ref mItems, ref fItems);
                    }
                    break;
            }
        }
        skinsMale = (Skin[])mItems.ToArray(typeof(Skin));
        skinsFemale = (Skin[])fItems.ToArray(typeof(Skin));
        return true;
    }

    /// <summary>
    /// Hats use names of the form Hat_Name with no gender: sprites whose first segment is not Hat
    /// are ignored, and the second segment becomes the item name.
    /// </summary>
    private bool InitializeHats()
    {
        hatsDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Costumes/Hats");
        ArrayList items = new ArrayList();
        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            if (nameS[0].Equals("Hat"))
            {
                Hat item = new Hat(nameS[1], sprite);
                items.Add(item);
                // A repeated hat name makes Add throw ArgumentException, which stops the load
                // before hats is assigned.
                hatsDictionary.Add(item.Name, item);
            }
        }
        hats = (Hat[])items.ToArray(typeof(Hat));
        return true;
    }
    /// <summary>
    /// Same format for facial hair, FacialHair_Name, giving a single set with no gender.
    /// </summary>
    private bool InitializeFacialHairs()
    {
        facialHairsDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("FaceHair");
        ArrayList items = new ArrayList();
        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            if (nameS[0].Equals("FacialHair"))
            {
                FacialHair item = new FacialHair(nameS[1], sprite);
                items.Add(item);
                facialHairsDictionary.Add(item.Name, item);
            }
        }
        facialHairs = (FacialHair[])items.ToArray(typeof(FacialHair));
        return true;
    }

    /// <summary>
    /// Loads hair sprites named Gender_Hair_Name; only sprites whose second segment is Hair become
    /// items, and PlaceGenderedItem places them by gender.
    /// </summary>
    private bool InitializeHairs()
    {
        hairsMaleDictionary = new Dictionary<string, CustomizationItem>();
        hairsFemaleDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Hair");
        ArrayList mItems = new ArrayList();
        ArrayList fItems = new ArrayList();
        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            Gender g = GetGender(nameS[0]);
            if (nameS[1].Equals("Hair"))
            {
                CustomizationItem h = new Hair(nameS[2], sprite);
                PlaceGenderedItem(g, ref h, ref hairsMaleDictionary, ref hairsFemaleDictionary, ref mItems, ref fItems);
            }
        }
        hairsMale = (Hair[])mItems.ToArray(typeof(Hair));
        hairsFemale = (Hair[])fItems.ToArray(typeof(Hair));
        return true;
    }
    /// <summary>
    /// Same pattern for heads, except that each Head also stores the parsed gender.
    /// </summary>
    private bool InitializeHeads()
    {
        headsMaleDictionary = new Dictionary<string, CustomizationItem>();
        headsFemaleDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Heads");
        ArrayList mItems = new ArrayList();
        ArrayList fItems = new ArrayList();
        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            Gender g = GetGender(nameS[0]);
            if (nameS[1].Equals("Head"))
            {
                CustomizationItem h = new Head(nameS[2], g, sprite);
                PlaceGenderedItem(g, ref h, ref headsMaleDictionary, ref headsFemaleDictionary, ref mItems, ref fItems);
            }
        }
        headsMale = (Head[])mItems.ToArray(typeof(Head));
        headsFemale = (Head[])fItems.ToArray(typeof(Head));
        return true;
    }
    /// <summary>
    /// Mouth sprites named Gender_Mouth_Name, split into gender sets the same way.
    /// </summary>
    private bool InitializeMouths()
    {
        mouthsMaleDictionary = new Dictionary<string, CustomizationItem>();
        mouthsFemaleDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Mouths");
        ArrayList mItems = new ArrayList();
        ArrayList fItems = new ArrayList();
        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            Gender g = GetGender(nameS[0]);
            if (nameS[1].Equals("Mouth"))
            {
                CustomizationItem h = new Mouth(nameS[2], sprite);
                PlaceGenderedItem(g, ref h, ref mouthsMaleDictionary, ref mouthsFemaleDictionary, ref mItems, ref fItems);
            }
        }
        mouthsMale = (Mouth[])mItems.ToArray(typeof(Mouth));
        mouthsFemale = (Mouth[])fItems.ToArray(typeof(Mouth));
        return true;
    }
    /// <summary>
    /// Nose sprites named Gender_Nose_Name, split into gender sets the same way.
    /// </summary>
    private bool InitializeNoses()
    {
        nosesMaleDictionary = new Dictionary<string, CustomizationItem>();
        nosesFemaleDictionary = new Dictionary<string, CustomizationItem>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Noses");
        ArrayList mItems = new ArrayList();
        ArrayList fItems = new ArrayList();
        foreach (Sprite sprite in sprites)
        {
            string[] nameS = Regex.Split(sprite.name, "_");
            Gender g = GetGender(nameS[0]);
            if (nameS[1].Equals("Nose"))
            {
                CustomizationItem h = new Nose(nameS[2], sprite);
                PlaceGenderedItem(g, ref h, ref nosesMaleDictionary, ref nosesFemaleDictionary, ref mItems, ref fItems);
            }
        }
        nosesMale = (Nose[])mItems.ToArray(typeof(Nose));
        nosesFemale = (Nose[])fItems.ToArray(typeof(Nose));
        return true;
    }

    /// <summary>
    /// Returns true only when all four sprites are non-null and share the same third name segment,
    /// the item name; gender prefixes are not compared. Example: Male_MalePantLeg_Knight,
    /// Male_RightSleeve_Knight, Male_LeftSleeve_Knight and Male_Shirt_Knight give true, while a Tux
    /// among them gives false.
    /// </summary>
    private static bool SetReady(Sprite s1, Sprite s2, Sprite s3, Sprite s4)
    {
        if(s1 == null || s2 == null || s3 == null || s4 == null)
        {
            return false;
        }

        // Every name here needs at least three segments, or indexing [2] throws
        // IndexOutOfRangeException.
        string[] nameS = Regex.Split(s1.name, "_");
        string a = nameS[2];

        nameS = Regex.Split(s2.name, "_");
        string b = nameS[2];

        nameS = Regex.Split(s3.name, "_");
        string c = nameS[2];

        nameS = Regex.Split(s4.name, "_");
        string d = nameS[2];

        if(a.Equals(b) && a.Equals(c) && a.Equals(d))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the first name segment: only an exact, case-sensitive Male or Lady is recognized, and
    /// any other prefix counts as Neutral.
    /// </summary>
    private static Gender GetGender(string g)
    {
        //Male Gender
        if(g.Equals("Male"))
        {
            return Gender.Male;
        }
        //Female Gender
        else if(g.Equals("Lady"))
        {
            return Gender.Female;
        }
        //Neutral Gender
        return Gender.Neutral;
    }

    /// <summary>
    /// Adds the item to the list and dictionary of each gender it belongs to; Neutral fills both,
    /// so the male and female sets share one instance.
    /// </summary>
    private static void PlaceGenderedItem(Gender g, ref CustomizationItem c, ref Dictionary<string, CustomizationItem> maleDictionary, 
        ref Dictionary<string, CustomizationItem> femaleDictionary, ref ArrayList maleArray, ref ArrayList femaleArray)
    {
        switch (g)
        {
            case Gender.Male:
                maleDictionary.Add(c.Name, c);
                maleArray.Add(c);

                break;
            case Gender.Female:
                femaleArray.Add(c);
                femaleDictionary.Add(c.Name, c);
                break;
            // When the name already exists in a dictionary, Add throws after both lists have been
            // appended, and the exception aborts the initializer.
            case Gender.Neutral:
                femaleArray.Add(c);
                maleArray.Add(c);
                femaleDictionary.Add(c.Name, c);
                maleDictionary.Add(c.Name, c);
                break;
        }
    }
}
