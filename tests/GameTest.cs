using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from cleared PlayerPrefs, timeScale 1 and car 0, and plays the scenes that the
/// host builds through the host's own commands.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Global.TrainSelect = 0;
    }

    protected static void Do(params string[] lines) => Array.ForEach(lines, Host.Do);

    /// <summary>What the commands print.</summary>
    protected static string Output(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Do(lines); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static void Prefs(params (string key, int value)[] values)
    {
        foreach (var (key, value) in values)
            PlayerPrefs.SetInt(key, value);
    }

    protected static GameObject Obj(string path) => Engine.Find(path, true);
    /// <summary>Whether the object is on screen: it and all its parents active.</summary>
    protected static bool Shown(string path) => Engine.Find(path, false) != null;
    protected static T Get<T>(string path) => Obj(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path).text;
}
