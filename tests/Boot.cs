// Boots the game through the start program's host, on a prefs file of the test's own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Boot
{
    public static string NewPrefs()
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
        return path;
    }

    // starts the game (again, on the same prefs file) and runs it until the main menu is open
    public static gameManager Start()
    {
        Host.Boot();
        Engine.Run(3f);
        return gameManager.Instance;
    }

    public static gameManager Fresh()
    {
        NewPrefs();
        return Start();
    }

    public static string Screen()
    {
        var text = new StringWriter();
        Host.Show(text);
        return text.ToString();
    }

    public static void Send(string target, string method, string arg = null)
    {
        Host.Command("send " + target + " " + method + (arg == null ? "" : " " + arg), TextWriter.Null);
    }

    // taps given as "Object.Method", each followed by half a second of game time
    public static void Taps(params string[] taps)
    {
        foreach (string tap in taps) { string[] t = tap.Split('.'); Send(t[0], t[1]); Engine.Run(0.5f); }
    }
}
