/*
 * Counts crew actions during a run in synced integers and turns them into an experience breakdown.
 * Each Add method bumps one counter. GetFinalXPBreakdown multiplies each counter by its per-unit
 * rate, adds depth traveled times xpPerFathom, and sums the parts into totalXP. The instance
 * registers itself in GameControllerBehavior.xpHandler on Awake and again whenever that slot is
 * found null during Update.
 */
using UnityEngine;
using UnityEngine.Networking;

public class XPHandler : NetworkBehaviour
{
    /// <summary>
    /// One result of GetFinalXPBreakdown: each field holds the XP from one source, and totalXP
    /// holds their sum.
    /// </summary>
    public class XPBreakdown
    {
        public int depthXP;
        public int bossXP;
        public int repairXP;
        public int enemyXP;
        public int reviveXP;
        public int munitionXP;
        public int upgradeXP;
        public int potionXP;
        public int healXP;
        public int recruitedCrewmateXP;
        public int loopXP;
        public int totalXP;
    }

    [Header("Control Options")]
    public float xpPerFathom = 1f;
    public int xpPerBoss = 500;
    public int xpPerRepair = 5;
    public int xpPerEnemy = 10;
    public int xpPerRevive = 50;
    public int xpPerMunition = 2;
    public int xpPerUpgrade = 25;
    public int xpPerPotion = 10;
    public int xpPerHeal = 1;
    public int xpPerRecruitedCrewmate = 100;
    public int xpPerLoop = 2000;

    [SyncVar]
    public int numLoops;
    [SyncVar]
    private int bossesKilled;
    [SyncVar]
    private int repairs;
    [SyncVar]
    private int enemiesKilled;
    [SyncVar]
    private int revives;
    [SyncVar]
    private int munitionsLoaded;
    [SyncVar]
    private int subUpgrades;
    [SyncVar]
    private int potions;
    [SyncVar]
    private int healed;
    [SyncVar]
    private int recruitedCrewmates;

    void Awake()
    {
        GameControllerBehavior.xpHandler = this;
    }

    void Update()
    {
        if (GameControllerBehavior.xpHandler == null)
        {
            GameControllerBehavior.xpHandler = this;
        }
    }

    public void AddBossKilled()
    {
        bossesKilled++;
    }

    public void AddRepair()
    {
        repairs++;
    }

    public void AddEnemyKilled()
    {
        enemiesKilled++;
    }

    public void AddRevive()
    {
        revives++;
    }

    public void AddMunitionLoaded()
    {
        munitionsLoaded++;
    }

    public void AddSubUpgrade()
    {
        subUpgrades++;
    }

    public void AddPotion()
    {
        potions++;
    }

    /// <summary>
    /// Adds the amount healed rather than a count, so healing 30 at xpPerHeal 1 later yields 30 XP.
    /// </summary>
    public void AddHealed(int amount)
    {
        healed += amount;
    }

    public void AddRecruitedCrewmate()
    {
        recruitedCrewmates++;
    }

    public void AddLoop()
    {
        numLoops++;
    }

    public XPBreakdown GetFinalXPBreakdown()
    {
        XPBreakdown breakdown = new XPBreakdown();
        // The product is cast to int, dropping the fraction: 247 fathoms at 0.5 XP each gives 123.
        breakdown.depthXP = (int)(GameControllerBehavior.subStats.totalDepthTraveled * xpPerFathom);
        breakdown.bossXP = bossesKilled * xpPerBoss;
        breakdown.repairXP = repairs * xpPerRepair;
        breakdown.enemyXP = enemiesKilled * xpPerEnemy;
        breakdown.reviveXP = revives * xpPerRevive;
        breakdown.munitionXP = munitionsLoaded * xpPerMunition;
        breakdown.upgradeXP = subUpgrades * xpPerUpgrade;
        breakdown.potionXP = potions * xpPerPotion;
        breakdown.healXP = healed * xpPerHeal;
        breakdown.recruitedCrewmateXP = recruitedCrewmates * xpPerRecruitedCrewmate;
        breakdown.loopXP = numLoops * xpPerLoop;
        // With the default rates, 2 bosses, 40 enemies and 300 fathoms give 1000 + 400 + 300 =
        // 1700 before the other parts are added.
        breakdown.totalXP = breakdown.depthXP + breakdown.bossXP + breakdown.repairXP + breakdown.enemyXP + breakdown.reviveXP + breakdown.munitionXP
            + breakdown.upgradeXP + breakdown.potionXP + breakdown.healXP + breakdown.recruitedCrewmateXP + breakdown.loopXP;
        return breakdown;
    }
}
