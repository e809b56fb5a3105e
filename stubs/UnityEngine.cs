// Stand-in for the Unity engine, which is not rebuilt here: only the members that src/, the other
// stubs and the example call, doing what they mean, plus the host calls (marked "host") that the
// example uses to build scenes and run frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal static List<(Object obj, float at)> doomed = new();

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        // Taken out of the scene at the end of the frame, or that many seconds of game time later.
        public static void Destroy(Object obj, float t = 0) => doomed.Add((obj, Time.time + t));

        internal static void Kill(Object obj)
        {
            // Only this object leaves the scene and is marked destroyed; its components and
            // children are not, so they do not compare equal to null, whereas Unity destroys them
            // with it.
            if (obj is GameObject g)
                GameObject.scene.Remove(g);
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        // Copies the original's GameObject into the scene; references to the original's object and
        // components point at the copy's own.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Copies one object's components but not its children, and ignores rotation, where
            // Unity copies the whole hierarchy and applies the rotation.
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(src.name + "(Clone)") { tag = src.tag, activeSelf = src.activeSelf };
            Dictionary<Object, Object> map = new() { [src] = copy, [src.transform] = copy.transform };
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                map[c] = k;
                copy.components.Add(k);
                if (k is Rigidbody r)
                    r.velocity = r.force = new Vector3();
                if (k is MonoBehaviour b)
                    b.started = false;
            }
            copy.transform.position = position;
            foreach (Component k in copy.components)
                for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(k) is Object o && map.TryGetValue(o, out Object n))
                            f.SetValue(k, n);
            copy.Awake(copy.components);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new();
        internal List<Component> components = new();
        bool inScene;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            if (inScene)
                scene.Add(this);
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        // host: a prefab, kept out of the scene; Instantiate copies it in.
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public bool activeInHierarchy => inScene && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag: unlike Unity, no Awake, OnEnable or OnDisable follows, so components
        /// added while inactive never get Awake.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Awake(new() { c });
            return c;
        }

        internal void Awake(List<Component> added)
        {
            if (activeInHierarchy)
                foreach (MonoBehaviour b in added.OfType<MonoBehaviour>().ToList())
                    b.Send("Awake");
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal static List<(MonoBehaviour b, string method, float at, float every)> invokes = new();

        public void Invoke(string methodName, float time) => invokes.Add((this, methodName, Time.time + time, 0));

        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((this, methodName, Time.time + time, repeatRate));

        // Calls the named message, with the argument only where the method takes one.
        internal void Send(string method, object arg = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position: moving a parent does not move its children, unlike Unity, where
        /// a child keeps its place relative to its parent.
        /// </summary>
        public Vector3 position;
        // Where the object faces.
        public Vector3 forward = Vector3.forward;
        public Transform parent;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool freezeRotation;
        internal Vector3 force;

        public void AddForce(Vector3 f) => force = force + f;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
    }

    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public BoxCollider collider;
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> touching = new();

        // Nearest active collider on the ray.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
            {
                // near starts at 0, so a ray whose origin is inside a box hits it at distance 0;
                // Unity's Raycast does not detect colliders it starts inside.
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float lo = c.transform.position[i] - c.size[i] / 2, hi = c.transform.position[i] + c.size[i] / 2;
                    if (direction[i] == 0)
                    {
                        if (origin[i] < lo || origin[i] > hi)
                            far = -1;
                        continue;
                    }
                    float t1 = (lo - origin[i]) / direction[i], t2 = (hi - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = origin + direction * near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        // Moves the bodies (mass 1), then sends OnCollisionEnter for each new overlap.
        internal static void Step(float dt)
        {
            // Bodies are only moved and told of overlaps; unlike Unity, colliders never push each
            // other apart, so crows pass through boxes.
            foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
            {
                r.velocity = r.velocity + (r.force + (r.useGravity ? new Vector3(0, -9.81f, 0) : new Vector3())) * dt;
                r.force = new Vector3();
                r.transform.position = r.transform.position + r.velocity * dt;
            }
            BoxCollider[] all = Object.FindObjectsOfType<BoxCollider>();
            HashSet<(BoxCollider, BoxCollider)> now = new();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    BoxCollider a = all[i], b = all[j];
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
                        continue;
                    Vector3 d = a.transform.position - b.transform.position, s = a.size + b.size;
                    if (Math.Abs(d.x) * 2 >= s.x || Math.Abs(d.y) * 2 >= s.y || Math.Abs(d.z) * 2 >= s.z)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    foreach ((BoxCollider me, BoxCollider other) in new[] { (a, b), (b, a) })
                        foreach (MonoBehaviour m in me.gameObject.components.OfType<MonoBehaviour>().ToList())
                            m.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
                }
            touching = now;
        }
    }

    public class Animation : Component
    {
        // Name of the clip last played.
        public string clip;
        public void Play(string animation) => clip = animation;
    }

    public class AudioClip : Object { }

    // Prints "sound: <clip>" in place of a speaker.
    public class AudioSource : Component
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
                PlayClipAtPoint(clip, transform.position);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
    }

    public static class PlayerPrefs
    {
        const string Path = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ??= File.Exists(Path)
            ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new();

        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        /// <summary>
        /// Writes only here; unlike Unity, quitting does not save, so values never saved are lost
        /// when the process ends.
        /// </summary>
        public static void Save() => File.WriteAllLines(Path, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static event Action quitting;
        static Dictionary<string, Action> levels = new();

        // host: the builder of a scene that LoadLevel loads by name.
        public static void AddLevel(string name, Action build) => levels[name] = build;

        /// <summary>
        /// Clears and rebuilds at once, where Unity finishes loading a level in the next frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject g in GameObject.scene.ToList())
                Object.Kill(g);
            levels[name]();
        }

        /// <summary>
        /// Returns to the caller unless a quitting handler exits, unlike a Unity player, which
        /// closes.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                b.Send("OnApplicationQuit");
            quitting?.Invoke();
        }

        // Prints the address in place of a browser.
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

        // host: one frame of 1/targetFrameRate seconds, scaled by Time.timeScale.
        public static void RunFrame()
        {
            Time.deltaTime = Time.timeScale / targetFrameRate;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                    b.Send("Update");
            MonoBehaviour.invokes.RemoveAll(i => i.b.gameObject.destroyed);
            foreach (var i in MonoBehaviour.invokes.Where(i => i.at <= Time.time).ToList())
            {
                MonoBehaviour.invokes.Remove(i);
                if (i.every > 0)
                    MonoBehaviour.invokes.Add((i.b, i.method, i.at + i.every, i.every));
                i.b.Send(i.method);
            }
            foreach (var d in Object.doomed.Where(d => d.at <= Time.time).ToList())
            {
                Object.doomed.Remove(d);
                Object.Kill(d.obj);
            }
            Input.wasHeld = new HashSet<KeyCode>(Input.held);
        }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, time;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // host: the keys held down in this frame.
        public static HashSet<KeyCode> held = new();
        internal static HashSet<KeyCode> wasHeld = new();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => wasHeld.Contains(key) && !held.Contains(key);
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Random
    {
        static System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 one => new Vector3(1, 1, 1);
        /// <summary>
        /// A zero vector gives NaN components here; Unity returns a zero vector when the vector is
        /// too small to normalize.
        /// </summary>
        public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
