// The host's "Level select" scene: the map of worlds, its track and train, and its canvas.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
    /// <summary>
    /// The names run from "World 1" to "World 8"; the loop below reads exactly eight of them.
    /// </summary>
    static readonly string[] worldNames = Enumerable.Range(1, 8).Select(i => "World " + i).ToArray();

    static void levelSelect() {
        cameraRig(new Vector3(0, 60, 0), 20, interactableLayer, true);
        var ids = levelIds;
        for (int i = 0; i < 8; i++)
            world(worldNames[i], v((i % 4) * 16 - 24, i < 4 ? 9 : -9), ids.Where(id => id.ToLower().StartsWith("world " + (i + 1) + "-")).ToArray());

        var person = personPrefab();
        loop("Map track", v(0, 0), 30, 19);
        // The map train starts where piece 1 of the map loop begins, at (0, -19), facing east,
        // with no coin or explosion prefab. It starts running and is not under user control.
        var mapTrain = train("Map train", v(0, -19), Vector3.right, person, null, null);
        mapTrain.stopped = false;
        mapTrain.userControl = false;

        var canvas = screenCanvas();
        canvas.AddComponent<TracksManager>();
        var select = canvas.AddComponent<LevelSelectUI>();
        var controller = canvas.AddComponent<WorldController>();
        set(select, "worldController", controller);
        set(select, "buttons", new System.Collections.Generic.List<GameObject>());
        var firework = prefab(obj("Firework"));
        firework.AddComponent<ParticleSystem>();
        set(select, "firework", new[] { firework.AddComponent<Firework>() });
        set(select, "cheering", ui("Cheering", canvas).AddComponent<AudioSource>());
        select.music = ui("Music", canvas).AddComponent<AudioSource>();
        // Every button made through this gets a Pop.
        Button popButton(string name, Component target = null, string method = null) { var b = button(name, canvas, target, method); b.gameObject.AddComponent<Pop>(); return b; }
        select.worldButton = popButton("World button");
        select.depotButton = popButton("Depot", select, "goToDepot");
        select.settingsButton = popButton("Settings", select, "goToSettings");
        button("Feedback", canvas, select, "sendFeedback");
        select.coinsPanel = ui("Coins panel", canvas);
        select.coinsPanel.AddComponent<Pop>();
        ui("Shine", select.coinsPanel).AddComponent<Shimmer>();
        label("Title", canvas, "level select title");
        select.coinsLabel = text("Coins", select.coinsPanel).gameObject.AddComponent<NumberLabel>();
        select.levelsPanelPrefab = levelsPanelPrefab();
        select.regionUnlockButton = regionUnlockPrefab();

        select.worldCompleteScreen = ui("World complete", canvas);
        set(select, "worldCompleteTitleLabel", text("World complete title", select.worldCompleteScreen));
        set(select, "worldCompleteSubtitleLabel", text("World complete subtitle", select.worldCompleteScreen));
        label("Claim text", button("Claim", select.worldCompleteScreen, select, "claimPrize").gameObject, "world complete claim");
        label("World complete heading", select.worldCompleteScreen, "world complete title");
        select.worldCompleteScreen.SetActive(false);
        select.trophyScreen = trophyScreen(canvas);
    }

    static void world(string name, Vector3 at, string[] levels) {
        var g = obj(name, null, at);
        g.layer = interactableLayer;
        box(g, new Vector3(12, 1, 12));
        g.AddComponent<DropIn3D>();
        var w = g.AddComponent<LevelSelectWorld>();
        renderer(obj("Ground", g), "Colors");
        renderer(obj("Lake", g, new Vector3(3, 0, 3)), "Water").gameObject.AddComponent<HideOutsideBounds>();
        set(w, "greyMaterial", new Material("Grey colors"));
        set(w, "whiteMaterial", new Material("White"));
        set(w, "greyWaterMaterial", new Material("Grey water"));
        var selection = obj("Selection", g);
        selection.SetActive(false);
        set(w, "selection", selection);
        w.levelCubes = levels.Select((id, i) => {
            // Cubes are 4 apart along x starting from -4, alternating between z = -2 and 1: the
            // first three sit at (-4, -2), (0, 1) and (4, -2).
            var cube = obj(id, g, new Vector3(i * 4 - 4, 1, -2 + (i % 2) * 3));
            renderer(cube, "Cube");
            var stars = obj("Stars", cube).AddComponent<ParticleSystem>();
            var c = cube.AddComponent<LevelSelectCube>();
            set(c, "stars", stars);
            return c;
        }).ToArray();
        // There is one path per neighbouring pair, so n levels give n - 1 paths. With no levels
        // the count is -1 and Enumerable.Range throws.
        w.paths = Enumerable.Range(1, levels.Length - 1).Select(i => {
            var path = obj("Path " + i, g).AddComponent<LevelSelectPath>();
            // levelFrom and levelTo count from 1: path i joins levelCubes[i - 1] and
            // levelCubes[i].
            path.levelFrom = i;
            path.levelTo = i + 1;
            var from = w.levelCubes[i - 1].transform.localPosition; var to = w.levelCubes[i].transform.localPosition;
            // Three points at a quarter, a half and three quarters of the way. From (-4, 1, -2) to
            // (0, 1, 1), the first is at (-3, 1, -1.25).
            path.points = Enumerable.Range(1, 3).Select(k => obj("Point " + k, path.gameObject, from + (to - from) * (k / 4f)).AddComponent<LevelSelectPathPoint>()).ToArray();
            return path;
        }).ToArray();
    }

    /// <summary>A closed loop of four pieces around a centre, each turning one corner.</summary>
    static TrackPiece[] loop(string name, Vector3 c, float w, float h) {
        // Each piece runs from the middle of one side to the middle of the next, cutting the
        // corner 2 from it. For w = 10 and h = 6, piece 1 passes (0.5, -6), (8, -6), (10, -4) and
        // (10, -0.5). Pieces meet at the side midpoints, so the four close the loop.
        Vector3 p(float x, float z) => c + v(x, z);
        return new[] {
            track(name + " 1", false, p(0, -h), p(w, 0), p(0.5f, -h), p(w - 2, -h), p(w, -h + 2), p(w, -0.5f)),
            track(name + " 2", false, p(w, 0), p(0, h), p(w, 0.5f), p(w, h - 2), p(w - 2, h), p(0.5f, h)),
            track(name + " 3", false, p(0, h), p(-w, 0), p(-0.5f, h), p(-w + 2, h), p(-w, h - 2), p(-w, 0.5f)),
            track(name + " 4", false, p(-w, 0), p(0, -h), p(-w, -0.5f), p(-w, -h + 2), p(-w + 2, -h), p(-0.5f, -h)),
        };
    }

    static GameObject levelsPanelPrefab() {
        var g = prefab(ui("Levels panel", null));
        g.AddComponent<AudioSource>();
        g.AddComponent<WorldController>();
        var panel = g.AddComponent<LevelsPanel>();
        // The panel uses the WorldController on its own prefab.
        panel.worldController = g.GetComponent<WorldController>();
        panel.overlay = ui("Overlay", g).AddComponent<Image>();
        panel.levelsOverlay = ui("Levels overlay", g).AddComponent<Image>();
        var dot = ui("Path dot", null);
        dot.AddComponent<Image>();
        dot.AddComponent<Pop>();
        set(panel, "pathPointPrefab", prefab(dot));
        set(panel, "buttonPrefab", levelButtonPrefab());
        // Each clip is named after the field it fills.
        foreach (var sound in new[] { "hat1Sound", "hat2Sound", "hat3Sound", "boopSound" })
            set(panel, sound, new AudioClip { name = sound });
        return g;
    }

    static GameObject levelButtonPrefab() {
        var g = prefab(ui("Level button", null));
        g.AddComponent<AudioSource>();
        var b = g.AddComponent<LevelButton>();
        set(b, "backImage", g.AddComponent<Image>());
        set(b, "audioSource", g.GetComponent<AudioSource>());
        var hat = button("Hat", g);
        hat.gameObject.AddComponent<Pop>();
        set(b, "hatButton", hat);
        set(b, "hatImage", hat.GetComponent<Image>());
        var enter = button("Enter", g);
        enter.gameObject.AddComponent<CanvasGroup>();
        var enterButton = enter.gameObject.AddComponent<LevelEnterButton>();
        set(enter.GetComponent<Pop>(), "trigger", 2);
        enterButton.button = enter;
        enterButton.canvasGroup = enter.GetComponent<CanvasGroup>();
        set(b, "enterButton", enterButton);
        set(b, "levelName", text("Level name", g));
        var info = ui("Info", g);
        set(b, "infoPanel", info);
        set(b, "passengerLabel", text("Level passengers", info));
        set(b, "timeLabel", text("Level time", info));
        label("Passengers caption", info, "level passengers");
        label("Time caption", info, "level time");
        var hard = button("Hard mode", g);
        hard.gameObject.AddComponent<Pop>();
        hard.gameObject.SetActive(false);
        set(b, "hardModeButton", hard.gameObject);
        // Each sprite is named after the field it fills.
        foreach (var sprite in new[] { "hatUnavailable", "hatAvailable", "hat1", "hat2", "hat3" })
            set(b, sprite, new Sprite { name = sprite });
        set(b, "openSound", new AudioClip { name = "open" });
        set(b, "closeSound", new AudioClip { name = "close" });
        var finger = ui("Finger", g);
        set(b, "finger", finger.AddComponent<Fade>());
        finger.SetActive(false);
        var arrows = ui("Arrows", g);
        var indicator = arrows.AddComponent<IndicatorArrows>();
        // This fills fields disclosure1 to disclosure3, one canvas group per arrow.
        for (int i = 1; i <= 3; i++) set(indicator, "disclosure" + i, ui("Arrow " + i, arrows).AddComponent<CanvasGroup>());
        set(b, "arrows", indicator);
        return g;
    }

    static RegionUnlockButton regionUnlockPrefab() {
        var g = prefab(ui("Region unlock", null));
        var button = g.AddComponent<Button>();
        g.AddComponent<Image>();
        var pop = g.AddComponent<Pop>();
        set(pop, "trigger", 2);
        set(pop, "onCompleteInverse", 2);
        var r = g.AddComponent<RegionUnlockButton>();
        set(r, "button", button);
        set(r, "title", text("Unlock title", g));
        set(r, "subtitle", text("Unlock subtitle", g));
        set(r, "amount", text("Unlock price", g));
        set(r, "coin", ui("Coin", g).AddComponent<Image>());
        var finger = ui("Finger", g);
        set(r, "finger", finger.AddComponent<Fade>());
        finger.SetActive(false);
        return r;
    }

    static TrophyScreen trophyScreen(GameObject canvas) {
        var g = ui("Trophy screen", canvas);
        var t = g.AddComponent<TrophyScreen>();
        set(t, "bronze", new Material("Bronze"));
        set(t, "silver", new Material("Silver"));
        set(t, "gold", new Material("Gold"));
        set(t, "trophyModels", Enumerable.Range(1, 8).Select(i => new Mesh { name = "Trophy " + i }).ToArray());
        set(t, "trophyNames", Enumerable.Range(1, 8).Select(i => "region " + i).ToArray());
        var parent = obj("Trophy", g);
        // The trophy stays hidden until the screen shows it.
        parent.SetActive(false);
        set(t, "trophyParent", parent);
        set(t, "trophyRenderer", renderer(obj("Trophy model", parent), "Trophy"));
        set(t, "titleLabel", text("Trophy title", g));
        set(t, "subtitleLabel", text("Trophy subtitle", g));
        g.SetActive(false);
        return t;
    }
}
