/*
 * Keeps one static table of relic records keyed by RELICS. Each record holds unlocked and seen
 * flags from the save file, plus a type and description read from StreamingAssets and sprites read
 * from Resources. Every public query loads the table lazily on first use, so the static methods
 * work before any instance exists. The instance adds a persistent singleton, an early load in
 * Awake and inspector toggles. Loading tries the SaveHelper format first; on failure it reads the
 * older BinaryFormatter file and writes it back. Saves write one entry per RELICS value in ordinal
 * order, and the loader pairs entries by that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RelicsController : MonoBehaviour 
{
    /// <summary>
    /// Sprite names in Relics_Images are split on delimiterEnding, and the second part must equal
    /// one of these two suffixes; for example "Dear_Sandra-MENU" sets the menu sprite.
    /// </summary>
    public const string menuSpriteEnding = "MENU";
    public const string itemSpriteEnding = "ITEM";
    public const char delimiterEnding = '-';
    /// <summary>
    /// Members carry no explicit values, so they run from 0 upward in declaration order. Saving and
    /// loading cast loop indices to RELICS and pair save entries by position, so reordering or
    /// inserting members changes which saved flags land on which relic.
    /// </summary>
    public enum RELICS
    {
        Warrior_Statue,
        SOS,
        King_Statue,
        Frozen_Creature,
        Frozen_Traveller,
        Dear_Sandra,
        Petrified_Mermaid,
        Wooden_Doll,
        Shrunken_Head,
        Meat_Idol,
        Sea_Monkey_Idol,
        Tiki_Tokem,
        Syringe_Sample,
        Preserved_Barnacle_Specimen,
        Human_Fossil,
        Cease_Your_Ungodly_Experiments,
        NonNegotiable_Bill_of_Negligence,
        Please_Stop_Sending_Pigeon_Goats,
        This_Must_Stop,
        Sandra_I_Miss_You,
        I_Am_A_Crab_Now_Sandra,
        Enough_is_Enough,
        Living_Proof_is_Down_There,
        On_Gradualism,
        Phyletic_Radiation,
        A_Taxon_of_Rigid_Nosed_Sea_Creatures,
        Strangulating_Competition,
        Isolation_of_Meischer_Nuclein_from_Barnacle,
        Captain_Rose_Memoirs_Day_1,
        Captain_Rose_Memoirs_Day_2,
        Captain_Rose_Memoirs_Day_3,
        Captain_Rose_Memoirs_Day_4,
        Captain_Rose_Memoirs_Day_5,
        Captain_Rose_Memoirs_Day_30,
        Note_to_Self_51,
        Note_to_Self_120,
        Note_to_Self_93,
        Note_to_Self_12B,
        Note_to_Self_77,
        Note_to_Self_235,
        Note_to_Self_83A,
        Encased_Staff,
        They_Called_Me_Crazy,
        A_Frozen_Breeze,
        Something_is_Here,
        The_Search_Continues,
        I_Saw_That_Thing_Today,
        Do_I_Really_Look_Like_That,
        So_Many_Naked_Men,
        Swan_Neck_Flask,
        Nobody_Understands,
        Someone_Has_Been_Here,
        Helmet_Troubles,
        This_Traveller,
        The_Stories_Are_True,
        Sea_Monkeys_in_the_Vents_Day_1,
        Sea_Monkeys_in_the_Vents_Day_2,
        Sea_Monkeys_in_the_Vents_Day_3,
        Sea_Monkeys_in_the_Vents_Day_4,
        Sea_Monkeys_in_the_Vents_Day_5,
        Sea_Monkeys_in_the_Vents_Day_6,
        Note_to_Self_8817,
        Note_to_Self_298,
        Note_to_Self_172,
        Note_to_Self_777,
        Rotten_Jellyfish,
        Jelly_Crystals,
        Seaweed_Sculpture,
        Tusked_Skull,
        Moldy_Gold,
        Blobfish_Husk,
        Gaping_Statue,
        Fossilized_Teeth,
        On_Jellyfish_Skin,
        Note_to_Self_432,
        Note_to_Self_112,
        Beware_Ye_Who_Passes,
        Mechanical_Heart,
        Preservation_Unit,
        Liquid_Tank,
        The_Gem_Is_Mine,
        The_Gem_Source,
        The_Gem_Sun_Calls,
        Bone_Spell,
        There_are_people_down_here,
        Loading_Miescher_Nuclein_into_Tobacco_Mosaic_Virus,
        Note_to_Self_N014,
        Note_to_Self_N004,
        Note_to_Self_N000,
        Note_to_Self_N020,
        Supply_Storage,
        Research_Spaces,
        Others_Are_Down_Here,
        Guardian_Breakthrough,
        Stay_Out,
        Fly_Legs
    }

    /// <summary>
    /// Set per relic by LoadDescriptionFiles; a relic with no matching description file keeps the
    /// default value 0, Atlantean.
    /// </summary>
    public enum RELIC_TYPE
    {
        Atlantean,
        Frozen,
        Stormy,
        Barnacle,
        Abyssal,
        Volcanic,
        Prehistoric,
        Giger,
        Aurelia,
        Meteor,
        MessageInABottle,
        TimeTravellerParts,
        NemoRelic,
        EldritchMeteorPiece,
        WeirdDeadCreature
    }

    /// <summary>
    /// Static, so all instances share it and it outlives scene loads independently of the
    /// singleton. Each load replaces entries with new Relic objects rather than merging into them.
    /// </summary>
    static Dictionary<RELICS, Relic> relicDictionary = new Dictionary<RELICS, Relic>();
    /// <summary>
    /// Set true in the loaders' finally blocks even when a read fails, so the lazy checks in the
    /// public methods start at most one automatic load. Awake and the debug toggle still reload
    /// explicitly.
    /// </summary>
    static bool loadedData = false;

    private const string filename = "relics.dat";

    /// <summary>
    /// Inspector toggles polled in Update; each one performs a single save or load and then resets
    /// itself.
    /// </summary>
    [Header("FOR DEBUGGING: Click save to save data and click load to load the data")]
    public bool saveData;
    public bool loadData;
    public static RelicsController singleton;

    /// <summary>
    /// Runtime record for one relic. Only unlocked and seen are persisted; seenThisRound starts
    /// false and type, description and sprites are filled in again, because every load creates
    /// fresh Relic objects.
    /// </summary>
    public class Relic
    {
        public bool unlocked;
        public bool seen;
        //only to be used for this round
        public bool seenThisRound;
        public string description;
        public Sprite menuSprite;
        public Sprite inGameSprite;
        public RELIC_TYPE type;
        public RELICS relic;

        public Relic(bool unlocked, bool seen, RELICS relic)
        {
            this.unlocked = unlocked;
            this.seen = seen;
            this.relic = relic;
            this.seenThisRound = false;
        }

        /// <summary>
        /// Derived from the enum member name with underscores turned into spaces, e.g.
        /// Sea_Monkey_Idol gives "Sea Monkey Idol".
        /// </summary>
        public string name
        {
            get
            {
                string enumString = System.Enum.GetName(typeof(RELICS), relic);
                return enumString.Replace('_', ' ');
            }
        }

        
        public void SetMenuSprite(Sprite s)
        {
            menuSprite = s;
        }

        public void SetInGameSprite(Sprite s)
        {
            inGameSprite = s;
        }
    }

    [System.Serializable]
    class RelicData_Serializable
    {
        public List<RelicSaveDS> dataList = new List<RelicSaveDS>();

        public RelicData_Serializable()
        {

        }
    }

    /// <summary>
    /// Persisted form of a relic: the two flags are stored as 1 or 0, and GetRelic treats only 1 as
    /// true.
    /// </summary>
    [System.Serializable]
    class RelicSaveDS
    {
        public int unlocked;
        public int seen;
        public RELICS relic;

        public RelicSaveDS(bool unlocked, bool seen, RELICS relic)
        {
            this.unlocked = unlocked ? 1 : 0;
            this.seen = seen ? 1 : 0;
            this.relic = relic;
        }

    }

    /// <summary>
    /// Limits what BinaryFormatter may construct when reading relic files. A type name that does
    /// not resolve, or that resolves to a disallowed type, throws SerializationException, which the
    /// catch of the surrounding load method handles.
    /// </summary>
    sealed class RelicSerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type t = System.Type.GetType(typeName + ", " + assemblyName);
            if (t == null || !IsAllowed(t))
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in relic data: " + typeName);
            return t;
        }

        /// <summary>
        /// Arrays and List&lt;&gt; are checked through their element type or type arguments
        /// recursively. Otherwise only primitives, enums, strings and types from this class's own
        /// assembly pass, and any other generic type is rejected; e.g. List&lt;RelicSaveDS&gt;
        /// passes while Dictionary&lt;int,int&gt; fails.
        /// </summary>
        static bool IsAllowed(System.Type t)
        {
            if (t.IsArray)
                return IsAllowed(t.GetElementType());
            if (t.IsGenericType)
            {
                if (t.GetGenericTypeDefinition() != typeof(List<>))
                    return false;
                foreach (System.Type arg in t.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                        return false;
                }
                return true;
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(RelicsController).Assembly;
        }
    }

    /// <summary>
    /// A second instance destroys its GameObject and returns before DontDestroyOnLoad and the load,
    /// so only the first instance persists across scenes. That first one reloads the static table
    /// here even if a static call already loaded it.
    /// </summary>
    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else if (singleton != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        LoadRelicData();
    }

    void Update()
    {
        if (saveData)
        {
            // Passing true plays the save notification animation.
            SaveRelicData(true);
            saveData = false;
        }

        if (loadData)
        {
            LoadRelicData();
            loadData = false;
        }
    }

    /// <summary>
    /// Useful for debugging only
    /// Call all of these as RelicsController.(function)
    /// </summary>
    public static void SetUnlocked(RELICS r, bool val)
    {
        // Changes only the in-memory record, and nothing is written until SaveRelicData runs; a
        // key missing from the table is ignored.
        if (!loadedData)
            LoadRelicData();
        if (relicDictionary.ContainsKey(r))
            relicDictionary[r].unlocked = val;
    }

    public static void SetSeen(RELICS r, bool val)
    {
        if (!loadedData)
            LoadRelicData();
        if (relicDictionary.ContainsKey(r))
            relicDictionary[r].seen = val;
    }

    /// <summary>
    /// The value defaults to true. GetRandomUnseenRelic and FoundAllRelics read this flag, and it
    /// is never saved.
    /// </summary>
    public static void SetSeenThisRound(RELICS r, bool val = true)
    {
        if (!loadedData)
            LoadRelicData();
        if (relicDictionary.ContainsKey(r))
            relicDictionary[r].seenThisRound = val;
    }

    /// <summary>
    /// Found all relics? 
    /// </summary>
    public static bool FoundAllRelics()
    {
        if (!loadedData)
            LoadRelicData();

        // All relics count as found once none has seenThisRound still false, so the result follows
        // the current session rather than the saved seen flags. An empty table also yields true
        // and unlocks the achievement.
        bool foundAll = GetRandomUnseenRelic() == null;
        if (foundAll)
            GameControllerBehavior.achievementManager.UnlockAchievement("Curator");

        return foundAll;
    }

    /// <summary>
    /// Per type, the saved unlocked flag is used instead: true when every relic of type r is
    /// unlocked, or when no relic has that type.
    /// </summary>
    public static bool FoundAllRelics(RELIC_TYPE r)
    {
        return GetRandomLockedRelic(r) == null;
    }

    public static Relic GetRandomRelic()
    {
        if (!loadedData)
            LoadRelicData();
        if (relicDictionary.Count == 0)
            return null;

        // Scaling by .99 keeps the index below Count even when Random.value returns exactly 1;
        // e.g. with 10 entries the largest result is floor(9.9) = 9.
        int random = (int)(Mathf.Floor(Random.value * .99f * relicDictionary.Count));

        // Dictionary values cannot be indexed directly, so they are copied into an array first.
        Relic[] relicArray = new Relic[relicDictionary.Count];
        relicDictionary.Values.CopyTo(relicArray, 0);

        return (relicArray[random]);
    }

    public static Relic GetRandomUnseenRelic()
    {
        if (!loadedData)
            LoadRelicData();

        List<Relic> arr = new List<Relic>();

        foreach (KeyValuePair<RELICS, Relic> kvp in relicDictionary)
        {
            if (!kvp.Value.seenThisRound)
            {
                arr.Add(kvp.Value);
            }
        }

        if (arr.Count == 0)
        {
            return null;
        }

        // Same .99 scaling as GetRandomRelic keeps the index inside arr.
        int random = (int)(Mathf.Floor(Random.value * .99f * arr.Count));
        return arr[random];

    }

    public static Relic GetRandomLockedRelic(RELIC_TYPE r)
    {
        // Returns null when the type has no locked relics, which FoundAllRelics(RELIC_TYPE) reads
        // as complete.
        Relic[] relics = GetLockedRelicsByType(r);
        if (relics.Length == 0)
        {
            return null;
        }
        int random = (int)(Mathf.Floor(Random.value * .99f * relics.Length));
        return relics[random];
    }

    public static Relic[] GetLockedRelicsByType(RELIC_TYPE r)
    {
        List<Relic> relics = new List<Relic>();
        Relic[] total = GetRelicByType(r);
        foreach (Relic rel in total)
        {
            if (!rel.unlocked)
            {
                relics.Add(rel);
            }
        }
        return relics.ToArray();
    }

    /// <summary>
    /// Loads the table if needed, which GetLockedRelicsByType and GetRandomLockedRelic depend on
    /// because they do not check loadedData themselves.
    /// </summary>
    public static Relic[] GetRelicByType(RELIC_TYPE r)
    {
        if (!loadedData)
            LoadRelicData();
        List<Relic> relics = new List<Relic>();
        foreach (KeyValuePair<RELICS, Relic> kvp in relicDictionary)
        {
            if (kvp.Value.type == r)
                relics.Add(kvp.Value);
        }
        return relics.ToArray();
    }

    public static Relic GetRelic(RELICS r)
    {
        if (!loadedData)
            LoadRelicData();
        if (HasRelic(r))
            return (relicDictionary[r]);
        else
            return null;
    }

    /// <summary>
    /// Does not trigger a load, so it returns false for every relic until the first load has run.
    /// </summary>
    public static bool HasRelic(RELICS r)
    {
        return relicDictionary.ContainsKey(r);
    }

    /// <summary>
    /// Saves the relic data
    /// </summary>
    public static void SaveRelicData(bool showSave)
    {
        SaveRelicData_V2(showSave);
    }
    
    /// <summary>
    /// GlobalStats.saving stays true for the whole attempt and is cleared in finally whatever the
    /// outcome. Any exception, including one from the notification lookup, is logged and reported
    /// as false.
    /// </summary>
    static bool SaveRelicData_V2(bool showSave)
    {
        try
        {
            GlobalStats.saving = true;
            if (showSave)
            {
                // When no SaveNotification object exists in the scene, only the animation is
                // skipped.
                GameObject saveNotification = GameObject.Find("SaveNotification");

                if (saveNotification != null)
                {
                    Animator saveAnimator = saveNotification.GetComponent<Animator>();
                    saveAnimator.SetTrigger("Enable");
                }
            }

            

            RelicData_Serializable d = new RelicData_Serializable();
            // Adds one entry per RELICS value in ordinal order, using GetDataFromRelic's locked
            // and unseen default for values absent from the table. The list index therefore equals
            // the enum value that SetDictionaryData pairs it with.
            for (int i = 0; i < System.Enum.GetNames(typeof(RELICS)).Length; i++)
            {
                d.dataList.Add(GetDataFromRelic((RELICS)i));
            }

            bool success = SaveHelper.SaveData(filename, d);
            if (success)
            {
                Debug.Log("Successfully saved relics data");
                return true;
            }

            Debug.Log("Relic Save failed!");
            return false;

        }
        catch (System.Exception e)
        {
            Debug.LogWarning("WARNING: Did not successfully save relics data. Exception: " + e);
            return false;
        }
        finally
        {
            GlobalStats.saving = false;
        }
    }

    /// <summary>
    /// Loads the relic data
    /// Does not require input
    /// </summary>
    static void LoadRelicData()
    {
        // If the SaveHelper read fails for any reason, the older raw BinaryFormatter file is read
        // instead and then saved again through SaveRelicData without the notification.
        if (!LoadRelicData_V2())
        {
            LoadRelicData_V1();
            SaveRelicData(false);
        }
    }

    static bool LoadRelicData_V2()
    {
        try
        {
            GlobalStats.loading = true;

            object o;
            bool success = SaveHelper.LoadData(filename, out o, -1);
            if (success)
            {
                // A stored object of another type throws InvalidCastException here; the catch
                // turns it into a false result, which leads to the V1 fallback.
                RelicData_Serializable d = (RelicData_Serializable)o;
                SetDictionaryData(d);
                Debug.Log("Loaded relic data successfully");
                return true;
            }
            Debug.Log("Failed to load relic data using Loading V2");
            return false;
            
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("WARNING: Could not load Relic Data" + e);
            return false;
        }
        finally
        {
            // Marked loaded even after a failed read, since LoadRelicData follows every failure
            // with the V1 fallback.
            loadedData = true;
            GlobalStats.loading = false;
        }
    }

    static void LoadRelicData_V1()
    {
        try
        {
            GlobalStats.loading = true;

            RelicData_Serializable d = new RelicData_Serializable();

            // With no file, the table is built from an empty list, so every relic starts locked
            // and unseen.
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + filename))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Binder = new RelicSerializationBinder();
                using (System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/" + filename, System.IO.FileMode.Open))
                {
                    d = (RelicData_Serializable)bf.Deserialize(file);

                    SetDictionaryData(d);
                }
                Debug.Log("Loaded relic data successfully");
            }
            else
            {
                SetDictionaryData(new RelicData_Serializable());

            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("WARNING: Could not load Relic Data" + e);
        }
        finally
        {
            loadedData = true;
            GlobalStats.loading = false;
        }
    }

    static void SetDictionaryData(RelicData_Serializable d)
    {
        // Index i is paired with list entry i, but the key comes from the entry's own relic field.
        // Entries past the end of the list become locked and unseen; e.g. a saved list of 3
        // entries fills RELICS 0 to 2 from the file and every later value with defaults.
        for (int i = 0; i < System.Enum.GetNames(typeof(RELICS)).Length; i++)
        {
            AddToDictionary(GetRelic(d.dataList, (RELICS)i, i));
        }
        //Then we need to grab all of the relic descriptions from the description files
        LoadDescriptionFiles();

        // Both this and the description load run after the dictionary is rebuilt, because they
        // only write into existing entries and skip names not in the table.
        LoadImageFiles();
    }

    static void LoadImageFiles()
    {
        Object[] loadedRelicImages = Resources.LoadAll("Relics_Images", typeof(Sprite));
        foreach (Object o in loadedRelicImages)
        {
            Sprite p = (Sprite)o;
            // For example "Wooden_Doll-ITEM" splits into Wooden_Doll and ITEM and sets the in-game
            // sprite. A name with no hyphen or with more than one hyphen only logs a warning.
            string[] splitStrings = p.name.Split(RelicsController.delimiterEnding);
            if (splitStrings.Length == 2)
            {
                string nameInQuestion = splitStrings[0];
                // A first part that is not a RELICS member name makes Enum.Parse throw. Nothing
                // here catches it, so it reaches the catch of the enclosing load method.
                RelicsController.RELICS r = (RelicsController.RELICS)System.Enum.Parse(typeof(RelicsController.RELICS), nameInQuestion);
                if (relicDictionary.ContainsKey(r))
                {
                    if (splitStrings[1] == RelicsController.menuSpriteEnding)
                    {
                        relicDictionary[r].menuSprite = p;
                    }
                    else if (splitStrings[1] == RelicsController.itemSpriteEnding)
                    {
                        relicDictionary[r].inGameSprite = p;
                    }
                    else
                    {
                        Debug.LogWarning("WARNING: expected to find menu sprite ending or item sprite ending in relic image data, but found " + p.name + " instead");
                    }
                }
            }
            else
            {
                Debug.LogWarning("WARNING: expected image name to be of the form [name]" + RelicsController.delimiterEnding + "[ending_type], but found" + p.name + " instead");
            }
        }
    }

    static void LoadDescriptionFiles()
    {
        List<RelicData> loadedRelicData = new List<RelicData>();
        // Every file in StreamingAssets/Relic_Saves is read except Unity .meta files. Each must
        // deserialize to a RelicData that names its relic, type and description.
        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(Application.streamingAssetsPath + "/Relic_Saves/");
        System.IO.FileInfo[] fileInfo = info.GetFiles();
        for (int i = 0; i < fileInfo.Length; i++)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new RelicSerializationBinder();
            using (System.IO.FileStream file = System.IO.File.Open(fileInfo[i].FullName, System.IO.FileMode.Open))
            {
                if (!fileInfo[i].FullName.Contains(".meta"))
                {
                    RelicData data = (RelicData)bf.Deserialize(file);
                    // Placeholder so r is definitely assigned; an unparsable relicName skips the
                    // file through continue rather than using this value.
                    RelicsController.RELICS r = RELICS.Warrior_Statue;
                    try
                    {
                        r = (RelicsController.RELICS)System.Enum.Parse(typeof(RelicsController.RELICS), data.relicName);
                    }
                    catch(System.Exception)
                    {
                        Debug.LogWarning("WARNING: Trying to parse: " + data.relicName +  " to an enum, but failed");
                        continue;
                    }
                    
                    if (relicDictionary.ContainsKey(r))
                    {
                        relicDictionary[r].type = data.relicType;
                        relicDictionary[r].description = data.relicDescription;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces any entry with the same key, so a reload swaps in fresh Relic objects and drops
    /// their session-only state.
    /// </summary>
    static void AddToDictionary(Relic r)
    {
        if (relicDictionary.ContainsKey(r.relic))
        {
            relicDictionary[r.relic] = r;
        }
        else
        {
            relicDictionary.Add(r.relic, r);
        }
    }

    static RelicSaveDS GetDataFromRelic(RELICS rel)
    {
        Relic r;
        if (relicDictionary.ContainsKey(rel))
        {
            r = relicDictionary[rel];
        }
        else
        {
            r = new Relic(false, false, rel);
        }
        return new RelicSaveDS(r.unlocked, r.seen, r.relic);
    }

    /// <summary>
    /// A null list or an index past its end yields locked and unseen defaults for r; otherwise the
    /// saved entry supplies both flags and the relic value.
    /// </summary>
    static Relic GetRelic(List<RelicSaveDS> l, RELICS r, int index)
    {
        RelicSaveDS relic;

        if (l == null || index >= l.Count)
        {
            relic = new RelicSaveDS(false, false, r);
        }
        else
        {
            relic = l[index];
        }

        return new Relic(relic.unlocked == 1 ? true : false, relic.seen == 1 ? true : false, relic.relic);
    }
}
