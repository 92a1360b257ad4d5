// Runs one of the example host's scenes for a test: a fresh world, its own PlayerPrefs file, the output captured.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    private static readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    private readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    // setup runs on the fresh world before the scene loads (e.g. PlayerPrefs of earlier games).
    public GameRun(string scene, Action setup = null, int seed = 1)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Host.Reset();
        // The game's own statics live as long as the app: a test starts them anew, as a new start of the app would.
        ((System.Collections.IDictionary)typeof(OBTAVEL.BufferManager).GetField("vars", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        TimerController.ClearTimer();
        CustomeCanvasBlocker.OnClick = null;
        UnityEngine.Random.InitState(seed);
        Host.Output = output;
        Console.SetOut(output);
        setup?.Invoke();
        Program.Start(scene);
    }

    // Typed commands, as in the example host.
    public GameRun Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
        return this;
    }

    public string Output { get { return output.ToString(); } }

    public void Dispose()
    {
        Host.Reset();
        Host.Output = console;
        Console.SetOut(console);
        File.Delete(prefs);
    }
}
