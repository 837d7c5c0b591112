// Stand-in for the Unity engine: sound, animation, lights, particles and renderers hold their state
// for a caller to read back; nothing is played or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        // The clips that PlayOneShot has played, in order.
        public List<AudioClip> oneShots { get; private set; } = new List<AudioClip>();

        public void Play() => isPlaying = true;
        /// <summary>
        /// The delay is ignored and isPlaying turns true at once, whereas Unity starts the sound
        /// only after delay seconds.
        /// </summary>
        public void PlayDelayed(float delay) => isPlaying = true;
        public void UnPause() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        /// <summary>
        /// volumeScale is ignored and the clip is only recorded, whereas Unity plays it with its
        /// volume scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => oneShots.Add(clip);
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : default(Vector2);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default(Color);
    }

    public class Renderer : Component
    {
        Material current;
        public bool enabled { get; set; } = true;
        public Material material { get => current ?? (current = new Material()); set => current = value; }
    }

    public class MeshRenderer : Renderer
    {
    }
}
