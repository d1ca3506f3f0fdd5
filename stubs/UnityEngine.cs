// Stand-in for the Unity engine, not Unity's code: the types and members that src/ and play/ call,
// under Unity's names, doing their work in the plain step loop of Engine.cs.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// The copy keeps the original's name here, where Unity adds a (Clone) suffix.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = Engine.Clone(original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new();
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        public GameObject gameObject => this;

        internal GameObject() { }

        // Like Unity, a new object stands in the running scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, while Unity's GetComponentInChildren by default
        /// finds components only on active objects.
        /// </summary>
        public T GetComponentInChildren<T>() => Hierarchy().SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (value != activeSelf)
                foreach (var animator in Hierarchy().SelectMany(o => o.components).OfType<Animator>()) animator.Reset();
            activeSelf = value;
        }

        /// <summary>
        /// A method no behaviour has is skipped in silence, where Unity's SendMessage by default
        /// logs an error for a missing receiver.
        /// </summary>
        public void SendMessage(string method) => Engine.Send(this, method);

        internal IEnumerable<GameObject> Hierarchy() => transform.children.SelectMany(c => c.gameObject.Hierarchy()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    // Position is kept relative to the parent, so children move with it; rotation is kept, not applied.
    public class Transform : Component, IEnumerable<Transform>
    {
        internal Transform parentTransform;
        internal List<Transform> children = new();
        internal Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        internal List<Transform> siblings => parentTransform?.children ?? Engine.roots;

        public void SetParent(Transform newParent)
        {
            var world = position;
            siblings.Remove(this);
            parentTransform = newParent;
            siblings.Add(this);
            position = world;
        }

        public IEnumerator<Transform> GetEnumerator() => children.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new(0, 1);
        public static Vector2 left => new(-1, 0);
        public static Vector2 right => new(1, 0);
        /// <summary>
        /// A zero vector gives NaN parts here, while Unity returns the zero vector.
        /// </summary>
        public Vector2 normalized => this * (1 / MathF.Sqrt(x * x + y * y));
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new(x, y, z) };
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random generator = new();
        public static void InitState(int seed) => generator = new(seed);
        public static int Range(int min, int max) => generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02, in Update as in FixedUpdate, where Unity's Update sees the frame's real
        /// time.
        /// </summary>
        public static float deltaTime => Engine.step;
        public static float time => (float)(Engine.steps * (double)Engine.step);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        /// <summary>
        /// True only in the step after the key was pressed, as with GetKeyDown, where Unity's
        /// GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key.ToString().ToLower());
        public static bool GetKeyDown(string name) => Engine.keys.Contains(name);
    }

    public static class Application
    {
        public static void Quit() => Engine.quitting = true;
        public static void OpenURL(string url) => Engine.Output("[url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output(message.ToString());
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public void Play() => Engine.Output("[sound] " + clip.name);
        public void Stop() => Engine.Output("[music stopped] " + clip.name);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Output("[sound] " + clip.name);
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public bool enabled = true;
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    // A box of size around its transform's position.
    public class Collider2D : Component
    {
        public Vector2 size = new(1, 1);
        public bool isTrigger;
    }

    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo { }

    public class Animator : Component
    {
        // A state is entered while its bool is set; one with no bool plays each time the object
        // becomes active. Its events call a method on the object's behaviours at a time into it.
        public class State
        {
            public string when;
            public float length;
            public StateMachineBehaviour[] behaviours;
            public (float time, string method)[] events = { };

            public State(string when, float length, params StateMachineBehaviour[] behaviours)
            {
                this.when = when;
                this.length = length;
                this.behaviours = behaviours;
            }
        }

        public List<State> states = new();
        HashSet<string> bools = new();
        State playing;
        float time;
        bool activated = true;

        public void SetBool(string name, bool value)
        {
            if (value) bools.Add(name);
            else bools.Remove(name);
        }

        public bool GetBool(string name) => bools.Contains(name);

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.bools = new(bools);
            return copy;
        }

        internal void Reset()
        {
            playing = null;
            activated = true;
        }

        internal void Tick()
        {
            var from = time;
            if (playing == null)
            {
                playing = states.Find(s => s.when == null ? activated : bools.Contains(s.when));
                activated = false;
                if (playing == null) return;
                from = -1;
                time = 0;
            }
            else time += Time.deltaTime;
            var state = playing;
            foreach (var e in state.events)
                if (e.time > from && e.time <= time) gameObject.SendMessage(e.method);
            if (time < state.length) return;
            if (playing == state) playing = null;
            foreach (var behaviour in state.behaviours) behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.loading = name;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
