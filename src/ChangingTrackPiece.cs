/*
 * Collects the TrackPiece children in Start. Every interval seconds it advances to the next piece
 * in turn, wrapping around, and connects that piece's start and end connectors through
 * TracksManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq.Expressions;

public class ChangingTrackPiece : MonoBehaviour {
	List<TrackPiece> connectors;
	
	public float interval = 1.0f;

	float counter;
	int index;
	
	void Start () {
		var s = new List<TrackPiece>();
		for(int i = 0; i < transform.childCount; i++) {
			var child = transform.GetChild(i);
			if(child.GetComponent<TrackPiece>() != null) {
				s.Add(child.GetComponent<TrackPiece>());
			}
		}
		
		connectors = s;
	}
	
	void Update () {
		counter += Time.deltaTime;
		if(counter > interval) {
			// Subtracting interval rather than resetting to zero keeps the leftover time, so the
			// switching rate does not drift.
			counter -= interval;
			index = (index + 1) % connectors.Count;
			TracksManager.connectTrack(connectors[index].startConnector);
			TracksManager.connectTrack(connectors[index].endConnector);
		}
	}
}
