using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

// The example host does the engine's part: a data folder, one object with the start component, and frames in real
// time until the game quits, the input ends or the given number of seconds has passed.
// Usage: Example [seconds] [data folder]; typed lines: "back" presses the back key, "tap NAME" taps the top-most
// button or toggle of that name unless it is not interactable (e.g. "tap m_ToggleAgree", "tap m_BtnTouristLogin"),
// "quit" ends.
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
                else if (line.StartsWith("tap "))
                {
                    string name = line.Substring(4);
                    EngineHost.Post(() => Tap(name));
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

    static void Tap(string name)
    {
        Selectable target = UIMgr.S.uiRoot.GetComponentsInChildren<Selectable>(false).LastOrDefault(s => s.name == name);
        if (target is Button button && button.interactable)
        {
            button.onClick.Invoke();
        }
        else if (target is Toggle toggle && toggle.interactable)
        {
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            Console.WriteLine("Nothing to tap: " + name);
        }
    }
}
