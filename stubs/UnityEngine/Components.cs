// Stand-in for the Unity components and assets that the game's scripts use: Camera, colliders and
// raycasts, Animator (states played by name, no transitions of its own), sound (each Play printed),
// particles, materials, sprites and textures (EncodeToPNG writes a real PNG).
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * t * aspect, (2 * position.y / Screen.height - 1) * t, 1);
            // The ray starts at the camera's own position and the point's z is ignored; Unity
            // starts it on the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual bool Overlaps(Collider other) { return false; }
        /// <summary>
        /// Only SphereCollider overrides these, so a collider of any other type is never hit or
        /// overlapped in this stub, unlike Unity, where box, capsule and mesh colliders are.
        /// </summary>
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        Vector3 World { get { return transform.TransformPoint(center); } }

        internal override bool Overlaps(Collider other)
        {
            SphereCollider s = other as SphereCollider;
            return s != null && Vector3.Distance(World, s.World) < radius + s.radius;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - World;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - radius * radius;
            distance = -b - (float)Math.Sqrt(Math.Max(0, b * b - c));
            return c > 0 && b * b - c >= 0 && distance >= 0;
        }
    }

    public static class Physics
    {
        // The nearest enabled collider of an active object on the ray; one that holds the origin is skipped.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance, d;
            foreach (Collider c in Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
                if (c.enabled && c.Raycast(ray, out d) && d <= best)
                {
                    best = d;
                    // Only collider is set; the hit's point, normal and distance stay at their
                    // defaults, unlike Unity, which fills them in.
                    hitInfo = new RaycastHit { collider = c };
                }
            return hitInfo.collider != null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) { return state == name; }
    }

    // Plays the state it is told to; each state's clip lasts one second of scaled time.
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] AnimatorStateInfo _state;
        public bool applyRootMotion;

        public void Play(string stateName) { _state = new AnimatorStateInfo { state = stateName }; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        /// <summary>
        /// layerIndex is ignored, so every layer reports the same single state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _state; }

        internal override void Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (enabled && _state.state != null) _state.normalizedTime += deltaTime;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // The clip's length from a WAV file's header: data bytes over bytes per second.
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28), data = BitConverter.ToInt32(wav, 40);
            return new AudioClip { name = name, length = byteRate > 0 ? (float)data / byteRate : 0 };
        }
    }

    public static class AudioListener
    {
        static bool _pause;
        public static bool pause
        {
            get { return _pause; }
            set { if (_pause != value) Host.Print(value ? "audio: paused" : "audio: unpaused"); _pause = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool _playing;
        [NonSerialized] float _played;

        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            _playing = clip != null;
            _played = 0;
            Host.Print("audio: " + name + " plays " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void Stop() { _playing = false; }

        internal override void Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (!_playing || AudioListener.pause) return;
            _played += unscaledDeltaTime;
            if (!loop && _played >= clip.length) _playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        [NonSerialized] float _time = -1;

        public void Play() { _time = 0; }
        public void Clear() { _time = -1; }
        /// <summary>
        /// Alive only while the time since Play is below duration, so a looping system still dies
        /// after one duration; Unity's IsAlive also counts loops and particles still living.
        /// </summary>
        public bool IsAlive() { return _time >= 0 && _time < duration; }

        internal override void Tick(float deltaTime, float unscaledDeltaTime) { if (_time >= 0) _time += deltaTime; }
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; foreach (var f in source._floats) _floats[f.Key] = f.Value; }

        public float GetFloat(string name) { float v; return _floats.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { _floats[name] = value; }
    }

    public class Renderer : Component
    {
        Material _material;
        [NonSerialized] bool _own;

        // Like Unity, the first use gives each renderer (each clone too) its own copy of the material.
        public Material material
        {
            get { if (!_own) { _material = _material == null ? new Material() : new Material(_material); _own = true; } return _material; }
            set { _material = value; _own = true; }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        readonly Color[] _pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // Unity's rows start at the bottom, PNG's at the top.
                    Color c = _pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    rgba[i] = Byte(c.r); rgba[i + 1] = Byte(c.g); rgba[i + 2] = Byte(c.b); rgba[i + 3] = Byte(c.a);
                }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(rgba, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255); }
    }
}
