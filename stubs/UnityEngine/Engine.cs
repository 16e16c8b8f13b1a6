// Stand-in for the Unity engine, not Unity itself: the frame loop, coroutines, 2D triggers, time, the finger,
// PlayerPrefs and resources, with the members that the game's scripts call. Host is the stand-in's own:
// the program that plays a scene registers its builders there, moves the finger and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>What builds each scene that SceneManager.LoadScene may load.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        const float physicsStep = 0.02f;
        static float physicsClock;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public YieldInstruction wait;
            public float until;
        }

        /// <summary>Clears the scene and builds it again through what is registered under that name; the clocks start again.</summary>
        public static void Load(string scene)
        {
            objects.Clear();
            routines.Clear();
            touching.Clear();
            physicsClock = Time.time = Time.realtime = 0;
            scenes[scene]();
            foreach (var g in objects.ToArray()) if (g.transform.parent == null && g.activeSelf) g.Notify("OnEnable");
        }

        /// <summary>Mouse button 0: down or up, at a position on the screen in pixels.</summary>
        public static void Finger(bool down, Vector2 position)
        {
            Input.held = down;
            Input.mousePosition = position;
        }

        /// <summary>One frame, of the 60 a second: Start, FixedUpdate and physics every 0.02 s of scaled time, Update, coroutines, LateUpdate.</summary>
        public static void Frame()
        {
            Time.unscaledDeltaTime = 1f / 60;
            Time.realtime += Time.unscaledDeltaTime;
            float frameTime = Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += frameTime;
            Each(null);
            for (physicsClock += frameTime, Time.deltaTime = physicsStep; physicsClock >= physicsStep; physicsClock -= physicsStep)
            {
                Each("FixedUpdate");
                Physics();
            }
            Time.deltaTime = frameTime;
            Each("Update");
            foreach (var r in routines.ToArray())
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.wait == null || Clock(r.wait) >= r.until) Resume(r);
            Each("LateUpdate");
            Input.heldBefore = Input.held;
        }

        static void Each(string message)
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.components) if (c is MonoBehaviour b) behaviours.Add(b);
            foreach (var b in behaviours)
                if (b.enabled && b.gameObject.activeInHierarchy)
                {
                    if (!b.started)
                    {
                        b.started = true;
                        b.Send("Start");
                    }
                    if (message != null) b.Send(message);
                }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.wait = routine.body.Current as YieldInstruction;
            if (routine.wait != null) routine.until = Clock(routine.wait) + routine.wait.seconds;
        }

        static float Clock(YieldInstruction wait) => wait is WaitForSecondsRealtime ? Time.realtime : Time.time;

        /// <summary>Moves each Rigidbody2D by its velocity, then tells both sides of each pair of colliders that start, keep or stop overlapping.</summary>
        static void Physics()
        {
            var bounds = new List<(Collider2D collider, Vector2 min, Vector2 max)>();
            foreach (var g in objects)
            {
                if (!g.activeInHierarchy) continue;
                var body = g.GetComponent<Rigidbody2D>();
                if (body != null) g.transform.position += (Vector3)(body.velocity * physicsStep);
                foreach (var c in g.components)
                    if (c is Collider2D collider && collider.enabled)
                        bounds.Add((collider, collider.Center - collider.Half, collider.Center + collider.Half));
            }
            bounds.Sort((a, b) => a.min.x.CompareTo(b.min.x));
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < bounds.Count; i++)
                for (int j = i + 1; j < bounds.Count && bounds[j].min.x <= bounds[i].max.x; j++)
                {
                    Collider2D a = bounds[i].collider, b = bounds[j].collider;
                    if (a.gameObject != b.gameObject && bounds[j].min.y <= bounds[i].max.y && bounds[i].min.y <= bounds[j].max.y && Touch(a, b))
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach (var pair in now) Tell(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching) if (!now.Contains(pair)) Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        /// <summary>Circles are round; every other shape is its box.</summary>
        static bool Touch(Collider2D a, Collider2D b)
        {
            if (!(a is CircleCollider2D)) (a, b) = (b, a);
            if (!(a is CircleCollider2D)) return true;
            Vector2 half = b.Half, offset = a.Center - b.Center;
            if (b is CircleCollider2D) return offset.magnitude <= a.Half.x + half.x;
            var nearest = new Vector2(Math.Clamp(offset.x, -half.x, half.x), Math.Clamp(offset.y, -half.y, half.y));
            return (offset - nearest).magnitude <= a.Half.x;
        }

        static void Tell((Collider2D, Collider2D) pair, string message)
        {
            foreach (var (self, other) in new[] { pair, (pair.Item2, pair.Item1) })
                foreach (var c in self.gameObject.components.ToArray())
                    if (c is MonoBehaviour b && b.enabled && b.gameObject.activeInHierarchy) b.Send(message, other);
        }
    }

    public static class Time
    {
        /// <summary>A new value counts from the next frame.</summary>
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        internal static float time, realtime;
    }

    public enum KeyCode { None = 0, Mouse0 = 323 }

    /// <summary>The finger is mouse button 0, set by the host through Host.Finger.</summary>
    public static class Input
    {
        internal static bool held, heldBefore;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && held && !heldBefore;
        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && held;
        public static bool GetMouseButton(int button) => button == 0 && held;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? (string)v : defaultValue;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>Every sprite is a blank placeholder of that name.</summary>
        public static T Load<T>(string path) where T : Object => new Sprite { name = path } as T;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string>();

        /// <summary>User layers are numbered from 8 in the order they are first asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return 8 + layers.IndexOf(layerName);
        }
    }

    public class YieldInstruction
    {
        internal float seconds;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
