/*
 * Shows the host's submarine stopwatch as minutes:seconds:milliseconds, but only while the static
 * showTimer flag is set and the local player is the server; otherwise the text is hidden. The
 * object deactivates itself on game over, and OnDestroy clears showTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerCanvasBehavior : MonoBehaviour
{
    public Text timerText;


    [SerializeField]
    public static bool showTimer = false;

    void Start()
    {
        NetworkManagerBehavior.OnGameOver += DisableSelfOnGameOver;
    }

    void OnDestroy()
    {
        // Resets the static flag so it does not carry over to a later timer instance.
        showTimer = false;
        NetworkManagerBehavior.OnGameOver -= DisableSelfOnGameOver;
    }

    void DisableSelfOnGameOver()
    {
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (showTimer && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            timerText.gameObject.SetActive(true);
            SubStats stats = GameControllerBehavior.subStats;
            if (stats != null)
            {
                // Folds hours and days into the minute count. For example, 1 h 2 min 5 s 7 ms is
                // shown as "62:5:7".
                int minutes = (stats.hostStopwatch.Elapsed.Minutes) + (stats.hostStopwatch.Elapsed.Hours * 60) + (stats.hostStopwatch.Elapsed.Days * 60 * 24);
                int seconds = stats.hostStopwatch.Elapsed.Seconds;
                int milliseconds = stats.hostStopwatch.Elapsed.Milliseconds;
                string timeText = minutes.ToString() + ":" + seconds.ToString() + ":" + milliseconds.ToString();
                timerText.text = timeText;
            }
        }
        else
            timerText.gameObject.SetActive(false);
    }
}
