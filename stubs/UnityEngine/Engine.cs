// Stand-in for the Unity engine: the player loop. The host registers a builder per scene, loads the
// first one and runs frames; the scene, life cycle, Invoke, trigger contacts and Destroy live here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(MonoBehaviour target, string method, float due)> invocations = new List<(MonoBehaviour, string, float)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;
        internal static string pendingLevel;

        /// <summary>Where log lines go: Debug.Log, exceptions, analytics events, scene loads.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>The PlayerPrefs file.</summary>
        public static string PrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "racing-game", "playerprefs.txt");

        public static bool QuitRequested { get; internal set; }

        public static string LoadedLevel { get; private set; }

        /// <summary>The live objects in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        public static void Log(string line) { Output.WriteLine(line); }

        /// <summary>Empties the scene and the player's state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            toDestroy.Clear();
            invocations.Clear();
            contacts.Clear();
            pendingLevel = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            AudioListener.pause = false;
            Application.targetFrameRate = 30;
        }

        /// <summary>Builds the scene at once; its objects wake after the whole scene is built and start
        /// before the player draws it.</summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            Log("Loading scene " + name);
            LoadedLevel = name;
            Time.levelLoadTime = Time.time;
            int first = objects.Count;
            loading = true;
            // A scene name that was never registered throws KeyNotFoundException out of the frame,
            // unlike Unity, which logs an error and keeps the current scene.
            try { scenes[name](); }
            finally { loading = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.activeInHierarchy) AwakeScripts(go);
            RunStarts();
        }

        /// <summary>Takes a built object tree out of the scene: a prefab, read only by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
            return go;
        }

        /// <summary>One frame: input, Starts, Updates, due Invokes, audio, trigger contacts, Destroys, LoadLevel.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb) && mb.started) Call(mb, "Update");
            RunInvocations();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) go.GetComponent<AudioSource>()?.Advance(Time.deltaTime);
            // Trigger messages come after this frame's Updates and Invokes, unlike Unity, which
            // sends them from its physics step before Update.
            TriggerContacts();
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        /// <summary>Calls the Starts still due: each frame before the Updates, and after a scene loads.</summary>
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
            return behaviours;
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy; }

        internal static void Join(GameObject go) { objects.Add(go); }

        internal static void Awake(MonoBehaviour mb)
        {
            if (loading) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        /// <summary>Wakes the scripts of an object tree that has become active.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading || go.isPrefab || !go.activeInHierarchy) return;
            AwakeScripts(go);
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        static void AwakeScripts(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Awake(mb);
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invocations.Add((target, method, Time.time + delay));
        }

        static void RunInvocations()
        {
            while (true)
            {
                int next = -1;
                for (int i = 0; i < invocations.Count; i++)
                    if (invocations[i].due <= Time.time + 1e-4f && (next < 0 || invocations[i].due < invocations[next].due)) next = i;
                if (next < 0) return;
                var call = invocations[next];
                invocations.RemoveAt(next);
                if (!call.target.destroyed) Call(call.target, call.method, new object[0]);
            }
        }

        static void TriggerContacts()
        {
            // Only enabled BoxCollider2D components on active objects are tested, so other 2D
            // collider shapes never fire triggers here, unlike Unity.
            var colliders = new List<BoxCollider2D>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is BoxCollider2D box && box.enabled && go.activeInHierarchy) colliders.Add(box);
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var entered = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (!colliders[i].Overlaps(colliders[j])) continue;
                    now.Add(pair);
                    if (!contacts.Contains(pair)) entered.Add(pair);
                }
            contacts = now;
            foreach (var (a, b) in entered)
            {
                if (a.destroyed || b.destroyed) continue;
                a.gameObject.SendMessage("OnTriggerEnter2D", b);
                if (!a.destroyed && !b.destroyed) b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }

        internal static void DestroyLater(Object o) { if (o is object && !toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            o.destroyed = true;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
        }

        /// <summary>Calls a script's method by name, private or public; an exception is printed as
        /// Unity's console does and the frame goes on.</summary>
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = Method(mb.GetType(), name, args.Length);
            if (method == null) return;
            try { method.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static MethodInfo Method(Type type, string name, int arguments)
        {
            if (methods.TryGetValue((type, name, arguments), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == arguments) { found = m; break; }
            return methods[(type, name, arguments)] = found;
        }

        static void LogException(Exception e)
        {
            string where = (e.StackTrace ?? string.Empty).Split('\n')[0].Trim();
            int file = where.IndexOf(" in ");
            Log(e.GetType().Name + ": " + e.Message + (where.Length > 0 ? "\n  " + (file > 0 ? where.Substring(0, file) : where) : string.Empty));
        }
    }
}
