/*
 * Checks track linking. nextPoint is tested across linked pieces and from a point inside a piece,
 * and a train and its wagon are moved both ways across pieces. TracksManager is run on a small
 * built scene to show it links only ends that face each other.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrackTests {
    static TrackPiece piece(string name) => Game.find<TrackPiece>(name);

    static Vector3 v(float x, float z) => new Vector3(x, 0, z);

    [Fact]
    public void nextPointContinuesAcrossLinkedPiecesAndByDirectionFromElsewhere() {
        Game.freshData();
        Game.launch("World 1-1");
        Game.run("wait 0.1");
        var a = piece("Track A"); var b = piece("Track B");
        // Given the point it came from, an end continues into the linked piece. From A's end,
        // coming from its previous point, the next is B's start. From B's start, coming from its
        // next point, the answer is A's end.
        Assert.Equal(b.startPoint, a.endPoint.nextPoint(a.endPoint.previous));
        Assert.Equal(a.endPoint, b.startPoint.nextPoint(b.startPoint.next));
        var middle = a.startPoint.next;
        var behind = piece("Track E").startPoint;
        // From a point inside Track A, coming from Track E's start, nextPoint picks A's end.
        Assert.Equal(a.endPoint, middle.nextPoint(behind));
    }

    [Fact]
    public void wagonsMoveAcrossPiecesBothWays() {
        Game.freshData();
        Game.launch("World 1-1");
        Game.run("wait 0.1");
        var train = Game.find<Train>("Train 1");
        // Moving 8 forward carries the train onto Track B while its wagon still targets Track A;
        // moving 8 back returns the train's target to Track A.
        train.move(8);
        Assert.Equal("Track B", train.toPoint.transform.parent.name);
        Assert.Equal("Track A", train.wagon.toPoint.transform.parent.name);
        train.move(-8);
        Assert.Equal("Track A", train.toPoint.transform.parent.name);
    }

    [Fact]
    public void onlyConnectorsFacingEachOtherAreLinked() {
        Game.freshData();
        Engine.Reset();
        // North ends at (20, 6), where Along starts, and both run along z. Crossing leaves the
        // same point along x. Only North and Along are linked; Crossing's start gets no previous
        // point, and North's start has nothing before it.
        Engine.sceneFor = name => () => {
            Scenes.track("North", false, v(20, 0), v(20, 6), v(20, 0.5f), v(20, 5.5f));
            Scenes.track("Crossing", false, v(20, 6), v(26, 6), v(20.5f, 6), v(25.5f, 6));
            Scenes.track("Along", false, v(20, 6), v(20, 12), v(20, 6.5f), v(20, 11.5f));
        };
        Engine.Start("Tracks");
        new GameObject().AddComponent<TracksManager>().connectAllTracks();
        Assert.Equal(piece("Along").startPoint, piece("North").endPoint.next);
        Assert.Equal(piece("North").endPoint, piece("Along").startPoint.previous);
        Assert.Null(piece("Crossing").startPoint.previous);
        Assert.Null(piece("North").startPoint.previous);
    }
}
