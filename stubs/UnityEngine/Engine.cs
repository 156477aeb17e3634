// Stands in for the Unity engine: the player loop that the host drives, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// What the Unity player does: keeps the scene's objects, sends their messages in Unity's
    /// order and loads scenes through the host's hook. Not a Unity type; the host and tests use it.
    /// </summary>
    public static class Engine {
        /// <summary>Game time a frame lasts, before timeScale.</summary>
        const float step = 1f / 60f;
        /// <summary>The host's hook: the builder of a named scene, or null where it has none.</summary>
        public static Func<string, Action> sceneFor = name => null;
        public static int frameCount { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string activeScene = "";
        static string pendingScene;
        static bool loading;
        static RenderTexture screen;
        internal static bool endOfFrame;
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        static readonly List<GameObject> pendingAwake = new List<GameObject>();

        /// <summary>Forgets every object and timer, as a fresh start of the player.</summary>
        public static void Reset() {
            foreach (var g in objects.ToList()) destroyNow(g);
            objects.Clear(); toDestroy.Clear(); coroutines.Clear(); asyncOps.Clear(); pendingAwake.Clear();
            pendingScene = null; activeScene = ""; frameCount = 0;
            Time.reset();
            Physics.reset();
            Input.mouseDown = false;
            // Seeding Random with 1 on every reset makes each run draw the same numbers, whereas
            // Unity's player starts from a seed that differs between runs.
            Random.InitState(1);
        }

        /// <summary>Loads the first scene at once.</summary>
        public static void Start(string scene) {
            pendingScene = scene;
            loadPending();
        }

        /// <summary>Runs frames for the given span of game time.</summary>
        public static void Run(float seconds) {
            var end = Time.unscaledTime + seconds - step / 2;
            while (Time.unscaledTime < end) Frame();
        }

        public static void Frame() {
            frameCount++;
            // Every frame passes the same fixed step of game time, however long the frame takes to
            // run, whereas Unity's frame length follows real time.
            Time.advance(step);
            startPending();
            Physics.step();
            forEachBehaviour("Update");
            runCoroutines(false);
            forEachBehaviour("LateUpdate");
            // Only behaviours on Camera.main get OnRenderImage, and their source is a screen-sized
            // texture that this loop creates but never draws into; Unity sends it on each
            // rendering camera with that camera's image.
            var cam = Camera.main;
            if (cam != null) {
                if (screen == null || screen.width != Screen.width || screen.height != Screen.height) screen = new RenderTexture(Screen.width, Screen.height, 24);
                var src = screen;
                foreach (var b in cam.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
                    send(b, "OnRenderImage", src, null);
            }
            endOfFrame = true;
            runCoroutines(true);
            endOfFrame = false;
            // Objects marked for destruction go only after rendering and the end-of-frame
            // coroutines, whereas Unity destroys them after the update loop and before rendering.
            destroyPending();
            loadPending();
        }

        /// <summary>Sends OnApplicationPause, as the player does when the app is put away or back.</summary>
        public static void ApplicationPause(bool paused) {
            foreach (var b in liveBehaviours()) send(b, "OnApplicationPause", paused);
        }

        /// <summary>Marks an object and its children as a prefab asset: outside the scene, kept across loads.</summary>
        public static GameObject Prefab(GameObject g) {
            g.asset = true;
            foreach (var t in g.transform.selfAndDescendants(true)) objects.Remove(t.gameObject);
            return g;
        }

        internal static void register(GameObject g) {
            objects.Add(g);
            if (loading) pendingAwake.Add(g);
        }

        internal static IEnumerable<MonoBehaviour> liveBehaviours() =>
            objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy && !g.isAsset)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed && b.enabled && b.awoken);

        static void startPending() {
            for (int round = 0; round < 10; round++) {
                var list = liveBehaviours().Where(b => !b.started).ToList();
                if (list.Count == 0) return;
                foreach (var b in list) {
                    if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    send(b, "Start");
                }
            }
        }

        static void forEachBehaviour(string message) {
            foreach (var b in liveBehaviours().ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) send(b, message);
        }

        static void runCoroutines(bool atEndOfFrame) {
            foreach (var c in coroutines.ToList()) {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.ready(atEndOfFrame)) c.advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Fires Awake, OnEnable and OnDisable on a game object and its children wherever their
        /// active and enabled state has changed.
        /// </summary>
        internal static void refresh(GameObject root) {
            if (loading || root.isAsset || root.destroyed) return;
            foreach (var t in root.transform.selfAndDescendants(true).ToList()) {
                var g = t.gameObject;
                bool active = g.activeInHierarchy;
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) {
                    if (b.destroyed) continue;
                    if (active && !b.awoken) { b.awoken = true; send(b, "Awake"); }
                    bool on = active && b.enabled && b.awoken && !b.destroyed;
                    if (on && !b.enabledMessageSent) { b.enabledMessageSent = true; send(b, "OnEnable"); }
                    else if (!on && b.enabledMessageSent) {
                        b.enabledMessageSent = false;
                        send(b, "OnDisable");
                        if (!active) b.StopAllCoroutines();
                    }
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo method(Type type, string name) {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message to a private or public method by name, as Unity does.</summary>
        internal static void send(MonoBehaviour b, string name, params object[] args) {
            var m = method(b.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            try {
                m.Invoke(b, ps.Length == 0 ? null : args.Take(ps.Length).ToArray());
            } catch (TargetInvocationException e) {
                logException(e.InnerException);
            }
        }

        internal static void logException(Exception e) {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static IEnumerable<Object> findObjects(Type type) {
            foreach (var g in objects.ToList()) {
                if (g.destroyed || g.isAsset || !g.activeInHierarchy) continue;
                if (type == typeof(GameObject)) yield return g;
                else foreach (var c in g.components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        static void destroyPending() {
            while (toDestroy.Count > 0) {
                var list = toDestroy.ToList(); toDestroy.Clear();
                foreach (var o in list) destroyNow(o);
            }
        }

        internal static void destroyNow(Object obj) {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g) {
                foreach (var child in g.transform.children.ToList()) destroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) destroyComponent(c);
                g.destroyed = true;
                if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
                objects.Remove(g);
            } else if (obj is Component c) {
                if (c is Transform) destroyNow(c.gameObject); else destroyComponent(c);
            } else obj.destroyed = true;
        }

        static void destroyComponent(Component c) {
            if (c is MonoBehaviour b && !c.gameObject.isAsset) {
                if (b.enabledMessageSent) { b.enabledMessageSent = false; send(b, "OnDisable"); }
                if (b.awoken) send(b, "OnDestroy");
                b.StopAllCoroutines();
            }
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        internal static void loadScene(string name) { pendingScene = name; }

        static void loadPending() {
            var op = asyncOps.FirstOrDefault(o => !o.held);
            // A scene load, whether requested directly or taken from the first async operation
            // that is not held, happens all at once at the frame's end, and the other operations
            // are dropped; Unity loads asynchronous scenes over several frames.
            if (op != null) { asyncOps.Clear(); pendingScene = op.scene; }
            if (pendingScene == null) return;
            var name = pendingScene; pendingScene = null;
            var build = sceneFor(name);
            if (build == null) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because the host has no scene by that name.");
                return;
            }
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.transform.parent == null && !g.keep) destroyNow(g);
            activeScene = name;
            Time.sceneLoaded();
            Console.WriteLine("Loaded scene: " + name);
            loading = true;
            try { build(); } finally { loading = false; }
            awakePending();
        }

        static void awakePending() {
            // In creation order, so each parent wakes before its children.
            var list = pendingAwake.ToList(); pendingAwake.Clear();
            foreach (var g in list) if (!g.destroyed) refresh(g);
        }

        /// <summary>
        /// Gives a new component's null fields of serializable kinds empty instances, as Unity's
        /// serializer does.
        /// </summary>
        internal static void fillSerializable(Component c) {
            foreach (var f in serializedFields(c.GetType())) {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve)
                    || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        internal static IEnumerable<FieldInfo> serializedFields(Type type) {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType) {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (engineType && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) continue;
                    if (engineType || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && serializable(f.FieldType))) yield return f;
                }
            }
        }

        /// <summary>Clones a game object, or the object of a component, with its children and fields.</summary>
        internal static Object instantiate(Object original) {
            if (original is GameObject || original is Component) {
                var go = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                bool wasLoading = loading;
                loading = true;
                GameObject clone;
                try {
                    clone = cloneTree(go, null, map);
                    clone.name = go.name + "(Clone)";
                    foreach (var pair in map.ToList()) if (pair.Key is Component oc) copyFields(oc, (Component)pair.Value, map);
                } finally { loading = wasLoading; }
                if (!loading) {
                    foreach (var t in clone.transform.selfAndDescendants(true)) pendingAwake.Remove(t.gameObject);
                    refresh(clone);
                }
                return map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (var f in serializedFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject cloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map) {
            var c = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            c.tag = g.tag; c.layer = g.layer; c.activeSelfValue = g.activeSelfValue;
            map[g] = c; map[g.transform] = c.transform;
            if (parent != null) { c.transform.parentValue = parent; parent.children.Add(c.transform); }
            foreach (var comp in g.components.Skip(1)) {
                var cc = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.attach(cc);
                map[comp] = cc;
            }
            foreach (var child in g.transform.children) cloneTree(child.gameObject, c.transform, map);
            return c;
        }

        static void copyFields(Component from, Component to, Dictionary<Object, Object> map) {
            if (from is Transform ft) {
                var tt = (Transform)to;
                tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale;
                if (ft is RectTransform fr) { ((RectTransform)tt).sizeDelta = fr.sizeDelta; ((RectTransform)tt).pivot = fr.pivot; }
                return;
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (var f in serializedFields(from.GetType())) f.SetValue(to, copyValue(f.GetValue(from), map));
        }

        static object copyValue(object v, Dictionary<Object, Object> map) {
            switch (v) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a: {
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(copyValue(a.GetValue(i), map), i);
                    return r;
                }
                case IList l when v.GetType().IsGenericType: {
                    var r = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) r.Add(copyValue(x, map));
                    return r;
                }
                case Events.UnityEventBase e: return e.cloneWith(o => map.TryGetValue(o, out var m2) ? m2 : o);
                case AnimationCurve curve: return new AnimationCurve(curve.keys);
            }
            var type = v.GetType();
            if (type.IsValueType || !serializable(type)) return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            // Every instance field of a plain serializable object is copied, including private
            // unmarked ones, whereas Unity's Instantiate carries over only the fields its
            // serializer keeps.
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, copyValue(f.GetValue(v), map));
            return copy;
        }

        static bool serializable(Type t) {
            // Arrays of arrays and lists of lists count as serializable here, but Unity's
            // serializer skips nested collections.
            if (t.IsArray) return serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
        }
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        float resumeAt;
        int resumeFrame;
        bool resumeAtEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool ready(bool atEndOfFrame) {
            if (waitFor is WaitForSeconds) return !atEndOfFrame && Time.time >= resumeAt;
            // Any other yielded value, such as an AsyncOperation or another Coroutine, resumes on
            // the next frame, whereas Unity waits until that operation or coroutine has finished.
            return atEndOfFrame == resumeAtEnd && Engine.frameCount >= resumeFrame;
        }

        internal void advance() {
            while (stack.Count > 0) {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); } catch (Exception e) { Engine.logException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                resumeAtEnd = y is WaitForEndOfFrame;
                resumeFrame = Engine.frameCount + 1;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (resumeAtEnd && !Engine.endOfFrame) resumeFrame = Engine.frameCount;
                return;
            }
            done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction {
        internal bool held;
        /// <summary>
        /// The flag can only be set, and there is no isDone or progress; a held operation is never
        /// loaded, unlike Unity, where it waits until it is released.
        /// </summary>
        public bool allowSceneActivation { set { held = !value; } }
        internal string scene;
    }
}
