using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host as a player does, typed commands in, the printed screen out, with a PlayerPrefs
/// file of the test's own.
/// </summary>
static class Play
{
    public static StringWriter Log;

    public static void Start()
    {
        Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Restart();
    }

    /// <summary>Quits and starts the host again, keeping the PlayerPrefs file.</summary>
    public static void Restart()
    {
        Log = new StringWriter();
        Engine.Output = Log;
        UnityEngine.Random.InitState(7);
        Player.Start();
    }

    /// <summary>Runs the commands; false once the game quits.</summary>
    public static bool Run(params string[] commands)
    {
        return commands.All(Player.Run);
    }

    public static string Screen { get { return Player.Screen(); } }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    public static void ToMainMenu()
    {
        Start();
        Run("j", "wait 1");
    }

    /// <summary>In a panel just entered, clicks its button at that index and waits for the next.</summary>
    public static void Choose(int index)
    {
        for (int i = 0; i < index; i++) Run("k");
        Run("l", "wait 1");
    }

    /// <summary>From the main menu: the mode's button, the first car, then the track or cup.</summary>
    public static void StartRace(int mode, int track = 0)
    {
        Choose(mode);
        Choose(1);
        if (mode == 2) Choose(1);
        Choose(track);
    }

    /// <summary>Waits until the condition holds, at most a minute of game time.</summary>
    public static void WaitFor(Func<bool> condition)
    {
        for (int frame = 0; frame < 1800 && !condition(); frame++) Run("wait 0");
        Assert.True(condition());
    }

    /// <summary>A 30 by 20 PNG picture shipped with the tests.</summary>
    public static string CarPicture { get { return Path.Combine(AppContext.BaseDirectory, "data", "car.png"); } }
}
