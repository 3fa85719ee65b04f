// Stand-in for Unity (UnityEngine): bodies, trigger colliders, sound, sprites and the animator.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Moved by the engine each frame by its velocity, and pulled down by gravity times gravityScale.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    // Every collider is a trigger: overlapping ones get OnTriggerEnter2D and OnTriggerExit2D.
    public abstract class Collider2D : Component
    {
        internal abstract IEnumerable<(Vector2 min, Vector2 max)> Rects();

        internal bool Overlaps(Collider2D other) =>
            Rects().Any(a => other.Rects().Any(b => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
        public Vector2 offset;

        internal override IEnumerable<(Vector2, Vector2)> Rects()
        {
            var p = transform.position;
            yield return (new(p.x + offset.x - size.x / 2, p.y + offset.y - size.y / 2), new(p.x + offset.x + size.x / 2, p.y + offset.y + size.y / 2));
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // Plays for the length of its clips; the host hears each one through played.
    public class AudioSource : Component
    {
        public static event Action<AudioSource, AudioClip> played;
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool looping;
        double end;

        public bool isPlaying => looping || Engine.clock < end;
        public void Play() { Sound(clip); looping = loop; }
        public void PlayOneShot(AudioClip oneShot) => Sound(oneShot);
        public void Stop() { end = 0; looping = false; }

        void Sound(AudioClip sound)
        {
            end = Math.Max(end, Engine.clock + sound.length);
            played?.Invoke(this, sound);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Animator : Component
    {
        Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        internal override Component CloneFor(GameObject owner)
        {
            var clone = (Animator)base.CloneFor(owner);
            clone.bools = new(bools);
            return clone;
        }
    }
}
