using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using SydaTia.Game;
using UnityEngine;

/// <summary>
/// Does what the Unity player does for the game and no more: sets the resource and save folders,
/// creates the entry object the game's scene holds, runs the player loop in real time and, at the
/// end, sends the loss of focus and the application quit.
/// Usage: example [seconds]. Without seconds it runs until Enter or the end of input.
/// </summary>
public static class Program
{
    private const float STEP = 1f / 30f;

    private static volatile bool s_Quit;

    public static int Main(string[] args)
    {
        EngineHost.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineHost.SetPersistentDataPath(Path.Combine(AppContext.BaseDirectory, "save"));

        new GameObject("GameMgr").AddComponent<GameMgr>();

        float seconds = -1;
        if (args.Length > 0)
        {
            seconds = float.Parse(args[0], CultureInfo.InvariantCulture);
        }
        else
        {
            Console.WriteLine("Press Enter to quit.");
            Thread input = new Thread(() =>
            {
                Console.ReadLine();
                s_Quit = true;
            });
            input.IsBackground = true;
            input.Start();
        }

        Stopwatch clock = Stopwatch.StartNew();
        int frame = 0;
        while (!s_Quit && (seconds < 0 || frame * STEP < seconds))
        {
            EngineHost.Step(STEP);
            frame++;
            int wait = (int)(frame * STEP * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }

        // The player leaves the game: it loses focus (GameplayMgr saves), then quits.
        EngineHost.SendApplicationFocus(false);
        EngineHost.SendApplicationQuit();
        return 0;
    }
}
