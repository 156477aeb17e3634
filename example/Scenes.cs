// The host's scene builders: what each scene file holds, built by name, with blank art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
    public const string boot = "WaitScreen";

    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> {
        { boot, waitScreen },
    };

    /// <summary>The builder of a scene, or null where the host has none by that name.</summary>
    public static Action builderFor(string name) => builders.TryGetValue(name, out var b) ? b : null;

    /// <summary>The boot scene: WaitScreen and a camera.</summary>
    static void waitScreen() {
        var camera = obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        obj("WaitScreen").AddComponent<WaitScreen>();
    }

    static GameObject obj(string name, GameObject parent = null, Vector3 position = default(Vector3)) {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = position;
        return g;
    }
}
