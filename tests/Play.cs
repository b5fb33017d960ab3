// Loads the scene fresh through the host's builder and plays it through the host's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static bool registered;

    public static Commands Start(int seed = 1, Action prefs = null)
    {
        if (!registered) GameplayScene.Register();
        registered = true;
        PlayerPrefs.DeleteAll();
        prefs?.Invoke();
        UnityEngine.Random.InitState(seed);
        MainUI.hadChanceToLogin = false;
        HZIncentivizedAd.viewerSkips = false;
        UnityPurchasing.storePays = false;
        Debug.exceptionCount = 0;
        // Level's static module memory starts as on a launch, whatever ran before.
        foreach (FieldInfo f in typeof(Level).GetFields(BindingFlags.NonPublic | BindingFlags.Static)) f.SetValue(null, 0);
        Engine.LoadScene(GameplayScene.Build);
        var commands = new Commands(TextWriter.Null);
        commands.Frames(15);
        return commands;
    }

    // A match started past the tutorial, in Downtown.
    public static Commands Match(int seed = 1, Action prefs = null)
    {
        Commands commands = Start(seed, () => { PlayerPrefs.SetInt("tutorial", 1); prefs?.Invoke(); });
        commands.Run("click btStart");
        return commands;
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.First(o => o.name == name && o.activeInHierarchy);
    }

    public static Vector3 Hero { get { return Player.controller.currentPlayerTile; } }
}
