using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

//Can be used for Network Text later on for things like Names?
/// <summary>
/// Not currently used but present for text networking. Assign to be used on network lobby.
/// </summary>
public class TextNetworking : NetworkBehaviour
{
    [SyncVar]
    public string thisText;

    private Text myText;

    public void SetThisText(string val)
    {
        thisText = val;
        myText.text = thisText;
    }

    private void Awake()
    {
        // SetThisText relies on this Text component, so it needs one on the same object.
        myText = GetComponent<Text>();
        if (GameControllerBehavior.chatField != null)
        {
            // Each instance attaches itself under the chat field when created.
            transform.SetParent(GameControllerBehavior.chatField.transform);
        }
        else
        {
            Debug.LogError("Unable to find GameControllerBehavior.chatField when running TextNetworking.Awake()");
        }
    }

    private void Update()
    {
        // The synced value is re-applied every frame, so the displayed text follows SyncVar
        // changes.
        SetThisText(thisText);
    }
}
