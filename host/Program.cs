// The start: what Unity's player does when the game starts. It loads the first scene, MainMenu, through its builder,
// runs frames, then delivers each line of standard input, "ObjectName Method [argument]", as a click or a value change
// would (SendMessage on that object), and runs frames again; "ObjectName type TEXT" types TEXT into that object's input
// field. It stops at end of input, on "quit", or once the game has quit (Application.Quit).
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class Program
{
    private const int FramesPerLine = 60;

    public static void Main()
    {
        StartGame();
        string line;
        while (!Application.isQuitting && (line = System.Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Deliver(line.Trim());
            PlayerLoop.Step(FramesPerLine);
        }
    }

    // Loads the first scene and runs frames, as the player does when the game starts.
    public static void StartGame()
    {
        PlayerLoop.RegisterScene("MainMenu", MainMenuScene.Build);
        PlayerLoop.LoadScene("MainMenu");
        PlayerLoop.Step(FramesPerLine);
    }

    public static void Deliver(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            Debug.LogError("A line is \"ObjectName Method [argument]\": " + line);
            return;
        }
        GameObject target = MainMenuScene.Find(parts[0]);
        if (target == null)
        {
            Debug.LogError("No object named " + parts[0] + " in the scene.");
            return;
        }
        System.Console.WriteLine("> " + line);
        if (parts[1] == "type")
        {
            Type(target, parts.Length > 2 ? parts[2] : string.Empty);
            return;
        }
        target.SendMessage(parts[1], parts.Length > 2 ? Argument(parts[2]) : null, SendMessageOptions.RequireReceiver);
    }

    // What the player's typing does: the field's text changes (its onValueChanged fires).
    private static void Type(GameObject target, string text)
    {
        InputField field = target.GetComponent<InputField>();
        if (field == null)
        {
            Debug.LogError(target.name + " holds no input field to type into.");
            return;
        }
        field.text = text;
    }

    private static object Argument(string text)
    {
        if (bool.TryParse(text, out bool flag))
        {
            return flag;
        }
        if (int.TryParse(text, out int number))
        {
            return number;
        }
        if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float real))
        {
            return real;
        }
        return text;
    }
}
