// Stand-in for the Unity engine's object model and player loop (UnityEngine.Object, GameObject,
// Component, MonoBehaviour, coroutines, Time), plus the host's side of it (Engine): not the
// engine, only what lets the game's scripts run over frames as the engine would run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child moves its whole root hierarchy into the kept scene; Unity only warns for an
            // object that is not a root and keeps nothing.
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, parent, worldPositionStays, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, null, false, new KeyValuePair<Vector3, Quaternion>(position, rotation));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T && !c.destroyed) found.Add((T)(Object)c);
            }
            return found.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform mTransform;
        private bool mActiveSelf = true;
        internal bool isPrefab;
        internal SceneManagement.Scene scene;

        /// <summary>
        /// Any string is taken and CompareTag only compares strings, unlike Unity, which throws
        /// when a tag not defined in the project is set and logs an error when one is compared.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = Engine.CurrentScene();
            mTransform = new Transform();
            mTransform.Attach(this);
            this.components.Add(mTransform);
            Engine.objects.Add(this);
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        internal bool IsPrefab
        {
            get { return isPrefab || (mTransform.parent != null && mTransform.parent.gameObject.IsPrefab); }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !mActiveSelf || IsPrefab) return false;
                return mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            Engine.ChangeActivation(this, () => mActiveSelf = value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(Transform)))
            {
                Transform replacement = (Transform)Activator.CreateInstance(type, true);
                mTransform.MoveTo(replacement);
                components[components.IndexOf(mTransform)] = replacement;
                mTransform.destroyed = true;
                mTransform = replacement;
                replacement.Attach(this);
                return replacement;
            }
            // No component named by RequireComponent is added alongside, unlike Unity.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            Engine.components.Add(component);
            if (activeInHierarchy) Engine.Wake(component);
            return component;
        }

        internal void ReplaceTransformForClone(Transform t)
        {
            components[components.IndexOf(mTransform)] = t;
            mTransform = t;
            t.Attach(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy && !IsPrefab) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.Subtree(this))
                if (includeInactive || go.activeInHierarchy || IsPrefab) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    received |= Engine.Message(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }
    }

    public partial class Component : Object
    {
        private GameObject mGameObject;

        internal virtual void Attach(GameObject go)
        {
            mGameObject = go;
        }

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return mGameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return mGameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return mGameObject.GetComponents<T>();
        }

        public T GetComponentInParent<T>()
        {
            return mGameObject.GetComponentInParent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return mGameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return mGameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            mGameObject.SendMessage(methodName, value, options);
        }
    }

    public partial class Behaviour : Component
    {
        private bool mEnabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Message(this, value ? "OnEnable" : "OnDisable", null);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return mEnabled && gameObject.activeInHierarchy; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object waitingOn;
        internal float resumeTime;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        private readonly Dictionary<string, List<Coroutine>> namedCoroutines = new Dictionary<string, List<Coroutine>>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            // A name with no such method throws here when its parameters are read; Unity logs an
            // error instead.
            Coroutine c = StartCoroutine((IEnumerator)method.Invoke(this, args));
            if (c != null)
            {
                if (!namedCoroutines.ContainsKey(methodName)) namedCoroutines[methodName] = new List<Coroutine>();
                namedCoroutines[methodName].Add(c);
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.stack.Contains(routine)) c.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            List<Coroutine> list;
            if (!namedCoroutines.TryGetValue(methodName, out list)) return;
            foreach (Coroutine c in list) c.done = true;
            list.Clear();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this) c.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;
        internal static float levelLoadTime;

        /// <summary>
        /// Stays the frame's time inside FixedUpdate, where Unity answers Time.fixedTime.
        /// </summary>
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }
    }

    /// <summary>
    /// The host's side of the stand-in: what a test or the example calls in place of the engine.
    /// </summary>
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static float fixedAccumulator;

        /// <summary>Folder that Application.persistentDataPath answers, when set.</summary>
        public static string persistentDataPath;

        /// <summary>Whether the pointer is over a UI element (EventSystem.IsPointerOverGameObject).</summary>
        public static bool PointerOverUI;

        /// <summary>Clears every object, scene, coroutine, input and clock.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            ResetScenes();
            ResetInput();
            Physics2D.ignored.Clear();
            fixedAccumulator = 0;
            Time.time = Time.unscaledTime = Time.unscaledDeltaTime = Time.frameDelta = Time.levelLoadTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            PointerOverUI = false;
            Application.ResetRecorded();
            Handheld.ResetRecorded();
            Screen.ResetRecorded();
        }

        /// <summary>Marks a GameObject (and its children) as a prefab asset: no life cycle.</summary>
        public static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
        }

        /// <summary>Sets a serialized field by name, as the engine does when it loads a scene.</summary>
        public static void SetField(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // A field renamed with FormerlySerializedAs still loads under its old name.
                FieldInfo f = t.GetField(name, flags) ?? Array.Find(t.GetFields(flags), x => Array.Exists(
                    Attribute.GetCustomAttributes(x, typeof(Serialization.FormerlySerializedAsAttribute)),
                    a => ((Serialization.FormerlySerializedAsAttribute)a).oldName == name));
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Runs frames until the given time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60)
        {
            for (float t = 0; t < seconds - 1e-5f; t += dt) Frame(dt);
        }

        /// <summary>Runs one frame of the given length, in the engine's order.</summary>
        public static void Frame(float dt = 1f / 60)
        {
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.frameDelta = dt * Time.timeScale;
            Time.time += Time.frameDelta;
            Time.frameCount++;
            ProcessSceneOperations();
            UpdateInput();
            RunStarts();

            fixedAccumulator += Time.frameDelta;
            // Fixed steps per frame have no cap here, unlike Unity, which caps a frame's step time
            // by Time.maximumDeltaTime (a third of a second by default).
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                ResumeWhere(c => c.waitingOn is WaitForFixedUpdate);
                Time.inFixedStep = false;
            }

            SendMouseEvents();
            CallAll("Update");
            ResumeWhere(c => c.yieldFrame < Time.frameCount && (c.waitingOn == null || (c.waitingOn is WaitForSeconds && Time.time >= c.resumeTime - 1e-5f)));
            Animator.UpdateAll(Time.deltaTime);
            CallAll("LateUpdate");
            Canvas.PlaceAll();

            foreach (Camera cam in Camera.allCameras)
                cam.gameObject.SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
            ResumeWhere(c => c.waitingOn is WaitForEndOfFrame);

            // Due destroys run after OnPostRender and end-of-frame coroutines, so destroyed
            // objects still take part in both; Unity destroys them before rendering.
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                pendingDestroys.RemoveAll(p => ReferenceEquals(p.Key, d.Key) && p.Value == d.Value);
                DestroyNow(d.Key);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static bool Live(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m == null || m.started || !m.awoken || !Live(m)) continue;
                    m.started = true;
                    any = true;
                    MethodInfo start = FindMethod(m.GetType(), "Start");
                    if (start == null) continue;
                    object result = start.Invoke(m, null);
                    if (result is IEnumerator) m.StartCoroutine((IEnumerator)result);
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && m.started && Live(m)) Message(m, message, null);
            }
        }

        private static void ResumeWhere(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waitingOn is Coroutine) continue;
                if (ready(c)) Step(c);
            }
        }

        /// <summary>Runs a coroutine until its next yield.</summary>
        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    break;
                }
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    c.stack.Push((IEnumerator)current);
                    continue;
                }
                c.waitingOn = current;
                c.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                break;
            }
            if (!c.done) return;
            foreach (Coroutine waiting in coroutines.ToArray())
                if (waiting.waitingOn == c)
                {
                    waiting.waitingOn = null;
                    Step(waiting);
                }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo method;
            if (methods.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        method = m;
                        break;
                    }
            methods[key] = method;
            return method;
        }

        /// <summary>Calls a message by name on a component; false when it has no such method.</summary>
        internal static bool Message(Component target, string name, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return false;
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator && target is MonoBehaviour)
                    ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                // The script's exception is rethrown, so the rest of the frame does not run; Unity
                // logs it and goes on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !(b is MonoBehaviour) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Message(b, "OnEnable", null);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.Children())
                foreach (GameObject go in Subtree(child.gameObject))
                    yield return go;
        }

        /// <summary>Applies a change that may activate or deactivate part of a hierarchy, and sends
        /// OnEnable/Awake or OnDisable for what changed.</summary>
        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<GameObject> before = new List<GameObject>(Subtree(root));
            List<bool> wasActive = before.ConvertAll(go => go.activeInHierarchy);
            change();
            for (int i = 0; i < before.Count; i++)
            {
                GameObject go = before[i];
                bool now = go.activeInHierarchy;
                if (now == wasActive[i]) continue;
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as MonoBehaviour;
                    if (b == null || b.destroyed) continue;
                    if (now)
                    {
                        if (go.activeInHierarchy) Wake(b);
                    }
                    else
                    {
                        if (b.awoken && b.enabled) Message(b, "OnDisable", null);
                        foreach (Coroutine co in coroutines)
                            if (co.owner == b) co.done = true;
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>(Subtree(go));
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        Finish(c, g.activeInHierarchy);
                if (go.transform.parent != null) go.transform.parent.RemoveChild(go.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                // Destroying a Transform is silently ignored here; Unity logs an error and asks
                // for the GameObject to be destroyed instead.
                if (component is Transform) return;
                Finish(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.RemoveAll(c => ReferenceEquals(c, component));
                return;
            }
            obj.destroyed = true;
        }

        private static void Finish(Component c, bool active)
        {
            if (c.destroyed) return;
            Behaviour b = c as MonoBehaviour;
            if (b != null && b.awoken)
            {
                if (active && b.enabled) Message(b, "OnDisable", null);
                Message(b, "OnDestroy", null);
            }
            c.destroyed = true;
            components.RemoveAll(x => ReferenceEquals(x, c));
            foreach (Coroutine co in coroutines)
                if (co.owner == c) co.done = true;
        }
    }
}
