/*
 * Drives the host's custom-game options panel. Each UI callback writes its value into the shared
 * GameSessionOptions held by GameControllerBehavior, and some also mirror it into static fields on
 * GameSessionOptions. OnEnable starts a coroutine that waits for the local player's networking
 * object and the session options, then records whether this instance is the server. Update uses
 * that flag and awakened mode to re-apply which controls can be used, every frame. The slider
 * callbacks rely on the order of interactableElements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class CustomGameOptionsPanelBehavior : MonoBehaviour {
    public Toggle toggle;
    public Toggle midgameToggle;
    public Toggle botPlayerToggle;
    public Toggle safeDynamiteToggle;
    public Toggle startWithBackpacksToggle;
    /// <summary>
    /// Entries 0 to 3 must be the fuel, ammo, health and hull sliders, each with a child Text,
    /// because those callbacks index the list directly.
    /// </summary>
    public List<GameObject> interactableElements = new List<GameObject>();
    /// <summary>
    /// Stays false until DetermineIfServer finishes and is only ever set to true, so in earlier
    /// frames Update treats this instance as a client.
    /// </summary>
    private bool isServerOrig;
    private void OnEnable(){
        StartCoroutine(DetermineIfServer());
    }


    private void Update() {
        // for each object in interactable elements:
        foreach (GameObject i in interactableElements) {
            // For a client or in awakened mode this runs once per element and locks every slider.
            // With an empty list, the three toggles are not touched here.
            if (!isServerOrig || GameSessionOptions.awakenedModeStatic) {
                // if it is a slider:
                Slider maybeSlider = i.GetComponent<Slider>();
                if (maybeSlider != null) {
                    maybeSlider.interactable = false;
                }

                // set the custom game toggle to noninteractible:
                toggle.interactable = false;
                midgameToggle.interactable = false;
                botPlayerToggle.interactable = false;
                
            } 
        }

        // This runs after the loop, so for the host it undoes the loop's lock on the midgame and
        // bot toggles. In awakened mode the midgame toggle is locked again below, while the bot
        // toggle stays usable.
        if (isServerOrig) {
            // set the custom game toggle to interactible:
            midgameToggle.interactable = true;
            botPlayerToggle.interactable = true;

            if (!GameSessionOptions.awakenedModeStatic) {
                toggle.interactable = true;
            } else {
                // if you are awake and the custom game toggle is on:
                if (GameControllerBehavior.gameSessionOptions != null && GameControllerBehavior.gameSessionOptions.customGame) {
                    // Turn the toggle off and the custom game setting off:
                    Toggled(false);
                    toggle.isOn = false;
                }
                midgameToggle.interactable = false;
                // Clearing the static flag stops this block from repeating on later frames. The
                // toggle found by the name MidgameJoinToggle is unchecked so the UI matches the
                // setting.
                if (GameSessionOptions.staticAllowMidgameJoining) {
                    GameSessionOptions.staticAllowMidgameJoining = false;
                    GameSessionOptions gso = FindObjectOfType<GameSessionOptions>();
                    gso.NetworkallowMidGameJoining = false;
                    GameObject go = GameObject.Find("MidgameJoinToggle");
                    Toggle t = go.GetComponent<Toggle>();
                    t.isOn = false;

                }
            }

        }
    }

    /// <summary>
    /// Sets every Slider and Toggle in interactableElements to match state, so turning custom game
    /// off greys out all the options. It then publishes state as the session's custom-game flag and
    /// its static copy, and as the lobby status when Steam is initialized.
    /// </summary>
    public void Toggled(bool state) {
        bool interactibilitiy = state;
        foreach (GameObject i in interactableElements) {
            // if it is a slider:
            Slider maybeSlider = i.GetComponent<Slider>();
            if (maybeSlider != null) {
                maybeSlider.interactable = interactibilitiy;
            }
            Toggle maybeToggle = i.GetComponent<Toggle>();
            if (maybeToggle != null) {
                maybeToggle.interactable = interactibilitiy;
            }

        }



        if (GameControllerBehavior.gameSessionOptions != null) {
            GameControllerBehavior.gameSessionOptions.NetworkcustomGame = interactibilitiy;
            GameSessionOptions.customGameStatic = interactibilitiy;
            if (SteamManager.Initialized) {
                TeldavikSteamLobbyAttempt.singleton.ChangeLobbyCustomGameStatus(GameSessionOptions.customGameStatic);
            }
        }

       
    }

    public void MidgameJoinToggle(bool state) {
        if (GameControllerBehavior.gameSessionOptions != null) {
            GameControllerBehavior.gameSessionOptions.NetworkallowMidGameJoining = state;
            // The static copy is read back from the field just written, so both hold the same
            // value.
            GameSessionOptions.staticAllowMidgameJoining = GameControllerBehavior.gameSessionOptions.allowMidGameJoining;
        }
    }

    public void PlayerReplaceBotToggle(bool state) {
        if (GameControllerBehavior.gameSessionOptions != null) {
            // Inverts the current setting and does not read the state argument, so each call flips
            // it.
            GameControllerBehavior.gameSessionOptions.NetworkplayersReplaceBots = !GameControllerBehavior.gameSessionOptions.playersReplaceBots;
            GameSessionOptions.staticPlayersReplaceBots = GameControllerBehavior.gameSessionOptions.playersReplaceBots;
        }
    }

    public void FuelSlider() {
        GameObject g = interactableElements[0];
        var slider = g.GetComponent<Slider>();
        Text b = g.GetComponentInChildren<Text>();
        // The label shows the raw slider value with a percent sign, but the stored modifier is a
        // fraction: a value of 150 shows as 150% and is stored as 1.5.
        b.text = slider.value.ToString() + "%";
        if (GameControllerBehavior.gameSessionOptions != null) {
            GameControllerBehavior.gameSessionOptions.NetworkfuelConsumptionModifier = slider.value/100;
        }
    }

    public void AmmoSlider() {
        GameObject g = interactableElements[1];
        var slider = g.GetComponent<Slider>();
        Text b = g.GetComponentInChildren<Text>();
        b.text = slider.value.ToString();
        if (GameControllerBehavior.gameSessionOptions != null) {
            // The cast truncates toward zero, so a slider value of 3.7 would store 3.
            GameControllerBehavior.gameSessionOptions.NetworkstartingTorpedoes = (int)slider.value;
        }
    }

    public void HealthSlider() {
        GameObject g = interactableElements[2];
        var slider = g.GetComponent<Slider>();
        Text b = g.GetComponentInChildren<Text>();
        b.text = slider.value.ToString();
        if (GameControllerBehavior.gameSessionOptions != null) {
            GameControllerBehavior.gameSessionOptions.NetworkstartingPlayerHealth = (int)slider.value;
        }
    }

    public void HullSlider() {
        GameObject g = interactableElements[3];
        var slider = g.GetComponent<Slider>();
        Text b = g.GetComponentInChildren<Text>();
        b.text = slider.value.ToString();
        if (GameControllerBehavior.gameSessionOptions != null) {
            GameControllerBehavior.gameSessionOptions.NetworkstartingSubHealth = (int)slider.value;
        }
    }

    public void ToggleSafeDynamite(bool state) {
        if (GameControllerBehavior.gameSessionOptions != null) {
            // The value comes from the toggle's isOn, not from the state argument.
            GameControllerBehavior.gameSessionOptions.NetworksafeDynamite = safeDynamiteToggle.isOn;
            Debug.Log("Changed custom game setting. Safe dynamite is " + safeDynamiteToggle.isOn);
        }
    }

    public void ToggleStartWithBackpacks(bool state) {
        if (GameControllerBehavior.gameSessionOptions != null) {
            GameControllerBehavior.gameSessionOptions.NetworkstartWithBackpack = startWithBackpacksToggle.isOn;
            Debug.Log("Changed custom game setting. Start with backpack is " + startWithBackpacksToggle.isOn);
        }
    }

    private IEnumerator DetermineIfServer() {
        // Both loops poll once per frame until the objects exist. If either never appears,
        // isServerOrig stays false and the panel stays locked.
        while(NetworkManagerBehavior.myPlayerNetworking == null) {
            yield return null;
        }

        while (GameControllerBehavior.gameSessionOptions == null){
            yield return null;
        }

        // have to do this since the gso will set the slider value for clients:
        if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
            isServerOrig = true;
        }
    }

}
