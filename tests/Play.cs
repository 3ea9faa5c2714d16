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

    /// <summary>From the main menu: the shipped picture on the first car's slot, then back in Ajustes.</summary>
    public static void PersonalizeFirstCar()
    {
        Choose(3);
        Choose(0);
        Run("l", "png " + CarPicture, "k", "k", "k", "k", "k", "k", "k", "k", "k", "k", "k", "l", "wait 1");
    }

    /// <summary>Waits until the condition holds, at most a minute of game time.</summary>
    public static void WaitFor(Func<bool> condition)
    {
        for (int frame = 0; frame < 1800 && !condition(); frame++) Run("wait 0");
        Assert.True(condition());
    }

    /// <summary>Drives the player's car in two-button mode, out of the lane of whatever comes
    /// toward it, until the condition holds.</summary>
    public static void Drive(Func<bool> until)
    {
        Run("c");
        for (int frame = 0; frame < 5400 && !until(); frame++)
        {
            PlayerCar car = Get<PlayerCar>("PlayerCar");
            float[] rails = car.road.railsX;
            string key = "wait 0";
            if (car.state == PlayerCar.State.Idle && Blocked(car, rails[car.rail]))
            {
                if (car.rail > 0 && !Blocked(car, rails[car.rail - 1])) key = "j";
                else if (car.rail < rails.Length - 1 && !Blocked(car, rails[car.rail + 1])) key = "c";
            }
            Run(key);
        }
        Assert.True(until());
    }

    static bool Blocked(PlayerCar car, float x)
    {
        float y = car.transform.position.y;
        return Engine.Objects.Any(o => (o.tag == "Obstacle" || o.GetComponent<EnemyController>())
            && Math.Abs(o.transform.position.x - x) < 1.5f && o.transform.position.y > y - 2.5f && o.transform.position.y < y + 9);
    }

    /// <summary>A 30 by 20 PNG picture shipped with the tests.</summary>
    public static string CarPicture { get { return Path.Combine(AppContext.BaseDirectory, "data", "car.png"); } }
}
