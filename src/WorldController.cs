/*
 * Level holds one row of the level table. WorldController loads every row in Awake and answers
 * progress questions against Data: whether a level is unlocked, what to play after a level, what
 * to suggest from a set of ids, and a world's rating. A level is accessible when none of its
 * dependencies has status 0; only the string overload of levelAccessible also accepts everything
 * when Data reports everything unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Level {
    public string levelId;
    public string levelName;
    public int timeLimit;
    public int passengerTarget;

    public string[] dependencies;

    public string dependencyString {
        get { return string.Join(", ", dependencies); }
        // Splits on the exact ", " separator and drops empty pieces, so an empty field gives no
        // dependencies. For example, "a, b" becomes [a, b], and the getter joins it back to "a,
        // b".
        set { dependencies = value.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries).ToArray(); }
    }

    public string nextLevel;
    public int worldId;
}

public class WorldController : MonoBehaviour {
    /// <summary>
    /// Fills levels from the level table, Resources/levels.txt: a header line, then one
    /// tab-separated row per level in the order of Level's fields.
    /// </summary>
    void Awake() {
        levels = new List<Level>();
        foreach (var line in Resources.Load<TextAsset>("levels").text.Split('\n').Skip(1)) {
            var fields = line.TrimEnd('\r').Split('\t');
            // Rows with fewer than seven fields are skipped, such as a blank trailing line, which
            // splits into a single field. int.Parse throws on a non-numeric number field.
            if (fields.Length < 7) continue;
            levels.Add(new Level {
                levelId = fields[0],
                levelName = fields[1],
                timeLimit = int.Parse(fields[2]),
                passengerTarget = int.Parse(fields[3]),
                dependencyString = fields[4],
                nextLevel = fields[5],
                worldId = int.Parse(fields[6])
            });
        }
    }

    public Level levelForId(string name) {
        foreach (var level in levels) {
            if (level.levelId == name) {
                return level;
            }
        }
        return null;
    }

    public bool levelAccessible(string name) {
        if (Data.data().everythingUnlocked) return true;
        return levelAccessible(levelForId(name));
    }

    public bool levelAccessible(Level level) {
        foreach (var dependency in level.dependencies) {
            // Null entries are ignored, and any dependency with status 0 locks the level.
            if (dependency != null && Data.data().statusForLevel(dependency) == 0) {
                return false;
            }
        }
        return true;
    }

    public Level nextLevel(Level from) {
        var next = levelForId(from.nextLevel);
        if (next == null) return null;

        // When the direct successor is locked, the walk goes back through its dependencies other
        // than from and returns the first accessible one. Example: from A, next B depends on A and
        // C, C is locked and depends on D, and D is accessible, so D is returned.
        if (levelAccessible(next)) return next;
        else {
            Level prev = null;
            while (next != null) {
                // Reset each round so that a level with no dependency besides from ends the walk
                // with null; otherwise the last locked dependency seen becomes the next level
                // searched.
                prev = null;
                foreach (var dependency in next.dependencies) {
                    if (dependency != from.levelId) {
                        var prevItem = levelForId(dependency);
                        if (levelAccessible(prevItem)) {
                            return prevItem;
                        } else {
                            prev = prevItem;
                        }
                    }
                }

                next = prev;
            }
        }

        return null;
    }

    public Level suggestedLevelInLevels(string[] levelIds) {
        var data = Data.data();

        // These queries are lazy, so each Count and First re-runs the filters. The first id in
        // levelIds order that is accessible and has status 0 wins, and failing that the first
        // accessible id.
        var accessible = levelIds.Where(levelId => levelAccessible(levelId));
        var notCompleted = accessible.Where(levelId => data.statusForLevel(levelId) == 0);

        if (notCompleted.Count() > 0)
            return levelForId(notCompleted.First());

        if (accessible.Count() > 0)
            return levelForId(accessible.First());

        return null;
    }

    public int ratingForWorld(int worldId, Data data) {
        int? stars = null;

        // The rating is the lowest status among the world's levels, e.g. statuses 3, 2, 3 give 2.
        // A world with no levels gives 0.
        foreach (var level in levels) {
            if (level.worldId == worldId) {
                var currentStars = data.statusForLevel(level.levelId);
                if (stars == null || currentStars < stars) {
                    stars = currentStars;
                }
            }
        }

        return stars ?? 0;
    }

    [HideInInspector]
    public List<Level> levels;
}
