using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// Boots the program's own scene on a fresh prefs file in a temp folder.
public static class TestKit
{
    // The game's web requests go through a proxy on this machine: nothing answers there until a
    // test starts the local time server, so no request leaves the machine.
    static readonly int timePort = FreePort();
    static Thread timeServer;

    static TestKit()
    {
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + timePort);
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Network time from here on, for the daily reset and the leaderboard drift.
    public static void StartTimeServer()
    {
        if (timeServer == null)
        {
            timeServer = new Thread(() => TimeServer.Serve(timePort)) { IsBackground = true };
            timeServer.Start();
        }
    }

    public static readonly string[] Guides = { "MergeGuide", "DragGuide", "AimGuide", "SpeedUpGuide", "UFOGuide", "TrashGuide", "AutoGuide", "BankGuide", "RankGuide" };

    // A player past the tutorial (guides done) unless fresh, on a day already counted; prefs are
    // written before the scene loads.
    public static string Boot(Action prefs = null, bool fresh = false)
    {
        string path = Path.Combine(Path.GetTempPath(), "idle3d-" + Guid.NewGuid().ToString("N"), "PlayerPrefs.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        EngineHost.PrefsPath = path;
        EngineHost.Reset();
        // Today already counted (network time, reset at local 4:00), so a running time server brings no new day.
        PlayerPrefs.SetInt("DayOfYear", DateTime.Now.AddHours(-4).DayOfYear);
        if (!fresh)
        {
            foreach (string guide in Guides)
            {
                PlayerPrefs.SetInt(guide, 1);
            }
            PlayerPrefs.SetInt("BuyGuide", 2);
        }
        if (prefs != null)
        {
            prefs();
        }
        PlayerPrefs.Save();
        Commands.Boot(path);
        return path;
    }

    // Runs typed commands as the program does and returns what they printed.
    public static string Type(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            Commands.Run(line, output);
        }
        return output.ToString();
    }
}
