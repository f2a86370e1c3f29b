/*
 * Shows the player's stored rank, rank image, subrank text and progress bar once the rank helper
 * exists. Update polls each frame until RankHelper.singleton is set, then fills the panel from
 * GlobalStats.originalRank one time, and setRank stops it from repeating.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBarPanelBehavior : MonoBehaviour {

    public RectTransform levelBarFill;
    public float levelBarFillLeft;
    public float levelBarFillRight;
    public Text rankText;
    public Image rankImage;
    public Text subrankText;

    private bool setRank;

	// Update is called once per frame
	void Update () {
        if(!setRank)
        if(RankHelper.singleton != null) {
                setRank = true;
                Rank myRank = GlobalStats.originalRank;
                rankText.text = myRank.GetRankName();
                    rankImage.sprite = myRank.GetRankImage();
                    subrankText.text = myRank.GetSubrankText();
                    SetXPRect(myRank.percentToNextSubRank);
            }
	}

    void SetXPRect(float percentFull) {
        // Keeps only the fractional part, to three decimals: 1.237 becomes 0.237, and exactly 1.0
        // becomes 0.
        percentFull = ((int)(percentFull * 1000) % 1000) / 1000.0f;
        RectTransform rect = levelBarFill;
        float range = levelBarFillRight - levelBarFillLeft;
        float rightLimit = levelBarFillLeft + percentFull * (range);
        float y = rect.anchoredPosition.y;
        // Moves the fill's x between the left and right limits: with left -200 and right 0, a
        // value of 0.25 gives -150.
        rect.anchoredPosition = new Vector2(rightLimit, y);
    }
}
