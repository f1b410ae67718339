// Plain stand-in for the Unity engine's player loop, not the real Unity: it keeps the loaded
// scene's objects, runs frames of 0.02 s and sends the scripts their messages by reflection, as
// Unity does. The host (example/) registers the scene builders, runs the frames and sets the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string sceneName;
        public static bool networkOn = true;
        public static KeyCode keyDown;
        internal static double time;
        internal static string pendingScene;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Drops the old scene's objects and builds the named one; statics stay.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            objects.Clear();
            coroutines.Clear();
            started.Clear();
            Physics2D.contacts.Clear();
            sceneName = name;
            scenes[name]();
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, then a pending scene load.</summary>
        public static void Frame()
        {
            foreach (var script in Scripts())
            {
                if (started.Add(script) && Send(script, "Start") is IEnumerator routine)
                {
                    script.StartCoroutine(routine);
                }
            }
            foreach (var script in Scripts().Where(started.Contains)) Send(script, "FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            foreach (var script in Scripts().Where(started.Contains)) Send(script, "Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.gameObject.activeInHierarchy && time >= coroutine.resumeAt) coroutine.Step();
            }
            time += Time.deltaTime;
            keyDown = KeyCode.None;
            var next = pendingScene;
            pendingScene = null;
            if (next == null) return;
            if (scenes.ContainsKey(next)) LoadScene(next);
            else Debug.LogError("Scene '" + next + "' couldn't be loaded");
        }

        public static void Quit()
        {
            foreach (var script in Scripts()) Send(script, "OnApplicationQuit");
        }

        /// <summary>The app goes to the background (true) or comes back from it (false).</summary>
        public static void Pause(bool pause)
        {
            foreach (var script in Scripts()) Send(script, "OnApplicationPause", pause);
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        /// <summary>Calls the script's method of that name, public or private; an exception is logged.</summary>
        internal static object Send(MonoBehaviour script, string name, params object[] args)
        {
            var key = (script.GetType(), name);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                return method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;

        /// <summary>Runs to the next yield; null and WWW resume next frame, WaitForSeconds after its time.</summary>
        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                Engine.coroutines.Remove(this);
                return;
            }
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            resumeAt = Engine.time + Math.Max(wait, Time.deltaTime) - 1e-4;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
