// Stand-in for the Audio Toolkit's AudioController: nothing is heard; each sound played is printed,
// PlayMusic keeps the current track (for IsPlaying) and category volumes are kept.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    static readonly Dictionary<string, float> Volumes = new Dictionary<string, float>();
    static string _music;

    internal static void Reset()
    {
        Volumes.Clear();
        _music = null;
    }

    public static void Play(string audioID) => Debug.Log("Sound: " + audioID);

    public static void Play(string audioID, Transform parent) => Debug.Log("Sound: " + audioID + " at " + parent.name);

    public static void PlayMusic(string audioID)
    {
        _music = audioID;
        Debug.Log("Music: " + audioID);
    }

    public static void StopMusic()
    {
        _music = null;
        Debug.Log("Music stopped");
    }

    public static bool IsPlaying(string audioID) => _music == audioID;

    public static void SetCategoryVolume(string name, float volume) => Volumes[name] = volume;

    public static float GetCategoryVolume(string name) => Volumes.TryGetValue(name, out var v) ? v : 1f;
}
