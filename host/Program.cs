// The host plays Unity's part: it sets PlayerPrefs from key=value arguments, builds the first
// scene, and runs frames until stopped (Ctrl-C) or Application.Quit.
//   dotnet run --project host -- apelink        the debug console with the profiler's commands
//   dotnet run --project host -- [key=value...]  the game (e.g. OfflineMode=1 for mocked comms,
//                                                DeveloperLogin=1 for the developer's login)
//   dotnet run --project host -- offlinelogin    the offline debug battle (the OfflineLogin scene)
using System;
using System.Diagnostics;
using System.Threading;
using com.torvinex.apelink;
using com.torvinex.profiler;
using UnityEngine;

public static class Program
{
    const float FrameSeconds = 1f / 30f;

    public static void Main(string[] args)
    {
        bool apelink = false;
        string firstLevel = "Main";
        foreach (var arg in args)
        {
            int eq = arg.IndexOf('=');
            if (eq > 0) { PlayerPrefs.SetString(arg.Substring(0, eq), arg.Substring(eq + 1)); }
            else if (arg == "apelink") { apelink = true; }
            else if (arg == "offlinelogin") { firstLevel = "OfflineLogin"; }
        }

        bool stop = false;
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };

        if (apelink)
        {
            ApeLink.Initialise(false);
            ApeLink.Instance.RegisterModule(new ApeLinkProfilerModule());
            SAAppPerformanceTester.ConcreteType = typeof(HostPerformanceTester);
            SAAppPerformanceTester.ConfigurationProvider = new HostTestConfigurations();
        }
        else
        {
            // The first scene: the GameObject holding the game's Main component (or OfflineLogin).
            Scenes.Start(firstLevel);
        }

        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!stop && !EngineLoop.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Frame((float)Math.Min(now - last, 0.25));
            last = now;
            int sleep = (int)((last + FrameSeconds - clock.Elapsed.TotalSeconds) * 1000);
            if (sleep > 0) { Thread.Sleep(sleep); }
        }
        EngineLoop.Quit();
    }
}
