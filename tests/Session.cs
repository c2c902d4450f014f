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

    public Session(Action<string> before = null, Action scene = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", _prefs);
        Console.SetOut(_log);
        Restart(before, scene);
    }

    /// <summary>Ends the program and starts it again on the same saved prefs.</summary>
    public void Restart(Action<string> before = null, Action scene = null)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(7);
        before?.Invoke(_prefs);
        (scene ?? Scenes.Looper)();
    }

    public string Log => _log.ToString();

    public void Run(float seconds) => EngineLoop.Run(seconds);

    /// <summary>Runs frames until the condition holds, for at most that many seconds.</summary>
    public void RunUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) EngineLoop.Frame();
    }

    public void Move(string move) => Program.Play(move);

    /// <summary>Waits out the intro and presses Start on the menu.</summary>
    public void StartRun()
    {
        Run(8);
        Move("click MenuUIManager.Start_OnClick");
        Run(0.2f);
    }

    /// <summary>Puts the runner at that distance along the track.</summary>
    public void PlaceAt(float z)
    {
        var t = GameManager.Instance.player.transform;
        t.position = new Vector3(t.position.x, t.position.y, z);
    }

    /// <summary>Puts the runner just before the gate and runs until it has passed it.</summary>
    public void Lap()
    {
        PlaceAt(19.5f);
        Run(0.1f);
    }

    /// <summary>Runs the laps that drop the first electrified block, if this run has not, and runs into it.</summary>
    public void Die()
    {
        while (GameManager.Instance.loops < 2) Lap();
        PlaceAt(Blocks()[1].transform.position.z - 1.2f);
        RunUntil(() => GameManager.Instance.player.IsDead, 1f);
    }

    /// <summary>The block set that this run drops.</summary>
    public GameObject[] Blocks()
    {
        var d = GameManager.Instance.dropper;
        return d.BlocksObjs[0].activeSelf ? d.Blocks : d.Blocks1;
    }

    public Text Text(string name) =>
        UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.gameObject.name == name);

    public void Dispose()
    {
        EngineLoop.Reset();
        Console.SetOut(_console);
        File.Delete(_prefs);
    }
}
