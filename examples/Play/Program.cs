// The start: does Unity's part as host. It opens MenuScene, runs frames in real time, presses
// the typed keys and buttons, and prints what a player would see and hear.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

static class Program
{
    /// <summary>
    /// Last value printed under each label; Report compares against it so a line appears only when
    /// its value changes, and the "Scene:" entry tells Show which scene it last announced.
    /// </summary>
    static readonly Dictionary<string, string> shown = new();
    /// <summary>
    /// Last place reported per object, so an object between cubes keeps showing its previous cube;
    /// emptied along with shown on each scene change.
    /// </summary>
    static readonly Dictionary<GameObject, string> places = new();

    static void Main()
    {
        Scenes.Register();
        var lines = new BlockingCollection<string>();
        // ReadLine blocks, so a background thread feeds trimmed, lower-cased lines into the queue
        // while frames keep running; at end of input CompleteAdding lets the loop stop once the
        // queue is drained.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line.Trim().ToLowerInvariant());
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        var quit = false;
        Application.quitting += () => quit = true;
        AudioSource.played += (source, clip) => Console.WriteLine($"♪ {clip.name}");
        Console.WriteLine("Keys: w a s d (or up left down right), any other key; click; buttons: start quit menu.");
        SceneManager.LoadScene("MenuScene");
        var clock = Stopwatch.StartNew();
        // next is the wall-clock time the current frame should end at, summed from the frame
        // deltas; only the gap left is slept, so a late frame sleeps not at all and later ones
        // catch up. With 0.02 s frames next is 0.06 after three; at 0.05 s elapsed the loop sleeps
        // 0.01 s.
        for (double next = 0; !quit && !lines.IsCompleted;)
        {
            // At most one command per frame; further lines wait in the queue for later frames.
            if (lines.TryTake(out var command)) Type(command);
            Engine.Step();
            Show();
            next += Time.deltaTime;
            var wait = next - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
    }

    static void Type(string command)
    {
        var keyboard = Keyboard.current;
        switch (command)
        {
            case "": return;
            case "click": Mouse.current.leftButton.Press(); return;
            case "start": Click("Start", b => b.startGame()); return;
            case "quit": Click("Quit", b => b.endGame()); return;
            case "menu": Click("Menu", b => b.goMenu()); return;
        }
        var key = command switch
        {
            "w" => keyboard.wKey, "a" => keyboard.aKey, "s" => keyboard.sKey, "d" => keyboard.dKey,
            "up" => keyboard.upArrowKey, "left" => keyboard.leftArrowKey, "down" => keyboard.downArrowKey, "right" => keyboard.rightArrowKey,
            _ => null,
        };
        key?.Press();
        // Every other command, even an unknown word, presses anyKey; only the eight movement words
        // also press a key of their own.
        keyboard.anyKey.Press();
    }

    // Unity's Button calls the ButtonBehavior method set on it.
    static void Click(string name, Action<ButtonBehavior> onClick)
    {
        // Buttons are found by the names Scenes gives them, so a word only works in a scene that
        // has that button.
        var button = GameObject.Find(name);
        if (button) onClick(button.GetComponent<ButtonBehavior>());
        else Console.WriteLine($"There is no {name} button here.");
    }

    static void Show()
    {
        var scene = SceneManager.GetActiveScene().name;
        // A scene just loaded has not run its first frame yet.
        if (shown.GetValueOrDefault("Scene:") != scene)
        {
            shown.Clear();
            places.Clear();
            Report("Scene:", scene);
            return;
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != ""))
            Report(text.gameObject.name + " shows", $"\"{text.text}\"");
        // Positions are rounded to the nearest 10 so scrolling prints only once per step: x = 23.7
        // gives 2.37, rounded to 2, shown as x=20.
        Report("Backdrops at:", string.Join(" ", GameObject.FindGameObjectsWithTag("Background").Select(b => $"x={(int)MathF.Round(b.transform.position.x / 10) * 10}")));
        var player = GameObject.FindGameObjectWithTag("Player");
        // The menu and game-over scenes have no Player, so reporting ends here for them.
        if (!player) return;
        Report("Hearts:", GameObject.FindGameObjectsWithTag("HealthUI").Length.ToString());
        Report("Player:", Place(player));
        // A CaveBert is listed as a Boulder while its sprite is missing or named boulder.
        var enemies = new[] { "CaveBert", "Dodo", "Frog" }.SelectMany(GameObject.FindGameObjectsWithTag)
            .Select(e => $"{(e.tag == "CaveBert" && (e.GetComponent<SpriteRenderer>().sprite?.name ?? "boulder") == "boulder" ? "Boulder" : e.tag)} {Place(e)}");
        Report("Enemies:", string.Join(", ", enemies.DefaultIfEmpty("none")));
        Report("Spawn circles:", string.Join(", ", UnityEngine.Object.FindObjectsOfType<SpawnCircleBehavior>().Select(c => c.gameObject.name).DefaultIfEmpty("none")));
        Report("Disks:", string.Join(", ", new[] { "LeftDisk", "RightDisk" }.Select(GameObject.Find).Where(d => d)
            .Select(d => d.name + (d.GetComponent<Animator>().GetBool("IsFly") ? " flying" : "")).DefaultIfEmpty("none")));
        Report("Swear bubble:", GameObject.Find("Bubble").GetComponent<SpriteRenderer>().enabled ? "shown" : "hidden");
        var egg = GameObject.Find("EasterEgg").GetComponent<SpriteRenderer>();
        // A shown egg with no sprite gives null, which Report skips.
        Report("Easter egg:", egg.enabled ? egg.sprite?.name : "hidden");
    }

    // The cube an object stands on, from the child at its feet; between cubes, the last one.
    static string Place(GameObject obj)
    {
        var map = GameObject.FindGameObjectWithTag("Map").GetComponent<Tilemap>();
        // Child 0 is the Feet object that Scenes adds first to the player and to each enemy.
        var cell = map.WorldToCell(obj.transform.GetChild(0).position);
        var body = obj.GetComponent<Rigidbody2D>();
        // Checked in order: a hidden sprite means riding a disk, positive gravity means falling,
        // and a still body over a tile gives its cube; otherwise the previous place stands, or
        // "arriving" if there is none.
        if (!obj.GetComponent<SpriteRenderer>().enabled) places[obj] = "on a disk";
        else if (body.gravityScale > 0) places[obj] = "falling";
        else if (body.velocity == Vector2.zero && map.GetTile(cell)) places[obj] = $"row {1 - cell.y} cube {(cell.x - cell.y) / 2 + 1} ({map.GetTile(cell).name})";
        return places.GetValueOrDefault(obj, "arriving");
    }

    static void Report(string label, string value)
    {
        if (value == null || shown.GetValueOrDefault(label) == value) return;
        shown[label] = value;
        Console.WriteLine($"{label} {value}");
    }
}
