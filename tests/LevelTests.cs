/*
 * Level tests play levels through commands and direct LevelControl calls, checking the HUD, track
 * links, trains, stations, winning, ratings, the clock colour, the next-level button and hard
 * mode. Game.level gives fresh progress and one frame; piece and label read named objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests {
    static string label(string name) => Game.find<Text>(name).text;
    static TrackPiece piece(string name) => Game.find<TrackPiece>(name);

    [Fact]
    public void startFillsTheHudLinksTheTracksAndFollowsTheIntroTrain() {
        Game.freshData();
        Engine.Reset();
        Data.data().saveCoins(25);
        Game.launch("World 1-1");
        Game.run("wait 0.1");
        // The HUD shows the 70-second limit, none of the 6 passengers yet and the 25 saved coins,
        // and the intro panel repeats the name, passengers and time.
        Assert.Equal("70", label("Time"));
        Assert.Equal("0/6", label("Passengers"));
        Assert.Equal("25", label("Coins"));
        Assert.Equal("Harbour 1", label("Intro level name"));
        Assert.Equal("6", label("Intro passengers"));
        Assert.Equal("70", label("Intro time"));
        // Tracks link end to start, from A to B and from E back to A; the intro panel is gone by
        // 2.6 s.
        Assert.Equal(piece("Track B").startPoint, piece("Track A").endPoint.next);
        Assert.Equal(piece("Track A").startPoint, piece("Track E").endPoint.next);
        Assert.Equal("Train 1", Camera.main.GetComponent<CameraHandler>().following.name);
        Game.run("wait 2.5");
        Assert.Null(GameObject.Find("Intro panel"));
    }

    [Fact]
    public void tapsToggleTrainsAndSwitchesAndEventsStartTrains() {
        Game.freshData();
        Engine.Reset();
        Preferences.skin = 2;
        Game.launch("World 1-1");
        var train = Game.find<Train>("Train 1");
        Game.run("wait 3.1");
        Assert.Equal("Skin 2", train.mesh.name);
        Assert.False(Game.find<Train>("Train 2").stopped);
        var x = train.transform.position.x;
        // The tap leaves Train 1 running, with its brake light off, its sound playing and a
        // Bobbing added, and it then moves along x.
        Game.run("tap Train 1");
        Assert.False(train.stopped);
        Assert.False(train.brakeLights[0].activeSelf);
        Assert.True(train.mesh.GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(train.GetComponent<Bobbing>());
        Game.run("wait 0.6");
        Assert.True(train.transform.position.x > x);

        var arrows = Game.find<TrackSwitch>("Switch").arrows;
        Assert.True(arrows[1].GetComponent<Renderer>().enabled);
        // A switch tap swaps which arrow shows, yet Track A's link stays on Track B at first and
        // points to the Siding five seconds later, while Train 1 heads for a point on Track B.
        Game.run("tap Switch", "wait 0.1");
        Assert.True(arrows[0].GetComponent<Renderer>().enabled);
        Assert.False(arrows[1].GetComponent<Renderer>().enabled);
        Assert.Equal(piece("Track B").startPoint, piece("Track A").endPoint.next);
        Game.run("wait 5");
        Assert.Equal(piece("Siding").startPoint, piece("Track A").endPoint.next);
        Assert.Equal("Track B", train.toPoint.transform.parent.name);
    }

    [Fact]
    public void trainsUnloadTheStationsTypeAndLoadTheMostCommonWaitingOne() {
        var control = Game.level();
        var stationA = Game.find<Station>("Station A");
        Assert.Equal(4, stationA.GetComponentsInChildren<Person>().Length);
        // Station A's four waiting people board Train 1 as type 1; eleven seconds later they are
        // unloaded, and at least the target of 6 has been delivered.
        Game.run("wait 3", "tap Train 1", "wait 2");
        var train = Game.find<Train>("Train 1");
        Assert.Equal(1, train.type);
        Assert.Equal(4, train.passengers);
        Game.run("wait 11");
        Assert.Null(train.type);
        Assert.Equal(0, train.passengers);
        Assert.True(control.gameUI.gameMenu.passengers >= 6);
    }

    [Fact]
    public void stationsUnloadOnlyWagonsOfTheirType() {
        var control = Game.level();
        var train = Game.find<Train>("Train 1");
        train.type = 1;
        train.passengers = 3;
        train.wagon.type = 0;
        train.wagon.passengers = 2;
        // Station B counts only the 3 passengers of the type-1 train at once; the type-0 wagon
        // keeps its 2, and the train's own count empties 0.5 s later.
        Game.find<Station>("Station B").UnloadPeople(train.wagons);
        Assert.Equal(3, control.gameUI.gameMenu.passengers);
        Assert.Null(train.type);
        Assert.Equal(0, train.wagon.type);
        Game.run("wait 0.5");
        Assert.Equal(0, train.passengers);
        Assert.Equal(2, train.wagon.passengers);
    }

    [Fact]
    public void reachingTheTargetWinsAndSavesTheRatingAndCoins() {
        var control = Game.level();
        // Starting Train 1 at 3 s wins within 14 s with rating 3, saving the level, its
        // first-clear mark and the coins.
        Game.run("wait 3", "tap Train 1", "wait 14");
        Assert.True(control.gameOver);
        Assert.True(Game.find<GameEndPanel>("Win panel").gameObject.activeSelf);
        Assert.Equal(3, Data.data().statusForLevel("World 1-1"));
        Assert.Equal("World 1-1", Data.data().justCompletedLevel);
        Assert.Equal(control.coins, Data.data().loadCoins());
        Assert.Equal("Harbour 1", label("Win level name"));
    }

    [Theory]
    [InlineData(50f, 3)]
    [InlineData(60f, 2)]
    [InlineData(70f, 1)]
    [InlineData(70.01f, 0)]
    public void ratingFollowsTheTimeAndIsSavedOnlyUpwards(float time, int rating) {
        // Time is the seconds used: 50 earns 3, 60 earns 2, 70 earns 1 and anything over 70 none.
        // With a prior rating of 2 only a 3 replaces it, and a repeat win leaves
        // justCompletedLevel unset.
        var control = Game.level();
        Data.data().setLevelCompleted("World 1-1", 2);
        control.time = time;
        control.winLevel();
        Assert.Equal(System.Math.Max(2, rating), Data.data().statusForLevel("World 1-1"));
        Assert.Null(Data.data().justCompletedLevel);
    }

    [Fact]
    public void clockTurnsYellowUnderTwentySecondsAndRedUnderTen() {
        var control = Game.level();
        // Against the 70-second limit, a time of 55 leaves 15 seconds and 61 leaves 9.
        control.time = 55;
        Game.run("wait 0.1");
        Assert.Equal(Color.yellow, Game.find<Text>("Time").color);
        control.time = 61;
        Game.run("wait 0.1");
        Assert.Equal(Color.red, Game.find<Text>("Time").color);
    }

    [Fact]
    public void nextLevelLoadsTheNextAccessibleLevelOrTheLevelSelect() {
        var control = Game.level();
        // Next level goes from World 1-1 to World 1-2, but from World 1-3 back to the level
        // select.
        control.winLevel();
        Game.run("wait 0.6", "click Next level", "wait 0.1");
        Assert.Equal("World 1-2", Game.scene);

        control = Game.level("World 1-3");
        control.winLevel();
        Game.run("wait 0.6", "click Next level", "wait 0.6");
        Assert.Equal("Level select", Game.scene);
    }

    [Fact]
    public void hardModeSpeedsTheLevelUpToOneAndAHalf() {
        var control = Game.level();
        // Hard mode set after launch raises the time scale towards 1.5 within a second and lifts
        // the music pitch with it.
        Data.data().nextLevelHard = true;
        Game.run("wait 1");
        Assert.True(Time.timeScale > 1.4f && Time.timeScale < 1.52f);
        Assert.True(control.gameUI.music.pitch > 1.04f);
    }
}
