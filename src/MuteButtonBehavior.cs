/*
 * Mute button handler that toggles voice chat muting for an assigned player and shows the muted
 * icon to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButtonBehavior : MonoBehaviour
{
    public GameObject myPlayer;
    public Image mutedIcon;

    public void MutePlayer()
    {
        if (myPlayer == null)
        {
            Debug.LogError("GameObject myPlayer was null when running MuteButtonBehavior.MutePlayer()");
            return;
        }

        VoiceChatBehavior voiceChat = myPlayer.GetComponent<VoiceChatBehavior>();
        if (voiceChat == null)
        {
            Debug.LogError("VoiceChatBehavior voiceChat was null when running MuteButtonBehavior.MutePlayer()");
            return;
        }

        // Each press flips the state, so two presses unmute; the icon follows the new value when
        // there is one.
        voiceChat.muted = !voiceChat.muted;

        if (mutedIcon != null)
        {
            mutedIcon.enabled = voiceChat.muted;
        }
    }
}
