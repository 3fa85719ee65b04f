using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the scenes as the start builds them, frame by frame, and hears their sounds.
public abstract class Play : IDisposable
{
    /// <summary>
    /// Each test gets a new Play and its own list; Engine and PlayerStatus are static, so tests
    /// must not run in parallel.
    /// </summary>
    protected readonly List<string> sounds = new();
    protected static readonly Keyboard keys = Keyboard.current;

    protected Play() => AudioSource.played += Heard;
    /// <summary>
    /// Unsubscribes so that later tests' sounds do not reach a finished test's list.
    /// </summary>
    public void Dispose() => AudioSource.played -= Heard;
    void Heard(AudioSource source, AudioClip clip) => sounds.Add(clip.name);

    protected static void Open(string scene, int seed = 1)
    {
        // A fixed seed, 1 by default, so spawn points and the easter egg repeat from run to run.
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    // The game scene with its spawners held back, so that only the enemies a test asks for appear.
    protected static void OpenGame()
    {
        Open("SampleScene");
        Spawner<CaveBertSpawner>(("limit", 0));
        Spawner<DodoSpawner>(("limit", 0));
        Spawner<FrogSpawner>(("limit", 0));
        Engine.Step();
    }

    protected static T Spawner<T>(params (string, object)[] values) => Scenes.Set(Get<T>(typeof(T).Name), values);

    // Lets a spawner spawn one enemy as soon as it may.
    protected static T Unleash<T>() => Spawner<T>(("limit", 1), ("prob", 1f), ("time", -100f));

    // A clone of the enemy a spawner spawns, put at (x, y).
    protected static GameObject Spawn<T>(float x, float y)
    {
        // Reads the spawner's private field named enemy, so that name must stay.
        var enemy = typeof(T).GetField("enemy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<T>(typeof(T).Name));
        return UnityEngine.Object.Instantiate((GameObject)enemy, new Vector3(x, y, -3), Quaternion.identity);
    }

    protected static void Run(float seconds)
    {
        // Frames at 30 per second while targetFrameRate is unset: 1.6 s is 48 steps.
        for (var i = 0; i < Math.Round(seconds * 30); i++) Engine.Step();
    }

    protected static void Press(ButtonControl key, float seconds = 1.2f)
    {
        key.Press();
        Run(seconds);
    }

    protected static void Hop(string keys)
    {
        // Any letter but w, a or s hops with d.
        foreach (var key in keys) Press(key switch { 'w' => Play.keys.wKey, 'a' => Play.keys.aKey, 's' => Play.keys.sKey, _ => Play.keys.dKey });
    }

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    protected static Vector3Int Cell => Player.GetComponent<PlayerBehavior>().playerCellPos;
    protected static Tilemap Map => GameObject.FindGameObjectWithTag("Map").GetComponent<Tilemap>();
    protected static Vector3Int[] Cubes => Scenes.Cubes;
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
}
