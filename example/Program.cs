/*
 * Runs the game headless from a script. --seed and --data set the random seed and save folder,
 * SceneBuilder builds the scene, and one frame runs before any command. Each non-blank line of
 * standard input is echoed, then Run turns it into key holds, waits, reflective button taps or a
 * state dump. All of these advance time only through Scene.Tick. A malformed command prints the
 * usage line and reading goes on.
 */
using System;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scene, then runs its frames at a fixed 1/30 s
/// driven by typed commands, one a line, from standard input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Length of every simulated frame; waits, holds and presses move time only in whole steps of
    /// this size.
    /// </summary>
    const float Frame = 1f / 30f;

    public static int Main(string[] args)
    {
        int seed = 1;
        string data = "save";
        // Arguments are read as flag and value pairs; an unknown flag skips its value too, and a
        // lone trailing argument is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
        }
        System.IO.Directory.CreateDirectory(data);
        // Set before anything reads preferences, because this call drops cached prefs so they load
        // again from this folder.
        Application.SetPersistentDataPath(System.IO.Path.GetFullPath(data));
        // Seeded before the scene is built, so random choices made while building and playing
        // repeat for the same seed.
        UnityEngine.Random.InitState(seed);
        SceneBuilder.Build();
        Scene.Tick(Frame);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines are skipped without an echo; any other line is echoed trimmed before it
            // runs, so each command shows above its output.
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit") break;
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Missing words (IndexOutOfRangeException), bad numbers (FormatException) and
                // unknown key names (ArgumentException from Enum.Parse) all end here, and the next
                // line is read.
                Console.WriteLine("usage: wait S | hold KEY S | press KEY | click Component Method [N] | show | quit");
            }
        }
        // Preferences reach the disk only here, after quit or the end of input.
        PlayerPrefs.Save();
        return 0;
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "hold":
                KeyCode key = Key(words[1]);
                Input.SetKey(key, true);
                Wait(float.Parse(words[2], CultureInfo.InvariantCulture));
                Input.SetKey(key, false);
                // One more frame after the release, so the key-up is seen before the next command.
                Scene.Tick(Frame);
                break;
            case "press":
                KeyCode pressed = Key(words[1]);
                // The key is down for exactly one frame, then up for one.
                Input.SetKey(pressed, true);
                Scene.Tick(Frame);
                Input.SetKey(pressed, false);
                Scene.Tick(Frame);
                break;
            case "click":
                Click(words[1], words[2], words.Length > 3 ? int.Parse(words[3]) : 0);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static void Wait(float seconds)
    {
        // Runs whole frames until the time is covered, rounding up. For 1 the loop gives 30 ticks,
        // and the 0.0001 margin stops float drift from adding a 31st. For 0.05 it gives 2, and for
        // 0 or less it gives none.
        for (float t = 0; t < seconds - 0.0001f; t += Frame)
            Scene.Tick(Frame);
    }

    static KeyCode Key(string name)
    {
        // Case-insensitive: left and right map to the arrow keys, and any other word must name a
        // KeyCode member.
        switch (name.ToLowerInvariant())
        {
            case "left": return KeyCode.LeftArrow;
            case "right": return KeyCode.RightArrow;
            default: return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }
    }

    /// <summary>
    /// A tap on a button: calls the public method on the Nth active component of that type, unless
    /// the button that the method's name tells of is hidden.
    /// </summary>
    static void Click(string component, string method, int index)
    {
        foreach (MonoBehaviour behaviour in SceneBuilder.root.GetComponentsInChildren<MonoBehaviour>())
        {
            // The post-decrement skips the first index matches of the type. With index 1, the
            // first match lowers it to 0 and is passed over, and the second match is used.
            // Components of other types leave index unchanged.
            if (behaviour.GetType().Name != component || index-- > 0) continue;
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            if (info == null)
            {
                Console.WriteLine(component + " has no public method " + method + "()");
                return;
            }
            GameObject button = Button(behaviour, method);
            if (button != null && !button.activeInHierarchy)
            {
                Console.WriteLine(component + " " + button.name + " is not on screen");
                return;
            }
            info.Invoke(behaviour, null);
            Scene.Tick(Frame);
            return;
        }
        Console.WriteLine(component + " is not on screen");
    }

    /// <summary>
    /// The button that the method's name tells of (GiftBtn_OnClick: giftBtn, TryBtnPressed: tryBtn),
    /// where the component has a field of that name; else null.
    /// </summary>
    static GameObject Button(MonoBehaviour behaviour, string method)
    {
        int end = method.IndexOf("_On");
        if (end < 0) end = method.IndexOf("Pressed");
        if (end <= 0) return null;
        // For GiftBtn_OnClick end is 7, giving g plus iftBtn, so giftBtn. An _On or Pressed at the
        // very start gives end 0 and null.
        string name = char.ToLowerInvariant(method[0]) + method.Substring(1, end - 1);
        object button = behaviour.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(behaviour);
        return button as GameObject ?? (button as Component)?.gameObject;
    }

    static void Show()
    {
        // Reads MenuManager's private currentMenu by reflection to name the screen that is
        // showing.
        object shown = typeof(MenuManager).GetField("currentMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MenuManager.Instance);
        Console.WriteLine("menu: " + shown.GetType().Name);
        foreach (TextMeshProUGUI text in SceneBuilder.root.GetComponentsInChildren<TextMeshProUGUI>())
        {
            if (!string.IsNullOrEmpty(text.text))
                Console.WriteLine("text " + text.name + ": " + text.text);
        }
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "score {0} cows {1} pumpkins {2} health {3}/{4} rage {5}/{6} rampage {7} threat {8:0.##} coins {9}",
            GameData.score, GameData.cowScore, GameData.pumpkinScore, GameData.playerHealth, GameData.playerMaxHealth,
            GameData.rampageValue, GameData.rampageLimit, GameData.inRampage, GameData.threatLevel, SaveData.Coins));
    }
}
