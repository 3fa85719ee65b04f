// The game's three scenes, built in code from the real scripts with the objects, tags and values
// a scene file would hold. Art and sounds are named blank placeholders.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

/// <summary>
/// Each builder runs when SceneManager loads its name, so Register must come before the first
/// LoadScene; the order objects are added in matters to later lookups, such as Feet being child 0.
/// </summary>
public static class Scenes
{
    // The pyramid: 7 rows of cubes on a grid of 0.75 x 1.3 cells; row r holds cells (2k - r, -r).
    public const float CellWidth = .75f, CellHeight = 1.3f, Left = -.425f, Top = 3.35f;
    /// <summary>
    /// Row r, counted from 0 at the top, holds r + 1 cubes, 28 in all; row 2 gives cells (-2, -2),
    /// (0, -2), (2, -2), each row offset one cell from the next.
    /// </summary>
    public static Vector3Int[] Cubes => Enumerable.Range(0, 7).SelectMany(r => Enumerable.Range(0, r + 1).Select(k => new Vector3Int(2 * k - r, -r, 0))).ToArray();

    // Hop paths of the player: points[1..4] relative to where the hop starts, and a speed at
    // which the last step lands on the next cube, so that hops add up to no drift.
    static readonly (string name, float speed, float[] path)[] hops =
    {
        ("LeftUp", 83.5f, new[] { -.6f, .6f, -.72f, 1.15f, -.75f, 1.45f, -.75f, 1.3f }),
        ("RightUp", 83.5f, new[] { .6f, .6f, .72f, 1.15f, .75f, 1.45f, .75f, 1.3f }),
        ("RightDown", 87f, new[] { .2f, .15f, .35f, -.6f, .6f, -1.05f, .75f, -1.3f }),
        ("LeftDown", 87f, new[] { -.2f, .15f, -.35f, -.6f, -.6f, -1.05f, -.75f, -1.3f }),
    };

    public static void Register()
    {
        SceneManager.Register("MenuScene", Menu);
        SceneManager.Register("SampleScene", Game);
        SceneManager.Register("GameOverScene", GameOver);
    }

    static void Menu()
    {
        Button("Start");
        Button("Quit");
        Obj("HighScore").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<HighScoreText>();
        // The menu backdrops are 41 wide at y -.4 and get no speed, as Backdrops sets speed only
        // on BackgroundBehavior.
        Backdrops<MenuBackgroundBehavior, MenuBackgroundInitializer>(Prefabs(), "bg", 41, -.4f, 0, 0);
        Music();
    }

    static void GameOver()
    {
        Obj("GameOver").AddComponent<TextMeshProUGUI>().text = "Game Over";
        Obj("Restart").AddComponent<Restart>();
    }

