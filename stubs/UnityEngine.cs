// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which
// can't be had here: only the members that the scripts call. Nothing is rendered, simulated or
// played; each component shows its state as text instead. The host's part is in Host.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        // Clones the original's whole object, as Unity does, and returns the clone's component.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
        {
            // Only the original object's own components are shallow-copied with MemberwiseClone.
            // Its children are not cloned, and fields pointing at its components still point at
            // the original's. Unity, by contrast, clones the whole hierarchy and remaps such
            // references.
            var clone = new GameObject(original.gameObject.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            T result = null;
            foreach (var component in original.gameObject.components)
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                clone.components.Add(copy);
                if (component == original)
                    result = (T)copy;
            }
            Host.Awaken();
            return result;
        }

        /// <summary>
        /// Removal takes effect at once here, whereas Unity destroys the object only after the
        /// current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            foreach (var o in Host.Objects.ToArray())
            {
                if (!o.IsUnder((GameObject)obj))
                    continue;
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                Host.Objects.Remove(o);
            }
        }

        /// <summary>
        /// Passing a Component throws InvalidCastException here, whereas Unity accepts one and
        /// keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.Objects.Add(this);
        }

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public IEnumerable<Component> Components => components.Prepend(transform);

        internal bool IsUnder(GameObject root) => this == root || transform.parent != null && transform.parent.gameObject.IsUnder(root);
        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next Host.Awaken, which Load, Frame and Instantiate run. Unity
            // instead calls Awake during AddComponent on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Finds active objects only.
        public static GameObject Find(string name) => Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // What the component would show on screen, or null.
        public virtual string Shows => null;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(System.Collections.IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine((System.Collections.IEnumerator)GetType().GetMethod(methodName, Host.Any).Invoke(this, null));
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;

        public override string Shows => ((position == default ? "" : "at " + position) + (rotation == default ? "" : " rotation " + rotation.eulerAngles)).Trim();
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
        public override string Shows => "size " + sizeDelta;
    }

    public class Rigidbody : Component
    {
        public float angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
        public override string Shows => "angularDrag " + angularDrag + (velocity == default ? "" : ", velocity " + velocity);
    }

    public class Collider : Component { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Animator : Component
    {
        string trigger;
        public void SetTrigger(string name) => trigger = name;
        public override string Shows => trigger == null ? null : "trigger " + trigger;
    }

    public class MeshRenderer : Component
    {
        public Material material;
        public override string Shows => "material " + material?.name;
    }

    public class ParticleSystem : Component { }

    public class AudioSource : Component
    {
        int plays;
        public bool mute;
        public void Play() => plays++;
        public override string Shows => "played " + plays + (mute ? ", muted" : "");
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) => this.name = name;
        public void SetFloat(string name, float value) => floats[name] = value;
        public override string ToString() => name + string.Concat(floats.Select(f => $" {f.Key} {f.Value:0.00}"));
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Texture : Object { }

    public record struct Vector2(float x, float y)
    {
        public override string ToString() => $"({x:0.0}, {y:0.0})";
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    // Kept as Euler angles: nothing here turns a rotation into a direction.
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion Euler(Vector3 euler) => new Quaternion(euler);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color white => new Color(1, 1, 1, 1);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H - MathF.Floor(H)) * 6, f = h - MathF.Floor(h);
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            switch ((int)h)
            {
                case 0: return new Color(V, t, p, 1);
                case 1: return new Color(q, V, p, 1);
                case 2: return new Color(p, V, t, 1);
                case 3: return new Color(p, q, V, 1);
                case 4: return new Color(t, p, V, 1);
                default: return new Color(V, p, q, 1);
            }
        }

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class Time
    {
        public static float time => (float)Host.time;
        public static float timeScale { get; set; } = 1;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Kept in PlayerPrefs.txt in the working directory, one key=value a line.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        /// <summary>
        /// Settings live in a text file that is read once, on first use. Unity keeps them in
        /// platform storage such as the registry.
        /// </summary>
        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        internal static void Reload() => values = null;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var n) ? n : 0;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public override string Shows => "text \"" + text + "\"";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override string Shows => ((sprite == null ? "" : "sprite " + sprite.name) + (color == Color.white ? "" : " color " + color)).Trim();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Host.pending = sceneBuildIndex;
    }
}
