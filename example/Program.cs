using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SydaTia.Game;
using UnityEngine;

// The example host does the engine's part: a data folder, one object with the start component, and frames in real
// time until the game quits, the input ends or the given number of seconds has passed.
// Usage: Example [seconds] [data folder]; typed lines: "back" presses the back key, "quit" ends.
public static class Program
{
    public static void Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0]) : double.MaxValue;
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "piggame");
        Directory.CreateDirectory(Application.persistentDataPath);
        new GameObject("GameEntry").AddComponent<GameEntry>();

        bool inputEnded = false;
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                if (line == "back")
                {
                    EngineHost.PressKey(KeyCode.Escape);
                }
            }
            inputEnded = true;
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!EngineHost.QuitRequested && !inputEnded && clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(33);
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Frame((float)(now - last));
            last = now;
        }
        EngineHost.SendQuit();
    }
}
