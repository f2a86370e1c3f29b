/*
 * Keeps the player's options in static fields and saves or loads them as a string-keyed table
 * through SaveHelper under options.dat. Saving writes every field under its own name; loading
 * reads back only keys that exist, so options missing from the file keep their current values.
 * Fields start at the C# defaults except toolTips, which starts true.
 */
using System.Collections.Generic;
using UnityEngine;

public static class OptionsData
{
    public const string optionsFilename = "options.dat";

    public static int screenWidth;
    public static int screenHeight;
    public static int refreshRate;
    public static bool fullscreen;
    public static int saveQualityLevel;
    public static float saveMasterVolume;
    public static float saveMusicVolume;
    public static float saveFXVolume;
    public static bool toolTips = true;
    public static bool muteAllText;
    public static bool muteAllVoice;
    public static bool enableLegacyUI;
    public static bool censorSwearing;
    public static bool chatBackgroundEnabled;
    public static bool forceRelays;
    public static int relayRegionInt;
    public static bool arachnophobiaMode;
    public static bool disableAutomaticPortForwarding;

    public static void SaveStatData()
    {
        // Each key matches its field's name and must stay the same in LoadStatData; Dictionary.Add
        // throws on a repeated key, so each name appears once.
        Dictionary<string, object> optionsTableToSave = new Dictionary<string, object>();
        optionsTableToSave.Add("screenWidth", screenWidth);
        optionsTableToSave.Add("screenHeight", screenHeight);
        optionsTableToSave.Add("refreshRate", refreshRate);
        optionsTableToSave.Add("fullscreen", fullscreen);
        optionsTableToSave.Add("saveQualityLevel", saveQualityLevel);
        optionsTableToSave.Add("saveMasterVolume", saveMasterVolume);
        optionsTableToSave.Add("saveMusicVolume", saveMusicVolume);
        optionsTableToSave.Add("saveFXVolume", saveFXVolume);
        optionsTableToSave.Add("toolTips", toolTips);
        optionsTableToSave.Add("muteAllText", muteAllText);
        optionsTableToSave.Add("muteAllVoice", muteAllVoice);
        optionsTableToSave.Add("enableLegacyUI", enableLegacyUI);
        optionsTableToSave.Add("censorSwearing", censorSwearing);
        optionsTableToSave.Add("chatBackgroundEnabled", chatBackgroundEnabled);
        optionsTableToSave.Add("forceRelays", forceRelays);
        optionsTableToSave.Add("relayRegionInt", relayRegionInt);
        optionsTableToSave.Add("arachnophobiaMode", arachnophobiaMode);
        optionsTableToSave.Add("disableAutomaticPortForwarding", disableAutomaticPortForwarding);
        // SaveHelper reports success as a bool; a failure is only logged and the fields stay as
        // they are.
        if (SaveHelper.SaveData(optionsFilename, optionsTableToSave))
        {
            Debug.Log("Successfully saved options data");
        }
        else
        {
            Debug.LogError("ERROR: Could not save options data");
        }
    }

    public static void LoadStatData()
    {
        object obj;
        // With no file every field keeps its current value, which on first run is its default.
        if (!SaveHelper.LoadData(optionsFilename, out obj))
        {
            Debug.Log("Options data file does not exist. Using default options.");
            return;
        }

        try
        {
            // Values must be boxed with their exact type: a long stored under screenWidth, for
            // example, makes the int unboxing throw.
            Dictionary<string, object> options = (Dictionary<string, object>)obj;
            // Fields are assigned one by one, so a bad entry partway leaves earlier fields loaded
            // and later ones untouched.
            if (options.ContainsKey("screenWidth")) screenWidth = (int)options["screenWidth"];
            if (options.ContainsKey("screenHeight")) screenHeight = (int)options["screenHeight"];
            if (options.ContainsKey("refreshRate")) refreshRate = (int)options["refreshRate"];
            if (options.ContainsKey("fullscreen")) fullscreen = (bool)options["fullscreen"];
            if (options.ContainsKey("saveQualityLevel")) saveQualityLevel = (int)options["saveQualityLevel"];
            if (options.ContainsKey("saveMasterVolume")) saveMasterVolume = (float)options["saveMasterVolume"];
            if (options.ContainsKey("saveMusicVolume")) saveMusicVolume = (float)options["saveMusicVolume"];
            if (options.ContainsKey("saveFXVolume")) saveFXVolume = (float)options["saveFXVolume"];
            if (options.ContainsKey("toolTips")) toolTips = (bool)options["toolTips"];
            if (options.ContainsKey("muteAllText")) muteAllText = (bool)options["muteAllText"];
            if (options.ContainsKey("muteAllVoice")) muteAllVoice = (bool)options["muteAllVoice"];
            if (options.ContainsKey("enableLegacyUI")) enableLegacyUI = (bool)options["enableLegacyUI"];
            if (options.ContainsKey("censorSwearing")) censorSwearing = (bool)options["censorSwearing"];
            if (options.ContainsKey("chatBackgroundEnabled")) chatBackgroundEnabled = (bool)options["chatBackgroundEnabled"];
            if (options.ContainsKey("forceRelays")) forceRelays = (bool)options["forceRelays"];
            if (options.ContainsKey("relayRegionInt")) relayRegionInt = (int)options["relayRegionInt"];
            if (options.ContainsKey("arachnophobiaMode")) arachnophobiaMode = (bool)options["arachnophobiaMode"];
            if (options.ContainsKey("disableAutomaticPortForwarding")) disableAutomaticPortForwarding = (bool)options["disableAutomaticPortForwarding"];
            Debug.Log("Loaded options data");
        }
        catch (System.Exception e)
        {
            // A wrong table type, a null table or a wrong value type lands here; only the message
            // is logged.
            Debug.LogError("Error loading options data: " + e.Message);
        }
    }
}
