/*
 * A chat entry that destroys itself timeBeforeDelete seconds after Start. On request it swaps its
 * text to normalFont by fading the text out, changing the font, and fading the text back in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageDelete : MonoBehaviour
{
    public PlayerNetworking.ChatMessageType myMessageType = PlayerNetworking.ChatMessageType.PLAYER;
    public float timeBeforeDelete = 15f;
    public Font normalFont;
    public float translateSpeed = 2f;

    private Text myText;
    private bool isTranslating;

    void Start()
    {
        myText = GetComponentInChildren<Text>();
        Destroy(gameObject, timeBeforeDelete);
    }

    public void TranslateText()
    {
        // Skips the call when a fade is already running or the font already matches, so repeated
        // calls start at most one fade.
        if (myText != null && !isTranslating && normalFont != null && myText.font != normalFont)
        {
            StartCoroutine(TranslateMessageText());
        }
    }

    IEnumerator TranslateMessageText()
    {
        isTranslating = true;
        while (myText.color.a > 0.05f)
        {
            // Lerping by deltaTime times speed eases toward the target without reaching it, so
            // each loop ends at a threshold, 0.05 or 0.99, rather than at exactly 0 or 1.
            float desiredAlpha = Mathf.Lerp(myText.color.a, 0f, Time.deltaTime * translateSpeed);
            myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, desiredAlpha);

            yield return null;
        }

        myText.font = normalFont;

        while (myText.color.a < 0.99f)
        {
            float desiredAlpha = Mathf.Lerp(myText.color.a, 1f, Time.deltaTime * translateSpeed);
            myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, desiredAlpha);

            yield return null;
        }

        isTranslating = false;
    }
}
