// The host's script commands: what a player's finger and the event system do.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
    /// <summary>Runs one script line: wait, tap, click, screen or a # comment.</summary>
    public static void command(string line) {
        var text = line.Trim();
        if (text.Length == 0 || text.StartsWith("#")) return;
        var space = text.IndexOf(' ');
        var verb = space < 0 ? text : text.Substring(0, space);
        var rest = space < 0 ? "" : text.Substring(space + 1).Trim();
        switch (verb) {
            case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "tap": tap(rest); break;
            case "click": click(rest); break;
            case "screen": Console.Write(screen()); break;
            default: throw new ArgumentException("unknown command: " + text);
        }
    }

    public static GameObject find(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    /// <summary>Mouse down for a frame and up the next, at a screen point or at an object's.</summary>
    public static void tap(string target) {
        var parts = target.Split(' ');
        Vector3 point;
        if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
            && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y)) {
            point = new Vector3(x, y, 0);
        } else {
            point = Camera.main.WorldToScreenPoint(find(target).transform.position);
        }
        Input.mousePosition = point;
        Input.mouseDown = true;
        Engine.Frame();
        Input.mouseDown = false;
        Engine.Frame();
    }

    /// <summary>
    /// What the event system does for a click on a button that a player could hit: active, enabled,
    /// interactable, its canvas's GraphicRaycaster enabled and not scaled to nothing. Clicks the
    /// first named NAME, or with "NAME N" the Nth of them.
    /// </summary>
    public static void click(string target) {
        var buttons = Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled && b.interactable && hittable(b)).ToList();
        var last = target.LastIndexOf(' ');
        var named = buttons.Where(b => b.name == target).ToList();
        if (named.Count == 0 && last > 0 && int.TryParse(target.Substring(last + 1), out var n) && n > 0)
            named = buttons.Where(b => b.name == target.Substring(0, last)).Skip(n - 1).ToList();
        var button = named.FirstOrDefault() ?? throw new ArgumentException("no button that a player could click named " + target);
        button.onClick.Invoke();
        Engine.Frame();
    }

    static bool hittable(Button b) {
        var raycaster = b.GetComponentInParent<Canvas>()?.GetComponent<GraphicRaycaster>();
        var scale = b.transform.lossyScale;
        return raycaster != null && raycaster.isActiveAndEnabled && scale.x != 0 && scale.y != 0;
    }

    /// <summary>The scene's name and each active Text's object name and text.</summary>
    public static string screen() {
        var s = "Scene: " + SceneManager.GetActiveScene().name + "\n";
        foreach (var t in Object.FindObjectsOfType<Text>().Where(t => t.enabled))
            s += "  " + t.name + ": " + t.text.Replace("\n", " / ") + "\n";
        return s;
    }
}
