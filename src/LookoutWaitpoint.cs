/*
 * Data only: the lookouts and the pair of track points that belong to one wait point.
 */
using UnityEngine;
using System.Collections.Generic;

public class LookoutWaitpoint : MonoBehaviour {

    public List<Lookout> lookouts;
    public TrackPoint fromPoint;
    public TrackPoint toPoint;

}
