// Stands in for Unity's assets and renderers (UnityEngine): Resources (a table the host fills), blank Sprite,
// AudioClip and Font placeholders, SpriteRenderer, AudioSource (records what played), Animator, Camera
// (orthographic screen/world mapping), Canvas sorting, and Gradient with its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// isDone is always true in this stub, so a caller that polls or yields on the operation goes
    /// on at once. In Unity it stays false until the work has finished.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone => true; }

    /// <summary>Asset table: several assets may share a path (a sprite sheet); a path is "folder/name" without extension.</summary>
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> table = new List<KeyValuePair<string, Object>>();

        /// <summary>Host: adds an asset. A GameObject becomes a prefab: out of the scene, no lifecycle calls, copied by Instantiate.
        /// Build a prefab's children after adding its root (SetParent under it) so they are never awake in the scene.</summary>
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject g) MarkAsset(g);
            table.Add(new KeyValuePair<string, Object>(Norm(path), asset));
        }
        static string Norm(string p) => p.Replace('\\', '/').Trim('/');

        internal static void MarkAsset(GameObject g)
        {
            g.isAsset = true;
            HostLoop.objects.Remove(g);
            foreach (var c in g.components) if (c is MonoBehaviour mb) HostLoop.behaviours.Remove(mb);
            foreach (var ch in g.transform.children) MarkAsset(ch.gameObject);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            path = Norm(path);
            foreach (var kv in table) if (string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(kv.Value)) return kv.Value;
            return null;
        }
        /// <summary>Assets of type T at that path or directly inside that folder, in the order added.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Norm(path);
            var l = new List<T>();
            foreach (var kv in table)
            {
                int slash = kv.Key.LastIndexOf('/');
                string folder = slash < 0 ? "" : kv.Key.Substring(0, slash);
                if ((string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase) || string.Equals(folder, path, StringComparison.OrdinalIgnoreCase)) && kv.Value is T t) l.Add(t);
            }
            return l.ToArray();
        }
        /// <summary>
        /// Nothing is unloaded in this stub. Unity's call frees the assets that nothing references
        /// any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        internal static void Clear() => table.Clear();
    }

    /// <summary>A blank sprite: a size in pixels, 100 pixels per world unit, centred pivot.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        /// <summary>
        /// The box is always centred on the sprite's origin. Unity places it from the sprite's own
        /// pivot, which need not be the centre.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        /// <summary>Host: a placeholder sprite of that many pixels.</summary>
        public static Sprite Create(string name, float width, float height, float pixelsPerUnit = 100) =>
            new Sprite { name = name, rect = new Rect(0, 0, width, height), pixelsPerUnit = pixelsPerUnit };
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Host: a silent clip of that length in seconds.</summary>
        public static AudioClip Create(string name, float length = 1f) => new AudioClip { name = name, length = length };
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>World-space box around the sprite through the transform (position, rotation, scale).</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                var e = sprite.bounds.extents;
                var b = new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.zero);
                foreach (var sx in new[] { -1, 1 }) foreach (var sy in new[] { -1, 1 })
                        b.Encapsulate(transform.TransformPoint(new Vector3(sx * e.x, sy * e.y, 0)));
                return b;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Everything any source played, in order.</summary>
        public static readonly List<Played> played = new List<Played>();
        public struct Played
        {
            public string source, clip;
            public bool oneShot, loop;
            public float volume, time;
            public override string ToString() => source + ": " + clip + (oneShot ? " (one shot)" : loop ? " (loop)" : "") + " vol " + volume;
        }

        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool mute;
        bool playing;
        float startedAt;

        public bool isPlaying => playing && clip != null && (loop || Time.time < startedAt + clip.length);
        public void Play()
        {
            if (!isActiveAndEnabled || clip == null) return;
            playing = true; startedAt = Time.time;
            played.Add(new Played { source = name, clip = clip.name, loop = loop, volume = mute ? 0 : volume, time = Time.time });
        }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled || clip == null) return;
            played.Add(new Played { source = name, clip = clip.name, oneShot = true, volume = mute ? 0 : volume * volumeScale, time = Time.time });
        }
    }

    /// <summary>
    /// This stub has no states, parameters or clips, so nothing is animated, and StartPlayback only
    /// sets the flag. Unity's Animator drives the object's animation.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>True while the animator replays recorded frames; StopPlayback returns it to live animation.</summary>
        public bool isInPlayback { get; private set; }
        public void StartPlayback() => isInPlayback = true;
        public void StopPlayback() => isInPlayback = false;
    }

    /// <summary>An orthographic camera looking along +z; the screen is Screen.width x Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float depth;

        /// <summary>The first active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in HostLoop.objects)
                    if (g.CompareTag("MainCamera") && g.activeInHierarchy) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (var g in HostLoop.objects) if (g.activeInHierarchy) foreach (var c in g.GetComponents<Camera>()) if (c.enabled) l.Add(c);
                return l.ToArray();
            }
        }
        float UnitsPerPixel => 2 * orthographicSize / Screen.height;
        /// <summary>
        /// The mapping always uses the orthographic formula and ignores the camera's rotation, even
        /// when orthographic is false. Unity projects through a perspective view in that case.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha keys blended linearly over 0..1.</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_ColorKeys.Clone(); set => SetKeys(value, m_AlphaKeys); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_AlphaKeys.Clone(); set => SetKeys(m_ColorKeys, value); }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = (GradientColorKey[])colorKeys.Clone();
            Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
            m_AlphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Keys here always blend linearly, as this stub has no blend mode. Unity's Gradient also
        /// has a Fixed mode that steps from key to key.
        /// </summary>
        public Color Evaluate(float time)
        {
            var c = Blend(m_ColorKeys, time, k => k.time, (a, b, t) => Color.Lerp(a.color, b.color, t), k => k.color, Color.white);
            c.a = Blend(m_AlphaKeys, time, k => k.time, (a, b, t) => Mathf.Lerp(a.alpha, b.alpha, t), k => k.alpha, 1f);
            return c;
        }

        static R Blend<K, R>(K[] keys, float t, Func<K, float> at, Func<K, K, float, R> lerp, Func<K, R> value, R none)
        {
            if (keys.Length == 0) return none;
            if (t <= at(keys[0])) return value(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                if (t <= at(keys[i]))
                {
                    float span = at(keys[i]) - at(keys[i - 1]);
                    return lerp(keys[i - 1], keys[i], span <= 0 ? 1 : (t - at(keys[i - 1])) / span);
                }
            return value(keys[keys.Length - 1]);
        }
    }
}
