/*
 * Toggles a chat input field with Enter. The first press shows the field, and the second hides and
 * clears it and sends its text to the local player object as a ChatMessageSend message. Escape
 * while chatting hides and clears the field without sending. The static isChatting flag exposes
 * this state to other code and is reset on disable and by ClearAllStatics.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatBoxSwitch : MonoBehaviour
{
    public static bool isChatting;

    public InputField chatInputField;

    void Start()
    {
        if (chatInputField != null)
        {
            // The field starts hidden, so the first Enter press opens it.
            chatInputField.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("InputField chatInputField was null when running ChatBoxSwitch.Start()");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (!isChatting)
            {
                isChatting = true;
                if (chatInputField != null)
                {
                    chatInputField.gameObject.SetActive(true);
                }
            }
            else
            {
                isChatting = false;
                if (chatInputField != null)
                {
                    string message = chatInputField.text;
                    chatInputField.text = string.Empty;
                    chatInputField.gameObject.SetActive(false);

                    // Trim is used only for the check: whitespace-only text is dropped, and a real
                    // message is sent with its spaces intact.
                    if (!string.IsNullOrEmpty(message.Trim()) && NetworkManagerBehavior.myLocalPlayer != null)
                    {
                        NetworkManagerBehavior.myLocalPlayer.SendMessage("ChatMessageSend", message);
                    }
                }
            }
        }
        else if (isChatting && Input.GetKeyDown(KeyCode.Escape))
        {
            isChatting = false;
            if (chatInputField != null)
            {
                chatInputField.text = string.Empty;
                chatInputField.gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        // Resetting here keeps the shared flag from staying true if this object is disabled
        // mid-chat.
        isChatting = false;
    }

    public static void ClearAllStatics()
    {
        isChatting = false;
    }
}
