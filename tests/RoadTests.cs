/*
 * Exercises cars, lookouts, signals and a switching spur through timed runs of the default level.
 * A car's stops list names what holds it, such as other cars or "waiting", and stopped shows
 * whether it is standing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests {
    static Car car(string name) => Game.find<Car>(name);

    [Fact]
    public void carsTakeTheirLaneAndStopForAMovingCarInTheirLookout() {
        Game.level();
        // Car 1 heads for a point in the Left lane of Road A, Car 2 starts from a Right lane
        // point, and Car 1 starts at (-30, 0, -18.5).
        Assert.Equal("Left", car("Car 1").toPoint.transform.parent.name);
        Assert.Equal("Road A", car("Car 1").toPoint.transform.parent.parent.name);
        Assert.Equal("Right", car("Car 2").fromPoint.transform.parent.name);
        Assert.Equal(new Vector3(-30, 0, -18.5f), car("Car 1").transform.position);
        Game.run("wait 7.7");
        // At 7.7 s Car 2 is Car 1's only reason to stand. A second later the list is empty, and by
        // 9.2 s Car 1 has passed x = -18.5.
        Assert.Equal(new[] { "Car 2" }, car("Car 1").stops);
        Assert.True(car("Car 1").stopped);
        Game.run("wait 1");
        Assert.Empty(car("Car 1").stops);
        Game.run("wait 0.5");
        Assert.True(car("Car 1").transform.position.x > -18.5f);
    }

    [Fact]
    public void aCarDrivesOnOnlyOnceEveryCarInItsLookoutHasLeft() {
        Game.level();
        Game.run("wait 7.3");
        // Car 3, held where it is, stands in for a second car that crosses with Car 2.
        var car3 = car("Car 3");
        var home = car3.transform.position;
        // With the component disabled, Car 3 no longer updates itself and stays where it is put.
        // With stopped cleared it counts as moving, and at x = -18 on Car 1's lane it is inside
        // Car 1's lookout.
        car3.enabled = false;
        car3.stopped = false;
        car3.transform.position = new Vector3(-18, 0, -18.5f);
        Game.run("wait 0.1");
        Assert.Contains("Car 2", car("Car 1").stops);
        Assert.Contains("Car 3", car("Car 1").stops);
        Game.run("wait 1.2");
        // Car 1 keeps standing until Car 3 leaves its lookout too; once Car 3 is moved back, the
        // list empties and the car drives on.
        car3.transform.position = home;
        Game.run("wait 0.1");
        Assert.Empty(car("Car 1").stops);
        Assert.False(car("Car 1").stopped);
    }

    [Fact]
    public void aCarWaitsAtTheCrossingUntilItsLookoutsAreEmpty() {
        Game.level();
        Game.run("wait 5.8");
        var car1 = car("Car 1");
        // At 5.8 s the crossing holds Car 1 with "waiting" while its lookout has something inside.
        // By 7.8 s that reason is gone.
        Assert.Contains("waiting", car1.stops);
        Assert.NotEmpty(Game.find<Lookout>("Crossing lookout").objectsInside);
        Game.run("wait 1");
        Assert.True(car1.stopped);
        Game.run("wait 1");
        Assert.DoesNotContain("waiting", car1.stops);
    }

    [Fact]
    public void aWagonInACarsLookoutSoundsItsHorn() {
        Game.level();
        Assert.False(car("Car 3").GetComponent<AudioSource>().isPlaying);
        // After Train 1 is sent, Car 3's horn is silent at 11 s and plays by 15 s.
        Game.run("wait 3", "tap Train 1", "wait 8");
        Assert.False(car("Car 3").GetComponent<AudioSource>().isPlaying);
        Game.run("wait 4");
        Assert.True(car("Car 3").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void aSignalBlinksWhileATrainPassesUnlessItsLookoutSawOne() {
        Game.level();
        var signal = Game.find<Signal>("Signal");
        Game.run("wait 3", "tap Train 1");
        var colors = signal.mesh.materials.Select(m => m.color).ToArray();
        bool blinked = false, lookoutSaw = false;
        // Frames are stepped one at a time, up to 600, because dontTrigger may be set only
        // briefly. The loop remembers whether it was ever set and stops once the signal's sound
        // plays.
        for (int i = 0; i < 600 && !blinked; i++) {
            Engine.Frame();
            lookoutSaw |= signal.dontTrigger;
            blinked = signal.GetComponent<AudioSource>().isPlaying;
        }
        Assert.True(lookoutSaw);
        Assert.True(blinked);
        Assert.Contains(signal.mesh.materials, m => m.color == Color.red);
        // While blinking, the signal uses material instances named "Signal Stop" and "Signal-Go",
        // and at least one of them is red.
        Assert.Equal(new[] { "Signal Stop (Instance)", "Signal-Go (Instance)" }, signal.mesh.materials.Select(m => m.name));
        Game.run("wait 3");
        Assert.False(signal.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void aChangingTrackRelinksItsPiecesInTurn() {
        Game.level();
        var spur = Game.find<TrackPiece>("Spur");
        var turn1 = Game.find<TrackPiece>("Turn 1").startPoint;
        var turn2 = Game.find<TrackPiece>("Turn 2").startPoint;
        Game.run("wait 2");
        // The spur's end link changes every 2 s: the target at 4 s differs from the one at 2 s,
        // and the one at 6 s matches it again. Both are start points of Turn 1 or Turn 2.
        var first = spur.endPoint.next;
        Game.run("wait 2");
        var second = spur.endPoint.next;
        Assert.NotEqual(first, second);
        Game.run("wait 2");
        Assert.Equal(first, spur.endPoint.next);
        Assert.Contains(first, new[] { turn1, turn2 });
        Assert.Contains(second, new[] { turn1, turn2 });
    }
}
