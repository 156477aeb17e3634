/*
 * Drives the level opened by Game.level, which these assertions treat as World 1-1, through
 * crashes, time-outs, wins and pauses. Timed scripts of "wait", "tap" and "click" steps drive the
 * run. The tests check game-over state, panels, audio, camera and input, the consecutive-crash and
 * ad counters, slow-down and scene loads.
 */
using UnityEngine;
using Xunit;

public class LoseTests {
    /// <summary>
    /// GameObject.Find only returns active objects, so this reports whether the named object is
    /// currently shown.
    /// </summary>
    static bool active(string name) => GameObject.Find(name) != null;

    [Fact]
    public void trainsThatMeetCrashAndTheLoseScreenShowsWithoutTimesUp() {
        var control = Game.level();
        var train2 = Game.find<Train>("Train 2");
        // The mesh is kept before the crash because the train itself is destroyed; afterwards the
        // mesh is expected to be unparented with a Rigidbody attached.
        var mesh = train2.mesh;
        Game.run("wait 9.5");
        Assert.True(control.gameOver);
        // Unity's bool conversion of a destroyed object is false, so this detects the destruction
        // even though the reference is still held.
        Assert.False(train2);
        Assert.Null(mesh.transform.parent);
        Assert.NotNull(mesh.GetComponent<Rigidbody>());
        Assert.True(control.gameUI.crashAudio.isPlaying);
        Assert.False(control.gameUI.pauseButton.activeSelf);
        Assert.False(Camera.main.GetComponent<InputHandler>().interactionEnabled);
        Assert.NotNull(Camera.main.GetComponent<CameraHandler>().following);
        // The lose panel is delayed: it is absent at 9.5 s and shown 1.6 s later.
        Assert.False(active("Lose panel"));
        Game.run("wait 1.6");
        Assert.True(active("Lose panel"));
        Assert.False(active("Times up"));
        Assert.Equal(1, Preferences.consecutiveCrashes);
        Assert.Equal(5, Data.data().adCountdown);
    }

    [Fact]
    public void runningOffTheEndOfTheRailsCrashes() {
        var control = Game.level();
        Game.run("wait 3", "tap Switch", "tap Train 1", "wait 7");
        Assert.True(control.gameOver);
        Assert.Null(GameObject.Find("Train 1"));
        Assert.NotNull(GameObject.Find("Train 2"));
    }

    [Fact]
    public void pastTheTimeLimitEveryTrainExplodesAndTimesUpShows() {
        var control = Game.level();
        // Tapping at 3.1 s and waiting 66.5 s gives 69.6 s with no game over, and half a second
        // later the game is over. The trains are still present at that moment and are gone 1.5 s
        // after that.
        Game.run("wait 3.1", "tap Train 2", "wait 66.5");
        Assert.False(control.gameOver);
        Game.run("wait 0.5");
        Assert.True(control.gameOver);
        Assert.True(Game.find<Train>("Train 2"));
        Game.run("wait 1.5");
        Assert.Null(GameObject.Find("Train 1"));
        Assert.Null(GameObject.Find("Train 2"));
        Assert.True(active("Times up"));
    }

    [Fact]
    public void aFinishPastTheLimitCountsAsFailedAndLaterEventsAreIgnored() {
        var control = Game.level();
        // Putting the clock at 70.5 s makes this finish count as a failure: the level status stays
        // 0 and a crash is counted. The passenger call after it still brings the count to 6, while
        // the crash call plays no sound.
        control.time = 70.5f;
        control.winLevel();
        Assert.Equal(0, Data.data().statusForLevel("World 1-1"));
        Assert.Equal(1, Preferences.consecutiveCrashes);
        control.didTransportPassengers(5, 0);
        control.didCrash(new GameObject());
        Assert.Equal(6, control.gameUI.gameMenu.passengers);
        Assert.False(control.gameUI.crashAudio.isPlaying);
    }

