/*
 * Keeps the player's persistent progress in static fields (gold, depth, rank, whether the bottom
 * was reached, awakened-mode tokens) and moves it to and from disk. LoadStatData tries three
 * formats in turn: SaveHelper dictionary, then BinaryFormatter dictionary, then a serialized
 * PlayerStatData. It moves on only when one returns false, and afterwards adopts the rank in
 * rank.dat if that is higher. The stat save is skipped while quitting, for a game
 * CheatCheckerBehavior flags, or until a load has succeeded. The live rank is originalRank
 * advanced by this session's experience along a logistic cost curve, and it replaces originalRank
 * in saves only after game over.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GlobalStats : MonoBehaviour
{
    /// <summary>
    /// Atlantic is 1 and each later member counts up from it, so Mechanical is 8 and MudGiant is
    /// 11; GigerFogBehavior casts the level generator's integer waterType into this enum.
    /// </summary>
    public enum WaterType
    {
        PostInit = 0,
        Atlantic = 1,
        Frozen,
        Cursed,
        Dark,
        Infected,
        Volcanic,
        Aurelian,
        Mechanical,
        Prehistoric,
        Meteor,
        MudGiant
    }

    protected static int globalGoldActual;
    public static int globalGoldCheat;
    public static int globalDepth;
    public static int goldfishGot;
    /// <summary>
    /// loading is raised by each LoadStatDataV* method and saving by SaveStatDataV3; both are
    /// lowered again in finally blocks, so they read true only during an attempt.
    /// </summary>
    public static bool loading;
    public static bool saving;
    public static bool infiniteAmmo;
    /// <summary>
    /// SaveStatDataV3 writes nothing until LoadStatData has set this, which keeps a fresh default
    /// state from being saved before the stored stats were read.
    /// </summary>
    public static bool mostRecentLoadSucceeded;
    /// <summary>
    /// Set by OnApplicationQuit; afterwards SaveStatData does nothing and LoadStatDataV3 and
    /// LoadStatDataV2 return false at once.
    /// </summary>
    public static bool applicationIsQuitting;
    public static bool hasEverReachedBottom;
    public static int awakenedModeTokens;

    /// <summary>
    /// playerstats.dat is read and written by name through SaveHelper, and opened directly under
    /// Application.persistentDataPath by the V2 and V1 loaders and by DeleteStatData.
    /// </summary>
    public const string playerstatsFilename = "playerstats.dat";
    public const string rankFilename = "rank.dat";
    public const int MAX_RANK = 12;
    public const int MAX_SUBRANK = 5;

    public static int globalGold
    {
        get { return globalGoldActual; }
        set
        {
            globalGoldActual = value;
            // get over $20 than expected to prevent huge rank boosting cheats.
            globalGoldCheat = value + 20;
        }
    }
    /// <summary>
    /// Rank as loaded from disk; the rank property derives the session rank from it on every read
    /// without changing it.
    /// </summary>
    public static Rank originalRank;

    /// <summary>
    /// Flattens a rank into one number for the cost curve: rank 2 with subrank 3 becomes 2 * 5 + 3
    /// = 13.
    /// </summary>
    private const int NUM_SUBRANKS_PER_RANK = 5;

    public static float experience
    {
        get
        {
            float experience = 0;
            // With no XP handler, experience is 0, so below the cap rank comes out with
            // originalRank's rank, subrank and percent.
            if(GameControllerBehavior.xpHandler != null)
            {
                experience = GameControllerBehavior.xpHandler.GetFinalXPBreakdown().totalXP;
            }
            return experience;
        }
    }

    public static Rank rank
    {
        get
        {
            // Recomputed on each read by walking the cost curve from originalRank, so every read
            // returns a new Rank object.
            return GetRankFromExperience(originalRank);
        }
    }


    public static string version = "1.4";


    public void OnApplicationQuit ()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Only playerstats.dat is removed; rank.dat stays, so the next LoadStatData can still take the
    /// rank from it.
    /// </summary>
    public static void DeleteStatData()
    {
        if ( File.Exists(Application.persistentDataPath + "/playerstats.dat"))
        {
            File.Delete(Application.persistentDataPath + "/playerstats.dat");
        }
    }

    public static void SaveStatData()
    {
        // SaveStatDataV3 returns true when it skips a flagged game on purpose, so this error
        // appears only for failed or refused writes.
        if(!applicationIsQuitting)
        {
            if (!SaveStatDataV3())
            {
                Debug.LogError("ERROR: Could not save stat data");
            }
        }
    }

    public static void SaveRank()
    {
        if (CheatCheckerBehavior.cheatedOrCustomGame)
        {
            Debug.LogWarning("Not saving stat data because cheating was detected");
            TechLogCanvasBehavior.SetDisplayString("Progress is not being saved due to game modifications.", 120);
            return;
        }

        try
        {
            // Before game over the stored originalRank is used, so this session's experience is
            // not yet written.
            Rank rankToSave = NetworkManagerBehavior.gameOverFired ? rank : originalRank;
            // Writes only on a strict increase, compared by rank, then subrank, then percent:
            // (3,2,0.9) over a stored (3,2,0.4) is saved, an equal rank is not. Before game over
            // rankToSave is originalRank itself, so this test is false and rank.dat is left as it
            // is.
            if (rankToSave.rank > originalRank.rank || (rankToSave.rank == originalRank.rank && rankToSave.subrank > originalRank.subrank) || (rankToSave.rank == originalRank.rank && rankToSave.subrank == originalRank.subrank && rankToSave.percentToNextSubRank > originalRank.percentToNextSubRank))
            {
                Dictionary<string, object> rankTableToSave = new Dictionary<string, object>();
                rankTableToSave.Add("rank", rankToSave);
                // rank.dat holds a one-entry dictionary keyed "rank", the shape LoadRank reads
                // back.
                if (SaveHelper.SaveData(rankFilename, rankTableToSave))
                {
                    Debug.Log("Successfully saved rank");
                    Debug.Log("Saved rank: " + rankToSave.ToString());
                }
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("Error saving rank: " + e.Message);
        }
    }

    public static bool SaveStatDataV3()
    {
        if (CheatCheckerBehavior.cheatedOrCustomGame)
        {
            Debug.LogWarning("Not saving stat data because cheating was detected");
            TechLogCanvasBehavior.SetDisplayString("Progress is not being saved due to game modifications.", 120);
            // Reports success so SaveStatData does not log an error for a deliberately skipped
            // save.
            return true;
        }
        try
        {
            if (mostRecentLoadSucceeded)
            {
                Rank rankToSave = NetworkManagerBehavior.gameOverFired ? rank : originalRank;
                // A start rank is refused here by SaveValuesAreDefault, which keeps an empty state
                // from overwriting stored stats.
                if (SaveValuesAreDefault(rankToSave))
                {
                    Debug.LogError("Not saving V3 stat data because all values would be default (0 depth, 0 gold, min rank)");
                    return false;
                }

                // A NaN percent is stored as 0.999 instead; the assignment changes the Rank object
                // itself, which before game over is originalRank.
                if (float.IsNaN(rankToSave.percentToNextSubRank))
                {
                    rankToSave.percentToNextSubRank = 0.999f;
                }

                saving = true;
                // These keys must match the ones LoadStatDataV3 looks up; a key it cannot find
                // leaves that static unchanged on load.
                Dictionary<string, object> statTableToSave = new Dictionary<string, object>();
                statTableToSave.Add("globalGold", globalGold);
                statTableToSave.Add("globalDepth", globalDepth);
                statTableToSave.Add("rank", rankToSave);
                statTableToSave.Add("hasEverReachedBottom", hasEverReachedBottom);
                statTableToSave.Add("awakenedModeTokens", awakenedModeTokens);
                if (SaveHelper.SaveData(playerstatsFilename, statTableToSave))
                {
                    Debug.Log("Successfully saved global stats data V3");
                    Debug.Log("Saved rank: " + rankToSave.ToString());
                    return true;
                }
                return false;
            }
            else
            {
                Debug.LogError("Not saving stat data V3 because the most recent load failed.");
                return false;
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("Error saving stat data V3: " + e.Message);
            return false;
        }
        finally
        {
            // Runs on every exit, including the early false returns and exceptions, so saving is
            // cleared after each attempt.
            saving = false;
        }
    }

    /// <summary>
    /// Returns true for a null rank and for rank 0 with subrank 1 or less and a zero percent,
    /// whatever gold and depth are. Any positive rank, subrank above 1 or positive percent returns
    /// false. Gold and depth are reached only when rank or percent is negative or percent is NaN,
    /// and then a positive value of either returns false.
    /// </summary>
    public static bool SaveValuesAreDefault(Rank testRank)
    {
        if(testRank == null)
        {
            return true;
        }

        if(testRank.rank == 0 && testRank.subrank <= 1 && testRank.percentToNextSubRank == 0.0f)
        {
            return true;
        }

        if (testRank.rank > 0 || testRank.subrank > 1 || testRank.percentToNextSubRank > 0.0f)
        {
            return false;
        }

        if (globalGold > 0)
        {
            return false;
        }

        if (globalDepth > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tries the current format first, then the two older ones; the innermost branch runs only when
    /// LoadStatDataV1 returns false, which happens only when it throws, because it returns true for
    /// a missing or empty file.
    /// </summary>
    public static void LoadStatData()
    {
        if (!LoadStatDataV3())
        {
            if (!LoadStatDataV2())
            {
                if (!LoadStatDataV1())
                {
                    Debug.LogError("PlayerStats data file does not exist. If this is not the first time the game is being run, the devs need this log.");
                    // Set before the SaveStatData call below, since SaveStatDataV3 refuses to
                    // write while this is false.
                    mostRecentLoadSucceeded = true;
                    loading = false;
                    if(originalRank == null)
                    {
                        originalRank = new Rank(0, 1, 0);
                    }

                    //see if rank is actually higher than original
                    Rank rankLoaded = LoadRank();
                    // LoadRank gives the start rank rather than null when rank.dat is missing, so
                    // a stored rank is adopted only when it is strictly higher.
                    if (rankLoaded != null)
                    {
                        if(rankLoaded.rank > originalRank.rank || (rankLoaded.rank == originalRank.rank && rankLoaded.subrank > originalRank.subrank) || (rankLoaded.rank == originalRank.rank && rankLoaded.subrank == originalRank.subrank && rankLoaded.percentToNextSubRank > originalRank.percentToNextSubRank))
                        {
                            originalRank = rankLoaded;
                        }
                    }

                    // Writes the defaults plus any adopted rank in the SaveHelper format; if
                    // everything is still at the start rank, SaveValuesAreDefault stops the write.
                    SaveStatData();
                    return;
                }
                else
                {
                    // After an oldest-format load, SaveStatData is asked to rewrite the values
                    // through SaveHelper.
                    SaveStatData();
                }
            }
        }

        //load rank.dat just in case it is higher
        Rank rank = LoadRank();
        if (rank != null)
        {
            // Same strict rank, subrank, percent order as SaveRank, so a rank recorded in rank.dat
            // wins only when it is ahead of the loaded one. The local rank here hides the static
            // rank property.
            if (rank.rank > originalRank.rank || (rank.rank == originalRank.rank && rank.subrank > originalRank.subrank) || (rank.rank == originalRank.rank && rank.subrank == originalRank.subrank && rank.percentToNextSubRank > originalRank.percentToNextSubRank))
            {
				originalRank = rank;
                Debug.LogWarning("Replaced rank with rank found in rank.dat");
            }
        }

        // Reached after any of the three loaders returned true.
        mostRecentLoadSucceeded = true;
        Debug.Log("Most recent stat data load was successful.");
        Debug.Log("Loaded global stats data v2 or v3");
        Debug.Log("Loaded rank is: " + originalRank.ToString());
        Debug.Log("Loaded gold is: " + globalGold);
        Debug.Log("Loaded depth is: " + globalDepth);
        Debug.Log("Loaded has ever reached bottom: " + hasEverReachedBottom);
        Debug.Log("Awakened mode tokens: " + awakenedModeTokens);
    }

    public static bool LoadStatDataV3()
    {

        try
        {
            if (!applicationIsQuitting)
            {
                loading = true;
                object obj;
                // A false result here sends LoadStatData on to LoadStatDataV2; the finally block
                // still clears loading.
                if (SaveHelper.LoadData(playerstatsFilename, out obj))
                {
                    // Each key is optional: a missing key leaves the current static value
                    // untouched rather than resetting it.
                    Dictionary<string, object> statStats = (Dictionary<string, object>)obj;

                    if (statStats.ContainsKey("globalGold"))
                    {
                        GlobalStats.globalGold = (int)statStats["globalGold"];
                    }
                    if (statStats.ContainsKey("globalDepth"))
                    {
                        GlobalStats.globalDepth = (int)statStats["globalDepth"];
                    }
                    if (statStats.ContainsKey("rank"))
                    {
                        GlobalStats.originalRank = (Rank)statStats["rank"];
                    }
                    if (statStats.ContainsKey("hasEverReachedBottom"))
                    {
                        hasEverReachedBottom = (bool)statStats["hasEverReachedBottom"];
                    }
                    if (statStats.ContainsKey("awakenedModeTokens"))
                    {
                        awakenedModeTokens = (int)statStats["awakenedModeTokens"];
                    }

                    // A missing rank, or rank 0 subrank 1 at any percent, triggers the extra loads
                    // below, made with an added argument of 2 and then 1.
                    if (originalRank == null || (originalRank.rank == 0 && originalRank.subrank == 1))
                    {
                        // Data from this load is used only if its rank is past the start (rank
                        // above 0 or subrank above 1), and then only gold, depth and rank are
                        // copied; hasEverReachedBottom and awakenedModeTokens keep the values read
                        // above.
                        if (SaveHelper.LoadData(playerstatsFilename, out obj, 2))
                        {
                            bool restoredFromBackup = false;
                            statStats = (Dictionary<string, object>)obj;
                            // The dictionary indexer throws KeyNotFoundException when "rank" is
                            // absent; the catch below turns that into false, and LoadStatData then
                            // tries LoadStatDataV2.
                            Rank checkRank = (Rank)statStats["rank"];
                            if(checkRank != null)
                            {
                                if (checkRank.rank > 0 || checkRank.subrank > 1)
                                {
                                    if (statStats.ContainsKey("globalGold"))
                                    {
                                        GlobalStats.globalGold = (int)statStats["globalGold"];
                                    }
                                    if (statStats.ContainsKey("globalDepth"))
                                    {
                                        GlobalStats.globalDepth = (int)statStats["globalDepth"];
                                    }
                                    if (statStats.ContainsKey("rank"))
                                    {
                                        GlobalStats.originalRank = (Rank)statStats["rank"];
                                    }
                                    restoredFromBackup = true;
                                }
                            }

                            // Tried only when the load with 2 did not supply a rank past the
                            // start.
                            if (!restoredFromBackup && SaveHelper.LoadData(playerstatsFilename, out obj, 1))
                            {
                                statStats = (Dictionary<string, object>)obj;
                                checkRank = (Rank)statStats["rank"];
                                if (checkRank != null)
                                {
                                    if (checkRank.rank > 0 || checkRank.subrank > 1)
                                    {
                                        if (statStats.ContainsKey("globalGold"))
                                        {
                                            GlobalStats.globalGold = (int)statStats["globalGold"];
                                        }
                                        if (statStats.ContainsKey("globalDepth"))
                                        {
                                            GlobalStats.globalDepth = (int)statStats["globalDepth"];
                                        }
                                        if (statStats.ContainsKey("rank"))
                                        {
                                            GlobalStats.originalRank = (Rank)statStats["rank"];
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //repair for a missing rank
                    if (originalRank == null)
                    {
                        // No load supplied a rank, so the start rank (0, 1, 0) is used.
                        originalRank = new Rank(0, 1, 0);
                        Debug.LogWarning("Loaded rank was null in global stats save");
                    }
                    return true;
                }
                return false;
            }
            else
            {
                Debug.LogError("Not saving PlayerStats because application is quitting.");
                return false;
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("Error loading stat data: " + e.Message);
            return false;
        }
        finally
        {
            // Also runs on failure, so originalRank is not null after this method returns,
            // whichever path was taken.
            loading = false;
            //repair for a missing rank
            if (originalRank == null)
            {
                originalRank = new Rank(0, 1, 0);
            }
        }
    }

    /// <summary>
    /// A missing file and a missing key both give the start rank (0, 1, 0); null comes back only
    /// when the stored value itself is null.
    /// </summary>
    private static Rank LoadRank()
    {
        object rankObj;
        if (SaveHelper.LoadData(rankFilename, out rankObj))
        {
            Dictionary<string, object> rankTableLoaded = (Dictionary<string, object>)rankObj;
            if (rankTableLoaded.ContainsKey("rank"))
            {
                return (Rank)rankTableLoaded["rank"];
            }
            else
            {
                return new Rank(0, 1, 0);
            }
        }
        else
        {
            return new Rank(0, 1, 0);
        }
    }

    /// <summary>
    /// Reads a BinaryFormatter dictionary holding gold, depth and rank; hasEverReachedBottom and
    /// awakenedModeTokens are not read in this format.
    /// </summary>
    public static bool LoadStatDataV2()
    {

        try
        {
            if (!applicationIsQuitting)
            {
                loading = true;
                // StatDataBinder limits which types the formatter may create; any other type ends
                // in an exception that the catch turns into false.
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StatDataBinder();
                // FileMode.Open throws if the file is missing, which also ends in a false return.
                using (FileStream file = File.Open(Application.persistentDataPath + "/playerstats.dat", FileMode.Open))
                {
                    // A file in another layout, such as a serialized PlayerStatData, fails this
                    // cast and returns false, so LoadStatDataV1 gets to try it.
                    Dictionary<string, object> statStats = (Dictionary<string, object>)bf.Deserialize(file);
                    if (statStats.ContainsKey("globalGold"))
                    {
                        GlobalStats.globalGold = (int)statStats["globalGold"];
                    }
                    if (statStats.ContainsKey("globalDepth"))
                    {
                        GlobalStats.globalDepth = (int)statStats["globalDepth"];
                    }
                    if (statStats.ContainsKey("rank"))
                    {
                        GlobalStats.originalRank = (Rank)statStats["rank"];
                    }
                }

                //repair for a missing rank
                if (originalRank == null)
                {
                    originalRank = new Rank(0, 1, 0);
                    Debug.LogWarning("Loaded rank was null in global stats save");
                }
                return true;
            }
            else
            {
                Debug.LogError("Not saving PlayerStats because application is quitting.");
                return false;
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("Error loading stat data: " + e.Message);
            return false;
        }
        finally
        {
            loading = false;
            //repair for a missing rank
            if (originalRank == null)
            {
                originalRank = new Rank(0, 1, 0);
            }
        }
    }

    public static bool LoadStatDataV1()
    {
        try
        {
            loading = true;
            // Reset before reading, so a missing or empty file yields the start rank rather than a
            // rank loaded earlier.
            originalRank = new Rank(0, 1, 0);

            if (File.Exists(Application.persistentDataPath + "/playerstats.dat"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StatDataBinder();
                using (FileStream file = File.Open(Application.persistentDataPath + "/playerstats.dat", FileMode.Open))
                {
                    PlayerStatData psData = new PlayerStatData();
                    // A zero-length file is skipped but still counts as a successful load.
                    if (file.Length > 0)
                    {
                        psData = (PlayerStatData)bf.Deserialize(file);
                        globalGold = psData.globalGold;
                        globalDepth = psData.globalDepth;
                        originalRank = psData.rank != null ? psData.rank : new Rank(0, 1, 0);
                        Debug.Log("Stat Data Load Successful!");
                    }
                }
            }
            else
            {
                Debug.Log("Stat Data file does not exist.");
            }
            // True also when the file does not exist; false comes only from an exception.
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Did not load stat data correclty. Error: " + e);
            return false;
        }
        finally
        {
            loading = false;
        }
    }

    // Only lets the legacy stat files resolve the types they were written with.
    private sealed class StatDataBinder : SerializationBinder
    {
        /// <summary>
        /// Rank, PlayerStatData and the four mscorlib primitives return null, which lets
        /// BinaryFormatter load the type itself. Generic collection types from mscorlib are
        /// resolved here and accepted only if IsAllowedType approves them. Anything else throws
        /// SerializationException, which the V2 and V1 loaders catch and report as a failed load.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Rank).FullName || typeName == typeof(PlayerStatData).FullName)
            {
                return null;
            }
            // A null assembly name counts as not core, so without one only the Rank and
            // PlayerStatData names pass.
            bool isCoreLibrary = assemblyName != null && assemblyName.StartsWith("mscorlib");
            if (isCoreLibrary && (typeName == "System.String" || typeName == "System.Int32" || typeName == "System.Single" || typeName == "System.Boolean"))
            {
                return null;
            }
            if (isCoreLibrary && typeName.StartsWith("System.Collections.Generic."))
            {
                // With throwOnError false, an unknown type name gives null and falls through to
                // the exception.
                System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowedType(type))
                {
                    return type;
                }
            }
            throw new SerializationException("Unexpected type in stat data: " + typeName);
        }

        /// <summary>
        /// Compared with the Name of the generic definition, which carries the arity suffix, so
        /// Dictionary&lt;,&gt; is matched as "Dictionary`2".
        /// </summary>
        private static readonly string[] allowedGenericNames =
        {
            "Dictionary`2", "KeyValuePair`2", "List`1", "EqualityComparer`1",
            "GenericEqualityComparer`1", "ObjectEqualityComparer`1", "DefaultComparer"
        };

        /// <summary>
        /// Arrays are judged by their element type, and generic types by their definition plus each
        /// type argument, recursively. Dictionary&lt;string, object&gt; passes because Dictionary`2
        /// is listed and string and object are allowed; List&lt;double&gt; fails because double is
        /// not.
        /// </summary>
        private static bool IsAllowedType(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowedType(type.GetElementType());
            }
            if (type == typeof(string) || type == typeof(object) || type == typeof(int) || type == typeof(float) || type == typeof(bool) || type == typeof(Rank) || type == typeof(PlayerStatData))
            {
                return true;
            }
            if (!type.IsGenericType)
            {
                return false;
            }
            System.Type definition = type.GetGenericTypeDefinition();
            if (definition.FullName == null || !definition.FullName.StartsWith("System.Collections.Generic.") || System.Array.IndexOf(allowedGenericNames, definition.Name) < 0)
            {
                return false;
            }
            foreach (System.Type argument in type.GetGenericArguments())
            {
                if (!IsAllowedType(argument))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Cost follows 2 * 12000 / (1 + e^(-0.06 * (n - 40))) with n = rank * 5 + subrank, less the
    /// share already earned. Costs rise from about 1996 at n = 0 toward 24000, passing 12000 at n =
    /// 40. A null rank is priced as the start rank.
    /// </summary>
    public static float GetExperienceToNextRank(Rank rank)
    {
        if(rank == null)
        {
            rank = new Rank(0, 1, 0);
        }

        //maximum amount of xp multiplier
        float c = 2;

        //Source: http://www.purplemath.com/modules/logistic2.htm
        //Rank number where you gainer more than X
        float gentX = 40;

        //Smoothing of graph, lower is more smooth, but further from the end state.
        float smoothing = 0.06f;

        //maximum amount of xp needed
        float Max = 12000f;

        float rankNumber = rank.rank * NUM_SUBRANKS_PER_RANK + rank.subrank;
        float numerator = c;
        // Mathf.Pow(Mathf.Exp(1), x) is e^x. For rank 7, subrank 5, n is 40, so the denominator is
        // 1 + e^0 = 2, the multiplier is 1 and the cost is 12000.
        float denominator = (1 + Mathf.Pow(Mathf.Exp(1), -1 * smoothing * (rankNumber - gentX)));
        float multiplierOfXP = numerator / denominator;
        float experienceToNextRank = multiplierOfXP * Max;

        // Rounded before the earned share is removed, so the result can be fractional: percent
        // 0.25 turns 12000 into 9000, and 0.5 of 2109 (n = 1) leaves 1054.5.
        experienceToNextRank = Mathf.Round(experienceToNextRank);
        experienceToNextRank -= (rank.percentToNextSubRank) * experienceToNextRank;

        return experienceToNextRank;
    }

    /// <summary>
    /// Advances initialRank by the session's experience, paying each subrank's cost in turn, and
    /// returns the resulting rank with a percent toward the next subrank.
    /// </summary>
    public static Rank GetRankFromExperience(Rank initialRank)
    {
        if(initialRank == null)
        {
            return new Rank(0, 1, 0);
        }

        const int MAX_RANK = 12;
        // At or past rank 12 subrank 5 the cap is returned without reading experience.
        if(initialRank.rank > MAX_RANK || (initialRank.rank >= MAX_RANK && initialRank.subrank >= NUM_SUBRANKS_PER_RANK))
        {
            return new Rank(MAX_RANK, NUM_SUBRANKS_PER_RANK, 0);
        }

        float earnedExperience = experience;

        int rank = initialRank.rank;
        // Subranks are zero-based inside this method: the Rank objects priced by
        // GetExperienceToNextRank carry the zero-based value, and the returned Rank turns it back
        // into one-based.
        int subranks = initialRank.subrank - 1;
        int totalRanks = rank * NUM_SUBRANKS_PER_RANK + subranks;
        int initialRankNum = totalRanks;

        Rank currentTestRank = new Rank(rank, subranks, initialRank.percentToNextSubRank);
        // The first cost is already reduced by the percent earned toward the starting subrank.
        float experienceToNextRank = GetExperienceToNextRank(currentTestRank);

        // Each pass pays one subrank's cost and moves to the next; totalRanks / 5 and totalRanks %
        // 5 split the count back into a rank and a zero-based subrank.
        while (earnedExperience > experienceToNextRank)
        {
            totalRanks++;
            earnedExperience -= experienceToNextRank;
            currentTestRank = new Rank(totalRanks / NUM_SUBRANKS_PER_RANK, totalRanks % NUM_SUBRANKS_PER_RANK, 0);
            experienceToNextRank = GetExperienceToNextRank(currentTestRank);
        }

        // No subrank gained: the leftover is added to the old percent as a share of the full cost.
        // For 500 XP from (0, 1, 0) against a full cost of 1996, the result is (0, 1, about 0.25).
        if (initialRankNum == totalRanks)
        {
            return new Rank(rank, subranks + 1, initialRank.percentToNextSubRank + (earnedExperience) / (GetExperienceToNextRank(new Rank(rank, subranks, 0))));
        }

        // For 2500 XP from (0, 1, 0), the first subrank costs 1996 and leaves 504; that is short
        // of the next cost of 2109, so the result is (0, 2, about 0.24).
        float experienceForPercent = GetExperienceToNextRank(currentTestRank);
        // A zero cost would divide by zero, so 0.999 is used instead.
        float percent = (experienceForPercent > 0) ? earnedExperience / experienceForPercent : 0.999f;

        Rank returnRank = new Rank(totalRanks / NUM_SUBRANKS_PER_RANK, 1 + totalRanks % NUM_SUBRANKS_PER_RANK, percent);

        // Results at or past the cap, rank 12 subrank 5, are returned as exactly (12, 5, 0).
        if(returnRank.rank > MAX_RANK ||  (returnRank.rank >= MAX_RANK && returnRank.subrank >= NUM_SUBRANKS_PER_RANK))
        {
            returnRank = new Rank(MAX_RANK, NUM_SUBRANKS_PER_RANK, 0);
        }
        return returnRank;
    }


    // Reset all static variables on scene load.
    public static void ResetAllGameSpecificStatics()
    {
        // Clears the ammo cheat and the carried boosters; gold, depth, rank and the load and save
        // flags keep their values.
        infiniteAmmo = false;
        repairBooster = 0;
        damageBooster = 0;
        breathBooster = 0f;
        speedBooster = 0f;
        healthBooster = 0;
    }

    public static bool InCave(Transform trans)
    {
        // 70 is determined by the y position of the boundary between the earth and the caves.
        return trans.position.y > 70;
    }


    // Boosters to carry through scenes
    public static int repairBooster = 0;
    public static int damageBooster = 0;
    public static float breathBooster = 0;
    public static float speedBooster = 0;
    public static int healthBooster = 0;
}

/// <summary>
/// Serializable so that BinaryFormatter can read it from the older formats. subrank is one-based, 1
/// to 5 in this file's rank math, and percentToNextSubRank is the fraction earned toward the next
/// subrank.
/// </summary>
[System.Serializable]
public class Rank
{
    public int rank;
    public int subrank;
    public float percentToNextSubRank;

    public Rank(int rank, int subrank, float percentToNextSubRank)
    {
        this.rank = rank;
        this.subrank = subrank;
        this.percentToNextSubRank = percentToNextSubRank;
    }

    public override string ToString()
    {
        return "Rank: " + rank + " Subrank: " + subrank + " percent to next subrank: " + percentToNextSubRank;
    }

    public string GetSubrankText()
    {
        // Subranks 1 to 15 map to Roman numerals; any other value, including 0, shows as "I".
        switch(subrank)
        {
            case 1:
                return "I";
            case 2:
                return "II";
            case 3:
                return "III";
            case 4:
                return "IV";
            case 5:
                return "V";
            case 6:
                return "VI";
            case 7:
                return "VII";
            case 8:
                return "VIII";
            case 9:
                return "IX";
            case 10:
                return "X";
            case 11:
                return "XI";
            case 12:
                return "XII";
            case 13:
                return "XIII";
            case 14:
                return "XIV";
            case 15:
                return "XV";
            default:
                return "I";
        }
    }

    public Sprite GetRankImage()
    {
        // Looks up display data by rank number in RankHelper.singleton, which has to exist when
        // this is called.
        return RankHelper.singleton.GetRank(rank).rankImage;
    }

    public string GetRankName()
    {
        return RankHelper.singleton.GetRank(rank).rankName;
    }
}

/// <summary>
/// Layout of the oldest stats file, read by LoadStatDataV1; BinaryFormatter matches fields by name,
/// so the field names must stay as they are. restartInPlayMenu is read with the object but not
/// copied into GlobalStats.
/// </summary>
[System.Serializable]
public class PlayerStatData
{
    public int globalGold;
    public int globalDepth;
    public Rank rank;
    public int restartInPlayMenu;
}
