// The host's "Intro" scene: the tutorial level, with no clock, score or end screens.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
    static void intro() {
        cameraRig(new Vector3(0, 30, 0), 10, interactableLayer, true);
        var pieces = loop("Intro track", v(0, 0), 12, 6);
        // Without LevelControl nothing links the tracks, so the scene holds the links between pieces.
        for (int i = 0; i < pieces.Length; i++) {
            var end = points(pieces[i]).Last();
            var start = points(pieces[(i + 1) % pieces.Length]).First();
            end.next = start;
            start.previous = end;
        }
        var road = roadway("Road", v(-16, -10), v(16, -10));

        var person = personPrefab();
        var train = Scenes.train("Intro train", v(0, -6), Vector3.right, person, null, null);
        train.toPoint = points(pieces[0])[1];
        var car = Scenes.car("Car", v(-16, -10.5f), person);
        car.toPoint = road.transform.Find("Right/Cube 02").GetComponent<TrackPoint>();
        car.fromPoint = road.transform.Find("Right/Cube 01").GetComponent<TrackPoint>();

        var canvas = screenCanvas();
        var hand = ui("Hand", canvas);
        var handFade = hand.AddComponent<Fade>();
        hand.GetComponent<CanvasGroup>().alpha = 0;
        var tutorialText = text("Tutorial text", canvas);
        tutorialText.gameObject.AddComponent<Fade>();
        tutorialText.GetComponent<CanvasGroup>().alpha = 0;
        var control = obj("Tutorial").AddComponent<TutorialController>();
        set(control, "train", train);
        set(control, "vehicle", car);
        set(control, "handFade", handFade);
        set(control, "tutorialText", tutorialText);
        set(control, "music", ui("Music", canvas).AddComponent<AudioSource>());
        ((UnityEngine.Events.UnityEventBase)typeof(Train).GetField("startEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(train)).AddPersistentListener(control, "onStartTrain");

        var fireworks = obj("Tutorial fireworks").AddComponent<TutorialFireworks>();
        set(fireworks, "fireworks", Enumerable.Range(1, 3).Select(i => { var f = obj("Firework " + i, fireworks.gameObject); f.SetActive(false); return f; }).ToArray());

        // The intro's animation: it starts the train and the car, slows them with a hint, looks
        // at the car, and ends.
        obj("Intro animation").AddComponent<SceneAnimation>()
            .at(0.5f, () => { train.startRunning(); car.startRunning(); })
            .at(1, () => control.showText("intro welcome"))
            .at(3, () => { control.slowDown(); control.showText("intro tap train"); })
            .at(12, () => control.setCameraFocus(car.gameObject))
            .at(14, () => control.hideText())
            .at(16, () => { control.showText("intro well done"); fireworks.showFireworks(); control.end(); });
    }

    static TrackPoint[] points(TrackPiece piece) => piece.GetComponentsInChildren<TrackPoint>(true);

    /// <summary>
    /// A road tagged "Road" through the given points; its lanes "Right" and "Left" each have a point
    /// "Cube 01"… at each of them, half a unit to either side.
    /// </summary>
    static GameObject roadway(string name, params Vector3[] points) {
        var g = obj(name, null, (points.First() + points.Last()) / 2);
        g.tag = "Road";
        var side = Vector3.Cross(Vector3.up, (points.Last() - points.First()).normalized) * 0.5f;
        foreach (var (lane, offset) in new[] { ("Right", -side), ("Left", side) }) {
            var l = obj(lane, g);
            for (int i = 0; i < points.Length; i++) {
                var p = obj("Cube " + (i + 1).ToString("00"), l);
                p.transform.position = points[i] + offset;
                p.AddComponent<TrackPoint>();
            }
        }
        return g;
    }

    /// <summary>A car with a trigger collider, a horn and a CarLookout ahead of it.</summary>
    static Car car(string name, Vector3 at, GameObject person, string roadSide = "right") {
        var g = obj(name, null, at);
        g.AddComponent<AudioSource>();
        var c = g.AddComponent<Car>();
        box(g, new Vector3(1, 1, 2), true);
        c.roadSide = roadSide;
        c.personPrefab = person;
        c.length = 2;
        c.speed = 0.06f;
        c.mesh = obj("Mesh", g);
        renderer(c.mesh, "Car");
        box(c.mesh, new Vector3(1, 1, 2)).enabled = false;
        c.mesh.AddComponent<AudioSource>();
        set(c, "usePlayerSkin", false);
        c.lookout = obj("Lookout", g, new Vector3(0, 0, 2.5f));
        box(c.lookout, new Vector3(1.5f, 1, 3), true);
        c.lookout.AddComponent<CarLookout>();
        return c;
    }
}
