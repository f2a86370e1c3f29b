/*
 * Drives the boss health bar. It registers itself as the boss UI and shows or hides the bar in
 * response to music and lair-guardian events. When a battle starts, it finds the tagged boss and
 * takes its starting health as the maximum. Each frame it sets the bar's x-scale to the ratio of
 * current to maximum health. Ending a battle empties the bar and hides the panel half a second
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BossCanvasBehavior : MonoBehaviour {
    public Text bossNameDisplay;
    public ExteriorEnemyHealth myBossHealthBehavior;
    public LairGuardianBossBehavior interiorBossHealthBehavior;
    public float myBossHealth, myMaxBossHealth;
    public Animator myAnim;
    public GameObject myBoss;
    public GameObject healthBar;
    public Vector3 healthScale;

	// Use this for initialization
	void Start () {
        GameControllerBehavior.bossUI = this;
        this.bossNameDisplay = this.GetComponentInChildren<Text>();
        healthBar = this.gameObject.transform.Find("BossUIPanel/Health").gameObject;
        this.myAnim = this.GetComponentInChildren<Animator>();
        healthScale = new Vector3(1,1,0);
        // The same handlers are removed in OnDisable, so disabled canvases stop receiving events.
        MusicManagerBehavior.OnBossMusic += BeginBossBattle;
        MusicManagerBehavior.OnBossKilledMusic += EndBossBattle;
        MusicManagerBehavior.OnLairMusic += BeginBossBattle;
        MusicManagerBehavior.OnSeaMusic += EndBossBattle;
        LairGuardianBossBehavior.OnLairGuardianDestroyed += EndBossBattle;

	}

    void OnDisable() {
        MusicManagerBehavior.OnBossMusic -= BeginBossBattle;
        MusicManagerBehavior.OnBossKilledMusic -= EndBossBattle;
        MusicManagerBehavior.OnLairMusic -= BeginBossBattle;
        MusicManagerBehavior.OnSeaMusic -= EndBossBattle;
        LairGuardianBossBehavior.OnLairGuardianDestroyed -= EndBossBattle;

        this.CancelInvoke();
    }

    void Update() {
        if(this.myBossHealthBehavior != null || this.interiorBossHealthBehavior != null) {
            this.UpdateBossHealth();
        }

        // The scale is applied every frame, even when no boss is tracked.
        this.healthBar.transform.localScale = this.healthScale;
    }

   public void BeginBossBattle() {
        this.myBoss = GameObject.FindGameObjectWithTag("Boss");
        if(this.myBoss != null) {
            this.myBossHealthBehavior = this.myBoss.GetComponentInChildren<ExteriorEnemyHealth>();
            // With no exterior health component, the boss is read as a lair guardian through its
            // totalHealth.
            if(this.myBossHealthBehavior == null) {
                this.interiorBossHealthBehavior = this.myBoss.GetComponent<LairGuardianBossBehavior>();
                this.myBossHealth = this.interiorBossHealthBehavior.totalHealth;
                this.myMaxBossHealth = this.interiorBossHealthBehavior.totalHealth;
            } else {
                this.myBossHealth = this.myBossHealthBehavior.health;
                this.myMaxBossHealth = this.myBossHealthBehavior.health;
            }
            // Current and max start out equal, so the bar begins full. Later, 30 of 40 health
            // gives an x-scale of 0.75.
            this.healthScale = new Vector3(this.myBossHealth/this.myMaxBossHealth, 1, 0);
            this.bossNameDisplay.text = this.myBoss.GetComponent<BossNameBehavior>().name_t;
            this.myAnim.SetBool("showUI", true);
        } else {
            // Retries every 0.25 s until an object tagged Boss exists. The CancelInvoke in
            // OnDisable stops these retries.
            this.Invoke("BeginBossBattle", 0.25f);
        }
    }

    void UpdateBossHealth() {
        if(this.myBossHealthBehavior != null) {
            this.myBossHealth = this.myBossHealthBehavior.health;
        } else {
            this.myBossHealth = this.interiorBossHealthBehavior.totalHealth;
        }
        this.healthScale = new Vector3(this.myBossHealth/this.myMaxBossHealth, 1, 0);
    }

    public void EndBossBattle() {
        this.healthScale = new Vector3(0, 1, 0);
        this.Invoke("HideBossUI", 0.5f);
    }

    void HideBossUI() {
        this.myAnim.SetBool("showUI", false);
    }
}
