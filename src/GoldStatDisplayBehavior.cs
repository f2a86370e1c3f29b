/*
 * Shows the saved gold total in this object's Text: Start loads stat data first, then Update
 * refreshes the number every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldStatDisplayBehavior : MonoBehaviour
{
    Text myText;

    // Use this for initialization
    void Start()
    {
        GlobalStats.LoadStatData();
        myText = GetComponent<Text>();
        myText.text = GlobalStats.globalGold.ToString();
    }

    void Update()
    {
        myText.text = GlobalStats.globalGold.ToString();
    }
}
