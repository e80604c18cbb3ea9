// Stand-in for Unity's player loop (UnityEngine), plus the stand-in-only host API `Engine`: scenes the host
// registers, the frame loop (Start, triggers, mouse, Update, coroutines, tweens, LateUpdate, destroys,
// scene loads), script messages found by name, Instantiate's deep clone, Destroy, input fed by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        enum Msg { Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, OnTriggerEnter, OnMouseUp, OnApplicationQuit }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static HashSet<long> touching = new HashSet<long>();
        static int defer, frame, counter;
        static string sceneToLoad, prefsFile;
        static bool pDown, pUp;
        static Vector3? pPos;
        static readonly HashSet<KeyCode> pKeys = new HashSet<KeyCode>();
        static Collider pressed;

        public static IEnumerable<GameObject> Objects => Live().ToList();
        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; private set; }

        public static string PrefsFile
        {
            get => prefsFile;
            set
            {
                prefsFile = value;
                PlayerPrefs.data.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    string[] f = line.Split('\t');
                    if (f.Length == 3 && f[0].Length == 1) PlayerPrefs.data[Unescape(f[1])] = (f[0][0], Unescape(f[2]));
                }
            }
        }

        public static void RegisterScene(string name, int buildIndex, Action build) { scenes[name] = (buildIndex, build); }
        public static void LoadFirstScene() => Load(scenes.FirstOrDefault(s => s.Value.index == 0).Key);

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds * 60); n > 0 && !QuitRequested; n--) Frame();
        }

        public static void PointerDown(float x, float y) { pPos = new Vector3(x, y, 0); pDown = true; }
        public static void PointerMove(float x, float y) { pPos = new Vector3(x, y, 0); }
        public static void PointerUp() { pUp = true; }
        public static void KeyDown(KeyCode key) { pKeys.Add(key); }

        public static bool Click(string objectName)
        {
            Button b = Live().Where(g => g.name == objectName && g.activeInHierarchy)
                .Select(g => g.GetComponent<Button>()).FirstOrDefault(x => x is not null && x.enabled);
            if (b is null) return false;
            try { b.onClick.Invoke(); }
            catch (Exception e) { Fail(e, "Button " + objectName); }
            return true;
        }

        public static void Shutdown() => PlayerPrefs.Save();

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); cameras.Clear(); colliders.Clear(); coroutines.Clear();
            destroys.Clear(); pending.Clear(); scenes.Clear(); touching.Clear(); pKeys.Clear(); Input.keys.Clear();
            defer = frame = counter = 0;
            sceneToLoad = SceneName = null;
            QuitRequested = pDown = pUp = Input.down = Input.held = Input.up = false;
            pPos = null;
            pressed = null;
            Input.mousePosition = Vector3.zero;
            Time.now = Time.unscaledNow = 0;
            Time.timeScale = 1;
            PrefsFile = null;
            Random.InitState(0);
            global::LeanTween.ResetAll();
        }

        public static void Frame()
        {
            frame++;
            Time.now += Time.deltaTime;
            Time.unscaledNow += Time.Step;
            if (pPos is Vector3 pos) Input.mousePosition = pos;
            Input.down = pDown;
            Input.up = pUp;
            if (pDown) Input.held = true;
            if (pUp) Input.held = false;
            Input.keys.Clear();
            Input.keys.UnionWith(pKeys);
            pKeys.Clear();
            pPos = null;
            pDown = pUp = false;

            RunStarts();
            Physics();
            Mouse();
            foreach (MonoBehaviour m in behaviours.ToArray()) if (Ready(m)) Send(m, Msg.Update);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && frame > c.frame && Time.now >= c.until - 1e-6) Step(c);
            global::LeanTween.Tick();
            foreach (MonoBehaviour m in behaviours.ToArray()) if (Ready(m)) Send(m, Msg.LateUpdate);
            for (int guard = 0; guard < 10; guard++)
            {
                var due = destroys.Where(d => d.due <= Time.now + 1e-6).ToList();
                if (due.Count == 0) break;
                destroys.RemoveAll(d => d.due <= Time.now + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
            }
            Compact();
            if (sceneToLoad != null) Load(sceneToLoad);
        }

        static bool Ready(MonoBehaviour m) => m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var todo = behaviours.Where(m => !m.started && m.awoken && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy).ToList();
                if (todo.Count == 0) return;
                foreach (MonoBehaviour m in todo)
                {
                    if (m.started || m.destroyed || !m.enabled || !m.gameObject.activeInHierarchy) continue;
                    m.started = true;
                    Send(m, Msg.Start);
                }
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Print(string line) => Console.WriteLine(line);

        internal static void Fail(Exception e, string where)
        {
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Print("[exception] " + e.GetType().Name + ": " + e.Message + " (" + where + (at == null ? "" : ", " + at) + ")");
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed);

        // ---- registration and activation ----

        internal static void Created(GameObject g)
        {
            objects.Add(g);
            if (defer > 0) pending.Add(g);
        }

        internal static void Register(Component c)
        {
            c.order = ++counter;
            if (c is MonoBehaviour m) behaviours.Add(m);
            else if (c is Camera cam) cameras.Add(cam);
            else if (c is Collider col) colliders.Add(col);
        }

        internal static void Activate(GameObject g)
        {
            if (defer > 0) pending.Add(g);
            else WakeTree(g);
        }

        static void Flush()
        {
            if (defer > 0) return;
            var list = pending.ToList();
            pending.Clear();
            foreach (GameObject g in list) if (!g.destroyed && g.activeInHierarchy) WakeTree(g);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was && !now) SleepTree(g);
            else if (!was && now) Activate(g);
        }

        static void WakeTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) return;
                if (c is not MonoBehaviour m || m.destroyed) continue;
                if (!m.awoken) { m.awoken = true; Send(m, Msg.Awake); }
                if (m.enabled && !m.enableSent && !m.destroyed && g.activeInHierarchy) { m.enableSent = true; Send(m, Msg.OnEnable); }
            }
            foreach (Transform t in g.transform.children.ToArray())
                if (t.gameObject.activeInHierarchy) WakeTree(t.gameObject);
        }

        static void SleepTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour m && m.enableSent) { m.enableSent = false; Send(m, Msg.OnDisable); }
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner.gameObject, g)) c.done = true;
            foreach (Transform t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) SleepTree(t.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour m)
        {
            if (m.gameObject is null || m.destroyed) return;
            if (m.enabled && m.awoken && !m.enableSent && m.gameObject.activeInHierarchy) { m.enableSent = true; Send(m, Msg.OnEnable); }
            else if (!m.enabled && m.enableSent) { m.enableSent = false; Send(m, Msg.OnDisable); }
        }

        // ---- messages and coroutines ----

        static MethodInfo[] Methods(Type type)
        {
            if (messages.TryGetValue(type, out var found)) return found;
            var result = new MethodInfo[Enum.GetValues<Msg>().Length];
            foreach (Msg msg in Enum.GetValues<Msg>())
                for (Type t = type; result[(int)msg] == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    result[(int)msg] = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == msg.ToString() && x.GetParameters().Length == (msg == Msg.OnTriggerEnter ? 1 : 0));
            return messages[type] = result;
        }

        static void Send(MonoBehaviour m, Msg msg, object arg = null)
        {
            MethodInfo mi = Methods(m.GetType())[(int)msg];
            if (mi == null) return;
            try
            {
                object r = mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
                if (r is IEnumerator e) StartCoroutine(m, e);
            }
            catch (Exception e) { Fail(e, m.GetType().Name + "." + msg); }
        }

        static void SendAll(GameObject g, Msg msg, object arg = null)
        {
            foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>()) Send(m, msg, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
        {
            if (m.gameObject is null || m.destroyed || !m.gameObject.activeInHierarchy)
            {
                Print("[error] Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                Fail(e, c.owner.GetType().Name + " coroutine");
                return;
            }
            c.frame = frame;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, such as
            // WaitForEndOfFrame, a nested Coroutine or an async operation, resumes it on the next
            // frame after Update. Unity resumes WaitForEndOfFrame at the end of the same frame and
            // waits for a nested coroutine or an operation to finish.
            c.until = c.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
        }

        // ---- destroy ----

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj is not null && !obj.destroyed) destroys.Add((obj, Time.now + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) SleepTree(g);
                Kill(g);
                g.transform.p?.children.Remove(g.transform);
            }
            else if (obj is Transform) Print("[error] Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.enableSent) { m.enableSent = false; Send(m, Msg.OnDisable); }
                    if (m.awoken) Send(m, Msg.OnDestroy);
                    foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, m)) co.done = true;
                }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour m && m.awoken && !m.destroyed) Send(m, Msg.OnDestroy);
            foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
            foreach (Component c in g.comps) c.destroyed = true;
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner.gameObject, g)) co.done = true;
            g.destroyed = true;
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? at) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            defer++;
            try
            {
                GameObject root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                if (parent is not null) root.transform.SetParent(parent, false);
                if (at is { } a)
                {
                    root.transform.position = a.pos;
                    root.transform.rotation = a.rot;
                }
                else if (parent is null)
                {
                    root.transform.position = src.transform.position;
                    root.transform.rotation = src.transform.rotation;
                }
                foreach (var kv in map)
                    if (kv.Value is Component c && kv.Value is not Transform) Remap((Component)kv.Key, c, map);
            }
            finally { defer--; }
            Flush();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.tag = src.tag;
            g.SetActive(src.activeSelf);
            g.transform.CopyLocal(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.comps.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var k = (Component)c.Copy();
                if (k is MonoBehaviour m) m.awoken = m.started = m.enableSent = false;
                g.Attach(k);
                map[c] = k;
            }
            foreach (Transform t in src.transform.children.ToArray())
                CloneTree(t.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        // Fields of the copy that point into the original hierarchy point into the copy instead; arrays are copied.
        static void Remap(Component original, Component copy, Dictionary<Object, Object> map)
        {
            // Only fields holding an Object, or a one-dimensional array of them, are redirected
            // into the copy. Unity's Instantiate also remaps hierarchy references held in
            // serialized List fields and nested serializable classes.
            for (Type t = copy.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(copy, n);
                    else if (v is Array arr && arr.Rank == 1)
                    {
                        var a = (Array)arr.Clone();
                        for (int i = 0; i < a.Length; i++)
                            if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) a.SetValue(ne, i);
                        f.SetValue(copy, a);
                    }
                }
            copy.Cloned(original);
        }

        // ---- physics and mouse ----

        struct Shape { public Collider c; public float x, y, hx, hy; public bool round; }

        static Shape ShapeOf(Collider c)
        {
            Vector3 s = c.transform.lossyScale, p = c.transform.position;
            var sh = new Shape { c = c, x = p.x, y = p.y };
            if (c is SphereCollider sc)
            {
                sh.round = true;
                sh.hx = sh.hy = sc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
            else if (c is BoxCollider bc)
            {
                sh.hx = Math.Abs(bc.size.x * s.x) / 2;
                sh.hy = Math.Abs(bc.size.y * s.y) / 2;
            }
            return sh;
        }

        static bool Overlap(in Shape a, in Shape b)
        {
            if (a.round && b.round)
            {
                float dx = a.x - b.x, dy = a.y - b.y, r = a.hx + b.hx;
                return dx * dx + dy * dy < r * r;
            }
            if (!a.round && !b.round) return Math.Abs(a.x - b.x) < a.hx + b.hx && Math.Abs(a.y - b.y) < a.hy + b.hy;
            Shape box = a.round ? b : a, ball = a.round ? a : b;
            float qx = Math.Clamp(ball.x, box.x - box.hx, box.x + box.hx), qy = Math.Clamp(ball.y, box.y - box.hy, box.y + box.hy);
            return (ball.x - qx) * (ball.x - qx) + (ball.y - qy) * (ball.y - qy) < ball.hx * ball.hx;
        }

        static bool On(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Unlike Unity, overlap is tested in the x/y plane only, ignoring z and rotation, and only
        /// SphereCollider and BoxCollider get a size. No Rigidbody is needed, whereas Unity sends
        /// trigger messages only when one side has a Rigidbody. Only OnTriggerEnter is ever sent
        /// here, never OnTriggerStay or OnTriggerExit.
        /// </summary>
        static void Physics()
        {
            var all = colliders.Where(On).Select(ShapeOf).ToList();
            bool alongY = all.Count > 0 && all.Max(s => s.y) - all.Min(s => s.y) > all.Max(s => s.x) - all.Min(s => s.x);
            Func<Shape, float> lo = alongY ? s => s.y - s.hy : s => s.x - s.hx, hi = alongY ? s => s.y + s.hy : s => s.x + s.hx;
            var shapes = all.OrderBy(lo).ToArray();
            var now = new HashSet<long>();
            var enters = new List<(long key, Collider a, Collider b)>();
            for (int i = 0; i < shapes.Length; i++)
                for (int j = i + 1; j < shapes.Length && lo(shapes[j]) < hi(shapes[i]); j++)
                {
                    Collider a = shapes[i].c, b = shapes[j].c;
                    if (!a.isTrigger && !b.isTrigger || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    if (a.order > b.order) (a, b) = (b, a);
                    long key = (long)a.order << 32 | (uint)b.order;
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add((key, a, b));
                }
            touching = now;
            foreach (var e in enters.OrderBy(e => e.key))
            {
                if (On(e.a)) SendAll(e.a.gameObject, Msg.OnTriggerEnter, e.b);
                if (On(e.b)) SendAll(e.b.gameObject, Msg.OnTriggerEnter, e.a);
            }
        }

        /// <summary>
        /// Unity also sends OnMouseDown, OnMouseDrag, OnMouseEnter, OnMouseExit and
        /// OnMouseUpAsButton, but this stub sends only OnMouseUp. The target is not found by a
        /// camera raycast as in Unity: it is picked by 2D overlap at the pressed point, lowest z
        /// first, then the latest registered.
        /// </summary>
        static void Mouse()
        {
            if (Input.down)
            {
                pressed = null;
                Camera cam = Camera.main;
                if (cam is not null)
                {
                    Vector3 w = cam.ScreenToWorldPoint(Input.mousePosition);
                    var point = new Shape { x = w.x, y = w.y, hx = 1e-4f, hy = 1e-4f, round = true };
                    pressed = colliders.Where(c => On(c) && Overlap(ShapeOf(c), point))
                        .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.order).FirstOrDefault();
                }
            }
            if (Input.up && pressed is not null)
            {
                Collider c = pressed;
                pressed = null;
                if (On(c)) SendAll(c.gameObject, Msg.OnMouseUp);
            }
        }

        // ---- scenes, quit, prefs ----

        internal static void RequestLoad(string name) { sceneToLoad = name; }
        internal static void RequestLoad(int index) { sceneToLoad = scenes.FirstOrDefault(s => s.Value.index == index).Key ?? "#" + index; }

        static void Load(string name)
        {
            sceneToLoad = null;
            if (name == null || !scenes.TryGetValue(name, out var scene))
            {
                Print("[error] Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in Live().Where(g => g.transform.parent is null && !g.keep).ToList()) DestroyNow(g);
            destroys.RemoveAll(d => d.obj.destroyed);
            Compact();
            SceneName = name;
            defer++;
            try { scene.build(); }
            catch (Exception e) { Fail(e, "scene " + name); }
            finally { defer--; }
            Flush();
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.destroyed && m.awoken && m.gameObject.activeInHierarchy) Send(m, Msg.OnApplicationQuit);
            PlayerPrefs.Save();
            QuitRequested = true;
            Print("[quit]");
        }

        internal static void SavePrefs()
        {
            if (prefsFile == null) return;
            File.WriteAllLines(prefsFile, PlayerPrefs.data.Select(kv => kv.Value.type + "\t" + Escape(kv.Key) + "\t" + Escape(kv.Value.value)));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
            }
            return sb.ToString();
        }
    }
}
