// The host's stand-in for a scene's animation clips: calls each step at its moment, in seconds
// since the scene loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneAnimation : MonoBehaviour {
    public readonly List<(float time, Action step)> steps = new List<(float, Action)>();

    public SceneAnimation at(float time, Action step) {
        steps.Add((time, step));
        return this;
    }

    void Update() {
        foreach (var s in steps.ToArray()) {
            if (Time.timeSinceLevelLoad < s.time) continue;
            steps.Remove(s);
            s.step();
        }
    }
}
