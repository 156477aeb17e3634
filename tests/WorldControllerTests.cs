/*
 * Checks level access in WorldController. A level opens only when every dependency is completed.
 * nextLevel falls back along the dependency chain to a playable level. Suggestions prefer a
 * playable level that is not yet finished.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldControllerTests {
    static WorldController world() {
        Game.freshData();
        Engine.Reset();
        return new GameObject("World").AddComponent<WorldController>();
    }

    static Level level(string id, string deps, string next = "") =>
        new Level { levelId = id, dependencyString = deps, nextLevel = next, worldId = 1 };

    [Fact]
    public void levelsNeedEveryDependencyCompleted() {
        var w = world();
        // The default world has 24 levels. World 1-1 is open at once, World 1-2 opens after it is
        // completed, and World 1-3 has no next level.
        Assert.Equal(24, w.levels.Count);
        Assert.True(w.levelAccessible("World 1-1"));
        Assert.False(w.levelAccessible("World 1-2"));
        Data.data().setLevelCompleted("World 1-1", 1);
        Assert.True(w.levelAccessible("World 1-2"));
        Assert.Equal("World 1-2", w.nextLevel(w.levelForId("World 1-1")).levelId);
        Assert.Null(w.nextLevel(w.levelForId("World 1-3")));
    }

    [Fact]
    public void aLockedNextLevelWalksBackToAPlayableDependency() {
        var w = world();
        w.levels = new List<Level> { level("a", ""), level("b", "a"), level("c", "b"), level("d", "c"), level("x", "", "d") };
        // x's next level is d, which is behind c, b and a, so the walk back gives a; once a is
        // completed it gives b.
        Assert.Equal("a", w.nextLevel(w.levelForId("x")).levelId);
        Data.data().setLevelCompleted("a", 1);
        Assert.Equal("b", w.nextLevel(w.levelForId("x")).levelId);
    }

    [Fact]
    public void suggestionPrefersThePlayableUnfinishedLevel() {
        var w = world();
        var ids = new[] { "World 1-1", "World 1-2", "World 1-3" };
        Assert.Equal("World 1-1", w.suggestedLevelInLevels(ids).levelId);
        Data.data().setLevelCompleted("World 1-1", 3);
        Assert.Equal("World 1-2", w.suggestedLevelInLevels(ids).levelId);
        Data.data().setLevelCompleted("World 1-2", 3);
        Data.data().setLevelCompleted("World 1-3", 3);
        // When all three are completed, the suggestion goes back to the first, World 1-1.
        Assert.Equal("World 1-1", w.suggestedLevelInLevels(ids).levelId);
    }
}
