// A plain stand-in for the engine (Unity 4): renderers, sound, particles, camera, light and assets.
// Nothing is drawn or heard: each holds its values, and sound and particles run their time.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds
        {
            get
            {
                var s = sprite ? Vector3.Scale(sprite.bounds.size, transform.lossyScale) : Vector3.zero;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Blank art: a sprite of a size in world units and no pixels.</summary>
    public class Sprite : Object
    {
        public Bounds bounds;
        public Sprite(float width, float height) { bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Texture2D : Object { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>A blank clip: a length in seconds and no samples.</summary>
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, ignoreListenerVolume;
        internal bool playing, paused;
        internal float played;

        public bool isPlaying => playing && !paused && clip != null && (loop || played < clip.length);
        public void Play() { playing = true; paused = false; played = 0; }
        public void Stop() { playing = false; paused = false; played = 0; }
        public void Pause() { paused = true; }
        internal override void Tick(float dt) { if (playing && !paused) played += dt * Math.Abs(pitch); }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10, startSpeed = 5, duration = 1;
        public bool loop, playOnAwake = true;
        internal bool playing;
        internal float played;

        public bool isPlaying => playing && (loop || played < duration);
        public void Play() { playing = true; played = 0; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public bool IsAlive() => isPlaying;
        internal override void Tick(float dt) { if (playing) played += dt; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>Pixels to world units around the camera: the screen's height spans twice the orthographic size.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Animator : Behaviour { }

    /// <summary>Colours evenly spaced over 0..1.</summary>
    public class Gradient
    {
        public Color[] colors = { Color.white };

        public Color Evaluate(float t)
        {
            if (colors.Length == 1) return colors[0];
            var f = Mathf.Clamp01(t) * (colors.Length - 1);
            var i = Math.Min((int) f, colors.Length - 2);
            return Color.Lerp(colors[i], colors[i + 1], f - i);
        }
    }
}
