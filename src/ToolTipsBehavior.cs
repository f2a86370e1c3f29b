/*
 * Shows one control-hint panel at a time and fades it. A Show call swaps the active panel, cancels
 * any fade in progress, fades the panel in, and schedules a fade-out after screenTime seconds that
 * deactivates it. The Show methods share the same steps and differ only in which panel becomes
 * currentObject. Fades step alpha by a fixed amount per frame through coroutines started by name,
 * which StopPendingFades stops by name. Nothing is shown while OptionsData.toolTips is off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class ToolTipsBehavior : MonoBehaviour
{
    /// <summary>
    /// Refilled from currentObject at the start of each fade; the first Image and first Text drive
    /// the loop conditions.
    /// </summary>
    Image[] mySprites;
    Text[] myTexts;

    /// <summary>
    /// Alpha change per frame, not per second: 0.01 takes about 100 frames for a full fade, so
    /// duration depends on frame rate.
    /// </summary>
    public float disappearRate = 0.01f;
    public float reappearRate = 0.01f;

    public GameObject basicControls;
    public GameObject drivingControls;
    public GameObject weaponControls;
    public GameObject periscopePrompt;
    public GameObject interactPrompt;
    public GameObject commandPrompt;
    public GameObject revivePrompt;
    public GameObject itemPrompt;
    public GameObject itemSwapPrompt;
    /// <summary>
    /// Panel being shown or fading; the fades read it when they start, and Disappear deactivates it
    /// when done.
    /// </summary>
    private GameObject currentObject;

    /// <summary>
    /// Zeroes alpha on every child Image and Text so the first Reappear fades in from transparent,
    /// then deactivates all panels, so every panel field must be assigned.
    /// </summary>
    void Start()
    {
        mySprites = GetComponentsInChildren<Image>();
        myTexts = GetComponentsInChildren<Text>();

        foreach (Image spr in mySprites)
        {
            Color newColor = spr.color;
            newColor.a = 0;
            spr.color = newColor;
        }

        foreach (Text txt in myTexts)
        {
            Color newColor = txt.color;
            newColor.a = 0;
            txt.color = newColor;
        }

        basicControls.SetActive(false);
        drivingControls.SetActive(false);
        weaponControls.SetActive(false);
        periscopePrompt.SetActive(false);
        interactPrompt.SetActive(false);
        commandPrompt.SetActive(false);
        revivePrompt.SetActive(false);
        itemPrompt.SetActive(false);
        itemSwapPrompt.SetActive(false);
    }

    void Update()
    {
    }

    /// <summary>
    /// The old panel is hidden at once without fading. StopPendingFades stops any Disappear still
    /// running, which would otherwise deactivate the new currentObject when it finished. It also
    /// cancels an earlier pending StartDisappear, so screenTime restarts.
    /// </summary>
    public void ShowBasicPrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = basicControls;
            currentObject.SetActive(true);
            StopPendingFades();

            // Alpha is not reset here, so the fade-in starts from the panel's current alpha, e.g.
            // 0 after Start or after a finished Disappear.
            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowDrivingPrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = drivingControls;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowWeaponsPrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = weaponControls;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowPeriscopePrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = periscopePrompt;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowInteractPrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = interactPrompt;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowCommandPrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = commandPrompt;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowRevivePrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = revivePrompt;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowItemUsePrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = itemPrompt;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    public void ShowItemSwapPrompt(float screenTime)
    {
        if (OptionsData.toolTips)
        {
            if (currentObject != null)
            {
                currentObject.SetActive(false);
            }

            currentObject = itemSwapPrompt;
            currentObject.SetActive(true);
            StopPendingFades();

            StartCoroutine("Reappear");
            Invoke("StartDisappear", screenTime);
        }
    }

    /// <summary>
    /// Invoke calls a method by name after a delay, so this wrapper is what lets the scheduled
    /// fade-out start the Disappear coroutine.
    /// </summary>
    public void StartDisappear()
    {
        StartCoroutine("Disappear");
    }

    /// <summary>
    /// StopCoroutine with a string stops only coroutines started with that same string, which is
    /// why every fade is started by name.
    /// </summary>
    private void StopPendingFades()
    {
        CancelInvoke("StartDisappear");
        StopCoroutine("Disappear");
        StopCoroutine("Reappear");
    }

    /// <summary>
    /// Lowers every Image and Text alike until the first Image's alpha reaches 0 or below, then
    /// deactivates the panel; currentObject must contain at least one Image. With rate 0.03 from 1,
    /// alpha ends near -0.02 after 34 frames.
    /// </summary>
    IEnumerator Disappear()
    {
        mySprites = currentObject.GetComponentsInChildren<Image>();
        myTexts = currentObject.GetComponentsInChildren<Text>();

        while (mySprites[0].color.a > 0)
        {
            foreach (Image spr in mySprites)
            {
                Color newColor = spr.color;
                newColor.a -= disappearRate;
                spr.color = newColor;
            }

            foreach (Text txt in myTexts)
            {
                Color newColor = txt.color;
                newColor.a -= disappearRate;
                txt.color = newColor;
            }

            yield return null;
        }

        currentObject.SetActive(false);
    }

    /// <summary>
    /// Fades Images first and only then Texts, so the text appears after its icons; each loop stops
    /// at alpha 1 or more and needs at least one Image and one Text under currentObject.
    /// </summary>
    IEnumerator Reappear()
    {
        mySprites = currentObject.GetComponentsInChildren<Image>();

        while (mySprites[0].color.a < 1)
        {
            foreach (Image spr in mySprites)
            {
                Color newColor = spr.color;
                newColor.a += reappearRate;
                spr.color = newColor;
            }

            yield return null;
        }

        myTexts = currentObject.GetComponentsInChildren<Text>();

        while (myTexts[0].color.a < 1)
        {
            foreach (Text txt in myTexts)
            {
                Color newColor = txt.color;
                newColor.a += reappearRate;
                txt.color = newColor;
            }

            yield return null;
        }
    }
}
