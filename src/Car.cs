/*
 * A road vehicle built on Train that sets Train's stopped flag whenever its stops set holds any
 * entry. connectToRail places a car that has no toPoint on the Right or Left lane of the nearest
 * Road-tagged object, choosing by roadSide or at random. Entering a LookoutWaitpoint's segment
 * adds a "waiting" stop, which checkLookouts removes once the car is slower than 0.01 and every
 * lookout of that waitpoint is empty. CarLookout adds and removes further entries named after
 * other cars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Car: Train {
	public GameObject lookout;

	private LookoutWaitpoint currentWaitpoint;

	public string roadSide;
	
	public HashSet<String> stops = new HashSet<String>();

	public void stopsUpdated() {
		// stopped is only recomputed here, so each change to stops has to be followed by this
		// call.
		stopped = stops.Count > 0;
	}

	public override void connectToRail() {
		// Cars that already have a toPoint keep their track.
		if(toPoint == null) {
			var nearestRoad = findClosestRoad();

			bool placeOnRight;
			if(roadSide == "right") {
				placeOnRight = true;
			}else if(roadSide == "left") {
				placeOnRight = false;
			}else{
				placeOnRight = UnityEngine.Random.value > 0.5f;
			}

			var lane = placeOnRight ? 
				nearestRoad.transform.FindChild("Right") :
				nearestRoad.transform.FindChild("Left");
			
			// Cube 01 and Cube 02 are swapped between the two lanes, so travel on the right and
			// left lanes goes opposite ways along the road.
			if(placeOnRight) {
				toPoint = lane.FindChild("Cube 01").GetComponent<TrackPoint>();
				fromPoint = lane.FindChild("Cube 02").GetComponent<TrackPoint>();
			}else{
				toPoint = lane.FindChild("Cube 02").GetComponent<TrackPoint>();
				fromPoint = lane.FindChild("Cube 01").GetComponent<TrackPoint>();
			}
		}
	}

	GameObject findClosestRoad() {
		GameObject[] roads = GameObject.FindGameObjectsWithTag("Road");
		float minDist = float.MaxValue;
		int closestIndex = -1;
		for(int i = 0; i < roads.Length; i++) {
			var road = roads[i];
			var dist = Vector3.Distance(transform.position, road.transform.position);
			if(dist < minDist) {
				minDist = dist;
				closestIndex = i;
			}
		}
		// Returns null when no object carries the Road tag.
		if(closestIndex == -1) {
			return null;
		}else{
			return roads[closestIndex];
		}
	}

	/// <summary>
	/// Passing from a waitpoint's fromPoint to its toPoint takes that waitpoint: the car stops for
	/// "waiting" until checkLookouts finds its lookouts empty.
	/// </summary>
	protected override void locationPointUpdated() {
		foreach(LookoutWaitpoint waitpoint in FindObjectsOfType<LookoutWaitpoint>()) {
			if(waitpoint.fromPoint == fromPoint && waitpoint.toPoint == toPoint) {
				currentWaitpoint = waitpoint;
				stops.Add("waiting");
				stopsUpdated();
			}
		}
	}

	public override void Update() {
		checkLookouts();
		base.Update();
	}

	void checkLookouts() {
		// Waiting is released only after the car has nearly stopped, so a car that is still
		// braking keeps its waiting stop.
		if(currentWaitpoint != null && calculatedSpeed < 0.01f) {
			foreach(Lookout lookout in currentWaitpoint.lookouts) {
			    if(lookout.objectsInside.Count > 0) {
			        return;
			    }
			}

		    currentWaitpoint = null;
		    stops.Remove("waiting");
		    stopsUpdated();
		}
	}

    [ExecuteInEditMode]
    void OnDrawGizmos() {
        var nearestRoad = findClosestRoad();
        if(nearestRoad != null) {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0), nearestRoad.transform.position + new Vector3(0, 0.2f, 0));
        }
    }
}
