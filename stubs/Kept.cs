// Stand-in for the Unity engine's parts that this game only keeps state in, which can't be had here: no
// animation, sound, particles, rendering or terrain, only the values the game's scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Component
{
    readonly Dictionary<int, float> floats = new Dictionary<int, float>();

    public static int StringToHash(string name) => name.GetHashCode();

    public float GetFloat(int id) => floats.TryGetValue(id, out float value) ? value : 0;

    // Eases toward the value, closing deltaTime / dampTime of the gap.
    public void SetFloat(int id, float value, float dampTime, float deltaTime) =>
        floats[id] = Mathf.Lerp(GetFloat(id), value, deltaTime / dampTime);
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    public AudioClip clip;
    public float pitch = 1;
    public float time;
    public bool playOnAwake = true;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
}

public static class AudioListener
{
    public static float volume = 1;
}

public class ParticleSystem : Component
{
    public void Play() { }
}

public class Camera : Component { }

// Flat: its height is its object's.
public class Terrain : Component
{
    public float SampleHeight(Vector3 worldPosition) => transform.position.y;
}

// Kept in memory.
public static class PlayerPrefs
{
    static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void DeleteAll() => values.Clear();
}

public static class Application
{
    // Set by Quit; the host reads no more input.
    public static bool hasQuit;

    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    public static void Quit() => hasQuit = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
