// Stand-in for Unity's player loop and Time (Unity engine, not available here): the host steps the game
// at a fixed 0.02 s frame; messages (Awake, Start, Update...) are called by reflection, coroutines,
// Invoke, deferred Destroy and level loads are processed each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        public const float Frame = 0.02f;
        public static List<string> errors = new List<string>();

        internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float repeat; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<Component> buildList = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building, inStep;
        static double fixedAccum;
        static string pendingLevel;

        // ---- host API ----
        public static void Step()
        {
            inStep = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = Frame;
            Time.deltaTime = Frame * Time.timeScale;
            Time.now += Time.deltaTime;
            if (pendingLevel != null) LoadPending();
            var acts = posted.ToArray();
            posted.Clear();
            foreach (var a in acts) Guard(a);
            RunStarts();
            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                // Time.time keeps the frame's value during these calls. In Unity, Time.time read
                // inside FixedUpdate gives the fixed-step time instead.
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                RunRoutines(1);
                Time.deltaTime = dt;
            }
            RunStarts();
            CallAll("Update");
            RunRoutines(0);
            RunInvokes();
            CallAll("LateUpdate");
            RunRoutines(2);
            RunDestroys();
            if (pendingLevel != null) LoadPending();
            objects.RemoveAll(g => g.destroyed);
            // Changed prefs are written out at the end of every frame here. Unity keeps them in
            // memory until PlayerPrefs.Save is called or the application quits.
            if (PlayerPrefs.dirty) PlayerPrefs.Save();
            inStep = false;
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / Frame);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Post(Action a) { posted.Add(a); }

        public static void BeginBuild() { building = true; }
        public static void EndBuild()
        {
            building = false;
            var list = buildList.ToArray();
            buildList.Clear();
            foreach (var c in list) Activate(c);
            foreach (var g in objects.ToArray())
                if (g.inScene && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray()) Activate(c);
        }

        public static void MakePrefab(GameObject go)
        {
            go.inScene = false;
            foreach (var c in go.components)
            {
                c.live = false;
                if (c is MonoBehaviour b) StopRoutines(b, r => true);
            }
            foreach (Transform ch in go.transform) MakePrefab(ch.gameObject);
        }

        // the application quits (OnDisable and OnDestroy reach the live scripts, prefs are saved)
        // and starts anew with no objects
        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed && b.awoken) { Deactivate(b); Send(b, "OnDestroy"); }
            if (PlayerPrefs.dirty) PlayerPrefs.Save();
            Application.Quit();
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); pendingStart.Clear(); routines.Clear(); invokes.Clear();
            destroyQueue.Clear(); posted.Clear(); buildList.Clear();
            building = false; pendingLevel = null; fixedAccum = 0;
            Time.now = 0; Time.frameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0f; Time.timeScale = 1f; Time.fixedDeltaTime = Frame;
            Application.loadedLevelName = ""; Application.loadedLevel = 0; Application.isLoadingLevel = false;
            // Every restart begins with this same seed, so the random sequence repeats from run to
            // run. Unity seeds its generator differently at each launch.
            Random.seed = 12345;
            PlayerPrefs.Load();
        }

        // ---- object registry ----
        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.inScene) yield return g;
        }
        internal static List<Object> LiveObjects(Type type)
        {
            var l = new List<Object>();
            foreach (var g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) l.Add(g);
                foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
            }
            return l;
        }

        // ---- activation ----
        internal static void ComponentAdded(Component c)
        {
            if (building) buildList.Add(c); else Activate(c);
        }
        internal static void Activate(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || building || b.destroyed || !b.go.inScene || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
            {
                b.live = true;
                if (!b.started) pendingStart.Add(b);
                Send(b, "OnEnable");
            }
        }
        internal static void Deactivate(Component c)
        {
            if (c is MonoBehaviour b && b.live) { b.live = false; Send(b, "OnDisable"); }
        }
        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            if (g.activeInHierarchy == wasActive) return;
            if (wasActive) DeactivateTree(g); else ActivateTree(g);
        }
        static void ActivateTree(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray()) Activate(c);
            foreach (var ch in g.transform.children.ToArray()) ActivateTree(ch.gameObject);
        }
        static void DeactivateTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                Deactivate(c);
                if (c is MonoBehaviour b) StopRoutines(b, r => true);
            }
            foreach (var ch in g.transform.children.ToArray()) DeactivateTree(ch.gameObject);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 0)) m = mi;
            methods[(type, name)] = m;
            return m;
        }

        internal static bool Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            object[] args = null;
            var ps = m.GetParameters();
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            try
            {
                // Any message that returns an IEnumerator becomes a coroutine here, Update and
                // LateUpdate included. Unity starts coroutines this way only for some messages
                // such as Start, and reports an error for an Update written as one.
                if (m.Invoke(b, args) is IEnumerator e) StartRoutine(b, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        // the scripts of the active scene objects, each object's taken as the walk reaches it
        static IEnumerable<MonoBehaviour> ActiveScripts()
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.inScene || !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) yield return b;
            }
        }

        static void CallAll(string name)
        {
            foreach (var b in ActiveScripts()) if (b.live && b.started) Send(b, name);
        }

        public static void SendToAll(string name, object arg = null)
        {
            foreach (var b in ActiveScripts()) Send(b, name, arg);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                    if (!b.destroyed && b.live && !b.started && b.go.inScene) { b.started = true; Send(b, "Start"); }
            }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception ex) { Debug.LogException(ex); }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, method = method };
            c.stack.Push(e);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = cur;
                c.yieldFrame = Time.frameCount;
                if (cur is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        // a coroutine waiting on this one resumes in the same frame, as in Unity
        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (var w in routines.ToArray())
                if (!w.done && w.wait == c && Object.Alive(w.owner) && w.owner.go.activeInHierarchy) Advance(w);
        }

        static bool Ready(Coroutine c, int phase)
        {
            switch (c.wait)
            {
                case WaitForFixedUpdate _: return phase == 1;
                case WaitForEndOfFrame _: return phase == 2;
            }
            if (phase != 0) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now + 1e-5 >= c.resumeAt && Time.frameCount > c.yieldFrame;
                case Coroutine o: return o.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > c.yieldFrame;
            }
        }

        static void RunRoutines(int phase)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, phase)) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void StopRoutines(MonoBehaviour b, Predicate<Coroutine> match)
        {
            foreach (var c in routines) if (c.owner == (object)b && match(c)) c.done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = b, method = method, due = Time.now + delay, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
                if (Time.now + 1e-5 < i.due) continue;
                if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
                if (!Send(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object o, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.now + delay));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = destroyQueue.FindAll(p => Time.now + 1e-5 >= p.Value);
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(p => Time.now + 1e-5 >= p.Value);
                foreach (var p in due) if (Object.Alive(p.Key)) DestroyNow(p.Key, true);
            }
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Gather(g, all);
                if (messages)
                {
                    foreach (var x in all) foreach (var c in x.components.ToArray()) Deactivate(c);
                    foreach (var x in all)
                        foreach (var c in x.components.ToArray())
                            if (c is MonoBehaviour b && b.awoken && x.inScene) Send(b, "OnDestroy");
                }
                foreach (var x in all)
                {
                    foreach (var c in x.components) { c.destroyed = true; c.live = false; }
                    x.destroyed = true;
                }
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (messages)
                {
                    Deactivate(c);
                    if (c is MonoBehaviour b && b.awoken && c.go.inScene) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.live = false;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.transform.children) Gather(ch.gameObject, all);
        }

        // ---- levels ----
        internal static void RequestLoad(string name)
        {
            pendingLevel = name;
            Application.isLoadingLevel = true;
        }

        static void LoadPending()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (var g in SceneObjects())
                if (g.transform.parent == null && !g.keepOnLoad && !g.destroyed) DestroyNow(g, true);
            destroyQueue.RemoveAll(p => !Object.Alive(p.Key));
            Application.loadedLevelName = name;
            // A name that is not in Application.levels still clears the scene when it reaches this
            // point, and loadedLevel becomes -1. Unity refuses to load a level that is not in the
            // build.
            Application.loadedLevel = Application.levels.IndexOf(name);
            BeginBuild();
            if (Application.sceneBuilder != null) Guard(() => Application.sceneBuilder(name));
            EndBuild();
            Application.isLoadingLevel = pendingLevel != null;
            SendToAll("OnLevelWasLoaded", Application.loadedLevel);
        }
    }
}
