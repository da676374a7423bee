using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scene through the start's own SceneBuilder on a fresh state (objects, time, saves,
/// the game's static fields) and runs its frames at the start's fixed 1/30 s.
/// </summary>
public static class TestScene
{
    public const float Frame = 1f / 30f;

    public static GameController Start(int seed = 1)
    {
        Reset(seed);
        GameController gameController = SceneBuilder.Build();
        Run(Frame);
        return gameController;
    }

    /// <summary>
    /// No objects, a new save folder, and the game's static state as before the first test.
    /// </summary>
    public static void Reset(int seed = 1)
    {
        Scene.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.SetPersistentDataPath(dir);
        PlayerPrefs.DeleteAll();
        PluginInterface.Reset();
        ResetStatics(typeof(GameData));
        ResetStatics(typeof(SaveData));
        ResetStatics(typeof(AVAchievementManager));
        Random.InitState(seed);
    }

    static readonly System.Collections.Generic.Dictionary<FieldInfo, object> initial = new System.Collections.Generic.Dictionary<FieldInfo, object>();

    /// <summary>
    /// Puts every static field of the type back to the value it had before the first test ran.
    /// </summary>
    static void ResetStatics(System.Type type)
    {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.IsLiteral || field.IsInitOnly)
                continue;
            if (!initial.ContainsKey(field))
                initial[field] = field.GetValue(null);
            field.SetValue(null, initial[field]);
        }
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.0001f; t += Frame)
            Scene.Tick(Frame);
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Run(seconds);
        Input.SetKey(key, false);
    }

    public static T Find<T>() where T : Component
    {
        return SceneBuilder.root.GetComponentInChildren<T>();
    }
}
