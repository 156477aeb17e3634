/*
 * Data tests check that saved progress is read back only when it matches what Data itself wrote,
 * and that a level status or coin count changed outside Data reads as zero.
 */
using UnityEngine;
using Xunit;

public class DataTests {
    static Data fresh() {
        Game.freshData();
        Engine.Reset();
        return Data.data();
    }

    [Fact]
    public void levelStatusCountsOnlyRecognisedHashes() {
        var data = fresh();
        data.setLevelCompleted("World 1-1", 2);
        Assert.Equal(2, data.statusForLevel("World 1-1"));
        Assert.Equal(0, data.statusForLevel("World 1-2"));
        var stored = PlayerPrefs.GetString("data");
        // Keeps the stored text up to and including its first ';' and replaces everything after
        // it, so the saved level record no longer matches.
        PlayerPrefs.SetString("data", stored.Substring(0, stored.IndexOf(';') + 1) + "AAAAAAAAAAAAAAAAAAAAAA==");
        Engine.Reset();
        Assert.Equal(0, Data.data().statusForLevel("World 1-1"));
    }

    [Fact]
    public void aTamperedCoinCountReadsZero() {
        var data = fresh();
        data.saveCoins(50);
        Assert.Equal(50, data.loadCoins());
        // Writing the coins key directly skips saveCoins, and the test expects 0 rather than 5000.
        PlayerPrefs.SetInt("coins", 5000);
        Assert.Equal(0, data.loadCoins());
    }
}
