/*
 * Fills this Text with a newspaper headline and story each time the object is enabled. One of six
 * generic stories is picked at random unless an ending flag selects the good-ending or bad-ending
 * story. In that case the matching achievement is unlocked, and both ending flags are cleared half
 * a second later through TurnOffEndingVariables. The strings use Unity rich text tags for bold,
 * size and italics.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadlineStoryController : MonoBehaviour {

    private int storyPool;
    private string headLine;
    private string story;
    private Text myText;

    private void OnEnable()
    {
        // Max is exclusive, so this gives 0 to 5, the generic story cases.
        storyPool = Random.Range(0, 6);
        myText = GetComponent<Text>();
        if (GameControllerBehavior.goodEnding)
        {
            storyPool = 6;
            // The flags stay set for half a second, so anything reading them in that window still
            // sees the ending; once they are cleared, the next enable falls back to a random
            // story.
            Invoke("TurnOffEndingVariables", 0.5f);
            // Runs on every enable while goodEnding is still set, not only the first one.
            GameControllerBehavior.achievementManager.UnlockAchievement("GoodEnding");

        }
        // Checked after the good ending, so if both flags are set the bad ending's story 7 wins,
        // though both achievements get unlocked.
        if (GameControllerBehavior.badEnding)
        {
            storyPool = 7;
            Invoke("TurnOffEndingVariables", 0.5f);
            GameControllerBehavior.achievementManager.UnlockAchievement("BadEnding");

        }
        // The value assigned above is always between 0 and 7, so exactly one case sets both
        // headLine and story.
        switch (storyPool)
        {
            // The headline renders bold at size 22 and the continuation line in italics; the tags
            // only take effect while the Text's rich text option is on, otherwise they show
            // literally.
            case 0: headLine = "<b><size=22>SUBMARINE CREW: LOST AT SEA?</size></b>";
                // Long stories are split into concatenated literals whose break points fall
                // mid-word, so the pieces must stay joined without added spaces.
                story = "Another submarine crew has been swallowed up by The Living Infinite this week - as another expedition into its dept" +
                    "hs has resulted in a disappearance. What is happening to these crews down there? Despite this, more expeditions are" +
                    " being scheduled, as people around the world race to discover what lies at the bottom of the infamous undersea tren" +
                    "ch. \n <i>Continued on Page 2.</i>";
                break;
            case 1: headLine = "<b><size=22>SUBMARINE CREW REMAINS FOUND ASHORE</size></b>";
                story = "Another submarine crew has been swallowed up by The Living Infinite this week - as another expedition into its dept" +
                    "hs has resulted in the crew's dead bodies floating ashore, along with various debris. What is happening to these cre" +
                    "ws down there? Despite this, more expeditions are being scheduled, as people around the world race to discover what l" +
                    "ies at the bottom of the infamous undersea trench. \n <i>Continued on Page 2.</i>";
                break;
            case 2:
                headLine = "<b><size=22>SUBMARINE PARTS FOUND ASHORE</size></b>";
                story = "Another submarine crew has been swallowed up by The Living Infinite this week - as another expedition into its d" +
                    "epths has resulted in scattered submarine debris floating ashore. What is happening to these crews down there? Desp" +
                    "ite this, more expeditions are being scheduled, as people around the world race to discover what lies at the bottom" +
                    " of the infamous undersea trench. \n <i>Continued on Page 2.</i>";
                break;
            case 3:
                headLine = "<b><size=22>SUBMARINE CREW GONE MISSING</size></b>";
                story = "Another submarine crew has been swallowed up by The Living Infinite this week - as another expedition into its d" +
                    "epths has resulted in a disappearance. What is happening to these crews down there? Despite this, more expeditions" +
                    " are being scheduled, as people around the world race to discover what lies at the bottom of the infamous undersea" +
                    " trench. \n <i>Continued on Page 2.</i>";
                break;
            case 4:
                headLine = "<b><size=22>SUBMARINE CREW: WHERE ARE THEY?</size></b>";
                story = "Another submarine crew has been swallowed up by The Living Infinite this week - as another expedition into its d" +
                    "epths has resulted in a disappearance. What is happening to these crews down there? Despite this, more expeditions" +
                    " are being scheduled, as people around the world race to discover what lies at the bottom of the infamous undersea" +
                    " trench. \n <i>Continued on Page 2.</i>";
                break;
            case 5:
                headLine = "<b><size=22>SUBMARINE CREW TAKEN BY LIVING INFINITE</size></b>";
                story = "Another submarine crew has been swallowed up by The Living Infinite this week - as another expedition into its d" +
                    "epths has resulted in a disappearance. What is happening to these crews down there? Despite this, more expeditions" +
                    " are being scheduled, as people around the world race to discover what lies at the bottom of the infamous undersea" +
                    " trench. \n <i>Continued on Page 2.</i>";
                break;
            case 6:
                headLine = "<b><size=22>'CRISIS AVERTED' CLAIMS TIME TRAVELER</size></b>";
                story = "The Time Traveler returned this week to assure the press that an interdimensional crisis had apparently been aver" +
                    "ted, and that 'those idiot submariners' are somehow responsible, in spite of their 'their idiocy.' The Time Traveler" +
                    " further warned that this is not to be mentioned to any other timeline. \n <i>Continued on Page 2.</i>";
                break;
            case 7:
                headLine = "<b><size=22>THE END IS HERE. ALL HAIL THE ANCIENT ONE.</size></b>";
                story = "The world's eyes were opened this week as the cosmos suddenly spoke to our skulls. All hail the Ancient One. May" +
                    " the Ancient One bring our pathetic planet the destruction it so deserves. We shall burn in the moon's glory. OH GL" +
                    "ORIOUS MOON GRANT US YOUR DESTRUCTIVE WISDOM. LET US JOIN THE ANCIENT ONE IN ITS HOLY SPLENDOR. \n <i>Continued on Pag" +
                    "e 2.</i>";
                break;

        }
        // A newline plus two spaces separates the headline from the story, putting the story on
        // its own slightly indented line.
        myText.text = headLine + "\n  " + story;
    }
    /// <summary>
    /// Public and invoked by name, so renaming it breaks the two delayed calls above without a
    /// compile error; it resets both static flags for the next game.
    /// </summary>
    public void TurnOffEndingVariables()
    {
        GameControllerBehavior.badEnding = false;
        GameControllerBehavior.goodEnding = false;

    }
    void  Update () {
	
	}
}
