/*
 * Level select tests set progress through Data and Preferences, launch the level select and drive
 * it with taps and clicks to check world selection, level buttons, unlocking, trophies and the
 * scenes the buttons load. launch waits 2.5 s so the entrance is over before any command; buttons,
 * active and texts read the live scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests {
    static void launch() {
        Game.launch("Level select");
        Game.run("wait 2.5");
    }

    static LevelButton[] buttons => Object.FindObjectsOfType<LevelButton>();
    static bool active(string name) => GameObject.Find(name) != null;
    static string[] texts(string name) => Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();

    [Fact]
    public void tappingAnUnlockedWorldOpensItsLevelsAndALaterLaunchReentersIt() {
        Game.freshData();
        Engine.Reset();
        // With World 3-1 rated 2, the second level opens but the third stays locked, so only two
        // passenger counts show and three path points carry floating markers.
        Data.data().setLevelCompleted("World 3-1", 2);
        launch();
        Game.run("tap World 3", "wait 1");
        Assert.Equal("World 3", Preferences.selectedWorld);
        Assert.Equal(new[] { "Meadow 1", "Meadow 2", "Locked" }, texts("Level name"));
        Assert.Equal(new[] { "6", "8" }, texts("Level passengers"));
        Assert.Equal(3, Object.FindObjectsOfType<FloatingUI>().Count(f => f.attachedTo.GetComponent<LevelSelectPathPoint>()));
        Assert.True(buttons[1].GetComponentInChildren<LevelEnterButton>());
        // The locked third button is tinted grey, and the second button holds the enter button.
        Assert.Equal(new Color(0.7f, 0.7f, 0.7f), buttons[2].GetComponent<Image>().color);

        // Relaunching re-enters the remembered World 3 with its three buttons; the world button
        // then leaves it and clears the selected world.
        launch();
        Assert.Equal(3, buttons.Length);
        Game.run("click World button", "wait 1.2");
        Assert.Empty(buttons);
        Assert.Null(Preferences.selectedWorld);
    }

    [Fact]
    public void theEnterButtonLoadsTheSelectedLevelAfterTwoSeconds() {
        Game.freshData();
        launch();
        Game.run("tap World 3", "wait 1");
        var panel = Object.FindObjectOfType<LevelsPanel>();
        // The first level is selected on entry, and Hat 1 moves the selection to World 3-2.
        Assert.Equal("World 3-1", panel.selectedButton.LevelData.levelId);
        Game.run("click Hat 1", "wait 0.6");
        Assert.Equal("World 3-2", panel.selectedButton.LevelData.levelId);
        // With World 3-2 selected, Enter can't be clicked, so the command throws; after a second
        // Hat 1 click, Enter loads World 3-1 about two seconds later while the music fades.
        Assert.Throws<System.ArgumentException>(() => Game.run("click Enter"));
        Game.run("click Hat 1", "wait 0.6", "click Enter", "wait 1.5");
        Assert.Equal("Level select", Game.scene);
        Assert.True(Object.FindObjectOfType<LevelSelectUI>().music.volume < 0.5f);
        Game.run("wait 0.6");
        Assert.Equal("World 3-1", Game.scene);
    }

    [Fact]
    public void aFirstClearAnimatesItsStarsAndSelectsTheNextLevel() {
        Game.freshData();
        Engine.Reset();
        Data.data().setLevelCompleted("World 3-1", 3);
        // justCompletedLevel marks a first clear: the launch uses it up, leaving an empty string,
        // and after the animation 60 particles have been emitted at World 3-1.
        Data.data().justCompletedLevel = "World 3-1";
        Preferences.selectedWorld = "World 3";
        Preferences.justStarted = false;
        launch();
        Assert.Equal("", Data.data().justCompletedLevel);
        Game.run("wait 4");
        Assert.Equal(60, Host.find("World 3-1").GetComponentInChildren<ParticleSystem>().emitted);
        var selected = Object.FindObjectOfType<LevelsPanel>().selectedButton;
        Assert.Equal("World 3-2", selected.LevelData.levelId);
    }

    [Fact]
    public void aPathFromNoLevelIsDrawnBeforeAnyLevelIsCompleted() {
        Game.freshData();
        launch();
        var world = Game.find<LevelSelectWorld>("World 3");
        // A path into level 1, added before World 3 is entered, is expected to show its point and
        // keep World 3-1 selected with nothing completed.
        var path = new GameObject("Path in").AddComponent<LevelSelectPath>();
        path.transform.SetParent(world.transform, false);
        path.levelTo = 1;
        path.points = new[] { new GameObject("Point in").AddComponent<LevelSelectPathPoint>() };
        world.paths = world.paths.Append(path).ToArray();
        Game.run("tap World 3", "wait 1");
        Assert.Equal(1, Object.FindObjectsOfType<FloatingUI>().Count(f => f.attachedTo.GetComponent<LevelSelectPathPoint>()));
        Assert.Equal("World 3-1", Object.FindObjectOfType<LevelsPanel>().selectedButton.LevelData.levelId);
    }

    [Fact]
    public void aLockedWorldOffersItsUnlockAndTheCoinsBuyIt() {
        Game.freshData();
        Engine.Reset();
        // 150 coins buy World 2 at its price of 100, leaving 50, and the world is then unlocked,
        // selected and celebrated with fireworks.
        Data.data().saveCoins(150);
        launch();
        Game.run("tap World 2", "wait 0.5");
        Assert.Equal(new[] { "Unlock" }, texts("Unlock title"));
        Assert.Equal(new[] { "100" }, texts("Unlock price"));
        Game.run("click Region unlock(Clone)", "wait 1.5");
        Assert.Equal(50, Data.data().loadCoins());
        Assert.True(Data.data().worldIsUnlocked("World 2"));
        Assert.Equal("World 2", Preferences.selectedWorld);
        Assert.NotEmpty(Object.FindObjectsOfType<Firework>());

        // World 4 stays locked with a hint about coins, World 1 shows as unavailable while the
        // selection stays active, and the unlocked World 3 shows no unlock panel.
        Game.run("tap World 4", "wait 0.5");
        Assert.Equal(new[] { "Locked" }, texts("Unlock title"));
        Assert.Equal(new[] { "Gain more coins to unlock" }, texts("Unlock subtitle"));
        Game.run("tap World 1", "wait 1");
        Assert.Equal(new[] { "Unavailable" }, texts("Unlock title"));
        Assert.True(active("Selection"));
        Game.run("tap World 3", "wait 1");
        Assert.Empty(texts("Unlock title"));
    }

    [Fact]
    public void aCompletedWorldShowsItsTrophyAndTheClaimLoadsTheGift() {
        Game.freshData();
        Engine.Reset();
        // Three levels rated 2 complete World 3 with a world rating of 2, shown as a silver
        // trophy; Claim can't be clicked at first and loads the Gift after two more seconds.
        foreach (var level in new[] { "World 3-1", "World 3-2", "World 3-3" }) Data.data().setLevelCompleted(level, 2);
        Preferences.justStarted = false;
        launch();
        Assert.Equal("World 3", Data.data().completedWorldId);
        Assert.Equal(2, Preferences.ratingForWorld(3));
        Game.run("wait 1");
        Assert.True(active("World complete"));
        Assert.Equal(new[] { "Silver Meadow trophy" }, texts("World complete title"));
        var trophy = Object.FindObjectOfType<LevelSelectUI>().trophyScreen.GetComponentsInChildren<MeshRenderer>(true)[0];
        Assert.Equal("Silver", trophy.sharedMaterial.name);
        Assert.Equal("Trophy 3", trophy.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Throws<System.ArgumentException>(() => Game.run("click Claim"));
        Game.run("wait 2", "click Claim", "wait 0.1");
        Assert.Equal("Gift", Game.scene);
    }

    [Fact]
    public void aHigherWorldRatingCelebratesItsTrophyOnce() {
        Game.freshData();
        Engine.Reset();
        foreach (var level in new[] { "World 3-1", "World 3-2", "World 3-3" }) Data.data().setLevelCompleted(level, 3);
        Data.data().setWorldCompleted("World 3");
        // A stored rating of 1 below the earned 3 shows the trophy screen; the launch saves 3, so
        // a relaunch shows none.
        Preferences.setRatingForWorld(3, 1);
        Preferences.justStarted = false;
        launch();
        Assert.True(active("Trophy screen"));
        Assert.Equal(new[] { "You earned the Gold Meadow trophy!" }, texts("Trophy title"));
        Assert.Equal(3, Preferences.ratingForWorld(3));
        launch();
        Assert.False(active("Trophy screen"));
    }

    [Fact]
    public void depotSettingsAndFeedbackButtons() {
        Game.freshData();
        launch();
        Game.run("click Depot", "wait 0.1");
        Assert.Equal("New depot", Game.scene);
        launch();
        Game.run("click Settings", "wait 0.1");
        Assert.Equal("Settings", Game.scene);
        launch();
        var before = System.Console.Out;
        var printed = new System.IO.StringWriter();
        // Console output is captured to see what Feedback opens, and restored in finally so that
        // later output is not lost.
        System.Console.SetOut(printed);
        try { Game.run("click Feedback"); } finally { System.Console.SetOut(before); }
        Assert.Contains("OpenURL: https://community.example/feedback", printed.ToString());
    }

    [Fact]
    public void worldRules() {
        Game.freshData();
        Engine.Reset();
        var data = Data.data();
        Assert.True(data.worldIsUnlocked("World 3"));
        Assert.False(data.worldIsUnlocked("World 2"));
        // A value written straight to the world's key does not unlock it.
        PlayerPrefs.SetString("World 2", "forged");
        Assert.False(data.worldIsUnlocked("World 2"));
        Assert.False(data.worldAvailable("World 4"));
        // World 2 is available from the start, World 4 only once World 2 is unlocked, and World 7
        // not at all; World 9 has no price and gives -1.
        Assert.True(data.worldAvailable("World 2"));
        data.setWorldUnlocked("World 2");
        Assert.True(data.worldAvailable("World 4"));
        Assert.False(data.worldAvailable("World 7"));
        Assert.Equal(100, data.priceForWorld("World 2"));
        Assert.Equal(-1, data.priceForWorld("World 9"));

        var world = new GameObject().AddComponent<WorldController>();
        data.setLevelCompleted("World 3-1", 3);
        data.setLevelCompleted("World 3-2", 1);
        // A world rating is 0 while any of its levels lacks a rating; with levels rated 3, 1 and 2
        // it is 1, the lowest of them.
        Assert.Equal(0, world.ratingForWorld(3, data));
        data.setLevelCompleted("World 3-3", 2);
        Assert.Equal(1, world.ratingForWorld(3, data));

        Preferences.setRatingForWorld(2, 3);
        Preferences.setRatingForWorld(3, 1);
        Assert.Equal(3, Preferences.ratingForWorld(2));
        Assert.Equal(1, Preferences.ratingForWorld(3));
        Preferences.setRatingForWorld(2, 1);
        Assert.Equal(1, Preferences.ratingForWorld(2));
        // After world 2 is lowered from 3 to 1, the packed ratings int equals exactly this value,
        // so the old rating leaves no bits behind.
        Assert.Equal(1 << 4 | 1 << 6, PlayerPrefs.GetInt("ratings"));
    }
}
