// A plain stand-in for the Unity engine, written for this project: the frame loop, the build's
// scenes, Time and the log of what the engine showed and played. The host (example/ or a test)
// registers the scenes, feeds input and steps frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The fixed length of a frame, in seconds: a power-of-two fraction, so that times add up exactly.</summary>
        public const float FrameTime = 1f / 64;

        /// <summary>Every object made since the last scene load, scene objects and prefabs alike, in creation order.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        static readonly List<Action> scenes = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int activeScene = -1;
        static int requestedScene = -1;

        /// <summary>Animator states entered and sounds played, for the host to show.</summary>
        public static readonly List<string> log = new List<string>();

        /// <summary>Exceptions thrown by the scripts; the engine logs them and goes on.</summary>
        public static readonly List<string> errors = new List<string>();

        internal static int sceneCount => scenes.Count;

        /// <summary>The build's scenes, in order; each entry builds its scene's objects.</summary>
        public static void RegisterScenes(params Action[] builders)
        {
            scenes.Clear();
            scenes.AddRange(builders);
        }

        /// <summary>A prefab: an object kept out of the scene until it is instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            bool wasLoading = loading;
            loading = true;
            var prefab = new GameObject(name, components);
            loading = wasLoading;
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>The active scene objects, in creation order.</summary>
        public static List<GameObject> SceneObjects() => objects.FindAll(g => g.inScene && g.activeInHierarchy);

        /// <summary>Removes every scene object and builds scene index; static fields survive.</summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            Input.Clear();
            requestedScene = -1;
            activeScene = index;
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.inScene && g.activeInHierarchy) AwakeObject(g);
            }
        }

        internal static void RequestScene(int index) => requestedScene = index;

        /// <summary>Runs one frame: pending Starts, the Updates, the engine's components, destruction, a requested scene load.</summary>
        public static void Step()
        {
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.awoken && !b.started && !b.destroyed && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        Send(b, "Start");
                        startedAny = true;
                    }
                }
            }

            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy) Send(b, "Update");
            }

            foreach (GameObject g in objects.ToArray())
            {
                if (!g.inScene || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray()) c.EngineStep(FrameTime);
            }

            DestroyPending();
            Time.time += FrameTime;
            Input.EndFrame();
            if (requestedScene >= 0) LoadScene(requestedScene);
        }

        /// <summary>Runs frames for the given number of seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in objects)
            {
                if (!g.inScene) continue;
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour b) list.Add(b);
                }
            }
            return list;
        }

        static void DestroyPending()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.pendingDestroy) DestroyTree(g);
                else
                {
                    foreach (Component c in g.components) c.destroyed |= c.pendingDestroy;
                    g.components.RemoveAll(c => c.destroyed);
                }
            }
            objects.RemoveAll(g => g.destroyed);
        }

        static void DestroyTree(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
            g.transform.SetParent(null);
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            c.EngineAwake();
        }

        static void AwakeObject(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Awake(c);
        }

        /// <summary>Awakes the object and its active children.</summary>
        internal static void AwakeTree(GameObject g)
        {
            AwakeObject(g);
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
            }
        }

        /// <summary>Calls the message declared on the nearest type, public or private.</summary>
        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null) Guard(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null), $"{c.GetType().Name}.{message} on {c.gameObject.name}");
        }

        /// <summary>Runs script code; an exception is logged and the game goes on.</summary>
        public static void Guard(Action call, string where)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                string error = $"{where}: {e.GetType().Name}: {e.Message}";
                if (errors.Count == 0 || errors[errors.Count - 1] != error) errors.Add(error);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            messages[(type, name)] = m;
            return m;
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time;
    }

    public class ScriptableObject : Object
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.sceneCount;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine.AI
{
    /// <summary>Declared so the namespace exists for the scripts' using lines.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Windows
{
    /// <summary>Declared so the namespace exists for the scripts' using lines.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
