using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the main scene and runs the player's typed commands from
/// standard input (GUIDE.md, "The program").
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Boot(Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line, Console.Out))
            {
                return;
            }
        }
        EngineHost.Quit();
    }
}
