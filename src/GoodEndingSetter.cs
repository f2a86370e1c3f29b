/*
 * In Awake, registers itself with GameControllerBehavior so that the ending video player and its
 * audio can be reached there.
 */
using UnityEngine;
using UnityEngine.Video;

public class GoodEndingSetter : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public AudioSource videoAudio;

    // Use this for initialization
    void Awake()
    {
        GameControllerBehavior.goodEndingVideoPlayer = this;
    }
}
