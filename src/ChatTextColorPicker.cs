/*
 * Gives each sender id a fixed text color from possibleColors, assigned in first-seen order. The
 * colors live in a static map shared by all instances until ClearAllStatics clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatTextColorPicker : MonoBehaviour
{
    private static Dictionary<int, Color> colorsBySender = new Dictionary<int, Color>();

    public Color[] possibleColors;

    public void SetColor(int objId)
    {
        Text myText = GetComponent<Text>();
        if (myText == null)
        {
            Debug.LogError("Text myText was null when running ChatTextColorPicker.SetColor()");
            return;
        }

        if (possibleColors == null || possibleColors.Length == 0)
        {
            return;
        }

        Color senderColor;
        if (!colorsBySender.TryGetValue(objId, out senderColor))
        {
            // The index is the number of known senders modulo the palette size: with three colors,
            // the fourth sender gets the first color again.
            senderColor = possibleColors[colorsBySender.Count % possibleColors.Length];
            colorsBySender.Add(objId, senderColor);
        }

        myText.color = senderColor;
    }

    public static void ClearAllStatics()
    {
        colorsBySender.Clear();
    }
}
