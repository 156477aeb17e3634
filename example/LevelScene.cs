// The host's level scene: one placeholder layout for every level id of the level table.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
    /// <summary>
    /// NameToLayer runs on every access to these properties, not just once.
    /// </summary>
    static int interactableLayer => LayerMask.NameToLayer("Interactable");
    static int connectorLayer => LayerMask.NameToLayer("TrackConnectors");

    /// <summary>
    /// Maps a plan point onto the ground plane: the second argument is z, and y is always 0.
    /// </summary>
    static Vector3 v(float x, float z) => new Vector3(x, 0, z);

    /// <summary>
    /// A loop of five pieces with a switch at (0, -6) whose other route is a dead-end siding, two
    /// stations, a train with a wagon and a second train that a level event starts.
    /// </summary>
    static void level(string levelId) {
        // Takes the first row whose column 0 is levelId and parses column 3. First throws if no
        // row matches, and int.Parse throws if the text is not a number.
        int target = int.Parse(levelRows.First(r => r[0] == levelId)[3]);

        var camera = cameraRig(new Vector3(0, 30, 0), 10, interactableLayer);
        camera.gameObject.AddComponent<QualityAdjuster>();
        camera.gameObject.AddComponent<Screenshot>();
        var ui = levelUI();

        // The five pieces close a loop: each piece's end connector is the next piece's start, and
        // Track E ends back at (-6, -6). The points stay half a unit inside the connectors; Track
        // A's run x = -5.5 to -0.5 between connectors at -6 and 0.
        track("Track A", false, v(-6, -6), v(0, -6), v(-5.5f, -6), v(-3, -6), v(-0.5f, -6));
        track("Track B", false, v(0, -6), v(12, 0), v(0.5f, -6), v(6, -6), v(10, -6), v(12, -4), v(12, -0.5f));
        track("Track C", false, v(12, 0), v(0, 6), v(12, 0.5f), v(12, 4), v(10, 6), v(0.5f, 6));
        track("Track D", false, v(0, 6), v(-12, 0), v(-0.5f, 6), v(-10, 6), v(-12, 4), v(-12, 0.5f));
        track("Track E", false, v(-12, 0), v(-6, -6), v(-12, -0.5f), v(-12, -4), v(-10, -6), v(-6.5f, -6));
        // The Siding starts at the same junction as Track B. It ends at (8.5, -10), where lake
        // places the water.
        track("Siding", false, v(0, -6), v(8.5f, -10), v(0.5f, -6), v(4, -8), v(8, -10));
        // The second offset, (2, -0.8), leans toward the Siding's negative z. trackSwitch reverses
        // the arrows, so this one becomes arrows[0].
        trackSwitch(v(0, -6), v(2, 0.6f), v(2, -0.8f));

        var person = personPrefab();
        var coin = prefab(obj("Coin"));
        renderer(coin, "Coin");
        coin.AddComponent<SpawnResizer>();
        // Station A is type 0 and sets "generateType1"; Station B is the reverse. Each starts with
        // target / 2 + 1 passengers in integer division, so a target of 10 gives 6 and a target of
        // 1 gives 1. A's stop (-3, -6) is on Track A and B's stop (-5, 6) is on Track D.
        station("Station A", v(-3, -8), v(-3, -6), 0, 1, target / 2 + 1, person, coin);
        station("Station B", v(-5, 8), v(-5, 6), 1, 0, target / 2 + 1, person, coin);

        var explosion = prefab(obj("Explosion"));
        explosion.AddComponent<ParticleSystem>();
        // Each explosion removes itself after 2.
        explosion.AddComponent<DestroyAfter>().duration = 2;
        var train1 = train("Train 1", v(-5, -6), Vector3.right, person, coin, explosion);
        var wagon1 = wagon("Wagon 1", v(-8.5f, -6), Vector3.right, person, coin);
        train1.wagon = wagon1;
        // Train 2 faces west on Track D. Level event time 3 is attached to it.
        var train2 = train("Train 2", v(-1, 6), Vector3.left, person, coin, explosion);

        roadsAndCars(person);
        lake(v(8.5f, -10));
        var announcer = obj("Announcer");
        announcer.AddComponent<AudioSource>();
        announcer.AddComponent<Announcer>().audioClips = new[] { new AudioClip { name = "Announcement" } };
        var smoke = obj("Chimney smoke", null, v(-3, -9));
        smoke.AddComponent<ParticleSystem>();
        smoke.AddComponent<Presimulate>().initialSteps = -1;
        // The signal's lookout at (12, 2) is next to Track C's start.
        signal(v(6, 7), v(12, 2));
        // The changing track is built at x = 30, well clear of the loop.
        changingTrack(v(30, 0));

        var control = obj("LevelControl");
        control.AddComponent<TracksManager>();
        var world = control.AddComponent<WorldController>();
        var levelControl = control.AddComponent<LevelControl>();
        levelControl.gameUI = ui;
        levelControl.followTrain = train1;
        // The events are added as Train 2 at 3, Car 1 at 2 and Car 2 at 4, so the list is not in
        // time order.
        levelControl.events.Add(new LevelEvent { train = train2, time = 3 });
        levelControl.events.Add(new LevelEvent { train = Host.find("Car 1").GetComponent<Car>(), time = 2 });
        levelControl.events.Add(new LevelEvent { train = Host.find("Car 2").GetComponent<Car>(), time = 4 });
        set(levelControl, "worldController", world);

        // The level intro's animation closes the intro panel once it has played.
        obj("Level intro animation").AddComponent<SceneAnimation>().at(2.5f, () => ui.gameIntroPanel.gameObject.SetActive(false));
    }

    /// <summary>A track piece: points "Cube 01"… and "Start"/"End" connectors facing away from it.</summary>
    internal static TrackPiece track(string name, bool priority, Vector3 start, Vector3 end, params Vector3[] points) {
        // The piece sits at its first point, and every point is given as an offset from it. An
        // empty points array throws at points[0].
        var piece = obj(name, null, points[0]);
        piece.tag = "Rail";
        piece.AddComponent<TrackPiece>().hasPriority = priority;
        for (int i = 0; i < points.Length; i++)
            obj("Cube " + (i + 1).ToString("00"), piece, points[i] - points[0]).AddComponent<TrackPoint>();
        // Each connector faces away from its nearest point. For Track A, Start gives (-6, -6) -
        // (-5.5, -6) = (-0.5, 0, 0), facing west, and End gives (0.5, 0, 0), facing east. Two
        // pieces that meet therefore have connectors facing opposite ways.
        connector("Start", piece, start, start - points[0]);
        connector("End", piece, end, end - points[points.Length - 1]);
        return piece.GetComponent<TrackPiece>();
    }

    static TrackConnector connector(string name, GameObject parent, Vector3 at, Vector3 facing, bool collider = true) {
        var g = obj(name, parent);
        g.transform.position = at;
        // Zeroing y keeps the rotation level even if facing has height.
        g.transform.rotation = Quaternion.LookRotation(new Vector3(facing.x, 0, facing.z));
        g.transform.localScale = Vector3.one * 0.5f;
        // Only connectors with a collider go on the TrackConnectors layer. The switch passes
        // false, so its From and To connectors have no box.
        if (collider) {
            g.layer = connectorLayer;
            box(g, Vector3.one);
        }
        return g.AddComponent<TrackConnector>();
    }

    /// <summary>A switch at a junction that runs east; the last arrow is the route it starts on.</summary>
    static void trackSwitch(Vector3 at, params Vector3[] arrowOffsets) {
        // The 2×1×2 box on the interactable layer is the tap target. The larger 6×6 trigger area
        // is a separate child.
        var g = obj("Switch", null, at);
        g.layer = interactableLayer;
        box(g, new Vector3(2, 1, 2));
        g.AddComponent<AudioSource>();
        var sw = g.AddComponent<TrackSwitch>();
        // From faces west and To faces east, both at the junction point, matching a junction that
        // runs east.
        sw.fromConnector = connector("From", g, at, Vector3.left, false);
        sw.toConnector = connector("To", g, at, Vector3.right, false);
        // Arrows are named in the order given ("Arrow 1", "Arrow 2"), then Reverse puts the last
        // one given at index 0.
        sw.arrows = arrowOffsets.Select((o, i) => { var a = obj("Arrow " + (i + 1), g, o); renderer(a, "Arrow"); return a; }).Reverse().ToArray();
        box(obj("Switch area", g), new Vector3(6, 1, 6), true).gameObject.AddComponent<TrackSwichCollider>();
    }

    static GameObject personPrefab() {
        var g = prefab(obj("Person"));
        var p = g.AddComponent<Person>();
        p.materials = materials("Passenger 0", "Passenger 1", "Passenger 2", "Passenger 3");
        renderer(obj("Body", g), "Skin", "Passenger 0");
        // The person's box is added disabled.
        box(g, Vector3.one * 0.3f).enabled = false;
        return g;
    }

    static void station(string name, Vector3 at, Vector3 stop, int type, int generates, int initial, GameObject person, GameObject coin) {
        var g = obj(name, null, at);
        g.AddComponent<AudioSource>();
        var s = g.AddComponent<Station>();
        s.type = type;
        set(s, "generateType" + generates, true);
        s.initialPassengers = initial;
        s.personPrefab = person;
        s.coinPrefab = coin;
        s.materials = materials("Station 0", "Station 1", "Station 2", "Station 3");
        s.stationMesh = obj("Station mesh", g);
        renderer(s.stationMesh, "Roof", "Variable station");
        // The platform goes on the side facing the stop. Station A at z = -8 with its stop at -6
        // gets +0.8; Station B at z = 8 with its stop at 6 gets -0.8.
        var platform = obj("Platform", g, new Vector3(0, 0, stop.z > at.z ? 0.8f : -0.8f));
        platform.transform.localScale = new Vector3(3, 1, 1);
        s.platforms = new[] { platform.transform };
        var cube = obj("At station cube", g);
        // The cube is placed at the stop's world point and tagged, with a 0.5 trigger box.
        cube.transform.position = stop;
        cube.tag = "At station cube";
        box(cube, Vector3.one * 0.5f, true);
    }

    static Train train(string name, Vector3 at, Vector3 facing, GameObject person, GameObject coin, GameObject explosion) {
        var g = obj(name, null, at);
        g.transform.rotation = Quaternion.LookRotation(facing);
        var t = g.AddComponent<Train>();
        // Train is passed where wagonParts takes a Wagon, so a train gets the same seats,
        // materials and Tap child as a wagon.
        wagonParts(t, person, coin, 4);
        t.explosionObject = explosion;
        t.motorSound = g.AddComponent<AudioSource>();
        t.meshes = obj("Meshes", g);
        for (int i = 0; i < 4; i++) {
            var skin = obj("Skin " + i, t.meshes);
            renderer(skin, "Variable", "Skin " + i);
            box(skin, new Vector3(1, 1, 3)).enabled = false;
            skin.AddComponent<AudioSource>();
            skin.SetActive(i == 0);
        }
        t.mesh = t.meshes.transform.GetChild(0).gameObject;
        // The brake light sits 1.5 units behind the centre, at the back of the 3-unit-long body.
        t.brakeLights = new[] { obj("Brake light", g, new Vector3(0, 0.5f, -1.5f)) };
        var particles = obj("Brake particles", g);
        t.brakeParticles = new[] { particles.AddComponent<ParticleSystem>() };
        return t;
    }

    static Wagon wagon(string name, Vector3 at, Vector3 facing, GameObject person, GameObject coin) {
        var g = obj(name, null, at);
        g.transform.rotation = Quaternion.LookRotation(facing);
        var w = g.AddComponent<Wagon>();
        wagonParts(w, person, coin, 4);
        w.mesh = obj("Mesh", g);
        renderer(w.mesh, "Variable", "Wagon");
        box(w.mesh, new Vector3(1, 1, 3)).enabled = false;
        set(w, "usePlayerSkin", false);
        return w;
    }

    /// <summary>
    /// The box covers the whole car as a trigger. The Tap child has a larger 2×2×4 box on the
    /// interactable layer.
    /// </summary>
    static void wagonParts(Wagon w, GameObject person, GameObject coin, int seats) {
        box(w.gameObject, new Vector3(1, 1, 3), true);
        w.personPrefab = person;
        w.coinPrefab = coin;
        w.collisionThrowouts = 2;
        // Five materials: "Variable none" first, then "Variable 0" to "Variable 3".
        w.materials = materials("Variable none", "Variable 0", "Variable 1", "Variable 2", "Variable 3");
        // Seats sit at z = i * 0.5 - 1.25. With 4 seats that is -0.75, -0.25, 0.25 and 0.75,
        // centred on the car.
        w.seats = Enumerable.Range(1, seats).Select(i => { var s = obj("Seat " + i, w.gameObject, new Vector3(0, 0.6f, i * 0.5f - 1.25f)); renderer(s, "Variable seat"); return s; }).ToList();
        var tap = obj("Tap", w.gameObject);
        tap.layer = interactableLayer;
        box(tap, new Vector3(2, 2, 4));
        tap.AddComponent<WagonInteract>();
    }

    /// <summary>The level's canvas: the HUD, its panels, sounds and music.</summary>
    static GameUI levelUI() {
        var canvas = screenCanvas();
        // GameUI goes on the canvas itself. Its sounds, menu and panels are children of that
        // canvas.
        var gameUI = canvas.AddComponent<GameUI>();
        gameUI.crashAudio = ui("Crash sound", canvas).AddComponent<AudioSource>();
        gameUI.music = ui("Music", canvas).AddComponent<AudioSource>();
        gameUI.music.gameObject.AddComponent<MusicPlayer>();

        var menu = ui("Game menu", canvas);
        menu.AddComponent<ShowHide>();
        var gameMenu = menu.AddComponent<GameMenu>();
        set(gameMenu, "countdownSound", menu.AddComponent<AudioSource>());
        set(gameMenu, "coinsLabel", text("Coins", menu).gameObject.AddComponent<NumberLabel>());
        set(gameMenu, "earnedCoinsLabel", text("Earned coins", menu).gameObject.AddComponent<NumberLabel>());
        set(gameMenu, "timeLabel", text("Time", menu));
        set(gameMenu, "timeSLabel", text("Time s", menu, "s"));
        set(gameMenu, "countLabel", text("Passengers", menu));
        set(gameMenu, "coin", ui("Coin sound", menu).AddComponent<AudioSource>());
        set(gameMenu, "spinningPassenger", ui("Passenger icon", menu).AddComponent<FastSpin>());
        set(gameMenu, "spinningCoin", ui("Coin icon", menu).AddComponent<FastSpin>());
        var clocks = ui("Clock", menu);
        clocks.AddComponent<Pop>();
        gameMenu.countdown = clocks.AddComponent<ClockParent>();
        // Each clock gets its colour and its own Pop under the shared Clock parent, which has its
        // own Pop too.
        Clock clock(string name, Color color) { var c = ui(name, clocks).AddComponent<Clock>(); c.color = color; c.gameObject.AddComponent<Pop>(); return c; }
        gameMenu.countdown.greenClock = clock("Green clock", Color.green);
        gameMenu.countdown.yellowClock = clock("Yellow clock", Color.yellow);
        gameMenu.countdown.redClock = clock("Red clock", Color.red);
        gameMenu.moveStats = ui("Stats", menu).AddComponent<Move>();
        // Pause calls GameUI's "pause". The same button is stored both in the menu and as
        // GameUI.pauseButton.
        var pause = button("Pause", menu, gameUI, "pause");
        set(gameMenu, "pauseButton", pause);
        gameUI.pauseButton = pause.gameObject;
        gameUI.gameMenu = gameMenu;

        // The level closes this panel 2.5 after it starts, through the intro animation.
        var intro = ui("Intro panel", canvas).AddComponent<GameIntroPanel>();
        intro.levelName = text("Intro level name", intro.gameObject);
        label("Intro hint", intro.gameObject, "level intro start");
        intro.passengerCount = text("Intro passengers", intro.gameObject);
        intro.timeAvailable = text("Intro time", intro.gameObject);
        gameUI.gameIntroPanel = intro;

        // The pause, win and lose panels are built with panel, so each has a Fade with trigger 2
        // that switches it off when it fades out.
        var pausePanel = panel<GamePausePanel>("Pause panel", canvas);
        pausePanel.levelName = text("Pause level name", pausePanel.gameObject);
        label("Paused", pausePanel.gameObject, "level paused");
        pausePanel.continueButton = button("Continue", pausePanel.gameObject);
        pausePanel.restartButton = button("Restart", pausePanel.gameObject);
        pausePanel.levelSelectButton = button("Pause level select", pausePanel.gameObject);
        gameUI.pausePanel = pausePanel;

        var end = panel<GameEndPanel>("Win panel", canvas);
        end.levelName = text("Win level name", end.gameObject);
        label("Level complete", end.gameObject, "level complete");
        end.levelSelectButton = button("Win level select", end.gameObject);
        end.nextLevelButton = button("Next level", end.gameObject);
        end.adButton = button("Ad", end.gameObject);
        // Nothing in the game assigns shouldShowAd, so the optional ad button stays hidden.
        end.adButton.gameObject.SetActive(false);
        end.hat = ui("Hat", end.gameObject).AddComponent<Hat>();
        end.winningsText = text("Winnings", end.gameObject);
        gameUI.gameEndPanel = end;

        var fail = panel<GameFailPanel>("Lose panel", canvas);
        fail.tryAgainButton = button("Try again", fail.gameObject);
        fail.levelSelectButton = button("Lose level select", fail.gameObject);
        // Share calls the panel's "shareCrash". The Processing child starts inactive.
        button("Share", fail.gameObject, fail, "shareCrash");
        fail.timesUp = label("Times up", fail.gameObject, "times up");
        label("Crashed", fail.gameObject, "level failed");
        var processing = ui("Processing", fail.gameObject);
        processing.SetActive(false);
        set(fail, "processingPanel", processing);
        set(fail, "progressIndicator", ui("Progress", processing).AddComponent<ProgressIndicator>());
        set(fail, "snapshot", ui("Snapshot", fail.gameObject).AddComponent<RawImage>());
        // The lose panel is switched off at build time; the pause and win panels are left active.
        fail.gameObject.SetActive(false);
        gameUI.gameFailPanel = fail;

        var stats = ui("Stats menu", canvas);
        stats.AddComponent<Fade>();
        gameUI.statsMenu = stats.AddComponent<GameStatsMenu>();
        set(gameUI.statsMenu, "personPop", ui("Person pop", stats).AddComponent<Pop>());
        set(gameUI.statsMenu, "timePop", ui("Time pop", stats).AddComponent<Pop>());
        return gameUI;
    }

    /// <summary>A panel that fades in when shown and switches itself off when faded out.</summary>
    static T panel<T>(string name, GameObject parent) where T : Component {
        var g = ui(name, parent);
        var fade = g.AddComponent<Fade>();
        set(fade, "trigger", 2);
        fade.disableOnFadeOut = true;
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Road A runs east at z = -18 and is crossed by road B, which runs south at x = -16; a car on
    /// road A waits at the crossing while a car on road B is in its lookout. Road C ends beside the
    /// top of the track with a parked car facing it.
    /// </summary>
    static void roadsAndCars(GameObject person) {
        // Road A has three points, but roadway uses only the first and last for direction. Here
        // side = Cross(up, east) × 0.5 = (0, 0, -0.5), so the Right lane runs at z = -17.5 and the
        // Left lane at z = -18.5.
        var roadA = roadway("Road A", v(-30, -18), v(-20, -18), v(10, -18));
        roadway("Road B", v(-16, -30), v(-16, -8));
        roadway("Road C", v(4.5f, 2), v(4.5f, 9));
        car("Car 1", v(-10, -18), person, "left");
        // Car 2 starts on Road B just past Road A's line. Car 3 sits at Road C's end, (4.5, 9).
        car("Car 2", v(-16, -19), person, "right");
        car("Car 3", v(4, 9), person, "right");
        var crossing = obj("Crossing").AddComponent<LookoutWaitpoint>();
        // The crossing's wait section is the Left lane from Cube 02 (-20, -18.5) to Cube 03 (10,
        // -18.5), the lane Car 1 ("left") drives in.
        crossing.fromPoint = roadA.transform.Find("Left/Cube 02").GetComponent<TrackPoint>();
        crossing.toPoint = roadA.transform.Find("Left/Cube 03").GetComponent<TrackPoint>();
        // The 3×7 lookout sits on Road B, 4.5 units from Road A in z.
        var lookout = obj("Crossing lookout", crossing.gameObject, v(-16, -13.5f));
        box(lookout, new Vector3(3, 1, 7), true);
        crossing.lookouts = new List<Lookout> { lookout.AddComponent<Lookout>() };
    }

    /// <summary>A signal over the track with its lookout further up the line.</summary>
    static void signal(Vector3 at, Vector3 lookoutAt) {
        var g = obj("Signal", null, at);
        box(g, new Vector3(2, 1, 3), true);
        g.AddComponent<AudioSource>();
        var s = g.AddComponent<Signal>();
        // The signal mesh gets two materials: "Signal Stop" and "Signal-Go".
        s.mesh = renderer(obj("Signal mesh", g), "Signal Stop", "Signal-Go");
        var lookout = obj("Signal lookout", g);
        // The lookout is a child of the signal but is placed at a world point, so it can sit
        // further up the track.
        lookout.transform.position = lookoutAt;
        box(lookout, new Vector3(2, 1, 2), true);
        // parent links the lookout back to this signal.
        lookout.AddComponent<SignalLookout>().parent = s;
    }

    /// <summary>A spur whose end a ChangingTrackPiece joins to each of its two pieces in turn.</summary>
    static void changingTrack(Vector3 at) {
        // The spur runs from (24, 0) to (30, 0).
        track("Spur", false, at - v(6, 0), at, at - v(5.5f, 0), at - v(0.5f, 0));
        var changing = obj("Changing track").AddComponent<ChangingTrackPiece>();
        changing.interval = 2;
        // Both turns start at (30, 0) and end at (34, 4) and (34, -4). They become children of the
        // ChangingTrackPiece, which has interval 2.
        track("Turn 1", false, at, at + v(4, 4), at + v(0.5f, 0), at + v(4, 3.5f)).transform.SetParent(changing.transform);
        track("Turn 2", false, at, at + v(4, -4), at + v(0.5f, 0), at + v(4, -3.5f)).transform.SetParent(changing.transform);
    }

    /// <summary>Water at the siding's end: what runs into it splashes.</summary>
    static void lake(Vector3 at) {
        var g = obj("Lake", null, at);
        box(g, new Vector3(3, 1, 3), true);
        // The splash effect prefab gets a DestroyAfter with no duration set.
        var effect = prefab(obj("Splash effect"));
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<DestroyAfter>();
        set(g.AddComponent<Splash>(), "splashEffect", effect);
    }
}
