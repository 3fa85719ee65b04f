// Stand-in for Unity's modules (tilemaps, scenes, the input system) and TextMesh Pro:
// only what the game's scripts call, and what a host needs to drive them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    // A rectangular grid: cell (0, 0) starts at the tilemap's position and each cell is cellSize large.
    public class Tilemap : Component
    {
        internal readonly Dictionary<Vector3Int, TileBase> tiles = new();
        public Vector3 cellSize = new(1, 1, 0);

        public TileBase GetTile(Vector3Int cell) => tiles.GetValueOrDefault(cell);

        public void SetTile(Vector3Int cell, TileBase tile) => tiles[cell] = tile;

        public void SwapTile(TileBase changeTile, TileBase newTile)
        {
            foreach (var cell in tiles.Where(t => t.Value == changeTile).Select(t => t.Key).ToList()) tiles[cell] = newTile;
        }

        public Vector3Int WorldToCell(Vector3 position)
        {
            var origin = transform.position;
            return new((int)MathF.Floor((position.x - origin.x) / cellSize.x), (int)MathF.Floor((position.y - origin.y) / cellSize.y), 0);
        }
    }

    // A collider made of the tilemap's set cells.
    public class TilemapCollider2D : Collider2D
    {
        internal override IEnumerable<(Vector2, Vector2)> Rects()
        {
            var map = GetComponent<Tilemap>();
            var origin = map.transform.position;
            foreach (var cell in map.tiles.Keys)
            {
                var min = new Vector2(origin.x + cell.x * map.cellSize.x, origin.y + cell.y * map.cellSize.y);
                yield return (min, new(min.x + map.cellSize.x, min.y + map.cellSize.y));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    // Scenes are registered by the host under their names; a load replaces the running scene's
    // objects at the end of the frame, and static fields keep their values.
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new();
        static string active, pending;

        public static void Register(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => new(active);

        internal static void LoadPending()
        {
            if (pending == null) return;
            Engine.Clear();
            (active, pending) = (pending, null);
            scenes[active]();
        }
    }
}

namespace UnityEngine.InputSystem
{
    // A key or mouse button that the host presses for one frame.
    public class ButtonControl
    {
        int frame;
        public bool isPressed => frame == Engine.frame;
        public bool wasPressedThisFrame => frame == Engine.frame;
        public void Press() => frame = Engine.frame + 1;
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new();
        public readonly ButtonControl wKey = new(), aKey = new(), sKey = new(), dKey = new(),
            upArrowKey = new(), leftArrowKey = new(), downArrowKey = new(), rightArrowKey = new(), anyKey = new();
    }

    public class Mouse
    {
        public static Mouse current { get; } = new();
        public readonly ButtonControl leftButton = new();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}
