/*
 * Depot tests launch the depot with chosen progress and check which trains and trophies appear,
 * how choosing a train shows its details and saves its skin, and how leaving goes to the level
 * select. The launch helper lets one frame run; train finds a depot train by id through the tracks
 * that hold them, and label reads a named Text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DepotTests {
    static void launch() {
        Game.launch("New depot");
        Game.run("wait 0.1");
    }

    static DepotTrain train(string id) => Object.FindObjectsOfType<DepotTrack>().Select(t => t.train).First(t => t.id == id);
    static string label(string name) => Game.find<Text>(name).text;

    [Fact]
    public void lockedTrainsStayBehindClosedDoorsAndTheSavedSkinIsSelected() {
        Game.freshData();
        Engine.Reset();
        // Skin 1 is expected to select the hst, but only after the depot's entrance, about two
        // seconds in; on fresh data only model1 and hst are shown.
        Preferences.skin = 1;
        launch();
        Assert.NotNull(GameObject.Find("Depot model1"));
        Assert.NotNull(GameObject.Find("Depot hst"));
        Assert.Null(GameObject.Find("Depot rabe"));
        Assert.Null(GameObject.Find("Depot ice"));
        Assert.False(train("hst").selected);
        Game.run("wait 2");
        Assert.True(train("hst").selected);
        Assert.Equal("High Speed Train", label("Train title"));
    }

    [Fact]
    public void tappingATrainSelectsItShowsItsInfoAndSavesItsSkin() {
        Game.freshData();
        Engine.Reset();
        Data.data().setTrainUnlocked("ice", true);
        launch();
        // The ice is unlocked before launch so it can be tapped; its info replaces the default,
        // and skin 3 carries into a level as the Skin 3 mesh.
        Game.run("wait 2.1", "tap Depot ice", "wait 0.1");
        Assert.True(train("ice").selected);
        Assert.False(train("model1").selected);
        Assert.True(train("ice").horn.isPlaying);
        Assert.Equal("Intercity Express", label("Train title"));
        Assert.Equal("Country: Germany", label("Train country"));
        Assert.Equal("Year: 1991", label("Train year"));
        Assert.Equal("Flag germany", Game.find<Image>("Flag").sprite.name);
        Assert.Equal(3, Preferences.skin);
        Game.launch("World 1-1");
        Game.run("wait 0.1");
        Assert.Equal("Skin 3", Game.find<Train>("Train 1").mesh.name);
    }

    [Fact]
    public void doneDrivesTheTrainAwayAndLoadsTheLevelSelect() {
        Game.freshData();
        launch();
        Game.run("wait 2.1");
        var z = train("model1").transform.localPosition.z;
        // Done moves model1 forward along z and starts a fade, and the level select loads only
        // once the fade ends, about a second later.
        Game.run("click Done", "wait 0.5");
        Assert.True(train("model1").transform.localPosition.z > z);
        Assert.True(GameObject.Find("Fade out"));
        Game.run("wait 0.6");
        Assert.Equal("Level select", Game.scene);
    }

    [Fact]
    public void trophiesShowTheirWorldsRating() {
        Game.freshData();
        Engine.Reset();
        // World 1 rated all 3 expects a gold trophy and world 2 rated all 1 a bronze one; world 3
        // has only one level done and gets no trophy.
        foreach (var level in new[] { "World 1-1", "World 1-2", "World 1-3" }) Data.data().setLevelCompleted(level, 3);
        foreach (var level in new[] { "World 2-1", "World 2-2", "World 2-3" }) Data.data().setLevelCompleted(level, 1);
        Data.data().setLevelCompleted("World 3-1", 2);
        launch();
        Assert.Equal("Gold", Game.find<MeshRenderer>("Trophy 1").sharedMaterial.name);
        Assert.Equal("Bronze", Game.find<MeshRenderer>("Trophy 2").sharedMaterial.name);
        Assert.Null(GameObject.Find("Trophy 3"));
    }

    [Fact]
    public void theSkinDialogSavesTheSkinAndFadesOut() {
        Game.freshData();
        launch();
        // The button named Skin 2 is expected to store skin 1, and the dialog is gone after 0.6 s.
        Game.run("click Skin 2", "wait 0.6");
        Assert.Equal(1, Preferences.skin);
        Assert.Null(GameObject.Find("Active train dialog"));
    }

    [Fact]
    public void trainRules() {
        Game.freshData();
        Engine.Reset();
        var data = Data.data();
        Assert.True(data.isTrainUnlocked("hst"));
        data.setTrainUnlocked("rabe", true);
        // Unlocking rabe is expected to change nothing, while ice can be unlocked; locking ice
        // again removes its trainice key instead of storing false.
        Assert.False(data.isTrainUnlocked("rabe"));
        Assert.False(data.isTrainUnlocked("ice"));
        data.setTrainUnlocked("ice", true);
        Assert.True(data.isTrainUnlocked("ice"));
        data.setTrainUnlocked("ice", false);
        Assert.False(PlayerPrefs.HasKey("trainice"));

        Game.launch("Gift");
        var trains = Object.FindObjectOfType<TrainsController>();
        // With only ice locked it is the random pick, and once ice is unlocked no locked train
        // remains, so null comes back.
        Assert.Equal("ice", trains.randomLockedTrain().id);
        Assert.Equal(2, trains.trainById("rabe").index);
        Assert.Null(trains.trainById("none"));
        data.setTrainUnlocked("ice", true);
        Assert.Null(trains.randomLockedTrain());
    }
}
