// The start: Unity's part for the game, reading player commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Commands.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            Commands.Execute(line, Console.Out);
    }
}
