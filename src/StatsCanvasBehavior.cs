/*
 * Fills up to four end-of-game obituary panels from the PlayerStats objects found in the scene,
 * and handles the click that closes this canvas. Awake wraps each panel in an Obituary that looks
 * up its named Text children once. SetObituaryProperties then hides the panels beyond the player
 * count and writes a name, a random title and five stat lines into the panel matching each stats
 * object's index. ClickToContinue closes the curtains, and ClickToContinueFunction later shows the
 * restart canvas, reopens the curtains and deactivates this canvas.
 */
using UnityEngine;

public partial class StatsCanvasBehavior : MonoBehaviour
{
    /// <summary>
    /// Needs children named PlayerName, GoofyTitle and Stats1 to Stats5 under the panel it is
    /// given.
    /// </summary>
    private class Obituary
    {
        private UnityEngine.UI.Text PlayerName;
        private UnityEngine.UI.Text Title;
        private UnityEngine.UI.Text stat1;
        private UnityEngine.UI.Text stat2;
        private UnityEngine.UI.Text stat3;
        private UnityEngine.UI.Text stat4;
        private UnityEngine.UI.Text stat5;

        public Obituary(GameObject g)
        {
            if (g != null)
            {
                PlayerName = g.transform.Find("PlayerName").GetComponent<UnityEngine.UI.Text>();
                Title = g.transform.Find("GoofyTitle").GetComponent<UnityEngine.UI.Text>();
                stat1 = g.transform.Find("Stats1").GetComponent<UnityEngine.UI.Text>();
                stat2 = g.transform.Find("Stats2").GetComponent<UnityEngine.UI.Text>();
                stat3 = g.transform.Find("Stats3").GetComponent<UnityEngine.UI.Text>();
                stat4 = g.transform.Find("Stats4").GetComponent<UnityEngine.UI.Text>();
                stat5 = g.transform.Find("Stats5").GetComponent<UnityEngine.UI.Text>();
            }
            else
            {
                Debug.LogError("WARNING: trying to initialize Obituary object with a null object. Likely a missing reference.");
            }
        }

        public void SetName(string name)
        {
            PlayerName.text = name;
        }

        public void SetTitle(string title)
        {
            Title.text = title;
        }

        public void SetStat1(string stat)
        {
            stat1.text = stat;
        }

        public void SetStat2(string stat)
        {
            stat2.text = stat;
        }

        public void SetStat3(string stat)
        {
            stat3.text = stat;
        }

        public void SetStat4(string stat)
        {
            stat4.text = stat;
        }

        public void SetStat5(string stat)
        {
            stat5.text = stat;
        }
    }

    Obituary ob1;
    Obituary ob2;
    Obituary ob3;
    Obituary ob4;
    public string[] randomTitles;
    public GameObject obituary1;
    public GameObject obituary2;
    public GameObject obituary3;
    public GameObject obituary4;
    public GameObject curtains;
    public GameObject myRestartCanvas;


    private void Awake()
    {
        ob1 = new Obituary(obituary1);
        ob2 = new Obituary(obituary2);
        ob3 = new Obituary(obituary3);
        ob4 = new Obituary(obituary4);
    }

    // Use this for initialization
    void Start()
    {
       
    }

    public void ClickToContinue()
    {
        // ClickToContinueFunction runs 1 s after the curtains are told to close.
        Invoke("ClickToContinueFunction", 1f);
        curtains.GetComponent<Animator>().SetBool("open", false);
    }

    public void ClickToContinueFunction()
    {
        myRestartCanvas.SetActive(true);
        curtains.GetComponent<Animator>().SetBool("open", true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts PlayerStats objects to hide the unused panels: with 2 players, panels 3 and 4 are
    /// turned off, and with 4 or more all stay shown. Stats are then written in the order
    /// FindObjectsOfType returns them.
    /// </summary>
    public void SetObituaryProperties()
    {
        //Temporarily hide certain obituaries if we're not in a multiplayer game, and not the right number of players
        switch (FindObjectsOfType(typeof(PlayerStats)).Length)
        {
            case 1: obituary2.SetActive(false);
                    obituary3.SetActive(false);
                    obituary4.SetActive(false);
                    break;
            case 2: obituary3.SetActive(false);
                    obituary4.SetActive(false);
                    break;
            case 3: obituary4.SetActive(false);
                    break;
            default: break;
        }

        PlayerStats[] stats = GetStats();
        
        for (int i = 0; i < stats.Length; i++)
        {
            SetObituaryStats(i, stats[i]);
        }
    }

    /// <summary>
    /// Maps a stats index to a panel; indices past 3 only log a warning, so a fifth player gets no
    /// obituary.
    /// </summary>
    private void SetObituaryStats(int i, PlayerStats stats)
    {
        switch (i)
        {
            case 0: SetObituaryStats(ob1, stats);
                    break;
            case 1: SetObituaryStats(ob2, stats);
                    break;
            case 2: SetObituaryStats(ob3, stats);
                    break;
            case 3: SetObituaryStats(ob4, stats);
                    break;
            default: Debug.LogWarning("Trying to set obituary stats for a player index out of range. Player index: " + i);
                    break;
        }
    }

    private void SetObituaryStats(Obituary ob, PlayerStats stats)
    {
        if(stats == null)
        {
            return;
        }

        ob.SetName(stats.player_name);
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // Length - 1.
        ob.SetTitle(randomTitles[UnityEngine.Random.Range(0,randomTitles.Length)]);
        // Stats do not go into slots in field order: deaths go to Stats1, healing to Stats2,
        // revivals to Stats3, damage to Stats4 and torpedoes to Stats5.
        ob.SetStat4("Damage Dealt: " + stats.damage);
        ob.SetStat3("Players Revived: " + stats.revivals);
        ob.SetStat1("Deaths: " + stats.deaths);
        ob.SetStat5("Torpedoes Loaded: " + stats.torpedoes);
        ob.SetStat2("Was Healed:" + stats.healing);
    }

    private PlayerStats[] GetStats()
    {
        return FindObjectsOfType(typeof(PlayerStats)) as PlayerStats[];
    }
}
