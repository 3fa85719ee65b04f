// Stand-in for Unity (UnityEngine): the vector members the game's scripts use.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Equality here comes from the record struct and is exact per component, unlike Unity, whose
    /// == on Vector2 and Vector3 counts vectors within a tiny distance as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new(0, 0);
        public static Vector2 left => new(-1, 0);
        public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public override string ToString() => $"({x}, {y})";
    }

    public record struct Vector3(float x, float y, float z)
    {
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 down => new(0, -1, 0);
        public static Vector3 left => new(-1, 0, 0);
        public static Vector3 right => new(1, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        // Like Unity: a vector too short to have a direction normalizes to zero.
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float d) => new(v.x * d, v.y * d, v.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Vector3Int(int x, int y, int z);
}
