// Stand-in for the Unity engine: the host's hooks (Engine) and the player loop, life cycle, scenes and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<string> Logs = new List<string>();
        public static bool Online { get; set; } = true;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly object Skip = new object();
        static int quiet, pendingScene = -1;
        internal static bool Building => quiet > 0;
        static AsyncOperation pendingOp;
        internal static string dataPath = System.IO.Path.GetTempPath(), sceneName = "";
        internal static int sceneIndex = -1;

        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in objects.Concat(prefabs))
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); prefabs.Clear(); behaviours.Clear(); coroutines.Clear(); scenes.Clear();
            destroyQueue.Clear(); asyncOps.Clear();
            lock (nextFrame) nextFrame.Clear();
            quiet = 0; pendingScene = -1; pendingOp = null; sceneName = ""; sceneIndex = -1;
            Time.time = Time.deltaTime = 0f; Time.timeScale = 1f; Time.frameCount = 0;
            Input.pending.Clear(); Input.now.Clear();
            dataPath = persistentDataPath;
            PlayerPrefs.Load(persistentDataPath);
            Online = true;
            lock (Logs) Logs.Clear();
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        public static void Frame(float deltaTime = 0.02f)
        {
            if (pendingScene >= 0) LoadPending();
            Time.frameCount++;
            // Each frame advances time by the given step, 0.02 s by default, scaled by timeScale.
            // Unity instead measures the real time between frames, so a one-second wait always
            // takes 50 frames here.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.now = Input.pending;
            Input.pending = new HashSet<KeyCode>();
            List<Action> due;
            lock (nextFrame) { due = nextFrame; nextFrame = new List<Action>(); }

            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> todo = behaviours.Where(b => !b.started && Runs(b)).ToList();
                if (todo.Count == 0) break;
                foreach (MonoBehaviour b in todo)
                    if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            }
            foreach (MonoBehaviour b in behaviours.ToList()) if (b.started && Runs(b)) Call(b, "Update");
            RunCoroutines(false);
            foreach (MonoBehaviour b in behaviours.ToList()) if (b.started && Runs(b)) Call(b, "LateUpdate");
            RunCoroutines(true);
            foreach (Action a in due) Guard(a);

            List<(Object obj, float at)> dead = destroyQueue.FindAll(d => d.at <= Time.time);
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in dead) DestroyNow(d.obj);

            foreach (AsyncOperation op in asyncOps.ToList())
            {
                // An async load reports 0.9 after one frame, then loads at the end of the first
                // later frame in which allowSceneActivation is set. Unity's progress instead
                // follows the actual loading work.
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation) { asyncOps.Remove(op); pendingScene = op.scene; pendingOp = op; }
            }
            if (pendingScene >= 0) LoadPending();
            Input.now.Clear();
        }

        public static void Run(float seconds, bool realTime = false)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / 0.02f - 1e-4));
            Stopwatch sw = Stopwatch.StartNew();
            for (int i = 1; i <= n; i++)
            {
                Frame(0.02f);
                int wait = (int)(i * 20 - sw.ElapsedMilliseconds);
                if (realTime && wait > 0) Thread.Sleep(wait);
            }
        }

        public static bool RunUntil(Func<bool> done, float timeoutSeconds = 10f)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > timeoutSeconds) return done();
                Frame();
                Thread.Sleep(10);
            }
            return true;
        }

        public static bool Click(string name)
        {
            foreach (GameObject go in Matches(name).ToList())
            {
                Button b = go.GetComponent<Button>();
                if (b != null && b.enabled && b.interactable) { b.onClick.Invoke(); return true; }
            }
            return false;
        }

        public static void Key(KeyCode key) => Input.pending.Add(key);

        public static void NextFrame(Action action)
        {
            lock (nextFrame) nextFrame.Add(action);
        }

        public static GameObject Prefab(GameObject go)
        {
            if (go.transform.parentT != null) { go.transform.parentT.children.Remove(go.transform); go.transform.parentT = null; }
            MarkPrefab(go);
            return go;
        }

        public static string Dump()
        {
            StringBuilder sb = new StringBuilder("scene: " + sceneName + "\n");
            foreach (GameObject go in objects.Where(o => o.transform.parentT == null && o.activeInHierarchy).ToList()) Dump(go, 0, sb);
            return sb.ToString();
        }

        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.components)
            {
                if (c is Text t) sb.Append(" \"").Append((t.text ?? "").Replace("\n", "\\n")).Append('"');
                else if (c is Image i && i.enabled) sb.Append(" image:").Append(AssetName(i.sprite));
                else if (c is RawImage r && r.enabled) sb.Append(" raw:").Append(AssetName(r.texture));
                else if (c is Button b) sb.Append(b.enabled && b.interactable ? " [button]" : " [button off]");
                else if (c is Slider s) sb.Append(" slider:").Append(s.value.ToString("0.###", CultureInfo.InvariantCulture));
            }
            sb.Append('\n');
            foreach (Transform ch in go.transform.children)
                if (ch.go.active) Dump(ch.go, depth + 1, sb);
        }

        static string AssetName(Object o)
        {
            if (o == null) return "none";
            if (o.name != "") return o.name;
            return o is Sprite s ? AssetName(s.texture) : "unnamed";
        }

        // ---- used by the other stand-in types ----

        internal static void Write(string line)
        {
            lock (Logs) Logs.Add(line);
            Console.WriteLine(line);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static bool RequestLoad(int index, string label, AsyncOperation op = null)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            if (op == null) pendingScene = index;
            else { op.scene = index; asyncOps.Add(op); }
            return true;
        }

        static void LoadPending()
        {
            int index = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = -1; pendingOp = null;
            foreach (GameObject go in objects.Where(o => o.transform.parentT == null && !o.keep).ToList()) DestroyNow(go);
            sceneName = scenes[index].name;
            sceneIndex = index;
            quiet++;
            try { scenes[index].build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { quiet--; }
            foreach (GameObject go in objects.ToList()) if (go.activeInHierarchy) WakeObject(go);
            if (op != null) { op.progress = 1f; op.done = true; }
        }

        internal static IEnumerable<GameObject> Matches(string path)
        {
            string[] parts = path.Split('/').Where(p => p.Length > 0).ToArray();
            if (parts.Length == 0) yield break;
            foreach (GameObject go in objects.ToList())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentT;
                    ok = t != null && t.go.name == parts[i];
                }
                if (ok && (!path.StartsWith("/") || t.parentT == null)) yield return go;
            }
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && !b.go.prefab && b.go.activeInHierarchy;

        static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                // Any message that returns IEnumerator is started as a coroutine here, Update and
                // Awake included. Unity does this for Start but does not run Awake or Update as
                // coroutines.
                if (m.Invoke(mb, null) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        // ---- life cycle ----

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static void WakeOne(MonoBehaviour mb)
        {
            if (quiet > 0 || mb.destroyed || mb.go.prefab || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        static void WakeObject(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) WakeOne(mb);
        }

        static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            WakeObject(go);
            foreach (Transform t in go.transform.children.ToList()) Wake(t.go);
        }

        static List<GameObject> Tree(GameObject go, List<GameObject> list = null)
        {
            list = list ?? new List<GameObject>();
            list.Add(go);
            foreach (Transform t in go.transform.children) Tree(t.go, list);
            return list;
        }

        static void Sleep(GameObject go)
        {
            foreach (GameObject g in Tree(go))
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    StopAll(mb);
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                }
        }

        static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || quiet > 0 || go.prefab) return;
            if (now) Wake(go); else Sleep(go);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value || go.destroyed) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            ActivityChanged(go, was);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (quiet > 0 || mb.go.prefab || !mb.awoken || !mb.go.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p == t.parentT) return;
            bool was = t.go.activeInHierarchy;
            Vector3 wp = t.position, ws = t.lossyScale;
            t.parentT?.children.Remove(t);
            t.parentT = p;
            p?.children.Add(t);
            if (worldPositionStays)
            {
                t.position = wp;
                t.localScale = p == null ? ws : Vector3.Divide(ws, p.lossyScale);
            }
            if (p != null && p.go.prefab) MarkPrefab(t.go);
            ActivityChanged(t.go, was);
        }

        static void MarkPrefab(GameObject go)
        {
            foreach (GameObject g in Tree(go))
            {
                g.prefab = true;
                objects.Remove(g);
                if (!prefabs.Contains(g)) prefabs.Add(g);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = Tree(go);
                Sleep(go);
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken) Call(mb, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored silently, whereas Unity logs an error saying
                // the GameObject should be destroyed instead.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    StopAll(mb);
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y as YieldInstruction;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool eof = co.wait is WaitForEndOfFrame;
                if (eof != endOfFrame) continue;
                if (!eof)
                {
                    if (Time.frameCount <= co.frame) continue;
                    if (co.wait is WaitForSeconds ? Time.time < co.until : co.wait != null && co.wait.KeepWaiting) continue;
                }
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a component is returned as the same
            // instance. Unity's Instantiate makes a copy of it.
            if (src == null) return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            quiet++;
            try
            {
                root = CloneTree(src, map);
                foreach (KeyValuePair<Object, Object> kv in map.ToList())
                    if (kv.Key is Component sc) CopyFields(sc, kv.Value, sc.GetType(), typeof(Component), map);
                root.name = src.name + "(Clone)";
                if (parent != null) SetParent(root.transform, parent, false);
                else root.transform.position = position ?? src.transform.position;
            }
            finally { quiet--; }
            if (!root.prefab) Wake(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, n);
                map[c] = n;
            }
            foreach (Transform ch in src.transform.children.ToList()) SetParent(CloneTree(ch.go, map).transform, go.transform, false);
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly
                        || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v = CopyValue(f.GetValue(src), map);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            // A null field stays null in the clone, even when it is of a [Serializable] class
            // type. Unity's serializer gives such a field a fresh instance instead.
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is UnityEvent e) return e.Retarget(map);
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                {
                    object x = CopyValue(a.GetValue(i), map);
                    if (x != Skip) n.SetValue(x, i);
                }
                return n;
            }
            Type type = v.GetType();
            // Lists and arrays are copied whatever their element type. Elements that cannot be
            // copied are shared with the original, whereas Unity leaves a field whose element type
            // it cannot serialize at the clone's initial value.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object x in (IList)v)
                {
                    object y = CopyValue(x, map);
                    n.Add(y == Skip ? x : y);
                }
                return n;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System."))
            {
                object n = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, type, null, map);
                return n;
            }
            return Skip;
        }
    }
}
