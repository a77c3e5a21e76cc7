// Stand-in for the Unity engine: time, input, layers and the frame that runs physics, scripts and
// coroutines. The host builds the scene, feeds the input and calls Engine.Step once a frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The button is down for the next frame only.</summary>
        public static void Press(string button) => pressed.Add(button);
        /// <summary>The axis keeps this value until it is set again.</summary>
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        public static bool GetButtonDown(string button) => pressed.Contains(button);
        /// <summary>
        /// An axis that was never set reads 0 here, unlike Unity, where asking for an axis not
        /// defined in the input settings throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float value) ? value : 0;

        internal static void EndFrame() => pressed.Clear();
        internal static void Clear() { pressed.Clear(); axes.Clear(); }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends its loop on it.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    /// <summary>The project's layer names, by number; the host adds its own after Default.</summary>
    public static class LayerMask
    {
        public static readonly List<string> names = new List<string> { "Default" };
        public static int NameToLayer(string name) => names.IndexOf(name);
    }

    public static class Physics
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }
    }

    public static class Engine
    {
        /// <summary>Every object, in the order it was made.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();
        static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();
        static double now;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float until;
            public int frame;
            public bool done;
        }

        /// <summary>Drops the scene and every setting, for a new one.</summary>
        public static void Clear()
        {
            objects.Clear();
            scripts.Clear();
            routines.Clear();
            contacts.Clear();
            now = 0;
            frame = 0;
            Time.time = 0;
            Input.Clear();
            Application.quitRequested = false;
            LayerMask.names.RemoveRange(1, LayerMask.names.Count - 1);
            Physics.ignored.Clear();
        }

        /// <summary>One frame of the given length: physics, then Start, Update and coroutines.</summary>
        public static void Step(float seconds)
        {
            now += seconds;
            frame++;
            Time.time = (float)now;
            Move(seconds);
            foreach (var script in scripts.ToList())
            {
                if (!script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            foreach (var script in scripts.ToList())
            {
                if (script.started && script.gameObject.activeInHierarchy)
                    Send(script, "Update");
            }
            foreach (var routine in routines.ToList())
            {
                if (!routine.done && routine.frame < frame && Time.time >= routine.until)
                    Resume(routine);
            }
            routines.RemoveAll(routine => routine.done);
            Input.EndFrame();
        }

        static void Move(float seconds)
        {
            var live = objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var o in live.Where(Moving))
                o.transform.position += o.GetComponent<Rigidbody>().velocity * seconds;
            var boxes = live.Where(o => o.GetComponent<BoxCollider>() != null).ToList();
            var touching = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    GameObject a = boxes[i], b = boxes[j];
                    if ((Moving(a) || Moving(b)) && !Physics.ignored.Contains((a.layer, b.layer)) && Touch(a, b))
                        touching.Add((a, b));
                }
            }
            foreach (var (a, b) in touching.Where(pair => !contacts.Contains(pair)).ToList())
            {
                foreach (var script in a.scripts.ToList())
                    Send(script, "OnCollisionEnter", new Collision { gameObject = b });
                foreach (var script in b.scripts.ToList())
                    Send(script, "OnCollisionEnter", new Collision { gameObject = a });
            }
            contacts = touching;
        }

        static bool Moving(GameObject o)
        {
            var body = o.GetComponent<Rigidbody>();
            return body != null && !body.isKinematic;
        }

        static bool Touch(GameObject a, GameObject b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 s = Size(a) + Size(b);
            // Boxes are compared axis-aligned around their positions, with rotation ignored,
            // unlike Unity, where a box collider turns with its object.
            return System.Math.Abs(d.x) * 2 < System.Math.Abs(s.x) && System.Math.Abs(d.y) * 2 < System.Math.Abs(s.y)
                && System.Math.Abs(d.z) * 2 < System.Math.Abs(s.z);
        }

        static Vector3 Size(GameObject o)
        {
            Vector3 size = o.GetComponent<BoxCollider>().size;
            // A nonzero size is taken as the whole box in world units, unlike Unity, which
            // multiplies a collider's size by the object's scale.
            return size.magnitude > 0 ? size : o.transform.localScale;
        }

        /// <summary>Calls a script's message method by name, as the engine does, where it has one.</summary>
        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, method.GetParameters().Length == 0 ? null : args);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routine.done = true;
                return;
            }
            routine.frame = frame;
            routine.until = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var routine in routines.Where(r => r.owner == owner))
                routine.done = true;
        }
    }
}
