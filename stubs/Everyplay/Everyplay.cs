// Stand-in for the Everyplay replay service: no video is made. It prints each call and keeps the
// metadata; ReadyForRecording is raised a frame after Initialize, never inside it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay
{
    public static event Action<bool> ReadyForRecording;

    public static Dictionary<string, object> Metadata { get; private set; }

    internal static void Reset()
    {
        ReadyForRecording = null;
        Metadata = null;
    }

    public static void Initialize()
    {
        Debug.Log("Everyplay: initialized");
        EngineLoop.nextFrame.Add(() => ReadyForRecording?.Invoke(true));
    }

    public static void SetTargetFPS(int fps) => Debug.Log("Everyplay: target " + fps + " fps");

    public static bool IsSupported() => true;

    /// <summary>Nothing here pauses a recording, so it is never paused.</summary>
    public static bool IsPaused() => false;

    public static void StartRecording() => Debug.Log("Everyplay: recording");

    public static void ResumeRecording() => StartRecording();

    public static void StopRecording() => Debug.Log("Everyplay: recording stopped");

    public static void SetMetadata(Dictionary<string, object> data)
    {
        Metadata = data;
        Debug.Log("Everyplay: metadata " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)));
    }

    public static void ShowSharingModal() => Debug.Log("Everyplay: sharing window");

    public static void Show() => Debug.Log("Everyplay: replays window");
}