    static void Game()
    {
        var prefabs = Prefabs();
        // The player stands .3 above its cube's centre; the child at its feet, and each enemy's, is .2 below it.
        var player = Obj("Player", -.05f, Top + CellHeight / 2 + .3f, 0, null, "Player");
        var feet = Obj("Feet", 0, -.5f, 0, player.transform);
        Body(player);
        Box(player, .6f, .6f, 0);
        player.AddComponent<SpriteRenderer>().sprite = Art("qbert");
        player.AddComponent<Animator>();
        Audio(player, Clip("jump", .3f)).volume = .3f;
        var behavior = player.AddComponent<PlayerBehavior>();
        // One path object per hop, in the order of hops, each starting at the player's position.
        var paths = hops.Select(h => Obj("Path" + h.name, player.transform.position.x, player.transform.position.y)).ToArray();
        // jumps follows the order of hops, so index i pairs each script with its path; only the
        // left-up script receives the paths array.
        MonoBehaviour[] jumps = { Set(player.AddComponent<JumpLeftUpBehavior>(), ("paths", paths)), player.AddComponent<JumpRightUpBehavior>(),
            player.AddComponent<JumpRightDownBehavior>(), player.AddComponent<JumpLeftDownBehavior>() };
        for (int i = 0; i < hops.Length; i++)
        {
            var h = hops[i].path;
            // Point 0 is the path's own origin and point p takes the pair h[2p - 2], h[2p - 1];
            // LeftUp's point 4 is (-.75, 1.3), one cell left and one up, the cube up-left.
            var points = Enumerable.Range(0, 5).Select(p => Obj("Point", p == 0 ? 0 : h[2 * p - 2], p == 0 ? 0 : h[2 * p - 1], 0, paths[i].transform));
            Set(jumps[i], ("points", points.ToArray()), ("speed", hops[i].speed));
        }

        var map = Obj("Map", Left, Top, 0, null, "Map");
        var tiles = map.AddComponent<Tilemap>();
        tiles.cellSize = new Vector3(CellWidth, CellHeight, 0);
        // One uncoloured tile instance fills all 28 cells and is also given to the placer as
        // oldTile.
        var cube = new TileBase { name = "uncoloured" };
        foreach (var cell in Cubes) tiles.SetTile(cell, cube);
        map.AddComponent<TilemapCollider2D>();
        var placer = map.AddComponent<TilePlacer>();
        (placer.tiles, placer.oldTile) = (tiles, cube);
        placer.newTile = new[] { "yellow", "blue", "green" }.Select(c => new TileBase { name = c }).ToArray();
        // playerLoc is the player's Feet child, not the player itself.
        Set(placer, ("playerLoc", feet));
        Set(behavior, ("fall", Clip("fall", 1.5f)), ("tilemap", map), ("leftUp", Art("up-left")), ("rightUp", Art("up-right")),
            ("leftDown", Art("down-left")), ("rightDown", Art("down-right")));

        // The disks hang beside the fifth row's end cubes, where a hop up off them falls; they fly above the top.
        var end = Obj("DiskEnd", -.05f, Top + CellHeight * 1.5f);
        GameObject Disk<T>(string name, float x, Transform parent) where T : MonoBehaviour, new()
        {
            // y -1 and z 1 are local: world coordinates for a disk in play, offsets for one under
            // the prefabs object.
            var disk = Obj(name, x, -1, 1, parent);
            Body(disk);
            Box(disk, .4f, .2f, 0);
            disk.AddComponent<Animator>();
            Audio(disk, Clip("disk", 1.5f));
            Set(disk.AddComponent<T>(), ("endPosition", end), ("speed", 4f));
            return disk;
        }
        // The two disks in play, named as Program looks them up; a second pair under the inactive
        // prefabs object goes to PlayerStatus below.
        Disk<LeftDiskBehavior>("LeftDisk", -3.9f, null);
        Disk<RightDiskBehavior>("RightDisk", 3.8f, null);

        var bubble = Obj("Bubble", .5f, 5.2f);
        bubble.AddComponent<SpriteRenderer>().sprite = Art("swear bubble");
        Set(player.AddComponent<PlayerStatus>(), ("box", bubble), ("winSound", Clip("win", 2.5f)),
            ("leftDisk", Disk<LeftDiskBehavior>("LeftDisk", 0, prefabs)), ("rightDisk", Disk<RightDiskBehavior>("RightDisk", 0, prefabs)));
        Set(player.AddComponent<DamageBehavior>(), ("box", bubble), ("swear", Art("swear")), ("swearSound", Clip("swear", 1.2f)));

        // Three hearts at x -6, -5.4 and -4.8, tagged HealthUI so they can be counted.
        for (int i = 0; i < 3; i++) Obj("Heart", -6 + i * .6f, 6, 0, null, "HealthUI").AddComponent<SpriteRenderer>().sprite = Art("heart");
        Set(Obj("StatusUI").AddComponent<StatusUI>(), ("ptText", Obj("Points").AddComponent<TextMeshProUGUI>()),
            ("roundText", Obj("Round").AddComponent<TextMeshProUGUI>()));

        Enemy<CaveBertSpawner, CavebertBehavior>(prefabs, "CaveBert", -.4f, .01f, 30, 1, ("boulder", Art("boulder")),
            ("upleft", Art("cavebert up-left")), ("upright", Art("cavebert up-right")), ("downleft", Art("cavebert down-left")),
            ("downright", Art("cavebert down-right")), ("caveJumpSound", Clip("cavebert hop", .3f)), ("caveFallSound", Clip("cavebert fall", 1.5f)));
        Enemy<DodoSpawner, DodoBehavior>(prefabs, "Dodo", -.2f, .01f, 40, 1,
            ("dodoJumpSound", Clip("dodo hop", .3f)), ("dodoDeathSound", Clip("dodo death", .5f)));
        Enemy<FrogSpawner, PurpleFrogBehavior>(prefabs, "Frog", -.2f, .01f, 8, 2, ("frogJumpSound", Clip("frog hop", .3f)));

        var egg = Obj("EasterEgg", 5, 4);
        egg.AddComponent<SpriteRenderer>();
        Set(egg.AddComponent<EasterEggBehavior>(), ("orig", Art("q*bert")), ("drip", Art("drip q*bert")));
        Button("Menu");
        Backdrops<BackgroundBehavior, BackgroundInitializer>(prefabs, "background", 30, 0, -7, 15);
        Music();
    }

