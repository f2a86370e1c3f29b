using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Used to display a string in the Techlog region on the UI for a specified number of frames.
///
/// Uses the public method SetDisplayString to assign the static variable so that other classes can call TechLogCanvasBehavior.SetDisplayString(op, numFrames) to
/// easily display a string on the tech log for a certain number of frames without worrying about a number of details in how
/// the TechLogCanvasBehavior class actually functions.
/// </summary>
public class TechLogCanvasBehavior : MonoBehaviour
{
    public static TechLogCanvasBehavior singleton;

    public Text textComponent;
    public Image imageComponent;
    public Image imageComponent2;

    public static int framesToDisplayString = 0;

    public static string displayString = string.Empty;

    void Awake()
    {
        // A second instance destroys itself, so only the first persists across scene loads.
        if (singleton != null)
        {
            Destroy(gameObject);
        }
        else
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void LateUpdate()
    {
        // The counter drops by one each frame while showing. Zero or below hides the text and both
        // images.
        if (framesToDisplayString <= 0)
        {
            textComponent.enabled = false;
            imageComponent.enabled = false;
            imageComponent2.enabled = false;
        }
        else
        {
            // With a count of 3, the message shows on three LateUpdates and hides on the fourth.
            framesToDisplayString -= 1;
            textComponent.enabled = true;
            imageComponent.enabled = true;
            imageComponent2.enabled = true;
            textComponent.text = displayString;
        }
    }

    private void ResetDisplayString()
    {
        displayString = "";
    }

    /// <summary>
    /// This only writes static fields, so it works with no instance present, and a later call
    /// replaces the current message and count. A count of zero or less hides it on the next
    /// LateUpdate.
    /// </summary>
    public static void SetDisplayString(string newDisplayString, int numFramesToDisplayMessage)
    {
        try
        {
            displayString = newDisplayString;
            framesToDisplayString = numFramesToDisplayMessage;
        }
        catch (System.Exception)
        {
            Debug.LogError("Threw an exception when attempting to run SetDisplayString in TechLogCanvasBehavior.");
        }
    }
}
