// Stands in for the Unity engine: events, the UI components and the event system. Nothing is
// drawn; each component holds its state, and buttons run their listeners when the host clicks them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    /// <summary>
    /// Listeners added at run time, and persistent ones (a target and a method name) as a scene
    /// file holds them; Instantiate copies only the persistent ones, pointed at the clones. An
    /// exception from a listener is logged and the others still run.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase {
        internal readonly List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();
        /// <summary>A scene file's listener: the target's method, called with the event's arguments or with a fixed one.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) => persistent.Add((target, method, argument));
        protected void invokePersistent(object[] args) {
            foreach (var (target, method, argument) in persistent.ToList()) {
                if (!target) continue;
                var values = argument == null ? args : new[] { argument };
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == method).OrderByDescending(x => x.GetParameters().Length == values.Length).First();
                try { m.Invoke(target, m.GetParameters().Length == 0 ? null : values); }
                catch (TargetInvocationException e) { Engine.logException(e.InnerException); }
            }
        }
        internal UnityEventBase cloneWith(Func<Object, Object> remap) {
            var c = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (t, m, a) in persistent) c.persistent.Add((remap(t), m, a));
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() {
            invokePersistent(new object[0]);
            foreach (var l in listeners.ToList())
                try { l?.Invoke(); } catch (Exception e) { Engine.logException(e); }
        }
    }

    /// <summary>An event with an argument: only a scene file's listeners are added to it.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void Invoke(T0 arg) => invokePersistent(new object[] { arg });
    }
}

namespace UnityEngine {
    public class CanvasRenderer : Component {
        public float alpha = 1f;
        public void SetAlpha(float a) { alpha = a; }
    }

    public class Canvas : Behaviour {
        public float scaleFactor { get; } = 1f;
    }

    public class CanvasGroup : Behaviour {
        public float alpha { get; set; } = 1f;
    }

    public enum TextAnchor { MiddleCenter }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        CanvasRenderer renderer;
        public CanvasRenderer canvasRenderer => renderer ?? (renderer = new CanvasRenderer());
        /// <summary>Sets the alpha at once: nothing is drawn in between.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : MonoBehaviour { }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }
    public struct RaycastResult { }
    public class EventSystem : MonoBehaviour {
        static EventSystem currentValue;
        public static EventSystem current => currentValue ? currentValue : (currentValue = Object.FindObjectOfType<EventSystem>());
        void OnEnable() { currentValue = this; }
        /// <summary>No UI is drawn, so a ray finds none of it.</summary>
        public void RaycastAll(PointerEventData data, List<RaycastResult> results) { results.Clear(); }
    }
}

namespace UnityEngine {
    /// <summary>
    /// The Android calls of the ad and share services: each call is printed and answered with a
    /// new stand-in object or a default value; a runnable handed on runs at once.
    /// </summary>
    public class AndroidJavaObject {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
            Console.WriteLine("Android: new " + className + "(" + describe(args) + ")");
        }
        static string describe(object[] args) => string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a is string s ? "\"" + s + "\"" : a?.ToString() ?? "null"));
        static void run(object[] args) { foreach (var a in args) if (a is AndroidJavaRunnable r) r(); }
        public void Call(string method, params object[] args) {
            Console.WriteLine("Android: " + className + "." + method + "(" + describe(args) + ")");
            run(args);
        }
        public T Call<T>(string method, params object[] args) {
            Console.WriteLine("Android: " + className + "." + method + "(" + describe(args) + ")");
            run(args);
            return answer<T>(method);
        }
        public T CallStatic<T>(string method, params object[] args) {
            Console.WriteLine("Android: " + className + "." + method + "(" + describe(args) + ")");
            return answer<T>(method);
        }
        public void CallStatic(string method, params object[] args) => Console.WriteLine("Android: " + className + "." + method + "(" + describe(args) + ")");
        public T GetStatic<T>(string field) {
            Console.WriteLine("Android: " + className + "." + field);
            return answer<T>(field);
        }
        static T answer<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public delegate void AndroidJavaRunnable();

    public static class AndroidJNI {
        public static int AttachCurrentThread() => 0;
    }
}
