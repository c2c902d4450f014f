// Stand-in for the engine's Debug, Application and Screen: logs print with the game time; the app
// settings are plain values; OpenURL prints the address.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine($"[{Time.time,7:F2}] {message}");
        public static void LogError(object message) => Log("ERROR " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum RuntimePlatform { Android, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.selrinia.looper";

        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }
}
