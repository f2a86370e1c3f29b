using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardEntryBehavior : MonoBehaviour {

    Text myText;
    public int globalRank;
    public string mySteamName;
    public int myDepth;
    private RectTransform parentRect;

    private void Awake() {
        myText = GetComponent<Text>();
        parentRect = GetComponent<RectTransform>();
    }

    public void SetLeaderboardEntryData(int rank, string steamName, int depth) {
        this.globalRank = rank;
        this.mySteamName = steamName;
        this.myDepth = depth;

        SetMyText();
    }

    void SetMyText() {
        myText.text = globalRank.ToString() + ". " + mySteamName;

        // Leaves room for the depth digits; a prefix already this long gets no dots.
        int numDots = 65 - myDepth.ToString().Length;
        while(myText.text.Length < numDots) {
            myText.text += ".";
        }

        myText.text += myDepth.ToString();
    }
}
