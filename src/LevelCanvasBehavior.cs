/*
 * Runs the end-of-run results screen, showing rank, depth and an XP bar that animates from the
 * rank held before the run to the rank earned. StartAnimations draws the starting state and
 * schedules the later steps with Invoke. _StartAnimations starts the XP and depth coroutines and
 * the bonus text, the level-up check runs on its own timer, and the UI is pushed out after
 * timeSpentViewingUI. When CheatCheckerBehavior.cheatedOrCustomGame is set, the earned rank is
 * taken to be the original rank, so the bar does not move and no level-up plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelCanvasBehavior : MonoBehaviour {
    [Header("Rig These Up")]
    public RectTransform levelBarFill;
    public float levelBarFillLeft;
    public float levelBarFillRight;
    public RectTransform levelDepthTracker;
    public float levelDepthTop;
    public float levelDepthBottom;

    public Animator confettiAnim;
    public Animator giftAnim;
    public Text depthText;
    public Text rankText;
    public Image rankImage;
    public Text subrankText;
    public Image levelUpBannerRankImage;
    public Text levelUpBannerSubrankText;
    public Animator myAnimator;

    public FadeBetweenText xpJustification;

    public AudioSource xpBarFill;
    public AudioSource xpBarTone;
    public AudioSource levelUpSting;

    [Header("Control Options")]
    public float levelBarLerpSpeed;
    public float levelDepthLerpSpeed;
    public float timeBeforeStartAnimations = .7f;
    public float timeSpentViewingUI = 10f;
    public float timeBeforeLevelUpAnimations = 4f;
    public float maxBarFillVolume = .25f;
    public float maxToneVolume = .25f;
    public float minTonePitch = .75f;
    public float maxTonePitch = 1.25f;
    /// <summary>
    /// Divisor that turns total depth traveled into the depth tracker's fraction.
    /// </summary>
    public const int maxDepthPerRun = 7699;

    /// <summary>
    /// Progress so far and total distance of the XP animation, counted in subranks past the
    /// original rank's starting percent. LerpXP(Rank, Rank) sets them and the coroutine reads them.
    /// </summary>
    private float curXpProg;
    private float finalXpDif;
	
	public void StartAnimations () {
        SetRank(GlobalStats.originalRank);
        SetDepthText(GameControllerBehavior.subStats.totalDepthTraveled);
        SetXPRect(GlobalStats.originalRank.percentToNextSubRank);
        // Both Invoke timers count from this call, so with the defaults the level-up check fires
        // about 3.3 seconds after the bar starts moving.
        Invoke("_StartAnimations", timeBeforeStartAnimations);
        Invoke("RunLevelUpAnimationIfNecessary", timeBeforeLevelUpAnimations);
        // The loops start silent; the XP coroutine raises their volume while the bar still has
        // distance to cover.
        xpBarFill.volume = 0f;
        xpBarTone.volume = 0f;
        xpBarFill.Play();
        xpBarTone.Play();
    }

    void _StartAnimations() {
        Rank original = GlobalStats.originalRank, earned = CheatCheckerBehavior.cheatedOrCustomGame ? original : GlobalStats.rank;
        // A missing rank is treated as level 0 with an empty bar, so the lerp can still run.
        if(original == null) {
            original = new Rank(0, 0, 0f);
        }
        if(earned == null) {
            earned = new Rank(0, 0, 0f);
        }
        LerpXP(original, earned);
        LerpDepth();
        StartXPJustification();
        Invoke("SetPushOutUI", timeSpentViewingUI);
    }


    void StartXPJustification() {
        Queue<string> textQueue = new Queue<string>();
        XPHandler.XPBreakdown endGameXP = GameControllerBehavior.xpHandler.GetFinalXPBreakdown();
        textQueue.Enqueue("+" + endGameXP.depthXP + " Depth Bonus");
        textQueue.Enqueue("+" + endGameXP.bossXP + " Boss Bonus");
        textQueue.Enqueue("+" + endGameXP.repairXP + " Repair Bonus");
        textQueue.Enqueue("+" + endGameXP.enemyXP + " Foe Kill Bonus");
        textQueue.Enqueue("+" + endGameXP.reviveXP + " Revive Bonus");
        textQueue.Enqueue("+" + endGameXP.munitionXP + " Munitions Bonus");
        textQueue.Enqueue("+" + endGameXP.upgradeXP + " Upgrades Bonus");
        textQueue.Enqueue("+" + endGameXP.potionXP + " Potion Bonus");
        textQueue.Enqueue("+" + endGameXP.healXP + " Healing Bonus");
        textQueue.Enqueue("+" + endGameXP.recruitedCrewmateXP + " Recruiting Bonus");
        textQueue.Enqueue("+" + endGameXP.loopXP + " Looping Bonus");

        // Eleven bonus lines are handed over in this order for FadeBetweenText to show.
        xpJustification.SetTextQueue(textQueue);
    }

    void RunLevelUpAnimationIfNecessary() {
        Rank original = GlobalStats.originalRank, earned = CheatCheckerBehavior.cheatedOrCustomGame ? original : GlobalStats.rank;
        // A level-up is any change in rank or subrank between the rank before the run and the rank
        // after it.
        if(original.rank != earned.rank || original.subrank != earned.subrank) {
            levelUpBannerRankImage.sprite = earned.GetRankImage();
            levelUpBannerSubrankText.text = earned.GetSubrankText();
            giftAnim.SetTrigger("Open");
            confettiAnim.SetTrigger("StartConfetti");
            Invoke("FadeInLevelUpBanners", 3f);
        }
    }

    void FadeInLevelUpBanners() {
        myAnimator.SetTrigger("LevelUp");
        levelUpSting.Play();
    }

    public void OnUIAnimationsOver() {
        // Makes the earned rank the starting point for the next results screen; deactivating the
        // object also stops its coroutines.
        GlobalStats.originalRank = CheatCheckerBehavior.cheatedOrCustomGame ? GlobalStats.originalRank : GlobalStats.rank;
        gameObject.SetActive(false);
    }

    void SetPushOutUI() {
        myAnimator.SetTrigger("PushOutUI");
    }

    void OnDestroy() {
        CancelInvoke();
        StopAllCoroutines();
    }


    void SetRank(Rank rank) {
        rankText.text = "Level " + (rank.rank + 1).ToString() + ": " + rank.GetRankName();
        rankImage.sprite = rank.GetRankImage();
        subrankText.text = rank.GetSubrankText();
    }

    void SetDepthText(float depth) {
        depthText.text = ((int)depth).ToString() + " Fathoms";
    }

    void LevelUp(Rank newRank) {
        SetRank(newRank);
    }

    void LerpDepth() {
        StartCoroutine(LerpDepthCoroutine());
    }

    IEnumerator LerpDepthCoroutine() {
        float curPercent = 0;
        float destPercent = GameControllerBehavior.subStats.totalDepthTraveled / maxDepthPerRun;
        while(true) {
            // Each frame closes 1/levelDepthLerpSpeed of the remaining gap, so the tracker eases
            // in (with speed 10, it covers 10% of what is left each frame). The loop never ends on
            // its own.
            float addP = (destPercent - curPercent) / levelDepthLerpSpeed;
            curPercent += addP;
            SetDepthTracker(curPercent);
            yield return null;
        }
    }

    void SetDepthTracker(float percentFull) {
        percentFull = ((int)(percentFull * 1000) % 1000) / 1000.0f;
        RectTransform rect = levelDepthTracker;
        float range = levelDepthBottom - levelDepthTop;
        float x = rect.anchoredPosition.x;
        // Moves y from the top limit toward the bottom limit: with top 100 and bottom -300, a
        // value of 0.5 gives -100.
        float topLimit = levelDepthTop + percentFull * (range);
        rect.anchoredPosition = new Vector3(x, topLimit);
    }

    void LerpXP(Rank rank0, Rank rank1) {
        // Flattens rank and subrank into one counter, at five subranks per rank.
        int rank0SubRank = rank0.subrank + rank0.rank * 5;
        int rank1SubRank = rank1.subrank + rank1.rank * 5;
        int subRankDif = rank1SubRank - rank0SubRank;
        SetXPRect(rank0.percentToNextSubRank);

        // Example: going from rank 0 subrank 2 at 0.6 to rank 1 subrank 1 at 0.3 gives counters 2
        // and 6. The distance is 0.4 + 0.3, plus three full bars from the loop, for a total of
        // 3.7.
        float finalPercentDif = 0;
        if(subRankDif > 0) {
            finalPercentDif += 1f - rank0.percentToNextSubRank;
            finalPercentDif += rank1.percentToNextSubRank;
        }
        else {
            // When the counter did not rise, the distance is only the percent difference, which is
            // 0 when both ranks are equal.
            finalPercentDif = rank1.percentToNextSubRank - rank0.percentToNextSubRank;
        }

        for(int i = 1; i < subRankDif; i++) {
            finalPercentDif += 1;
        }

        curXpProg = 0;
        finalXpDif = finalPercentDif;
        StartCoroutine(LerpXP());
    }

    IEnumerator LerpXP() {
        Rank tempRank = new Rank(GlobalStats.originalRank.rank, GlobalStats.originalRank.subrank, 0f);
        float initialXpPercent = GlobalStats.originalRank.percentToNextSubRank;
        while(true) {
            float prevProg = curXpProg + initialXpPercent;
            // Eases toward finalXpDif by 1/levelBarLerpSpeed of the remaining gap each frame.
            float xpBarFillDif = (finalXpDif - curXpProg) / levelBarLerpSpeed;
            curXpProg += xpBarFillDif;
            // Crossing a whole number means the bar filled one subrank. tempRank then advances,
            // wrapping subrank 5 to 1 of the next rank, and the labels update.
            if(((int)prevProg) < ((int)(curXpProg+initialXpPercent))) {
                if(tempRank.subrank == 5) {
                    tempRank.subrank = 1;
                    tempRank.rank ++;
                }
                else {
                    tempRank.subrank ++;
                }
                LevelUp(tempRank);
            }
            SetXPRect(curXpProg + initialXpPercent);
            // Volume follows the remaining distance, capped at one bar, so both sounds fade as the
            // bar settles.
            float remainingProg = Mathf.Clamp(finalXpDif - curXpProg, 0f, 1f);
            xpBarFill.volume = Mathf.Lerp(xpBarFill.volume, remainingProg * maxBarFillVolume, Time.deltaTime);
            xpBarTone.volume = Mathf.Lerp(xpBarTone.volume, remainingProg * maxToneVolume, Time.deltaTime);
            yield return null;
        }
    }

    void SetXPRect(float percentFull) {
        percentFull = ((int)(percentFull * 1000) % 1000) / 1000.0f;
        RectTransform rect = levelBarFill;
        float minX = rect.offsetMin.x;
        float minY = rect.offsetMin.y;
        float maxX = rect.offsetMax.x;
        float maxY = rect.offsetMax.y;
        float range = levelBarFillRight - levelBarFillLeft;
        float rightLimit = levelBarFillLeft + percentFull * (range);
        // This always works out to levelBarFillLeft, so the left edge stays put and only the right
        // edge moves.
        float leftLimit = levelBarFillRight - range;
        rect.offsetMin = new Vector2(leftLimit, minY);
        rect.offsetMax = new Vector2(rightLimit, maxY);
        // Pitch rises with the fill: with the default limits, 0.5 gives a pitch of 1.0.
        xpBarTone.pitch = percentFull * (maxTonePitch - minTonePitch) + minTonePitch;
    }
}
