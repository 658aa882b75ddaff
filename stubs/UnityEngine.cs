// Stand-in for the Unity engine, which does not run here: only the part of UnityEngine that the
// scripts in src/ call, plus the host's levers (Host, Input.Press/Move/Release, PlayerPrefs.Open,
// SceneManager.Register, Camera pixel size, Application.platform, Random.InitState). It draws and
// plays nothing: it keeps the objects, runs the frames and holds the values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Clones the object with its components and children. Fields are copied; a reference to a
        /// part of the original points at the clone's part.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        // Unity's Instantiate copies only serialized fields, but this stub copies
                        // every instance field, private ones included. Unity also runs Awake on
                        // the active clone's behaviours during the call, while here they wait for
                        // the next Host.Frame.
                        f.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                    }
            }
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name);
            clone.SetActive(original.activeSelf);
            clone.transform.localPosition = original.transform.localPosition;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.components)
                if (!(c is Transform)) map[c] = clone.Add((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        /// <summary>
        /// Takes the object and its children out of the scene at once.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Unity's Destroy takes effect only after the current frame's updates. This stub takes
            // the object out of the scene at once, so a later GetComponent or search in the same
            // frame no longer finds it.
            obj.transform.SetParent(null, false);
            Remove(obj);
        }

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            GameObject.scene.Remove(obj);
            foreach (Transform child in obj.transform.children) Remove(child.gameObject);
        }

        public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        public GameObject(string name = null)
        {
            this.name = name;
            transform = Add(new Transform());
            scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) { activeSelf = value; }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() { return Add(new T()); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    /// <summary>
    /// Positions are kept as local ones only.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // worldPositionStays is ignored and localPosition is kept as it is. In Unity, passing
            // true changes the local position so that the world position stays the same.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs the routine to its first yield; the frames step it on from the next one.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // The yielded value is never read, so each yield waits exactly one frame, a
            // WaitForSeconds included. Unity honours the yielded instruction, and it also stops
            // the routine when the object is deactivated, which this stub does not.
            if (routine.MoveNext()) Host.routines.Add((this, routine));
        }
    }

    /// <summary>
    /// The host's lever: runs the frames and shows what the scene holds.
    /// </summary>
    public static class Host
    {
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();

        public static IEnumerable<Component> Components => GameObject.scene.SelectMany(g => g.components);

        /// <summary>
        /// A pending scene load, then Awake and Start once for each behaviour of an active object,
        /// Update for each, and one step of each coroutine started before this frame.
        /// </summary>
        public static void Frame()
        {
            SceneManagement.SceneManager.Build();
            var waiting = routines.ToArray();
            foreach (MonoBehaviour b in Live())
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            foreach (MonoBehaviour b in Live())
                if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Live())
                if (b.started) Call(b, "Update");
            foreach (var r in waiting)
                if (r.owner.gameObject.destroyed || !r.routine.MoveNext()) routines.Remove(r);
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return GameObject.scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy);
        }

        static void Call(MonoBehaviour b, string message)
        {
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        /// <summary>
        /// These are fixed, settable fields here; in Unity they are read-only and come from the
        /// screen.
        /// </summary>
        public int pixelWidth = 1080, pixelHeight = 1920;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            return new Vector3(transform.localPosition.x + (position.x - pixelWidth / 2f) * unit,
                transform.localPosition.y + (position.y - pixelHeight / 2f) * unit, position.z);
        }
    }

    public static class Input
    {
        static bool down, up;

        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static void Press(Vector3 position) { mousePosition = position; down = true; }
        public static void Move(Vector3 position) { mousePosition = position; }
        public static void Release() { up = true; }

        internal static void EndFrame() { down = up = false; }
    }

    /// <summary>
    /// Kept in the file that the host opens; written at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Open(string file)
        {
            path = file;
            values.Clear();
            if (File.Exists(file))
                foreach (string[] pair in File.ReadAllLines(file).Select(line => line.Split('\t')))
                    values[pair[0]] = pair[1];
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        /// <summary>
        /// Ints and floats share one store here, so GetInt truncates a stored float. In Unity each
        /// key has its own type, and GetInt on a key set with SetFloat returns the default.
        /// </summary>
        public static int GetInt(string key) { return (int)GetFloat(key); }
        public static float GetFloat(string key) { return values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0; }
        public static void SetInt(string key, int value) { SetFloat(key, value); }

        public static void SetFloat(string key, float value)
        {
            values[key] = value.ToString(CultureInfo.InvariantCulture);
            // Unity writes its prefs to disk only on PlayerPrefs.Save or on quit, not at each
            // change.
            if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>
        /// This is a settable field so that tests can switch platforms; in Unity it is read-only.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
        public int fontSize;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// The host registers a builder for each scene name; a load takes effect at the next frame.
    /// </summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        public static void Register(string name, Action build) { builders[name] = build; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string name) { pending = name; }

        internal static void Build()
        {
            if (pending == null) return;
            foreach (GameObject g in GameObject.scene.ToArray())
                if (!g.kept && g.transform.parent == null) Object.Destroy(g);
            active = pending;
            pending = null;
            builders[active]();
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// What a Button's onClick calls.
    /// </summary>
    public delegate void UnityAction();
}