    // An enemy kept as a template, its spawner and the spawner's two warning circles.
    static void Enemy<TSpawner, TEnemy>(Transform prefabs, string tag, float feet, float prob, float timeDiff, int limit, params (string, object)[] values)
        where TSpawner : MonoBehaviour, new() where TEnemy : MonoBehaviour, new()
    {
        // The template carries its type name as tag, the tag Program searches for CaveBert, Dodo
        // and Frog.
        var enemy = Obj(tag, 0, 0, 0, prefabs, tag);
        // Made first so it is child 0, where Program.Place reads an object's feet; the collider
        // below is centred on the same offset.
        Obj("Feet", 0, feet, 0, enemy.transform);
        Body(enemy);
        Box(enemy, 1, .8f, feet);
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        Audio(enemy, null);
        Set(enemy.AddComponent<TEnemy>(), values);
        // Two warning circles at y 2.7, x -.8 and .7, named from the tag and side.
        GameObject Circle(string side, float x)
        {
            var circle = Obj($"{tag} circle {side}", x, 2.7f);
            circle.AddComponent<SpriteRenderer>().sprite = Art("circle");
            circle.AddComponent<SpawnCircleBehavior>();
            return circle;
        }
        Set(Obj(tag + "Spawner").AddComponent<TSpawner>(), ("enemy", enemy), ("prob", prob), ("timeDiff", timeDiff), ("limit", limit),
            ("leftCircle", Circle("left", -.8f)), ("rightCircle", Circle("right", .7f)));
    }

    // Two backdrops side by side, a third kept as the template, and the initializer that renews
    // one reaching it, one width left of the first.
    static void Backdrops<TMove, TInitializer>(Transform prefabs, string field, float width, float y, float bottom, float speed)
        where TMove : MonoBehaviour, new() where TInitializer : MonoBehaviour, new()
    {
        // Tagged Background at z 5; the box of height 1 sits at offset bottom, level with the
        // initializer.
        GameObject Backdrop(float x, Transform parent)
        {
            var backdrop = Obj("Backdrop", x, y, 5, parent, "Background");
            Body(backdrop);
            Box(backdrop, width, 1, bottom);
            backdrop.AddComponent<SpriteRenderer>().sprite = Art("backdrop");
            var move = backdrop.AddComponent<TMove>();
            // Only BackgroundBehavior has its speed set; the menu's movement script gets none.
            if (move is BackgroundBehavior) Set(move, ("speed", speed));
            return backdrop;
        }
        Backdrop(0, null);
        Backdrop(width, null);
        // With width 30 the initializer sits at x -45.5, its box spanning -46 to -45, so a
        // backdrop overlaps it once its centre passes left of -30, one width left of where the
        // first one started.
        var initializer = Obj("BackdropInitializer", -1.5f * width - .5f, y + bottom);
        Box(initializer, 1, 1, 0);
        // The third backdrop, a template under prefabs, goes to the initializer field named by
        // field, bg or background.
        Set(initializer.AddComponent<TInitializer>(), (field, Backdrop(0, prefabs)));
    }

    // The intro plays on load; the looping track waits for it.
    static void Music()
    {
        var intro = Audio(Obj("Intro"), Clip("intro", 3));
        intro.Play();
        var music = Obj("Music");
        // The loop is not played here; BgMusicLoop receives the intro as firstClip.
        Audio(music, Clip("music loop", 30)).loop = true;
        Set(music.AddComponent<BgMusicLoop>(), ("firstClip", intro));
    }

    /// <summary>
    /// Buttons are named Start, Quit or Menu, the names Program.Click finds; the source has no clip
    /// of its own and the script gets the click sound.
    /// </summary>
    static void Button(string name)
    {
        var button = Obj(name);
        Audio(button, null);
        Set(button.AddComponent<ButtonBehavior>(), ("buttonSound", Clip("button", .2f)));
    }

    // Templates live under an inactive object: the scene never finds or runs them, Instantiate clones them.
    static Transform Prefabs()
    {
        var prefabs = Obj("Prefabs");
        prefabs.SetActive(false);
        return prefabs.transform;
    }

    static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        // Parent is set first, so x, y and z are offsets from it, or world coordinates when parent
        // is null.
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    /// <summary>
    /// Gravity starts at 0 so nothing falls until a script raises gravityScale, which Program reads
    /// as falling.
    /// </summary>
    static void Body(GameObject obj) => obj.AddComponent<Rigidbody2D>().gravityScale = 0;

    static void Box(GameObject obj, float width, float height, float offsetY)
    {
        var box = obj.AddComponent<BoxCollider2D>();
        (box.size, box.offset) = (new Vector2(width, height), new Vector2(0, offsetY));
    }

    static AudioSource Audio(GameObject obj, AudioClip clip)
    {
        var source = obj.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    /// <summary>
    /// A clip is a name and a length in seconds, and the length sets how long a source playing it
    /// counts as playing.
    /// </summary>
    static AudioClip Clip(string name, float length) => new() { name = name, length = length };
    static Sprite Art(string name) => new() { name = name };

    // Sets serialized fields, as a scene file does.
    public static T Set<T>(T target, params (string field, object value)[] values)
    {
        // Fields are looked up by name on the runtime type, public or not; a name with no matching
        // field gives null from GetField and the call then throws, as SetValue does for a value of
        // the wrong type.
        foreach (var (field, value) in values)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
