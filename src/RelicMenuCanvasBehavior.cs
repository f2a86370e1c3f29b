/*
 * Controls the relic menu scene. It looks up the curtains and two popups by name, hides the
 * popups, and opens or closes each one on request. The back button closes the curtains, clears the
 * tech log text and loads PlayMenu one second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class RelicMenuCanvasBehavior : MonoBehaviour {
    private GameObject curtains;
    public GameObject relicPopupWindow;
    private GameObject bottlePopupWindow;

    void Start()
    {
        // GameObject.Find only returns active objects, so both popups must be active when the
        // scene starts; they are hidden right after.
        curtains = GameObject.Find("Curtains");
        relicPopupWindow = GameObject.Find("RelicInfoPopup");
        bottlePopupWindow = GameObject.Find("BottlesInfoPopup");

        relicPopupWindow.SetActive(false);
        bottlePopupWindow.SetActive(false);
    }

    public void OpenBottlePopup()
    {
        bottlePopupWindow.SetActive(true);
    }

    public void CloseBottlePopup()
    {
        bottlePopupWindow.SetActive(false);
    }

    public void OpenRelicPopup()
    {
        relicPopupWindow.SetActive(true);
    }

    public void CloseRelicPopup()
    {
        relicPopupWindow.SetActive(false);
    }

    public void BackButton()         //For the Menu Button to Play Menu
    {
		Debug.Log ("Back button pressed");

        curtains.GetComponent<Animator>().SetBool("open", false);

        // The one-second delay lets the curtain close before PlayMenu loads.
        Invoke("BackButtonFunction", 1);

        TechLogCanvasBehavior.SetDisplayString(string.Empty, 1);
	}

    public void BackButtonFunction()
    {
        Debug.Log("BackButtonFunction ran");

        SceneManager.LoadScene("PlayMenu");
    }
}
