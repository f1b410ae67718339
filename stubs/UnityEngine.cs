// Plain stand-in for the Unity engine's core types, not the real Unity: only the members that the
// scripts, the example host and the tests call. Objects, components, a transform tree without
// rotation or scale, math, time, input, logging, PlayerPrefs kept in a file, audio, animation and art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();
        bool self = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => self;
        public bool active => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable to the object's
        /// scripts, but this stub does not.
        /// </summary>
        public void SetActive(bool value)
        {
            self = value;
        }

        /// <summary>Awake is sent when a script is added.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // Awake is sent even when the object is inactive. Unity holds it back until the object
            // is activated.
            if (component is MonoBehaviour script) Engine.Send(script, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    /// <summary>Children in creation order; position is the parent's position plus localPosition.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Setting the parent keeps localPosition, so the world position moves with the new
                // parent. Unity's parent setter keeps the world position and changes
                // localPosition.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Rect
    {
        /// <summary>
        /// The arguments are dropped here, where Unity's Rect stores them.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded, as in Unity's integer Range.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.02 s here. Unity's deltaTime is the measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>True in the one frame in which the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && Engine.keyDown == key;
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability =>
            Engine.networkOn ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory, and in the host's file when it opens one, one "type key value" line a key.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string path;

        public static void Open(string file)
        {
            path = file;
            prefs.Clear();
            if (!File.Exists(file)) return;
            foreach (var parts in File.ReadAllLines(file).Select(line => line.Split('\t')))
            {
                prefs[parts[1]] = parts[0] == "int" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
            }
        }

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out var value) && value is int i ? i : 0;
        public static float GetFloat(string key) => prefs.TryGetValue(key, out var value) && value is float f ? f : 0;
        public static string GetString(string key) => prefs.TryGetValue(key, out var value) && value is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            prefs.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            prefs[key] = value;
            Save();
        }

        static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, prefs.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string")
                + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>Counts its plays for the host's screen.</summary>
    public class AudioSource : Component
    {
        public float volume = 1;
        public bool mute;
        public int plays;
        public void Play() => plays++;
    }

    public class ParticleSystem : Component
    {
        public int plays;
        public void Play() => plays++;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Takes the first Camera on any active object. Unity's Camera.main looks only at enabled
        /// cameras tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class Texture2D
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>Missing art: every sprite is a blank placeholder.</summary>
    public class Sprite
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    /// <summary>Fetches nothing: any address answers at once with a blank placeholder texture.</summary>
    public class WWW
    {
        public WWW(string url)
        {
        }

        public Texture2D texture { get; } = new Texture2D(1, 1);
    }
}
