// Stand-in for Unity's engine core (UnityEngine): Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour with coroutines, Camera, colliders, renderers and the other plain components, Time,
// Input, Screen, Debug, Application and the attributes the scripts carry. The frame loop behind them
// is in UnityEngine.Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Clone(original, parent, (position, rotation));
        public static void Destroy(Object obj, float t = 0) => Engine.DestroyLater(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.keep = true;
        }
    }

    public enum PrimitiveType { Cube }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            Attach(rect ? new RectTransform() : new Transform());
            Engine.Created(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) tr = t;
            comps.Add(c);
            Engine.Register(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is UI.Graphic || c is UI.Button) MakeRect();
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy) Engine.Activate(this);
            return c;
        }

        // UI components need a RectTransform, as in Unity: the plain Transform is swapped for one in place.
        void MakeRect()
        {
            if (tr is RectTransform) return;
            Transform old = tr;
            var r = new RectTransform { go = this, order = old.order, p = old.p };
            r.CopyLocal(old);
            r.children.AddRange(old.children);
            foreach (Transform c in r.children) c.p = r;
            if (old.p is not null) old.p.children[old.p.children.IndexOf(old)] = r;
            comps[comps.IndexOf(old)] = r;
            tr = r;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list)
        {
            list.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.tr.children) Collect(c.gameObject, list);
        }

        /// <summary>
        /// Matches on the object's name only, so a path with slashes finds nothing unless some name
        /// contains the slashes. Unity instead follows the path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().material = new Material((Shader)null) { name = "Default-Material" };
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal int order;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set { if (go is not null) go.name = value; } }
        public string tag { get => go?.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        internal virtual void Cloned(Component original) { }
    }

    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 euler;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => p; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => p is null ? localScale : Vector3.Scale(p.lossyScale, localScale);
        /// <summary>
        /// World position applies the parents' scales and positions but not their rotations, unlike
        /// Unity.
        /// </summary>
        public Vector3 position
        {
            get => p is null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition);
            set
            {
                if (p is null) { localPosition = value; return; }
                Vector3 d = value - p.position, s = p.lossyScale;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 localEulerAngles { get => euler; set => euler = value; }
        public Quaternion localRotation { get => Quaternion.Euler(euler); set => euler = value.eulerAngles; }
        public Quaternion rotation
        {
            get => p is null ? localRotation : p.rotation * localRotation;
            set => localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public void Translate(Vector3 translation) { position += translation; }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, p)) return;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            p?.children.Remove(this);
            p = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(go, was);
        }

        internal virtual void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            euler = from.euler;
            localScale = from.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour m) Engine.EnabledChanged(m);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main => Engine.cameras.FirstOrDefault(c =>
            !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

        /// <summary>
        /// The screen mapping always treats the camera as orthographic and ignores its rotation,
        /// whatever the orthographic field says.
        /// </summary>
        float Unit => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) / Unit, Screen.height / 2f + (p.y - c.y) / Unit, p.z - c.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Shader shader) { name = shader?.name ?? ""; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture?.name ?? "" };
    }

    public class Renderer : Component
    {
        Material mat;
        object instanceFor;
        public bool enabled = true;
        public Material sharedMaterial { get => mat; set { mat = value; instanceFor = null; } }
        public Material material
        {
            get
            {
                if (mat is not null && !ReferenceEquals(instanceFor, this))
                {
                    mat = new Material(mat) { name = mat.name + " (Instance)" };
                    instanceFor = this;
                }
                return mat;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing, as do ParticleSystem.Play, ParticleSystem.Stop and Animator.SetInteger.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetInteger(string name, int value) { }
    }

    public class Light : Behaviour
    {
        public float range = 10;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept; the clip has no samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    // A looping source is the music one: it prints [music] play|pause|stop; others print [sound] CLIP on Play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        bool played;
        string Clip => clip is null ? "(none)" : clip.name;

        public void Play()
        {
            played = true;
            Engine.Print(loop ? "[music] play " + Clip : "[sound] " + Clip);
        }

        public void Pause()
        {
            if (loop) Engine.Print("[music] pause " + Clip);
        }

        public void Stop()
        {
            if (loop) Engine.Print("[music] stop " + Clip);
            else if (played) Engine.Print("[sound] stop " + Clip);
            played = false;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 of a second, so deltaTime is that step times timeScale.
        /// In Unity it follows the measured frame time.
        /// </summary>
        internal const float Step = 1f / 60;
        internal static double now, unscaledNow;
        public static float timeScale = 1;
        public static float deltaTime => Step * timeScale;
        public static float unscaledDeltaTime => Step;
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1080 by 1920 pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode { None, A, D, Escape }

    public static class Input
    {
        internal static bool down, held, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is reported; any other button always gives false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are printed by the engine with a [log] or [error] prefix rather than sent to
        /// the Unity console.
        /// </summary>
        public static void Log(object message) => Engine.Print("[log] " + Text(message));
        public static void LogError(object message) => Engine.Print("[error] " + Text(message));
        static string Text(object m) => m is null ? "Null" : m.ToString();
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Always Android.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Prints the URL instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("[url] " + url);
        public static void Quit() => Engine.Quit();
    }

    public static class Handheld
    {
        /// <summary>
        /// Prints instead of vibrating.
        /// </summary>
        public static void Vibrate() => Engine.Print("[vibrate]");
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in Phone";
    }
}