    [Theory]
    [InlineData("world 4-1", 3, 0.9f)]
    [InlineData("world 4-1", 5, 0.75f)]
    [InlineData("World 8-1", 5, 0.75f)]
    [InlineData("World 1-1", 5, 1f)]
    [InlineData("world 4-1", 2, 1f)]
    public void repeatedLossesSlowSomeLevelsDown(string level, int losses, float scale) {
        Game.freshData();
        Game.launch(level);
        Preferences.consecutiveCrashes = losses;
        Game.run("wait 0.1");
        Assert.Equal(scale, Time.timeScale);
        LevelControl.levelControl().winLevel();
        Assert.Equal(0, Preferences.consecutiveCrashes);
    }

    [Fact]
    public void tryAgainReloadsUnlessTheAdCountdownRanOut() {
        var control = Game.level();
        // Setting the clock to 71 s ends the level at once, and 1.7 s later the lose panel's Try
        // again can be clicked. With the normal countdown the click reloads, so World 1-1 is
        // loaded twice.
        control.time = 71;
        Game.run("wait 1.7", "click Try again", "wait 0.1");
        Assert.Equal(new[] { "World 1-1", "World 1-1" }, Game.loads);

        control = Game.level();
        // With the countdown at 1, the click instead resets it to 3, stores World 1-1 under
        // removeAdsTargetScene and loads nothing more.
        Data.data().adCountdown = 1;
        control.time = 71;
        Game.run("wait 1.7", "click Try again", "wait 0.1");
        Assert.Equal(3, Data.data().adCountdown);
        Assert.Equal("World 1-1", PlayerPrefs.GetString("removeAdsTargetScene"));
        Assert.Single(Game.loads);
    }

    [Fact]
    public void levelSelectFadesTheMusicDropsTheCameraAndLeaves() {
        var control = Game.level();
        control.time = 71;
        Game.run("wait 1.7", "click Lose level select", "wait 0.3");
        // 0.3 s after the click, the music is fading and the camera follows nothing, but the scene
        // is still World 1-1. The switch to Level select has happened after another 0.3 s.
        Assert.True(control.gameUI.music.volume < 1);
        Assert.Null(Camera.main.GetComponent<CameraHandler>().following);
        Assert.Equal("World 1-1", Game.scene);
        Game.run("wait 0.3");
        Assert.Equal("Level select", Game.scene);
    }

    [Fact]
    public void pauseStopsTheLevelUntilContinued() {
        var control = Game.level();
        Game.run("click Pause");
        // A pause click straight after launch has no effect; after 3 s and a tap the same click
        // pauses.
        Assert.False(control.paused);
        Game.run("wait 3", "tap Train 1", "wait 0.5", "click Pause");
        Assert.True(control.paused);
        Assert.True(active("Pause panel"));
        var train = Game.find<Train>("Train 1");
        var x = train.transform.position.x;
        var time = control.time;
        Game.run("wait 2");
        // While paused, both the train's x position and the level clock stay exactly the same over
        // 2 s of waiting.
        Assert.Equal(x, train.transform.position.x);
        Assert.Equal(time, control.time);
        Game.run("click Continue", "wait 1");
        Assert.False(control.paused);
        Assert.True(train.transform.position.x > x);
        Assert.False(active("Pause panel"));

        Game.run("click Pause", "click Restart", "wait 0.1");
        // Restart from the pause panel loads the level a second time.
        Assert.Equal(2, Game.loads.Count);
    }

    [Fact]
    public void pauseIsIgnoredAfterTheEndAndTheAppPausesAfterTheFirstSecond() {
        var control = Game.level();
        // An application pause right after launch is ignored, but one after 3 s pauses the level.
        // Once the level is won, calling pause shows no panel.
        Engine.ApplicationPause(true);
        Assert.False(control.paused);
        Game.run("wait 3");
        Engine.ApplicationPause(true);
        Assert.True(control.paused);
        Game.run("wait 0.1", "click Continue", "wait 1");
        control.winLevel();
        control.gameUI.pause();
        Assert.False(active("Pause panel"));
    }
}
