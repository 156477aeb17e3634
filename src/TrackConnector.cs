/*
 * Marks one end of a track piece and joins it to the track of a neighbouring piece.
 * overlappingConnectors finds nearby connectors, matchingConnectors keeps those facing back at
 * this one, and connectTo writes previous/next links on the end points of both pieces. Awake must
 * run first, since until then every connector counts as Other and links nothing.
 */
using UnityEngine;
using System;

public class TrackConnector : MonoBehaviour
{

    private enum Type
    {
        Start, End, Other
    }

    private Type type;

    /// <summary>
    /// Only objects named exactly "Start" or "End" get a role. With any other name the connector
    /// stays Other: trackPoint and otherEnd return null and connectTo(TrackPoint) changes nothing.
    /// </summary>
    void Awake () {
        type = Type.Other;
        switch (name) 
        {
        case "Start":
            type = Type.Start;
            break;
        case "End":
            type = Type.End;
            break;
        }
    }
    
    public TrackConnector[] overlappingConnectors() {
        // Layer bitmask, so the overlap query sees only colliders on the TrackConnectors layer,
        // trigger colliders included.
        var trackConnectors = 1 << LayerMask.NameToLayer("TrackConnectors");
        
        // At most five hits are returned; any further overlapping colliders are dropped.
        var colliders = new Collider[5];
        var count = Physics.OverlapBoxNonAlloc(transform.position, transform.localScale,
                                               colliders, Quaternion.identity, trackConnectors,
                                               QueryTriggerInteraction.Collide);
        // Sized to the hit count, so when this connector's own collider is among the hits the last
        // slot stays null; callers stop at the first null.
        var connectors = new TrackConnector[count];
        var index = 0;
        for (int i = 0; i < count; i++) {
            var connectorObject = colliders[i].gameObject;
            if (!ReferenceEquals(connectorObject, gameObject)) {
                connectors[index] = connectorObject.GetComponent<TrackConnector>();
                ++index;
            }
        }
        
        return connectors;
    }
    
    
    public TrackConnector[] matchingConnectors() {
        TrackConnector[] overlapping = overlappingConnectors();
        int count = overlapping.Length;
        // Facing direction of this connector, from its position toward a point ahead on its local
        // z axis.
        var direction = directionVector() - transform.position;
        var connectors = new TrackConnector[count];
        var index = 0;
        for (int i = 0; i < count; ++i) {
            var connector = overlapping[i];
            if (connector == null) {
                break;
            }
            
            var direction2 = connector.directionVector() - connector.transform.position;
            var angle = Vector3.Angle(direction, direction2);
            // Above 170 degrees the two connectors face each other to within 10 degrees, as two
            // track ends meeting head on do.
            if (angle > 170) {
                connectors[index] = connector;
                ++index;
            }
        }
        return connectors;
    }
    
    /// <summary>
    /// Links both directions, and each call overwrites any earlier link. A start connector sets
    /// previous on its piece's start point; an end connector sets next on its end point.
    /// </summary>
    public void connectTo(TrackConnector connector) {
        connectTo(connector.trackPoint());
        connector.connectTo(trackPoint());
    }
    
    private void connectTo(TrackPoint point) {
        if (type == Type.Start) {
            trackPoint().previous = point;
        } else if (type == Type.End) {
            trackPoint().next = point;
        }
    }
    
    private TrackPoint trackPoint() {
        if (type == Type.Start) {
            return trackPiece().startPoint;
        } else if (type == Type.End) {
            return trackPiece().endPoint;
        } else {
            return null;
        }
    }
    
    public TrackPiece trackPiece() {
        return transform.parent.gameObject.GetComponent<TrackPiece>();
    }
    
    public TrackConnector otherEnd() {
        if (type == Type.Start) {
            return trackPiece().endConnector;
        } else if (type == Type.End) {
            return trackPiece().startConnector;
        }
        return null;
    }
    
    public Vector3 directionVector() {
        return transform.TransformPoint(new Vector3(0, 0, transform.localScale.z / 2));
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, directionVector());
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(directionVector(), 0.01f);
    }
}
