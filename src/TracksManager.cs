/*
 * Builds the whole track network once: it links every track piece to its neighbours, then lets the
 * switches and after them the trains attach to the result.
 */
using UnityEngine;
using System.Linq;

public class TracksManager : MonoBehaviour
{
    public void connectAllTracks()
    {
        var tracks = GameObject.FindObjectsOfType<TrackPiece>().AsEnumerable();
        // The sort key weights x far above y, so a piece at x 2, y 0.5 gets 2000.5.
        var sorted = tracks.OrderBy(delegate(TrackPiece track) {
            var p = track.transform.position;
            return p.x * 1000f + track.transform.position.y;
        });

        foreach(var track in sorted.Where(track => !track.hasPriority)) {
            connectTrack(track.startConnector);
            connectTrack(track.endConnector);
        }

        // Priority pieces are linked last, so their connectTo calls overwrite links set by
        // ordinary pieces at shared connectors.
        foreach(var track in sorted.Where(track => track.hasPriority)) {
            connectTrack(track.startConnector);
            connectTrack(track.endConnector);
        }


        var switches = UnityEngine.Object.FindObjectsOfType<TrackSwitch>();
        foreach (var sw in switches) {
            sw.initialConnect();
        }

        var trains = UnityEngine.Object.FindObjectsOfType<Train>();
        foreach(var train in trains) {
            train.connectToRail();
        }
    }

    /// <summary>
    /// Links the connector to every facing connector up to the first null; with several matches,
    /// the last one decides this side's link.
    /// </summary>
    public static void connectTrack(TrackConnector connector) {
        if (connector == null) {
            return;
        }

        var matching = connector.matchingConnectors();
        var count = matching.Length;

        for(var i=0; i < count; ++i) {
            var other = matching[i];
            if(other == null) {
                break;
            }

            connector.connectTo(matching[i]);
        }
    }
}
