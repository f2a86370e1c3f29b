/*
 * A bed console that heals the local occupant one point each time a timer elapses, and switches
 * sprite and draw order to show whether it is occupied. Engagement, overlap and death handling
 * come from the Console helpers called in Update and FixedUpdate.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BedBehavior : Console {
    public Sprite emptyBed, fullBed;
    public float timeToHeal = 2;
    private float healTimer = 2;
    private SpriteRenderer myRenderer;
	// Use this for initialization
	void Start () {
        this.InitializeConsole();
        this.myRenderer = this.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        this.ListenForEngageDisengage();
        this.ListenForDeathOrDisconnect();
        // True only on the peer whose own player is using the bed, so each client heals just its
        // own player.
        if(this.playerUsing == this.myPlayer) {
            this.healTimer -= Time.deltaTime;
            if(this.healTimer <= 0) {
                this.HealMyPlayer();
                bool healthpack = LoadoutBehavior.saveItem1 == ItemType.healthKit || LoadoutBehavior.saveItem2 == ItemType.healthKit;
                if(!healthpack) {
                    this.healTimer = this.timeToHeal;
                } else {
                    // With a health kit in either saved slot, the interval halves. For example,
                    // timeToHeal 2 gives a heal every 1 s.
                    this.healTimer = this.timeToHeal/2;
                }
            }
        }
        if(this.occupied) {
            this.myRenderer.sprite = this.fullBed;
            this.myRenderer.sortingOrder = 299;
            // Copies the occupant's sorting layer so the full bed draws with the player at order
            // 299.
            this.myRenderer.sortingLayerID = this.playerUsing.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        } else {
            this.myRenderer.sprite = this.emptyBed;
            this.myRenderer.sortingOrder = -299;
            // Resetting while empty makes the next occupant wait the full interval.
            this.healTimer = this.timeToHeal;
            this.myRenderer.sortingLayerName = "Behind Player Layer";
        }
	}

    void FixedUpdate() {
        this.ListenForPlayerOverlap();
    }

    private void HealMyPlayer() {
        HealthController hc = this.myPlayer.GetComponent<HealthController>();
        // Negative damage restores one point of health.
        hc.ApplyDamage(-1, true, this.transform.position, this.gameObject);
    }

    private void CureMyPlayer() {
        DrownBehavior db = this.myPlayer.GetComponentInChildren<DrownBehavior>();
        MouthBehavior mb = this.myPlayer.GetComponentInChildren<MouthBehavior>();
        if(mb.afflicted) {
            mb.afflicted = false;
            GameControllerBehavior.activityLog.AddLog("Afflictions Cured!", Color.yellow, 10f);
            mb.afflictedHeart.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }

        if(db.hypothermia) {
            db.hypothermia = false;
            db.hypothermiaOverlay.enabled = false;
        }

        if(db.seaSick) {
            mb.CancelInvoke("Puke");
            db.seaSick = false;
            db.seaSickOverlay.enabled = false;
        }

        if(db.cursed) {
            // Lifting the curse gives back 2 max health.
            mb.myHealthController.maxHealth += 2;
            db.cursed = false;
            db.curseOverlay.enabled = false;
            mb.myHealthController.cursed = false;
        }

        if(db.barnacleInfected) {
            mb.CancelInvoke("BarnacleSpawn");
            db.barnacleInfected = false;
            db.barnacleOverlay.enabled = false;
        }

        db.moveScript.RemoveAllNegativeSpeedEffects();
    }
}
