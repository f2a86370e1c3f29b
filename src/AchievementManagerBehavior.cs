/*
 * Tracks the player's Steam stats and achievements. Update waits for Steam to be ready, registers
 * the stats callbacks once, then keeps asking for the current stats until the request is accepted;
 * the received values overwrite the local counters. Gameplay calls to the increment, depth and
 * unlock methods change counters and raise storeStats, and the next Update pushes all five stats
 * to Steam and asks it to store them.
 */
using UnityEngine;
using Steamworks;

public class AchievementManagerBehavior : MonoBehaviour
{
    private CSteamID steamId;
    private bool initialized = false;
    private bool requestedStats = false;
    /// <summary>
    /// Dirty flag, raised by every counter change or unlock and cleared only once StoreStats
    /// accepts the request.
    /// </summary>
    private bool storeStats = false;

    private CGameID m_GameID;
    private Callback<UserStatsReceived_t> m_UserStatsReceived;
    private Callback<UserStatsStored_t> m_UserStatsStored;
    private Callback<UserAchievementStored_t> m_UserAchievementStored;

    private int numKills = 0;
    private float maxDepth = 0;
    private int bossKills = 0;
    private int lairGuardianKills = 0;
    /// <summary>
    /// Guards so each of these achievements is unlocked once per component lifetime; they are not
    /// loaded from Steam.
    /// </summary>
    private bool setDepth1000 = false;
    private bool setDepth20000 = false;
    private bool wreckingCrew = false;
    private float jetpackDamage;

    private void Awake()
    {
        // Published as a static reference so gameplay code can reach this component.
        GameControllerBehavior.achievementManager = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Callbacks are created only after Steam is up, and this frame returns before any stats
        // request is made.
        if (!initialized && SteamManager.Initialized)
        {
            steamId = SteamUser.GetSteamID();

            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementsStored);
            m_GameID = new CGameID(SteamUtils.GetAppID());

            Debug.Log("(Achievements): Achievement manager initialized");

            initialized = true;
            return;
        }
        else if (initialized)
        {
            if (!requestedStats)
            {
                // A false return leaves requestedStats unset, so the request is retried next
                // frame.
                requestedStats = SteamUserStats.RequestCurrentStats();
                Debug.Log("(Achievements): Requesting user stats");
            }

            if (storeStats)
            {
                SteamUserStats.SetStat("Kills", numKills);
                SteamUserStats.SetStat("MaxDepth", maxDepth);
                SteamUserStats.SetStat("BossKills", bossKills);
                SteamUserStats.SetStat("LairGuardianKills", lairGuardianKills);
                SteamUserStats.SetStat("JetpackDamage", jetpackDamage);
                // If StoreStats returns false the flag stays set and all stats are sent again next
                // frame.
                storeStats = !SteamUserStats.StoreStats();
                Debug.Log("Stored stats");
            }
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized || !initialized)
            return;
        // Stats callbacks for other app IDs are ignored.
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {

                // Loaded values replace any counts gathered locally before the response arrived.
                SteamUserStats.GetStat("Kills", out numKills);
                SteamUserStats.GetStat("MaxDepth", out maxDepth);
                SteamUserStats.GetStat("BossKills", out bossKills);
                SteamUserStats.GetStat("LairGuardianKills", out lairGuardianKills);
                SteamUserStats.GetStat("JetpackDamage", out jetpackDamage);

                return;
            }
            else
            {
                Debug.Log("(Achievements): RequestStats - failed, " + pCallback.m_eResult);
                return;
            }
        }
    }

    public void IncrementKills()
    {
        numKills++;
        storeStats = true;
    }

    public void SetDepth(float depth)
    {
        maxDepth = depth;
        storeStats = true;

        // Example: a first SetDepth(25000) unlocks both Depth_1000 and Leagues in one call; later
        // calls skip both.
        if(depth >= 1000f && !setDepth1000)
        {
            setDepth1000 = true;
            UnlockAchievement("Depth_1000");
        }
        if(depth >= 20000f && !setDepth20000)
        {
            setDepth20000 = true;
            UnlockAchievement("Leagues");
        }
    }

    public void IncrementBossKills(){
        bossKills++;
        storeStats = true;
    }

    public void IncrementJetpackDamage(float damage){
        jetpackDamage = jetpackDamage + damage;
        storeStats = true;
        // Once the running total is at or above 5000, each call asks Steam to set AtomicHero.
        if(jetpackDamage >= 5000f){
            UnlockAchievement("AtomicHero");
        }
    }

    public void IncrementLairGuardianKills()
    {
        lairGuardianKills += 1;
        storeStats = true;
    }

    /// <summary>
    /// The 100-kill unlock happens only when a caller invokes this check, not from
    /// IncrementLairGuardianKills.
    /// </summary>
    public void CheckWreck()
    {
        if(lairGuardianKills >= 100 && !wreckingCrew)
        {
            wreckingCrew = true;
            UnlockAchievement("LairGuardian2");
        }
    }

    public void UnlockAchievement(string achievement)
    {
        // The achievement reaches Steam's servers through the StoreStats call that the raised flag
        // triggers in Update.
        SteamUserStats.SetAchievement(achievement);
        storeStats = true;
    }

    private void OnAchievementsStored(UserAchievementStored_t pCallback)
    {
        Debug.Log("(Achievements): Achievement stored");
    }

    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // Failed stores are not logged.
        if(pCallback.m_eResult == EResult.k_EResultOK)
            Debug.Log("(Achievements): User stats stored");
    }

}
