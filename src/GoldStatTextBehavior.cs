/*
 * Writes GoldControllerBehavior's gold total into this object's Text once, in Start, with no later
 * updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldStatTextBehavior : MonoBehaviour
{
    Text myText;

    // Use this for initialization
    void Start()
    {
        myText = GetComponent<Text>();
        myText.text = "TOTAL STASH of " + GoldControllerBehavior.gold + " Gold.";
    }
}
