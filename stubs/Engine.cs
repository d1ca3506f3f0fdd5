// Stand-in for the Unity engine's host loop, not Unity's code: scenes, steps of 0.02 s, messages,
// physics triggers, coroutines, animators and deferred destroys, driven by play/ and the tests.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        public static Action<string> Output = Console.WriteLine;
        public static readonly Dictionary<string, Action> scenes = new();
        public static bool quitting;
        public static long steps;
        internal static List<Transform> roots = new();
        internal static HashSet<GameObject> destroyed = new();
        internal static HashSet<string> keys = new(), pressed = new();
        internal static string loading;
        static List<(MonoBehaviour owner, IEnumerator routine, long step, float until)> routines = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Presses a key by name ("1", "g", "escape") for the next step.
        public static void Press(string key) => pressed.Add(key);

        // Keeps an object out of the running scene, as a prefab that Instantiate copies.
        public static GameObject Prefab(GameObject original)
        {
            roots.Remove(original.transform);
            return original;
        }

        public static void Load(string scene)
        {
            roots = new();
            routines.Clear();
            touching.Clear();
            destroyed.Clear();
            Output("[scene] " + scene);
            scenes[scene]();
        }

        public static void Step()
        {
            (keys, pressed) = (pressed, new());
            foreach (var b in Components<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Components<MonoBehaviour>().Where(b => b.started)) Call(b, "FixedUpdate");
            Physics();
            foreach (var b in Components<MonoBehaviour>().Where(b => b.started)) Call(b, "Update");
            var live = Active().ToHashSet();
            routines.RemoveAll(r => !live.Contains(r.owner.gameObject));
            foreach (var r in routines.Where(r => r.step < steps && Time.time >= r.until).ToList())
            {
                routines.Remove(r);
                Run(r.owner, r.routine);
            }
            foreach (var animator in Components<Animator>()) animator.Tick();
            foreach (var gone in destroyed) gone.transform.siblings.Remove(gone.transform);
            destroyed.Clear();
            steps++;
            if (loading != null)
            {
                var scene = loading;
                loading = null;
                Load(scene);
            }
        }

        static List<GameObject> Active()
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeSelf) return;
                list.Add(t.gameObject);
                foreach (var child in t.children) Walk(child);
            }
            foreach (var root in roots) Walk(root);
            return list;
        }

        static List<T> Components<T>() => Active().SelectMany(o => o.components).OfType<T>().ToList();

        // Bodies fall under gravity and rest on the floor y = 0; a trigger box that begins to
        // overlap another box sends OnTriggerEnter2D to both objects.
        static void Physics()
        {
            foreach (var body in Components<Rigidbody2D>())
            {
                // Every body falls and stops at y = 0 here, a floor Unity does not have; in Unity
                // a body falls until a collider stops it.
                body.velocity.y -= 9.81f * step;
                var next = body.transform.position + body.velocity * step;
                if (next.y <= 0)
                {
                    next.y = 0;
                    body.velocity = default;
                }
                body.transform.position = next;
            }
            var colliders = Components<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unlike Unity, a trigger pair needs no Rigidbody2D here, and two colliders on
                    // one object never meet.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            // Boxes are compared centred on their transforms, with no offset, rotation or scale,
            // and boxes whose edges only touch do not count.
            return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
        }

        internal static void Send(GameObject target, string method, params object[] args)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) Call(b, method, args);
        }

        static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            var key = (behaviour.GetType(), method);
            if (!methods.TryGetValue(key, out var found)) methods[key] = found = key.Item1.GetMethod(method, Members);
            found?.Invoke(behaviour, args);
        }

        // Runs a coroutine to its next yield: null waits a step, WaitForSeconds its game time.
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, steps, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        // Copies an object with its children and components; a field that points into the
        // original's hierarchy points into the copy's.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var clone = Copy(original, map);
            foreach (var c in map.Values.OfType<Component>().ToList())
                for (var type = c.GetType(); type != typeof(object); type = type.BaseType)
                    foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                        if (!field.FieldType.IsValueType && field.GetValue(c) is { } value && map.TryGetValue(value, out var mapped))
                            field.SetValue(c, mapped);
            clone.transform.parentTransform = null;
            roots.Add(clone.transform);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject { name = original.name, tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            foreach (var c in original.components) copy.components.Add((Component)(map[c] = c.Copy()));
            copy.transform = (Transform)map[original.transform];
            copy.transform.children = original.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
            return copy;
        }
    }
}
