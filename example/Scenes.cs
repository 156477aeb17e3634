// The host's scene builders: what each scene file holds, built by name, with blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class Scenes {
    public const string boot = "WaitScreen";

    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> {
        { boot, waitScreen },
        { "Level select", levelSelect },
        { "Settings", settings },
        { "Intro", intro },
        { "New depot", depot },
        { "Gift", gift },
    };

    /// <summary>The rows of the level table, Resources/levels.txt, without its header.</summary>
    static readonly string[][] levelRows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "levels.txt"))
        .Skip(1).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToArray();

    /// <summary>The level ids of the level table, its first column.</summary>
    static string[] levelIds => levelRows.Select(r => r[0]).ToArray();

    /// <summary>The builder of a scene, or null where the host has none by that name.</summary>
    public static Action builderFor(string name) {
        if (builders.TryGetValue(name, out var b)) return () => { b(); finish(); };
        if (levelIds.Contains(name)) return () => { level(name); finish(); };
        return null;
    }

    /// <summary>The boot scene: WaitScreen and a camera.</summary>
    static void waitScreen() {
        var camera = obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        obj("WaitScreen").AddComponent<WaitScreen>();
    }

    static readonly List<GameObject> created = new List<GameObject>();

    static GameObject obj(string name, GameObject parent = null, Vector3 position = default(Vector3)) {
        var g = new GameObject(name);
        created.Add(g);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = position;
        return g;
    }

    static GameObject ui(string name, GameObject parent) {
        var g = new GameObject(name, typeof(RectTransform));
        created.Add(g);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>A canvas with the GraphicRaycaster through which the event system finds its buttons.</summary>
    static GameObject screenCanvas() {
        var g = ui("Canvas", null);
        g.AddComponent<Canvas>();
        g.AddComponent<GraphicRaycaster>();
        return g;
    }

    static Text text(string name, GameObject parent, string value = "") {
        var t = ui(name, parent).AddComponent<Text>();
        t.text = value;
        return t;
    }

    /// <summary>A text that LocalizedLabel fills from the language file.</summary>
    static Text label(string name, GameObject parent, string key) {
        var t = text(name, parent);
        set(t.gameObject.AddComponent<LocalizedLabel>(), "key", key);
        return t;
    }

    /// <summary>A button whose click calls target's method, as a scene file's persistent listener.</summary>
    static Button button(string name, GameObject parent, Component target = null, string method = null) {
        var b = ui(name, parent).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (target != null) b.onClick.AddPersistentListener(target, method);
        return b;
    }

    static T set<T>(T target, string field, object value) => Serialized.set(target, field, value);

    static GameObject prefab(GameObject g) => Engine.Prefab(g);

    static Material[] materials(params string[] names) => names.Select(n => new Material(n)).ToArray();

    /// <summary>A blank renderer with the named materials.</summary>
    static MeshRenderer renderer(GameObject g, params string[] names) {
        g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        var r = g.AddComponent<MeshRenderer>();
        r.sharedMaterials = materials(names);
        return r;
    }

    static BoxCollider box(GameObject g, Vector3 size, bool trigger = false) {
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// Gives each animation curve the scene left without keys an ease from 0 to 1 (or, for an
    /// inverse curve, from 1 to 0).
    /// </summary>
    static void finish() {
        foreach (var g in created)
            foreach (var c in g.GetComponents<MonoBehaviour>())
                for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is AnimationCurve curve && curve.length == 0)
                            f.SetValue(c, f.Name.ToLower().Contains("inverse") ? AnimationCurve.EaseInOut(0, 1, 1, 0) : AnimationCurve.EaseInOut(0, 0, 1, 1));
        created.Clear();
    }

    /// <summary>The main camera under a rig with DropIn3D, as every scene has it, and the event system.</summary>
    static Camera cameraRig(Vector3 position, float size, int tappableLayer, bool tapsWhileFollowing = false) {
        var rig = obj("Camera rig", null, position);
        rig.AddComponent<DropIn3D>();
        var g = obj("Main Camera", rig);
        g.tag = "MainCamera";
        g.transform.localRotation = Quaternion.Euler(90, 0, 0);
        var camera = g.AddComponent<Camera>();
        camera.orthographicSize = size;
        g.AddComponent<InputHandler>().layer = 1 << tappableLayer;
        var handler = g.AddComponent<CameraHandler>();
        handler.minX = handler.minZ = -40;
        handler.maxX = handler.maxZ = 40;
        handler.followZoom = size * 0.7f;
        handler.closeness = size;
        handler.disableInteractionOnFollow = !tapsWhileFollowing;
        g.AddComponent<Shake>();
        g.AddComponent<Moments.Recorder>();
        obj("EventSystem").AddComponent<EventSystem>();
        return camera;
    }
}
