// Stand-in for the Unity engine that lets the game's scripts run here; not Unity's code. Only the members the
// scripts call, plus host calls (Engine, Input.SetAxis/SetButton, SceneManager.buildList). Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Unlike Unity, the clone keeps the original's name without "(Clone)", and its scripts get
        /// Awake only at the next Engine.Frame. Its components are shallow copies, so reference
        /// fields such as an Animator's trigger list stay shared with the original.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone(original, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Unity destroys at the end of the frame, but here the object is gone at once; passing a
        /// component throws here, where Unity would remove just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Unlist((GameObject)obj, true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity calls Awake inside AddComponent on an active object; here it waits for the next
        /// Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            // A RectTransform takes the place of the object's Transform.
            if (component is Transform t) { components.Remove(transform); transform = t; }
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Depth first, the object itself first, active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class WaitForSecondsRealtime
    {
        readonly double end;
        public WaitForSecondsRealtime(float time) { end = Time.realtime + time; }
        public bool keepWaiting => Time.realtime < end;
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                (parentTransform = value)?.children.Add(this);
                (position, rotation) = (p, r);
            }
        }

        public Vector3 position
        {
            // The parent's scale is ignored here, whereas Unity scales child offsets by it.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class RectTransform : Transform { }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, drag, angularDrag = 0.05f, angularVelocity;
        Vector2 force;
        float torque;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force * (1 / mass);
            else this.force += force;
        }

        public void AddTorque(float torque) { this.torque += torque; }

        // One physics step: forces, drag, sleeping, then motion. The moment of inertia is taken as the mass.
        internal void Step(float dt)
        {
            bool pushed = force != Vector2.zero;
            // No gravity is applied here; Unity pulls each dynamic body by Physics2D.gravity times
            // its gravityScale.
            velocity = (velocity + force * (dt / mass)) * (1 / (1 + dt * drag));
            angularVelocity = (angularVelocity + torque * 57.29578f * dt / mass) / (1 + dt * angularDrag);
            force = Vector2.zero;
            torque = 0;
            if (!pushed && velocity.magnitude < 0.01f) velocity = Vector2.zero;
            position += velocity * dt;
            transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, new Vector3(0, 0, 1)) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { PlayOneShot(clip); }

        public void PlayOneShot(AudioClip clip)
        {
            // isPlaying stays true until Stop is called; in Unity it turns false when the clip
            // ends.
            isPlaying = true;
            System.Console.WriteLine($"  [audio] {gameObject.name} plays {clip?.name}");
        }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        internal static double realtime;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();

        /// <summary>
        /// The value the host set comes back as is; Unity smooths keyboard axes toward their target
        /// over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !heldBefore.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && heldBefore.Contains(buttonName);

        // Host: the keyboard's state for the frames that follow.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static void SetButton(string buttonName, bool down)
        {
            if (down) held.Add(buttonName);
            else held.Remove(buttonName);
        }

        internal static void EndFrame() { heldBefore = new HashSet<string>(held); }

        internal static void Clear() { axes.Clear(); held.Clear(); heldBefore.Clear(); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
    }

    public static class Application
    {
        public static event System.Action quitting;

        /// <summary>
        /// Only the event is raised; unlike Unity, the application keeps running unless a handler
        /// ends it.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }
    }

    // Host calls: the player loop, reported contacts, prefabs, and a clean slate for tests.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

        // Takes a built object and its children out of the scene: only its clones live.
        public static void MakePrefab(GameObject go) { Unlist(go, false); }

        public static void Frame(float seconds = 0.02f)
        {
            Time.realtime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> scripts = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in scripts)
                if (!b.awoken && Runs(b, false)) { b.awoken = true; Send(b, "Awake"); }
            foreach (MonoBehaviour b in scripts)
                if (b.awoken && !b.started && Runs(b, true)) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                Each(scripts, "FixedUpdate");
                foreach (Rigidbody2D body in Live().Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null).ToList())
                    body.Step(Time.deltaTime);
            }
            Each(scripts, "Update");
            // Only WaitForSecondsRealtime is waited on; any other yielded value, a nested routine
            // or a WaitForSeconds included, resumes the next frame, unlike Unity.
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!Runs(c.owner, false)) coroutines.Remove(c);
                else if (!(c.routine.Current is WaitForSecondsRealtime wait && wait.keepWaiting) && !c.routine.MoveNext()) coroutines.Remove(c);
            }
            LeanTween.Advance(Time.deltaTime);
            Each(scripts, "LateUpdate");
            Input.EndFrame();
        }

        // Two objects touch: trigger messages if either collider is a trigger, else collision messages.
        public static void Contact(GameObject a, GameObject b)
        {
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            bool trigger = ca.isTrigger || cb.isTrigger;
            foreach ((GameObject self, GameObject other, Collider2D collider) in new[] { (a, b, cb), (b, a, ca) })
                foreach (MonoBehaviour m in self.components.OfType<MonoBehaviour>().ToList())
                    Send(m, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)collider : new Collision2D { gameObject = other });
        }

        // Destroys every object, kept ones too, and clears time, input, coroutines and tweens.
        public static void Reset()
        {
            Unload(true);
            coroutines.Clear();
            LeanTween.Clear();
            Input.Clear();
            Time.timeScale = 1;
        }

        internal static void Unload(bool all)
        {
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null && (all || !go.kept)) Object.Destroy(go);
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject copy = (GameObject)source.Copy();
            copy.components = source.components.Select(c => (Component)c.Copy()).ToList();
            copy.components.ForEach(c => c.gameObject = copy);
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            objects.Add(copy);
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }

        internal static void Unlist(GameObject go, bool destroy)
        {
            objects.Remove(go);
            if (destroy) foreach (Object o in go.components.Prepend<Object>(go)) o.destroyed = true;
            foreach (Transform child in go.transform.children) Unlist(child.gameObject, destroy);
        }

        static bool Runs(MonoBehaviour b, bool enabledOnly) => !b.destroyed && b.gameObject.activeInHierarchy && (b.enabled || !enabledOnly);

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour b in scripts)
                if (b.started && Runs(b, true)) Send(b, message);
        }

        // Messages are found by name, private ones too.
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Host: each build index's scene name and the call that builds its objects.
        public static (string name, System.Action build)[] buildList;
        static Scene activeScene;

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Unity finishes a load in the next frame, but here the old objects go and the new ones
        /// are built within this call, and no OnDestroy is sent.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Unload(false);
            activeScene = new Scene { name = buildList[sceneBuildIndex].name };
            buildList[sceneBuildIndex].build?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    // Only the namespace is used (ProbePictureDisplay's using).
    internal class EventSystem { }
}
