/*
 * Boot tests start at the wait screen and check two routes: a first launch that resets the
 * preferences and goes to the intro, and a later launch that keeps progress and goes to the level
 * select. Game.launch resets the engine and clears Game.loads, so each check sees only the loads
 * of its own launch.
 */
using UnityEngine;
using Xunit;

public class BootTests {
    [Fact]
    public void firstLaunchResetsPreferencesAndLoadsTheIntroAfterOneSecond() {
        Game.freshData();
        PlayerPrefs.SetInt("stale", 1);
        Game.launch("WaitScreen");
        Game.run("wait 0.5");
        Assert.Equal("WaitScreen", Game.scene);
        Assert.False(PlayerPrefs.HasKey("stale"));
        Assert.Equal(2, Preferences.state);
        Assert.Equal("World 3", Preferences.selectedWorld);
        Assert.True(Data.data().didPlayIntro);
        // The intro loads only after about one second, since at 0.5 s the wait screen was still
        // active.
        Game.run("wait 0.6");
        Assert.Equal("Intro", Game.scene);
    }

    [Fact]
    public void laterLaunchKeepsProgressAndLoadsTheLevelSelect() {
        Game.freshData();
        Game.launch("WaitScreen");
        Game.run("wait 1.1");
        Data.data().saveCoins(120);
        Game.launch("WaitScreen");
        Game.run("wait 1.1");
        Assert.Equal(new[] { "WaitScreen", "Level select" }, Game.loads);
        Assert.Equal(120, Data.data().loadCoins());
    }
}
