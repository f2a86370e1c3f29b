/*
 * Shows one vessel's Steam leaderboard as a list of prefab rows. Changing the vessel or the score
 * scope clears the old rows and asks Steam to find the leaderboard by name. The result of that
 * lookup starts a download of a range of entries, and the download result creates one row per
 * entry. leaderboardIndex is shared state that picks both the displayed vessel name and the
 * leaderboard name. The two CallResult objects send Steam's asynchronous answers back into
 * FoundLeaderboard and SteamScoresDownloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public partial class LeaderboardWindowBehavior : MonoBehaviour {

    [Header("Rig these up!")]
    public Text vesselText;
    public string[] vesselNames;
    public GameObject leaderboardEntryPrefab;
    public GameObject leaderboardContentParent;

    [Header("Watch these for debugging!")]
    public int leaderboardIndex;
    private SteamLeaderboard_t currentLeaderboard;
    private SteamLeaderboardEntries_t currentLeaderboardEntries;
    public int leaderboardEntryCount;
    private CallResult<LeaderboardScoresDownloaded_t> m_ScoresDownloaded;
    private CallResult<LeaderboardFindResult_t> m_FoundLeaderboard;
    public bool globalScores = true;
    /// <summary>
    /// Rows created by the last display, kept so the next fetch can destroy them before adding new
    /// ones.
    /// </summary>
    private System.Collections.Generic.List<GameObject> instantiatedLeaderboardEntries = new System.Collections.Generic.List<GameObject>();

    // Use this for initialization
    void Start () {
        // Start only sets the label and does not fetch entries. The CallResults exist only when
        // Steam was initialized, so the lookup code checks SteamManager.Initialized again before
        // using them.
        vesselText.text = "Vessel: " + vesselNames[leaderboardIndex];
        if (SteamManager.Initialized) {
            m_ScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(SteamScoresDownloaded);
            m_FoundLeaderboard = CallResult<LeaderboardFindResult_t>.Create(FoundLeaderboard);
        }
        else
            Debug.LogError("Steam manager not initialized when LeaderboardWindowBehavior.OnEnable was called. Leaderboard functions won't work."); 
    }

    public void NextButton() {
        // Wraps forward: with six vessel names, index 5 goes back to 0.
        if (leaderboardIndex < vesselNames.Length-1)
            leaderboardIndex++;
        else
            leaderboardIndex = 0;
        SetVesselText();
    }

    public void PreviousButton() {
        // Wraps backward: index 0 goes to the last vessel name.
        if (leaderboardIndex > 0)
            leaderboardIndex--;
        else
            leaderboardIndex = vesselNames.Length - 1;
        SetVesselText();
    }

    private void SetVesselText() {
        vesselText.text = "Vessel: " + vesselNames[leaderboardIndex];
        GrabLeaderboardEntries();
    }

	void SteamScoresDownloaded (LeaderboardScoresDownloaded_t pCallback, bool bIOFailure) {
        if (!bIOFailure) {
            // Keeps the entries handle and count, because DisplayLeaderboardEntries reads both to
            // pull each entry out of the download.
            currentLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
            leaderboardEntryCount = pCallback.m_cEntryCount;
            Debug.Log("Steam scores downloaded!");
            DisplayLeaderboardEntries();
        }
        else
            Debug.LogError("IO Failure when dowloading steam scores");
    }

    private void DisplayLeaderboardEntries () {
        // Go through all the entries we downloaded and write their ranks and scores to UI
        for (int i = 0; i < leaderboardEntryCount; i++) {
            LeaderboardEntry_t leaderboardEntry;
            // No per-entry detail data is requested (null buffer, size 0); only rank, score and
            // user are read.
            SteamUserStats.GetDownloadedLeaderboardEntry(currentLeaderboardEntries, i, out leaderboardEntry, null, 0);

            string debug = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
            int leaderboardScore = leaderboardEntry.m_nScore;
            int leaderboardRank = leaderboardEntry.m_nGlobalRank;

            Debug.Log("Instantiating leaderboard entry " + i + ": rank " + leaderboardRank + " = " + debug + " with score " + leaderboardScore);

            // Each row is parented under the content object and recorded, so
            // GrabLeaderboardEntries can remove it later.
            GameObject leaderboardEntry_instance = Instantiate(leaderboardEntryPrefab, leaderboardContentParent.transform);
            instantiatedLeaderboardEntries.Add(leaderboardEntry_instance);
            LeaderBoardEntryBehavior entryBehavior = leaderboardEntry_instance.GetComponent<LeaderBoardEntryBehavior>();
            entryBehavior.SetLeaderboardEntryData(leaderboardRank, debug, leaderboardScore);
        }
    }

    void FoundLeaderboard (LeaderboardFindResult_t pCallback, bool bIOFailure) {
        if (!bIOFailure) {
            currentLeaderboard = pCallback.m_hSteamLeaderboard;

            // Download the leaderboard entries
            if (globalScores) {
                // Global mode asks for ranks 1 through 30.
                SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(currentLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal,
                                                                                            1, 30);
                // Registers the call so its result is delivered to SteamScoresDownloaded.
                m_ScoresDownloaded.Set(hSteamAPICall);
            }
            else {
                // Around-user mode asks for the entries from 10 above to 10 below the current
                // user's own rank.
                SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(currentLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 
                                                                                            -10, 10);
                m_ScoresDownloaded.Set(hSteamAPICall);
            }

            Debug.Log("Found leaderboard");     
        }
        else
            Debug.LogError("IO Failure when finding leaderboard for vessel " + vesselNames[leaderboardIndex]);
    }

    public void GrabLeaderboardEntries() {
        // Clear previous entries
        foreach (GameObject lbEntry in instantiatedLeaderboardEntries)
            Destroy(lbEntry);
        instantiatedLeaderboardEntries.Clear();

        // The lookup is asynchronous, so new rows appear only after both Steam callbacks have
        // arrived.
        GetSteamLeaderboardFromName();

        Debug.Log("Grabbing leaderboard entries for " + vesselNames[leaderboardIndex]);
    }

    private void GetSteamLeaderboardFromName () {
        if (SteamManager.Initialized) {
            string leaderboardName = "";
            // Maps leaderboardIndex to a leaderboard name; any index outside 0 to 5 falls back to
            // the first leaderboard.
            switch (leaderboardIndex) {
                case 0:
                    leaderboardName = "CrevetteLeaderboard";
                    break;
                case 1:
                    leaderboardName = "RequinLeaderboard";
                    break;
                case 2:
                    leaderboardName = "PerleLeaderboard";
                    break;
                case 3:
                    leaderboardName = "EspadonLeaderboard";
                    break;
                case 4:
                    leaderboardName = "PoubelleLeaderboard";
                    break;
                case 5:
                    leaderboardName = "AtomiqueLeaderboard";
                    break;
                default:
                    leaderboardName = "CrevetteLeaderboard";
                    break;
            }

            // Find the particular leaderboard
            SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardName);
            // Hands the pending lookup to FoundLeaderboard, which starts the entry download.
            m_FoundLeaderboard.Set(hSteamAPICall);
        }
        else
            Debug.LogError("Steam manager not initialized!");
    }

    public void SetGlobalScoresBool (bool newGlobalScores) {
        // Flips between global and around-user scope, then refetches the current vessel's entries.
        globalScores = !globalScores;
        GrabLeaderboardEntries();
    }
}
