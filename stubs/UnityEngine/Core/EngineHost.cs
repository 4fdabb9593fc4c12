// Stand-in for the Unity engine's player loop and object registry; this is the host API that the
// example and tests drive. Frame() runs one frame of FrameTime (1/60 s) of game time, in this order:
// RunNextFrame actions; time advances; Start for enabled components not yet started; fixed steps
// (FixedUpdate, Component.EngineFixedUpdate, Physics.Step, WaitForFixedUpdate coroutines) while the
// scaled fixed accumulator holds Time.fixedDeltaTime; Update, Component.EngineUpdate; Invoke timers
// and coroutines; LateUpdate; WaitForEndOfFrame coroutines; deferred Destroy; Input.EndFrame; a
// pending scene load (Clear, then SceneLoader). An exception thrown by a callback or coroutine step is
// printed by Report, that call or coroutine ends, and the frame goes on.
// Scene building: between BeginBuild() and EndBuild() no Awake/OnEnable runs, so the host can create
// objects and set their serialized fields first, as a scene file would; EndBuild() then runs
// Awake/OnEnable for everything active, in creation order.
// Assets (prefabs, Resources): CreateAsset(name[, parent]) makes an object that exists but never runs
// (not active in the hierarchy, never found); components added to it and its children get no calls.
// Instantiate of an asset (or of anything inside it) gives a live, active copy. Clear() (scene unload)
// keeps assets and DontDestroyOnLoad objects; Reset() removes everything (for tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static Action<int> SceneLoader;
        public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static Action<string> Output = Console.WriteLine;
        public static bool Verbose;
        public static List<string> Logs = new List<string>();
        public static bool QuitRequested;

        internal static bool Building;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static List<Action> nextFrame = new List<Action>();
        static int? pendingScene;
        static int phase = 3;
        static long fixedSteps;
        static double fixedAccumulator;

        internal static int ActiveSceneIndex;

        sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        // ---- host API ----

        public static void Frame()
        {
            Time.frameCount++;
            phase = 0;

            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }

            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTimeAsDouble += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.started && mb.live && !mb.isDestroyed)
                {
                    mb.started = true;
                    CallMethod(mb, "Start", null, false);
                }
            }

            fixedAccumulator += Time.deltaTime;
            // Every fixed step the accumulator holds runs in this frame, with no per-frame cap,
            // unlike Unity, which limits how much game time one frame may catch up through
            // Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator + 1e-7 >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }

            phase = 1;
            CallAll("Update");
            foreach (Component c in EnabledComponents())
            {
                try
                {
                    c.EngineUpdate();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }

            phase = 2;
            RunInvokes();
            ResumeRoutines(co =>
                (co.wait == Coroutine.Wait.Frame && co.stamp < Stamp(1))
                || (co.wait == Coroutine.Wait.Seconds && co.stamp < Stamp(1) && Time.timeAsDouble + 1e-6 >= co.waitUntil)
                || (co.wait == Coroutine.Wait.Routine && co.waitFor.done));
            CallAll("LateUpdate");

            phase = 3;
            ResumeRoutines(co => co.wait == Coroutine.Wait.EndOfFrame && co.stamp < Stamp(3));
            RunPendingDestroys();
            try
            {
                Input.EndFrame();
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadSceneNow(index);
            }
        }

        public static void Advance(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Destroys every scene object now (scene unload); DontDestroyOnLoad objects and assets stay.
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parentInternal == null && !go.dontDestroyOnLoad && !go.isAsset)
                {
                    DestroyGameObject(go);
                }
            }
            pendingDestroy.RemoveAll(p => Object.IsDead(p.Key));
            Time.levelStart = Time.timeAsDouble;
        }

        // Removes everything (assets, DontDestroyOnLoad objects, resources, timers) and restarts time.
        public static void Reset()
        {
            Building = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parentInternal == null)
                {
                    DestroyGameObject(go);
                }
            }
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            pendingScene = null;
            fixedAccumulator = 0;
            fixedSteps = 0;
            phase = 3;
            QuitRequested = false;
            ActiveSceneIndex = 0;
            Resources.registry.Clear();
            PlayerPrefs.Unload();
            Time.ResetClock();
        }

        public static void RunNextFrame(Action a) => nextFrame.Add(a);

        // Calls `method` (with arg if it takes one) on every MonoBehaviour of every active object.
        public static void Broadcast(string method, object arg)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.isDestroyed)
                        {
                            CallMethod(mb, method, arg, true);
                        }
                    }
                }
            }
        }

        public static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Logs.Add("Exception: " + e.GetType().FullName + ": " + e.Message);
            Output("Exception: " + e);
        }

        public static void BeginBuild() => Building = true;

        // Awake/OnEnable for everything built, as a scene load does: scripts in [DefaultExecutionOrder]
        // order, otherwise in hierarchy order.
        public static void EndBuild()
        {
            Building = false;
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parentInternal == null)
                {
                    Collect(go, tree);
                }
            }
            List<KeyValuePair<int, MonoBehaviour>> keyed = new List<KeyValuePair<int, MonoBehaviour>>();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        keyed.Add(new KeyValuePair<int, MonoBehaviour>(keyed.Count, mb));
                    }
                }
            }
            // Scripts with equal execution order keep their hierarchy (creation) order here,
            // unlike Unity, which guarantees no order between scripts that share an execution
            // order.
            keyed.Sort((a, b) =>
            {
                int c = ExecutionOrder(a.Value.GetType()).CompareTo(ExecutionOrder(b.Value.GetType()));
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            foreach (KeyValuePair<int, MonoBehaviour> k in keyed)
            {
                k.Value.EngineRefresh();
            }
        }

        // An object that exists but never runs (prefab / resource). With a parent: a child inside an asset.
        public static GameObject CreateAsset(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent == null)
            {
                go.isAsset = true;
            }
            else
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // Turns an existing object into an asset root (it stops running).
        public static void MakeAsset(GameObject go)
        {
            if (go.isAsset)
            {
                return;
            }
            go.isAsset = true;
            RefreshTree(go);
        }

        // ---- registry ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static GameObject[] AllObjects() => objects.ToArray();

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject o in objects)
            {
                if (o == go)
                {
                    return i;
                }
                if (o.transform.parentInternal == null)
                {
                    i++;
                }
            }
            return 0;
        }

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.isDestroyed || go.IsInAsset || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type == typeof(GameObject) || type == typeof(Object))
                {
                    list.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.isDestroyed)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go == null || go.isDestroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.EngineRefresh();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isDestroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour mb && mb.live && !mb.isDestroyed)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            if (list.Exists(mb => ExecutionOrder(mb.GetType()) != 0))
            {
                List<KeyValuePair<int, MonoBehaviour>> keyed = new List<KeyValuePair<int, MonoBehaviour>>();
                for (int i = 0; i < list.Count; i++)
                {
                    keyed.Add(new KeyValuePair<int, MonoBehaviour>(i, list[i]));
                }
                keyed.Sort((a, b) =>
                {
                    int c = ExecutionOrder(a.Value.GetType()).CompareTo(ExecutionOrder(b.Value.GetType()));
                    return c != 0 ? c : a.Key.CompareTo(b.Key);
                });
                return keyed.ConvertAll(k => k.Value);
            }
            return list;
        }

        static readonly Dictionary<Type, int> orderCache = new Dictionary<Type, int>();

        static int ExecutionOrder(Type t)
        {
            if (!orderCache.TryGetValue(t, out int order))
            {
                DefaultExecutionOrder attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                order = attr != null ? attr.order : 0;
                orderCache[t] = order;
            }
            return order;
        }

        static List<Component> EnabledComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isDestroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (!c.isDestroyed && c.EngineIsEnabled)
                        {
                            list.Add(c);
                        }
                    }
                }
            }
            return list;
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.live && mb.started && !mb.isDestroyed)
                {
                    CallMethod(mb, method, null, false);
                }
            }
        }

        static void FixedStep()
        {
            fixedSteps++;
            Time.fixedTimeAsDouble += Time.fixedDeltaTime;
            Time.inFixedStep = true;
            try
            {
                CallAll("FixedUpdate");
                foreach (Component c in EnabledComponents())
                {
                    if (!c.isDestroyed && c.EngineIsEnabled)
                    {
                        try
                        {
                            c.EngineFixedUpdate();
                        }
                        catch (Exception e)
                        {
                            Report(e);
                        }
                    }
                }
                try
                {
                    Physics.Step(Time.fixedDeltaTime);
                }
                catch (Exception e)
                {
                    Report(e);
                }
                ResumeRoutines(co => co.wait == Coroutine.Wait.Fixed && co.fixedStamp < fixedSteps);
            }
            finally
            {
                Time.inFixedStep = false;
            }
        }

        // ---- reflection calls ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        // a method overridden further down is already in the list
                        bool overridden = list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()
                                                           && o.GetParameters().Length == m.GetParameters().Length);
                        if (!overridden)
                        {
                            list.Add(m);
                        }
                    }
                }
            }
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        static MethodInfo Pick(MonoBehaviour mb, string name, object arg, bool passArg)
        {
            MethodInfo[] candidates = Candidates(mb.GetType(), name);
            if (candidates.Length == 0)
            {
                return null;
            }
            if (passArg && arg != null)
            {
                foreach (MethodInfo m in candidates)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg))
                    {
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in candidates)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return passArg ? candidates[0] : null;
        }

        static object[] ArgsFor(MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0)
            {
                return null;
            }
            Type pt = ps[0].ParameterType;
            if (arg == null || !pt.IsInstanceOfType(arg))
            {
                arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
            }
            return new[] { arg };
        }

        // Calls a method by name; returns whether the behaviour has it. A returned IEnumerator is started as a coroutine.
        internal static bool CallMethod(MonoBehaviour mb, string name, object arg, bool passArg)
        {
            MethodInfo m = Pick(mb, name, arg, passArg);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ArgsFor(m, arg), null);
                if (result is IEnumerator routine && !mb.isDestroyed && mb.gameObject.activeInHierarchy)
                {
                    Coroutine co = new Coroutine(mb, routine);
                    co.methodName = name;
                    StartRoutine(co);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        internal static object InvokeForResult(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Pick(mb, name, arg, true);
            return m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ArgsFor(m, arg), null);
        }

        // ---- coroutines ----

        static int Stamp(int p) => Time.frameCount * 4 + p;

        internal static void StartRoutine(Coroutine co)
        {
            routines.Add(co);
            Step(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.stamp = Stamp(phase);
                co.waitFor = null;
                switch (y)
                {
                    case null:
                        co.wait = Coroutine.Wait.Frame;
                        return;
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.Seconds;
                        co.waitUntil = Time.timeAsDouble + w.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Coroutine.Wait.Fixed;
                        co.fixedStamp = fixedSteps;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        co.wait = other.done ? Coroutine.Wait.Frame : Coroutine.Wait.Routine;
                        co.waitFor = other;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.wait = Coroutine.Wait.Frame;
                        return;
                }
            }
        }

        static void ResumeRoutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.isDestroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (ready(co))
                {
                    Step(co);
                }
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutinesOf(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in routines)
            {
                if (co.owner == (object)mb && (which == null || which(co)))
                {
                    co.done = true;
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeTimer { owner = mb, method = method, due = Time.timeAsDouble + Math.Max(0f, time), rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(t => t.owner == (object)mb && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            invokes.Exists(t => t.owner == (object)mb && (method == null || t.method == method));

        static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (!invokes.Contains(t))
                {
                    continue;
                }
                if (t.owner.isDestroyed)
                {
                    invokes.Remove(t);
                    continue;
                }
                if (Time.timeAsDouble + 1e-6 < t.due)
                {
                    continue;
                }
                if (t.rate > 0f)
                {
                    t.due += t.rate;
                }
                else
                {
                    invokes.Remove(t);
                }
                if (!CallMethod(t.owner, t.method, null, false))
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            GameObject go = obj as GameObject;
            if (go != null && go.IsInAsset && !Building)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (go != null)
            {
                go.destroyPending = true;
            }
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + Math.Max(0f, t)));
        }

        static void RunPendingDestroys()
        {
            for (int round = 0; round < 8; round++)
            {
                List<Object> due = new List<Object>();
                pendingDestroy.RemoveAll(p =>
                {
                    if (Object.IsDead(p.Key))
                    {
                        return true;
                    }
                    if (Time.timeAsDouble + 1e-6 >= p.Value)
                    {
                        due.Add(p.Key);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsDead(obj))
            {
                return;
            }
            try
            {
                switch (obj)
                {
                    case GameObject go:
                        DestroyGameObject(go);
                        break;
                    case Transform _:
                        Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                        break;
                    case Component c:
                        DestroyComponent(c);
                        break;
                    default:
                        obj.isDestroyed = true;
                        break;
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutinesOf(mb, null);
                CancelInvokes(mb, null);
                if (mb.live)
                {
                    mb.live = false;
                    CallMethod(mb, "OnDisable", null, false);
                }
                if (mb.awoken)
                {
                    CallMethod(mb, "OnDestroy", null, false);
                }
            }
            c.isDestroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyGameObject(GameObject root)
        {
            if (root.isDestroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                go.destroyPending = true;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.live && !mb.isDestroyed)
                    {
                        mb.live = false;
                        CallMethod(mb, "OnDisable", null, false);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.isDestroyed)
                    {
                        StopCoroutinesOf(mb, null);
                        CancelInvokes(mb, null);
                        if (mb.awoken)
                        {
                            mb.awoken = false;
                            CallMethod(mb, "OnDestroy", null, false);
                        }
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    c.isDestroyed = true;
                }
                go.isDestroyed = true;
            }
            root.transform.SetParentRaw(null);
            objects.RemoveAll(o => o.isDestroyed);
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, into);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(int index) => pendingScene = index;

        static void LoadSceneNow(int index)
        {
            Clear();
            ActiveSceneIndex = index;
            try
            {
                SceneLoader?.Invoke(index);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }
    }
}
