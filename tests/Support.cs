// Shared test setup: serial tests, a clean engine per test, and a driver for the start's scenes by commands.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Support
{
    static StringWriter log = new StringWriter();

    // Everything printed and logged since the game was booted.
    public static string Output => log.ToString();

    public static void Fresh()
    {
        Engine.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "quarivio-tests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
    }

    // A fresh game from the boot scene, then the commands; returns what they printed and logged.
    public static string Play(params string[] commands)
    {
        Fresh();
        return Boot(commands);
    }

    // Starts the game as the start does (keeping the data folder), then the commands.
    public static string Boot(params string[] commands)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        log = new StringWriter();
        Console.SetOut(log);
        Scenes.Register();
        Commands.Start();
        return Do(commands);
    }

    // More commands in the running game; returns what they printed and logged.
    public static string Do(params string[] commands)
    {
        int from = log.GetStringBuilder().Length;
        foreach (string command in commands)
            Commands.Execute(command, log);
        return log.ToString().Substring(from);
    }
}
