/*
 * Plays the intro video once per session over the menu. While it plays, every enabled UI Image and
 * Text is hidden. Once the video ends and fades out, or a key skips it, the hidden UI is shown
 * again and menu music starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Video;
using UnityEngine.UI;

public class IntroCutscenePlayer : MonoBehaviour {
    public VideoPlayer vPlayer;

    /// <summary>
    /// Static, so it survives reloading the scene. Returning to the menu shows the UI right away
    /// with the video layer transparent.
    /// </summary>
    public static bool playedVideo = false;

    List<Image> disabledUI = new List<Image>();
    List<Text> disabledText = new List<Text>();

    void Awake() {
        // Prepared in Awake, so loading can start before Start calls Play.
        vPlayer.Prepare();
    }

    void Start() {

        if (!playedVideo) {
            StartCoroutine(PlayVideo());
        }
        else {
            vPlayer.targetCameraAlpha = 0f;
        }
    }

    void Update() {
        // Pressing any key skips the video at once, with no fade, and restores the same UI the
        // coroutine would.
        if (Input.anyKey && vPlayer.isPlaying) {
            vPlayer.Stop();
            vPlayer.targetCameraAlpha = 0f;

            foreach (Image image in disabledUI) {
                image.enabled = true;
            }

            foreach (Text text in disabledText) {
                text.enabled = true;
            }

            var menuMusicMan = FindObjectOfType<MenuMusicManagerBehavior>();
            if (menuMusicMan != null) {
                menuMusicMan.StartMusic();
            }
        }
    }

    IEnumerator PlayVideo() {
        playedVideo = true;
            
        vPlayer.targetCameraAlpha = 1f;

        var uiImages = FindObjectsOfType<Image>();
        disabledUI = new List<Image>();

        // Only elements that were enabled are recorded, so restoring does not turn on UI that was
        // meant to stay hidden.
        foreach (Image image in uiImages) {
            if (image.enabled) {
                disabledUI.Add(image);
                image.enabled = false;
            }
        }

        var texts = FindObjectsOfType<Text>();
        disabledText = new List<Text>();

        foreach (Text text in texts) {
            if (text.enabled) {
                disabledText.Add(text);
                text.enabled = false;
            }
        }

        vPlayer.Play();

        // Gives playback a second to start before the loop below treats "not playing" as finished.
        yield return new WaitForSeconds(1f);

        while (vPlayer.isPlaying) {
            yield return null;
        }

        while (vPlayer.targetCameraAlpha > 0f) {
            // Lowers alpha by 0.01 each frame, so going from 1 to 0 takes about 100 frames.
            vPlayer.targetCameraAlpha -= 0.01f;
            yield return null;
        }
        vPlayer.targetCameraAlpha = 0f;
        vPlayer.Stop();

        foreach (Image image in disabledUI) {
            image.enabled = true;
        }

        foreach (Text text in disabledText) {
            text.enabled = true;
        }

        var menuMusicMan = FindObjectOfType<MenuMusicManagerBehavior>();
        if (menuMusicMan != null) {
            menuMusicMan.StartMusic();
        }
    }
}
