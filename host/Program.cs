// The host: plays the Unity player's part for the game's scripts. It registers a builder for each
// scene, loads MainMenu, runs frames at 30 a second and reads commands from standard input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static void Main()
    {
        Start();
        string line;
        // The loop ends at end of input or once Run reports quit.
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }

    /// <summary>Registers the scenes and loads the first one.</summary>
    public static void Start()
    {
        Engine.Reset();
        // Each scene name maps to its builder, so LoadLevel("MainMenu") below runs
        // MenuScene.Build.
        Engine.RegisterScene("MainMenu", MenuScene.Build);
        Engine.RegisterScene("Scene02", RaceScenes.BuildSurvival);
        Engine.RegisterScene("Scene03", RaceScenes.BuildVersus);
        Engine.RegisterScene("Scene04", RaceScenes.BuildAutowin);
        Engine.RegisterScene("Scene05", RaceScenes.BuildChampionship);
        Engine.LoadLevel("MainMenu");
    }

    /// <summary>Runs one command; false once the game is over.</summary>
    public static bool Run(string line)
    {
        // The first word is the command, and the rest, trimmed, is its argument: "java  a b "
        // gives java and "a b".
        line = line.Trim();
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        // The number is parsed with the invariant culture, so "0.5" reads as one half whatever the
        // system locale.
        bool numeric = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        // Blank lines, quit, screen and unknown words return before any frame runs. A touch or
        // wait with no number falls to the default branch and is read as a key name.
        switch (command.ToLowerInvariant())
        {
            case "": return true;
            case "quit": return false;
            case "screen": Console.Write(Screen()); return true;
            case "java": GameObject.Find("AndroidPlug").SendMessage("MessageFromJava", argument); break;
            case "png": GameObject.Find("AndroidPlug").SendMessage("LoadPng", argument); break;
            case "touch" when numeric: Input.AddTouch(number); break;
            case "wait" when numeric:
                // The loop runs one frame fewer than asked, because the frame after the switch
                // completes the count. At 30 frames a second, wait 1 runs 29 frames here plus 1
                // after, and wait 0 still runs one frame.
                for (int frames = (int)Math.Round(number * Application.targetFrameRate); frames > 1; frames--)
                {
                    Engine.Frame();
                    if (Engine.QuitRequested) return false;
                }
                break;
            default:
                // Key names match case-insensitively, and KeyCode.None is refused as unknown.
                if (!Enum.TryParse(command, true, out KeyCode key) || key == KeyCode.None)
                {
                    Console.WriteLine("Unknown command: " + line);
                    return true;
                }
                Input.PressKey(key);
                break;
        }
        // Every other command, key presses included, is followed by exactly one frame.
        Engine.Frame();
        return !Engine.QuitRequested;
    }

    /// <summary>One line per active object, indented by depth.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        // Only root objects start a walk, because Print descends into children; starting from
        // every object would print each child more than once.
        foreach (GameObject go in Engine.Objects)
            if (go.transform.parent == null) Print(go, 0, false, text);
        return text.ToString();
    }

    static void Print(GameObject go, int depth, bool inCanvas, StringBuilder text)
    {
        // A menu panel slid out sideways is off the screen
        if (!go.activeSelf || inCanvas && Math.Abs(go.transform.position.x) >= UnityEngine.Screen.width) return;
        // Once an object with a Canvas is met, it and its whole subtree count as UI. The width
        // test above therefore applies only below the canvas object itself.
        inCanvas = inCanvas || go.GetComponent<Canvas>();
        text.Append(' ', depth * 2).Append(go.name);
        if (!inCanvas)
            text.AppendFormat(CultureInfo.InvariantCulture, " ({0:0.0}, {1:0.0})", go.transform.position.x, go.transform.position.y);
        // Newlines in a label are escaped so each object stays on one line.
        if (go.GetComponent<Text>() is Text label) text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        if (go.GetComponent<Image>() is Image image && image.sprite) text.Append(" [").Append(Describe(image.sprite)).Append(']');
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.sprite) text.Append(" [").Append(Describe(sprite.sprite)).Append(']');
        if (go.GetComponent<Button>() is Button button && button.highlighted) text.Append(" <highlighted>");
        if (go.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying)
            text.AppendFormat(CultureInfo.InvariantCulture, " plays {0} at {1:0.0}s{2}", audio.clip.name, audio.time, audio.volume == 0 ? " (silent)" : string.Empty);
        text.AppendLine();
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, inCanvas, text);
    }

    static string Describe(Sprite sprite)
    {
        // Sprites without a name, such as those LoadPng creates, are shown by size, for example
        // picture 128x64.
        return sprite.name.Length > 0 ? sprite.name : "picture " + sprite.texture.width + "x" + sprite.texture.height;
    }
}
