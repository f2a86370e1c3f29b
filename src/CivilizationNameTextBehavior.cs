/*
 * Shows an NPC's synced name in a font chosen by that NPC's chat message type. Start picks the
 * font, and Update copies the name from the linked dialog every frame. TranslateText can later run
 * a coroutine that fades the text out, switches to the normal font and fades it back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CivilizationNameTextBehavior : MonoBehaviour
{
    public Font normalFont;
    public Font atlanteanFont;
    public Font odobenianFont;
    public Font pirateFont;
    public Font lampreyFont;
    public Font barnacleFont;
    public Font tikiFont;
    public Font jellyFont;
    public Font gigerFont;
    public Font egyptianFont;
    public Font scholarFont;

    /// <summary>
    /// Read from the dialog component in Start, overwriting this default.
    /// </summary>
    private PlayerNetworking.ChatMessageType fontType = PlayerNetworking.ChatMessageType.ATLANTEAN;

    public CivilizationDialog dialogueComponent;

    private Text myText;

    /// <summary>
    /// Set while the fade coroutine runs, so TranslateText cannot start a second copy.
    /// </summary>
    private bool isTranslating;
    public bool translated;

    public float translateSpeed = 2f;
	
	// Use this for initialization
	void Start ()
    {
        myText = GetComponent<Text>();
        // The linked dialog component must be assigned before Start, because its message type is
        // read here.
        fontType = dialogueComponent.myMessageType;

        switch (fontType)
        {
        // Message types shown in the normal font are marked translated at once, so TranslateText
        // never starts a fade for them.
        case PlayerNetworking.ChatMessageType.PLAYER:
            {
                myText.font = normalFont;
                translated = true;
                break;
            }
        case PlayerNetworking.ChatMessageType.BOT:
            myText.font = normalFont;
            translated = true;
            break;
        case PlayerNetworking.ChatMessageType.NPC:
            {
                myText.font = normalFont;
                translated = true;
                break;
            }
        case PlayerNetworking.ChatMessageType.TIMETRAVELER:
            {
                myText.font = normalFont;
                translated = true;
                break;
            }
        case PlayerNetworking.ChatMessageType.ATLANTEAN:
            myText.font = atlanteanFont;
            break;
        case PlayerNetworking.ChatMessageType.ODOBENIAN:
            myText.font = odobenianFont;
            break;
        case PlayerNetworking.ChatMessageType.GHOSTPIRATE:
            myText.font = pirateFont;
            break;
        case PlayerNetworking.ChatMessageType.LAMPREY:
            myText.font = lampreyFont;
            break;
        case PlayerNetworking.ChatMessageType.BARNACLE:
            myText.font = barnacleFont;
            break;
        case PlayerNetworking.ChatMessageType.TIKI:
            myText.font = tikiFont;
            break;
        case PlayerNetworking.ChatMessageType.AURELIAN:
            myText.font = jellyFont;
            break;
        case PlayerNetworking.ChatMessageType.GIGER:
            myText.font = gigerFont;
            break;
        case PlayerNetworking.ChatMessageType.EGYPTIAN:
            myText.font = egyptianFont;
            break;
        case PlayerNetworking.ChatMessageType.SCHOLAR:
            myText.font = scholarFont;
            break;
        // Any other type keeps the Text's existing font and stays untranslated.
        default:
            break;
        }
    }

    public void TranslateText()
    {
        // Only starts once Start has cached the Text, and only if no fade is running and the text
        // is not yet translated.
        if (myText != null && !isTranslating && !translated)
        {
            StartCoroutine(TranslatenameText());
        }
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (myText != null && dialogueComponent != null)
        {
            // Copied every frame because the name is a SyncVar that may arrive after Start.
            myText.text = dialogueComponent.myName;
        }
    }

    IEnumerator TranslatenameText()
    {
        isTranslating = true;
        // Each frame removes a fraction of the alpha left, so alpha never reaches zero exactly and
        // the loop stops below 0.05; at speed 2 and 60 fps, alpha shrinks about 3.3% per frame.
        while (myText.color.a > 0.05f)
        {
            float desiredAlpha = Mathf.Lerp(myText.color.a, 0f, Time.deltaTime * translateSpeed);
            myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, desiredAlpha);

            yield return null;
        }

        // The font swap happens while the text is nearly invisible.
        myText.font = normalFont;

        // Same approach toward full alpha, ending once alpha is above 0.99.
        while (myText.color.a < 0.99f)
        {
            float desiredAlpha = Mathf.Lerp(myText.color.a, 1f, Time.deltaTime * translateSpeed);
            myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, desiredAlpha);

            yield return null;
        }

        translated = true;
        isTranslating = false;
    }
}
