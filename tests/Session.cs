using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the example's looper scene, with its own saved prefs and its printout.</summary>
public sealed class Session : IDisposable
{
    readonly StringWriter _log = new StringWriter();
    readonly TextWriter _console = Console.Out;
    readonly string _prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public Session(Action<string> before = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", _prefs);
        Console.SetOut(_log);
        Restart(before);
    }

    /// <summary>Ends the program and starts it again on the same saved prefs.</summary>
    public void Restart(Action<string> before = null)
    {
        EngineLoop.Reset();
        before?.Invoke(_prefs);
        Scenes.Looper();
    }

    public string Log => _log.ToString();

    public void Run(float seconds) => EngineLoop.Run(seconds);

    public void Move(string move) => Program.Play(move);

    public Text Text(string name) =>
        UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.gameObject.name == name);

    public void Dispose()
    {
        EngineLoop.Reset();
        Console.SetOut(_console);
        File.Delete(_prefs);
    }
}
