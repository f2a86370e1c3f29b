// Stands in for the hardInput key-binding asset: each action name the game uses is bound to a default key in one table, read through the UnityEngine.Input stand-in (the host and tests press keys, not actions).
using System.Collections.Generic;
using UnityEngine;

public static class hardInput
{
    private static Dictionary<string, KeyCode> bindings = Defaults();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        UnityStandIn.PlayerLoop.Resetting += ResetAll;
    }

    private static Dictionary<string, KeyCode> Defaults()
    {
        return new Dictionary<string, KeyCode>
        {
            { "Up", KeyCode.W },
            { "Down", KeyCode.S },
            { "Left", KeyCode.A },
            { "Right", KeyCode.D },
            { "Jump", KeyCode.Space },
            { "Duck", KeyCode.LeftControl },
            { "Dodge", KeyCode.LeftShift },
            { "Action", KeyCode.Mouse0 },
            { "Fire", KeyCode.Space },
            { "Interact", KeyCode.E },
            { "Swap", KeyCode.Q },
            { "Relic", KeyCode.R },
            { "Holler", KeyCode.H },
            { "CommandWheel", KeyCode.C },
            { "QuickLook", KeyCode.V },
            { "VoiceChat", KeyCode.T },
            { "Tab", KeyCode.Tab },
            { "Escape", KeyCode.Escape },
            { "SubUp", KeyCode.W },
            { "SubDown", KeyCode.S },
            { "SubLeft", KeyCode.A },
            { "SubRight", KeyCode.D },
            { "CannonRotateUp", KeyCode.W },
            { "CannonRotateDown", KeyCode.S },
            { "SwitchCannonAmmoLeft", KeyCode.Z },
            { "SwitchCannonAmmoRight", KeyCode.X },
        };
    }

    // An action with no binding answers KeyCode.None, which is never pressed.
    private static KeyCode KeyOf(string action)
    {
        KeyCode key;
        return action != null && bindings.TryGetValue(action, out key) ? key : KeyCode.None;
    }

    public static bool GetKey(string action)
    {
        KeyCode key = KeyOf(action);
        return key != KeyCode.None && Input.GetKey(key);
    }

    public static bool GetKeyDown(string action)
    {
        KeyCode key = KeyOf(action);
        return key != KeyCode.None && Input.GetKeyDown(key);
    }

    public static bool GetKeyUp(string action)
    {
        KeyCode key = KeyOf(action);
        return key != KeyCode.None && Input.GetKeyUp(key);
    }

    // 1 while only the positive action's key is held, -1 while only the negative one's, 0 otherwise.
    public static float GetAxis(string positive, string negative)
    {
        float value = 0f;
        if (GetKey(positive))
        {
            value += 1f;
        }
        if (GetKey(negative))
        {
            value -= 1f;
        }
        return value;
    }

    // The table holds one (primary) key per action; the secondary slot is unbound.
    public static string GetKeyName(string action, bool primary)
    {
        return (primary ? KeyOf(action) : KeyCode.None).ToString();
    }

    public static void ResetAll()
    {
        bindings = Defaults();
    }
}
