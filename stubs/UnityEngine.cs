// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// MonoBehaviour and the frame loop that calls the scripts' messages. Only what the scripts and
// the example use; the example drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !isNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { if (!isNull(o)) Engine.toDestroy.Add(o); }
        public static void DestroyImmediate(Object o) { Engine.destroyNow(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.activeChanged(this, !was);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.added(c);
            return c;
        }

        /// <summary>Finds an active object by name, or by a path of names such as "Canvas/Panel/Text".</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[0]) continue;
                if (path.StartsWith("/") && go.transform.parent != null) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy) Engine.send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// This is a plain field here: it is not combined with the parents' rotations, and
        /// reparenting leaves it unchanged. In Unity, Transform.rotation is the world rotation,
        /// derived through every parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            position = world;
        }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        /// <summary>World position: the parent's position plus the local one (parents are not rotated or scaled here).</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }
        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        /// <summary>
        /// This only compares the names of direct children, whether active or not. Unity's
        /// Transform.Find also accepts a path such as "a/b" and walks down through it.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public Transform FindChild(string n) { return Find(n); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal bool atEndOfFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return c;
            }
            Engine.coroutines.Add(c);
            Engine.step(c);
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    /// <summary>
    /// The frame loop and the engine's bookkeeping. The example registers scene builders, loads a
    /// scene and runs frames; taps and keys are handed in for one frame.
    /// </summary>
    public static class Engine
    {
        public const float frameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Component> pendingAwake = new List<Component>();
        static int building;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        internal static string sceneToLoad;
        public static string sceneName;
        /// <summary>Scene loads so far; the example gives a new scene its first frame before the next command.</summary>
        public static int loads;
        public static bool quit;
        /// <summary>Called at the start of every frame, before the scripts (the game server stand-in delivers its messages here).</summary>
        public static event Action beforeFrame;
        public static Action<string> output = s => Console.WriteLine(s);

        public static void print(string line) { output(line); }

        /// <summary>Every object of the scene, active or not.</summary>
        public static GameObject[] all() { return objects.Where(o => !o.destroyed).ToArray(); }

        /// <summary>Objects and components made inside build get their Awake and OnEnable after it, once their fields are set.</summary>
        public static void build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0) flushAwake();
        }

        static void flushAwake()
        {
            List<Component> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in list)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.gameObject.activeInHierarchy) awake(mb);
            }
        }

        internal static void added(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            if (building > 0) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) awake((MonoBehaviour)c);
        }

        static void awake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                send(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) send(mb, "OnEnable");
        }

        internal static void activeChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in hierarchy(go))
            {
                if (nowActive && !g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive)
                    {
                        if (building > 0) { if (!pendingAwake.Contains(mb)) pendingAwake.Add(mb); }
                        else if (!mb.awoken) awake(mb);
                        else if (mb.enabled) send(mb, "OnEnable");
                    }
                    else
                    {
                        foreach (Coroutine c in coroutines.Where(c => c.owner == mb)) c.done = true;
                        if (mb.awoken && mb.enabled) send(mb, "OnDisable");
                    }
                }
            }
        }

        static List<GameObject> hierarchy(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            foreach (Transform child in go.transform.children.ToList()) list.AddRange(hierarchy(child.gameObject));
            return list;
        }

        internal static void destroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            GameObject go = o as GameObject;
            // An asset, such as a texture, is only marked gone.
            if (go == null && !(o is Component)) { o.destroyed = true; return; }
            if (go == null)
            {
                Component c = (Component)o;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) send(mb, "OnDisable");
                c.destroyed = true;
                if (mb != null && mb.awoken) send(mb, "OnDestroy");
                c.gameObject.components.Remove(c);
                foreach (Coroutine co in coroutines.Where(co => co.owner == c)) co.done = true;
                return;
            }
            List<GameObject> all = hierarchy(go);
            bool wasActive = go.activeInHierarchy;
            foreach (GameObject g in all)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (Coroutine co in coroutines.Where(co => co.owner == mb)) co.done = true;
                    if (wasActive && g.activeInHierarchy && mb.awoken && mb.enabled) send(mb, "OnDisable");
                }
            foreach (GameObject g in all)
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken) send(mb, "OnDestroy");
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        static MethodInfo findMethod(Type type, string message, int argCount)
        {
            string key = type.FullName + "." + message + "/" + argCount;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == argCount);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message on one script, if its class or a base has it; an exception is printed and the frame goes on.</summary>
        public static void send(Component target, string message, params object[] args)
        {
            MethodInfo m = findMethod(target.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                print("Exception in " + target.GetType().Name + "." + message + ": " + brief(e.InnerException));
            }
        }

        /// <summary>Calls a message on every active script, as the engine and the game server do.</summary>
        public static void sendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in liveBehaviours()) send(mb, message, args);
        }

        static List<MonoBehaviour> liveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    list.AddRange(go.components.OfType<MonoBehaviour>().Where(mb => mb.enabled && mb.awoken));
            return list;
        }

        static string brief(Exception e)
        {
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            return e.GetType().Name + ": " + e.Message + " " + at;
        }

        internal static void step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                print("Exception in coroutine of " + c.owner.GetType().Name + ": " + brief(e));
                more = false;
            }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.atEndOfFrame = y is WaitForEndOfFrame;
            // The wait is measured on Time.time. For example, yielding WaitForSeconds(0.05) at
            // 0.02 sets resumeAt to 0.07; the frames at 0.04 and 0.06 skip the coroutine, and the
            // frame at 0.08 resumes it. Any other yielded value, including a Coroutine, resumes it
            // on the next frame. Unity instead makes a yielded Coroutine wait until that coroutine
            // finishes.
            c.resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : Time.time;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, physics, Update, coroutines, end of frame, destroys and a scene load.</summary>
        public static void frame()
        {
            // Each frame moves the clock by exactly frameTime, whatever time really passed, so 50
            // frames make one second. Unity's Time.time follows elapsed real time.
            Time.time += frameTime;
            if (beforeFrame != null) beforeFrame();
            foreach (MonoBehaviour mb in liveBehaviours())
                if (!mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    send(mb, "Start");
                }
            // In this stub, FixedUpdate runs exactly once per frame, and each Rigidbody steps once
            // after it. Unity runs FixedUpdate and physics zero or more times per frame to keep a
            // fixed timestep.
            foreach (MonoBehaviour mb in liveBehaviours().Where(b => b.started)) if (!mb.destroyed && mb.enabled) send(mb, "FixedUpdate");
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.fixedStep();
            foreach (MonoBehaviour mb in liveBehaviours().Where(b => b.started)) if (!mb.destroyed && mb.enabled) send(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && !c.atEndOfFrame && c.resumeAt <= Time.time + 0.0001f && !c.owner.destroyed) step(c);
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.atEndOfFrame && !c.owner.destroyed) step(c);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            Input.endFrame();
            foreach (Object o in toDestroy.ToList()) destroyNow(o);
            toDestroy.Clear();
            if (sceneToLoad != null) loadNow();
        }

        static void loadNow()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.kept) destroyNow(go);
            sceneName = name;
            loads++;
            print("scene " + name);
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) { print("no scene named " + name); return; }
            build(builder);
        }

        /// <summary>Loads a scene at once (the example's start and the tests).</summary>
        public static void loadScene(string name)
        {
            sceneToLoad = name;
            loadNow();
        }

        /// <summary>Forgets every object, the pending work and the stored preferences (between tests).</summary>
        public static void reset()
        {
            foreach (GameObject go in objects.ToList()) destroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pendingAwake.Clear();
            sceneToLoad = null;
            quit = false;
            Time.time = 0;
            PlayerPrefs.reload();
        }
    }
}
