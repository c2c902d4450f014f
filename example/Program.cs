// The engine's part: loads a scene and runs frames at 60 per second, reading the player's moves
// from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument names the scene and any further arguments are ignored; with no
        // arguments the looper scene is built.
        var scene = args.Length > 0 ? args[0] : "looper";
        // Each scene builder ends by activating its roots, so the scene is live before the first
        // move is read.
        if (scene == "looper") Scenes.Looper();
        else if (scene == "runner") Scenes.Runner();
        else
        {
            Console.Error.WriteLine("unknown scene: " + scene);
            // Exit code 2 marks an unknown scene, and no input is read at all.
            return 2;
        }
        string line;
        // Reading stops at end of input, where ReadLine returns null, and the loop falls through
        // to the same shutdown as "quit".
        while ((line = Console.ReadLine()) != null)
        {
            var move = line.Trim();
            // Trimming first means a line holding only spaces, or spaces before a "#", is skipped
            // without being echoed.
            if (move.Length == 0 || move.StartsWith("#")) continue;
            // Every move, "quit" included, is echoed before it runs, so whatever the move prints
            // follows its own "> " line.
            Console.WriteLine("> " + move);
            if (move == "quit") break;
            if (!Play(move)) Console.WriteLine("unknown move: " + move);
        }
        EngineLoop.Quit();
        return 0;
    }

    /// <summary>Carries out one move; false when it is not one.</summary>
    public static bool Play(string move)
    {
        // Empty entries are dropped, so "wait   2" still gives words[1] = "2"; a trimmed,
        // non-empty move always yields at least words[0].
        var words = move.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" mean half a second under any locale; words[1]
                // must be present and numeric.
                EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return true;
            case "click":
                Click(words[1], words.Length > 2 ? words[2] : null);
                return true;
            case "show":
                Show();
                return true;
            case "tap":
                // A tap is one frame with the touch down, then one frame with it up, so the game
                // sees the press and the release on separate frames.
                Input.SetTouch(true);
                EngineLoop.Frame();
                Input.SetTouch(false);
                EngineLoop.Frame();
                return true;
            case "hold":
                // The touch stays down for every frame of the wait, then is released for a single
                // frame.
                Input.SetTouch(true);
                EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                Input.SetTouch(false);
                EngineLoop.Frame();
                return true;
            case "portrait":
                // Only the orientation is set here; no frame runs, so the change shows up at the
                // next move that advances frames.
                Screen.orientation = ScreenOrientation.Portrait;
                return true;
            case "landscape":
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                return true;
            case "pause":
            case "resume":
                // One call serves both words; its argument is true only for "pause".
                EngineLoop.Pause(words[0] == "pause");
                return true;
        }
        // Any other first word lands here, and Main then prints "unknown move"; words beyond those
        // a case reads are ignored.
        return false;
    }

    /// <summary>A button, toggle or panel calling Type.Method on the live component.</summary>
    static void Click(string target, string arg)
    {
        // The target has the form "Type.Method", so parts[1] must exist.
        var parts = target.Split('.');
        // Only the runtime type's simple name is compared, with no namespace; among several
        // matches, the first one returned by FindObjectsOfType wins.
        var component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        if (component == null)
        {
            Console.WriteLine("nothing to click: no live " + parts[0]);
            return;
        }
        // The first search takes any visibility, instance or static, with 0 parameters when no
        // argument is given and 1 when one is; the fallback takes any public method of that name,
        // whatever its parameter count.
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (arg == null ? 0 : 1))
            ?? component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1]);
        if (method == null)
        {
            Console.WriteLine("nothing to click: " + target);
            return;
        }
        var parameters = method.GetParameters();
        // Only the first parameter receives the argument, converted from text, e.g. "true" to bool
        // or "3" to int; every other parameter gets its default value or null.
        var values = parameters.Select((p, i) => i == 0 && arg != null
            ? Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)
            : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        // A toggle wired to the method is switched, and calls it as the player's touch would.
        var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>()
            .FirstOrDefault(t => t.onValueChanged.calls.Any(c => c.target == component && c.methodName == parts[1]));
        // The toggle route is used only for a single bool value; otherwise the method is invoked
        // directly, with a null target when it is static.
        if (toggle != null && values.Length == 1 && values[0] is bool on)
            toggle.isOn = on;
        else
            method.Invoke(method.IsStatic ? null : component, values);
    }

    static void Show()
    {
        // Time.time is shown to two decimals, e.g. "--- at 1.50 s".
        Console.WriteLine($"--- at {Time.time:F2} s");
        // Empty labels are skipped, and line breaks become " | " so each label prints on one line.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.text.Length > 0) Console.WriteLine($"  {text.gameObject.name}: {text.text.Replace("\n", " | ")}");
        foreach (var toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
            Console.WriteLine($"  {toggle.gameObject.name} toggle: {(toggle.isOn ? "on" : "off")}");
        var gm = GameManager.Instance;
        // Unity's bool test on an object is false for null or destroyed objects; a live
        // GameManager means the looper scene, and anything else is treated as the runner scene.
        if (gm)
        {
            Console.WriteLine($"  credits {SIS.DBManager.GetFunds("credits")}, loops {gm.loops}, timeScale {Time.timeScale:F2}");
            return;
        }
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        Console.WriteLine($"  distance {Player.distanceTravelled:F2}, player at {player.transform.position}, boost {(player.boostOn.activeSelf ? "on" : "off")}, field of view {Camera.main.fieldOfView:F0}");
        foreach (var segment in UnityEngine.Object.FindObjectsOfType<Segment>())
            Console.WriteLine($"  {segment.gameObject.name} at {segment.transform.position}, size {segment.transform.localScale}");
    }
}
