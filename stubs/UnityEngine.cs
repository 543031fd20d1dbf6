// Stand-in for the Unity engine: the part of UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement
// and UnityEngine.Purchasing that this project calls, and Engine, the host's side, which starts a scene,
// runs its frames (60 a second of its own clock) and ends it. No rendering, sound or device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object obj) { return obj != null; }
        public override bool Equals(object other) { return other is Object obj && this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static GameObject Instantiate(GameObject original, Transform parent) { return Engine.Clone(original, parent); }
        /// <summary>
        /// Destruction happens at once here, and only a GameObject may be passed, since a component
        /// makes the cast throw. Unity defers destruction to the end of the frame and also destroys
        /// single components.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }
        // No other scene is ever loaded here, so there is nothing to keep across a load.
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.Components().FirstOrDefault(type.IsInstanceOfType); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Components().OfType<T>().ToArray(); }
    }

    public class GameObject : Object {
        public int layer;
        internal bool active = true;
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) {
            this.name = name;
            Type transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)Attach(transformType);
            Engine.roots.Add(this);
            foreach (Type type in components.Where(type => type != transformType)) {
                AddComponent(type);
            }
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Deactivating sends nothing here; Unity calls OnDisable on the behaviours that go
        /// inactive.
        /// </summary>
        public void SetActive(bool value) {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) {
                Engine.Wake(this);
            }
        }

        internal Component Attach(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component component = Attach(type);
            // Wake does nothing before Engine.StartScene, so components added while a scene is
            // built get Awake and OnEnable only when it starts. In Unity, AddComponent on an
            // active object calls Awake at once.
            if (activeInHierarchy) {
                Engine.Wake(component);
            }
            return component;
        }
        public T[] GetComponentsInChildren<T>() { return Engine.Tree(this).OfType<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type) { return Engine.Tree(this).Where(type.IsInstanceOfType).ToArray(); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }
        public void StopCoroutine(Coroutine routine) { Engine.coroutines.Remove(routine); }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
    }
    public class YieldInstruction {
        internal float seconds;
    }
    public class WaitForSeconds : YieldInstruction {
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    // The stand-in's clock has no time scale, so real time and game time are the same.
    public class WaitForSecondsRealtime : YieldInstruction {
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class Transform : Component {
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent {
            get { return parentTransform; }
            // The local position is kept as it is, so the world position changes with the new
            // parent; Unity's parent setter keeps the world position instead. position here also
            // ignores the parents' rotation and scale, which Unity applies.
            set {
                if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
            }
        }
        public Vector3 position { get { return parent == null ? localPosition : parent.position + localPosition; } }
    }
    public class RectTransform : Transform {
        public Rect rect;
    }
    public struct Rect {
        public float width;
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public class Sprite : Object { }
    public class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class AudioClip : Object { }
    public class AudioSource : Component {
        public AudioClip clip;
        public float volume = 1, time;
        public bool isPlaying;
        /// <summary>
        /// Playing never advances time or ends at the clip's end, so isPlaying stays true until
        /// Pause; in Unity it turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Camera : Component {
        public float orthographicSize = 5;
        public int pixelWidth = 1080, pixelHeight = 1920;
        /// <summary>
        /// Returns the first camera found, tagged or not; Unity's Camera.main returns the enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        float unitsPerPixel { get { return 2 * orthographicSize / pixelHeight; } }
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return transform.position + new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, 0) * unitsPerPixel + new Vector3(0, 0, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 offset = (position - transform.position) * (1 / unitsPerPixel);
            return new Vector3(offset.x + pixelWidth / 2f, offset.y + pixelHeight / 2f, position.z - transform.position.z);
        }
    }

    public class Collider2D : Component {
        public bool isTrigger;
    }
    // Its box is turned with its object's z rotation, in quarter turns.
    public class BoxCollider2D : Collider2D {
        public Vector2 size;
        internal Vector2 extents {
            // Scale and collider offset are ignored here; Unity scales the box with its transform.
            get { return Math.Abs(Math.Round(transform.localEulerAngles.z / 90)) % 2 == 1 ? new Vector2(size.y / 2, size.x / 2) : new Vector2(size.x / 2, size.y / 2); }
        }
        internal bool Contains(Vector2 point) {
            return Math.Abs(point.x - transform.position.x) <= extents.x && Math.Abs(point.y - transform.position.y) <= extents.y;
        }
        internal bool Overlaps(BoxCollider2D other) {
            return Math.Abs(other.transform.position.x - transform.position.x) < extents.x + other.extents.x
                && Math.Abs(other.transform.position.y - transform.position.y) < extents.y + other.extents.y;
        }
    }
    public struct RaycastHit2D {
        public Collider2D collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
    }
    public static class Physics2D {
        // A ray along the view meets the box under the point first.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            return new RaycastHit2D { collider = Engine.Components().OfType<BoxCollider2D>().FirstOrDefault(box => box.Contains(origin)) };
        }
    }

    // The host sets the mouse; the engine raises the first finger on a phone as mouse button 0.
    public static class Input {
        public static Vector3 mousePosition;
        public static bool mouseButtonHeld;
        internal static bool heldLastFrame;
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonHeld && !heldLastFrame; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseButtonHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseButtonHeld && heldLastFrame; }
    }

    public static class Time {
        /// <summary>
        /// A fixed 1/60 s; Unity's deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / Engine.framesPerSecond; } }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application {
        public static int targetFrameRate;
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
    }

    public static class JsonUtility {
        /// <summary>
        /// System.Text.Json fills public members only, so private [SerializeField] fields keep
        /// their defaults, unlike JsonUtility, which fills them.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    // Kept per user, outside the project, as the engine keeps them; written on Save and when the game quits.
    public static class PlayerPrefs {
        static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "puzzle", "prefs.json");
        static Dictionary<string, string> values;

        public static string path { get { return file; } set { file = value; values = null; } }
        static Dictionary<string, string> Values {
            get { return values ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
        }

        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key) { return HasKey(key) ? Values[key] : string.Empty; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save() {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }
    }

    public static class Engine {
        public const int framesPerSecond = 60;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frames;
        static bool running;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Awake and OnEnable on every active object, in the scene's order.
        public static void StartScene() {
            running = true;
            foreach (GameObject root in roots.ToList().Where(root => root.active)) {
                Wake(root);
            }
        }

        public static void Run(float seconds) {
            for (int i = 0; i < Math.Round(seconds * framesPerSecond); i++) {
                Frame();
            }
        }

        public static void Frame() {
            frames++;
            List<MonoBehaviour> behaviours = Components().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour && !behaviour.started)) {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour && behaviour.gameObject.activeInHierarchy)) {
                Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.Where(coroutine => coroutine.resumeFrame <= frames).ToList()) {
                Step(coroutine);
            }
            LeanTween.update();

            List<BoxCollider2D> boxes = Components().OfType<BoxCollider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Triggers are checked after Update and coroutines, and only the trigger's own
            // behaviours get OnTriggerEnter2D. Unity runs physics before Update, also sends the
            // message to the other collider's object, and has OnTriggerStay2D and OnTriggerExit2D,
            // which are never sent here.
            foreach (BoxCollider2D trigger in boxes.Where(box => box.isTrigger)) {
                foreach (BoxCollider2D other in boxes.Where(box => box != trigger && box.Overlaps(trigger))) {
                    now.Add((trigger, other));
                    if (!touching.Contains((trigger, other))) {
                        foreach (MonoBehaviour behaviour in trigger.gameObject.components.OfType<MonoBehaviour>()) {
                            Send(behaviour, "OnTriggerEnter2D", other);
                        }
                    }
                }
            }
            touching = now;
            Input.heldLastFrame = Input.mouseButtonHeld;
        }

        // The game quits: OnDestroy on every object, and the prefs are written.
        public static void Quit() {
            foreach (GameObject root in roots.ToList()) {
                Destroy(root);
            }
            coroutines.Clear();
            touching.Clear();
            Input.mouseButtonHeld = Input.heldLastFrame = false;
            running = false;
            PlayerPrefs.Save();
        }

        internal static IEnumerable<Component> Components() {
            return roots.ToList().Where(root => root.active).SelectMany(root => Tree(root));
        }

        internal static IEnumerable<Component> Tree(GameObject gameObject, bool includeInactive = false) {
            return gameObject.components.Concat(gameObject.transform.children
                .Where(child => includeInactive || child.gameObject.active)
                .SelectMany(child => Tree(child.gameObject, includeInactive))).ToList();
        }

        internal static void Wake(GameObject gameObject) {
            foreach (Component component in Tree(gameObject)) {
                Wake(component);
            }
        }

        internal static void Wake(Component component) {
            if (running && component is MonoBehaviour behaviour && behaviour) {
                if (!behaviour.awoken) {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Step(Coroutine coroutine) {
            if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || !coroutine.routine.MoveNext()) {
                coroutines.Remove(coroutine);
                return;
            }
            // Any yielded value other than a wait resumes after one frame, including a nested
            // IEnumerator or Coroutine; Unity waits for a nested coroutine to finish.
            // WaitForSeconds(0.5) gives ceil(30 − 0.001) = 30 frames.
            float seconds = coroutine.routine.Current is YieldInstruction wait ? wait.seconds : 0;
            coroutine.resumeFrame = frames + Math.Max(1, (int)Math.Ceiling(seconds * framesPerSecond - 0.001));
        }

        internal static void Destroy(GameObject gameObject) {
            List<Component> all = Tree(gameObject, true).ToList();
            foreach (MonoBehaviour behaviour in all.OfType<MonoBehaviour>().Where(behaviour => behaviour.awoken)) {
                Send(behaviour, "OnDestroy");
            }
            foreach (Component component in all) {
                component.destroyed = component.gameObject.destroyed = true;
            }
            gameObject.transform.parent = null;
            roots.Remove(gameObject);
        }

        // A copy with its components and children; its references to the original's parts point at the copy's.
        internal static GameObject Clone(GameObject original, Transform parent) {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, parent, copies);
            copy.name = original.name + "(Clone)";
            foreach (Component source in copies.Keys.OfType<Component>()) {
                for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField))) {
                            object value = field.GetValue(source);
                            // Values that are not Objects of the copied tree are shared, so an
                            // array or list field of the copy is the original's own; Unity's
                            // Instantiate gives the copy its own arrays and lists.
                            field.SetValue(copies[source], value is Object obj && copies.ContainsKey(obj) ? copies[obj] : value);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy) {
                Wake(copy);
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
            var copy = new GameObject(original.name, original.transform.GetType()) { layer = original.layer, active = original.active };
            copy.transform.parent = parent;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(component => !(component is Transform))) {
                copies[component] = copy.Attach(component.GetType());
            }
            foreach (Transform child in original.transform.children) {
                CloneTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // Messages are private methods found by name; an exception in one reaches the host.
        internal static void Send(Component target, string message, params object[] args) {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method)) {
                messages[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // An exception thrown by a message stops the frame here; Unity logs it and goes on
            // with the other objects.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.SceneManagement {
    // MusicController names this namespace; it calls nothing in it.
    public static class SceneManager { }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = string.Empty;
        public Color color = Color.white;
    }
    public class Image : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class Button : Component {
        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { listeners.ToList().ForEach(call => call()); }
        }
    }
}

namespace UnityEngine.Purchasing {
    public class ProductDefinition {
        public string id;
    }
    public class Product {
        public ProductDefinition definition;
    }
    // The store's purchase button. The billing service here never takes a payment, so a purchase
    // answers unpaid; only a test's own call to CompletePurchase stands for one that went through.
    public class IAPButton : Component {
        public string productId;
        public Action<Product> onPurchaseComplete;
        public void PurchaseProduct() { Debug.Log("Purchase of " + productId + " failed: unpaid"); }
        public void CompletePurchase() { onPurchaseComplete(new Product { definition = new ProductDefinition { id = productId } }); }
    }
}
