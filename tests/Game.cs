// Starts scenes through the host's builders, one test at a time, with PlayerPrefs in a fresh folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game {
    /// <summary>The scene names the game asked to load, in order.</summary>
    public static readonly List<string> loads = new List<string>();

    /// <summary>Gives PlayerPrefs a new, empty folder.</summary>
    public static void freshData() {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
    }

    /// <summary>
    /// Launches the player at a scene, as the host does. A scene the host doesn't build yet loads
    /// as an empty one, so that the load can be seen.
    /// </summary>
    public static void launch(string scene) {
        Engine.Reset();
        loads.Clear();
        Preferences.consecutiveCrashes = 0;
        Engine.sceneFor = name => { loads.Add(name); return Scenes.builderFor(name) ?? (() => { }); };
        Engine.Start(scene);
    }

    /// <summary>Launches a level with fresh progress and runs its first frames.</summary>
    public static LevelControl level(string level = "World 1-1") {
        freshData();
        launch(level);
        run("wait 0.1");
        return LevelControl.levelControl();
    }

    public static void run(params string[] script) {
        foreach (var line in script) Host.command(line);
    }

    public static string scene => SceneManager.GetActiveScene().name;

    public static T find<T>(string name) where T : Component => Host.find(name).GetComponent<T>();
}
