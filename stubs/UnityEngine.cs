// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events): objects and their hierarchy,
// components and their lifecycle, the frame loop, coroutines, PlayerPrefs, Resources and the small
// value types that the game's scripts call. Not the engine: Host below is what the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion treats a destroyed object as gone; == null here compares
        /// references, while Unity's == also reports a destroyed object as null.
        /// </summary>
        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        /// <summary>
        /// The copy keeps the original's name; Unity adds (Clone) to it.
        /// </summary>
        public static GameObject Instantiate(GameObject original) { return Host.Clone(original); }

        /// <summary>
        /// Destroying a component here removes its whole GameObject; Unity removes only that
        /// component.
        /// </summary>
        public static void Destroy(Object o) { Host.doomed.Add(o as GameObject ?? ((Component)o).gameObject); }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset;
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Host.Activation(this, !was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (!Host.loading && activeInHierarchy && c is Behaviour b) b.Activate();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return transform.GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public void SendMessage(string methodName)
        {
            if (Host.Send(this, methodName) == 0) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches whole names only; Unity also reads a name with slashes as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children) Collect(child, includeInactive, found);
        }

        /// <summary>
        /// Copies every field, private ones too; Unity's Instantiate copies only serialized fields
        /// and leaves the rest at their defaults.
        /// </summary>
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return parent_; } set { SetParent(value); } }

        /// <summary>
        /// localPosition stays as it is; Unity's one-argument SetParent keeps the world position
        /// and changes localPosition instead.
        /// </summary>
        public void SetParent(Transform p)
        {
            bool was = gameObject.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = p;
            if (p != null) p.children.Add(this);
            if (was != gameObject.activeInHierarchy) Host.Activation(gameObject, !was);
        }

        Vector3 lossyScale
        {
            get
            {
                Vector3 s = parent_ == null ? new Vector3(1f, 1f, 1f) : parent_.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        /// <summary>
        /// No rotation is applied here, only the parents' positions and scales; Unity's position
        /// also turns through each parent's rotation.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (parent_ == null) return localPosition;
                Vector3 s = parent_.lossyScale;
                return parent_.position + new Vector3(s.x * localPosition.x, s.y * localPosition.y, s.z * localPosition.z);
            }
            set
            {
                if (parent_ == null) { localPosition = value; return; }
                Vector3 s = parent_.lossyScale, d = value - parent_.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        internal bool awoken, on, started;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                enabled_ = value;
                if (value && gameObject.activeInHierarchy && !Host.loading) Activate();
                else if (!value) Deactivate();
            }
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Host.Call(this, "Awake"); }
            if (enabled_ && !on && gameObject.activeInHierarchy) { on = true; Host.Call(this, "OnEnable"); }
        }

        internal void Deactivate()
        {
            if (on) { on = false; Host.Call(this, "OnDisable"); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        /// <summary>
        /// Returns nothing where Unity returns a Coroutine, and any yielded value other than
        /// WaitForSeconds only waits one frame here.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Host.Resume(new Host.Routine { owner = this, steps = routine }); }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string file;

        // Where the values are kept between runs (beside the binaries unless set); setting it reads that file.
        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values = new Dictionary<string, int>();
                if (File.Exists(value))
                    foreach (var line in File.ReadAllLines(value))
                    {
                        int cut = line.LastIndexOf('=');
                        values[line.Substring(0, cut)] = int.Parse(line.Substring(cut + 1));
                    }
            }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (file == null) path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        /// <summary>
        /// Each set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static TextAsset Read(string file)
        {
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }

        /// <summary>
        /// Any matching file is read as text; Unity returns other asset types for files that are
        /// not text.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Read(file);
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(f => (Object)Read(f)).ToArray() : new Object[0];
        }

        /// <summary>
        /// Does nothing and returns nothing; Unity frees unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        /// <summary>
        /// Prints each part in full; Unity's ToString rounds them to a fixed few decimals.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it; Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // No browser here: the address is printed.
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    // What the start drives: scene loading, frames, quitting. Not part of the engine's API.
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static float time;
        internal static bool loading;

        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float wake; }

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // Builds a scene as the engine loads one: every field is set before Awake and OnEnable run.
        public static void Load(Action build)
        {
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Activation(go, true);
        }

        // Makes an object a prefab: an asset that Find does not see and only copies of which run.
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            foreach (var t in go.transform.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
            return go;
        }

        // Unloads the scene: every object is disabled and destroyed.
        public static void Clear()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Activation(go, false);
            foreach (var go in objects) go.destroyed = true;
            objects.Clear();
            doomed.Clear();
            routines.Clear();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            foreach (var b in Live().Where(b => !b.started).ToList())
                if (b.on) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live().ToList())
                if (b.on && b.started) Call(b, "Update");
            foreach (var r in routines.ToList())
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (time >= r.wake) Resume(r);
            foreach (var go in doomed.ToList())
            {
                Activation(go, false);
                foreach (var t in go.transform.GetComponentsInChildren<Transform>(true)) { t.gameObject.destroyed = true; objects.Remove(t.gameObject); }
                go.transform.SetParent(null);
            }
            doomed.Clear();
        }

        public static void Quit()
        {
            foreach (var b in Live().ToList()) Call(b, "OnApplicationQuit");
        }

        static IEnumerable<Behaviour> Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>());
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.steps.MoveNext()) return;
            r.wake = time + (r.steps.Current is WaitForSeconds w ? w.seconds : 0f);
            routines.Add(r);
        }

        internal static void Activation(GameObject go, bool on)
        {
            if (loading || on && !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<Behaviour>().ToList())
                if (!on) b.Deactivate();
                else if (go.activeInHierarchy) b.Activate();
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activation(child.gameObject, on);
        }

        internal static bool Call(Component c, string method)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(c, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return true;
            }
            return false;
        }

        internal static int Send(GameObject go, string method)
        {
            return go.components.OfType<MonoBehaviour>().ToList().Count(c => Call(c, method));
        }

        // A deep copy of the hierarchy; fields that point inside it point at the copies.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = Copy(original, null, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
                        else if (v is Object[] array)
                        {
                            var copied = (Object[])array.Clone();
                            for (int i = 0; i < copied.Length; i++)
                                if (copied[i] != null && map.TryGetValue(copied[i], out copy)) copied[i] = copy;
                            f.SetValue(c, copied);
                        }
                    }
            Activation(root, true);
            return root;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { activeSelf = source.activeSelf };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.parent_ = parent;
            if (parent != null) parent.children.Add(go.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                if (copy is Behaviour b) b.awoken = b.on = b.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke() { foreach (var call in listeners.ToList()) call(); }
    }
}
