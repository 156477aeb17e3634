using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrackPiece : MonoBehaviour
{
    [Header("Prefab properties, do not edit!")]
    public string sleeperName = "Cube";

    private static TracksManager manager;

    [HideInInspector]
    public TrackPoint startPoint;
    [HideInInspector]
    public TrackPoint endPoint;


    [Header("Track properties")]
    public bool hasPriority;

    [HideInInspector]
    public TrackConnector startConnector;
    [HideInInspector]
    public TrackConnector endConnector;

    void Awake() {
        startConnector = transform.FindChild("Start").GetComponent<TrackConnector>();
        endConnector = transform.FindChild("End").GetComponent<TrackConnector>();

        if(startPoint == null) startPoint = transform.FindChild(sleeperName + " 01").GetComponent<TrackPoint>();
        if(endPoint == null) {
            var count = allChildren().Where(c => c.name.StartsWith(sleeperName)).Count();
            endPoint = transform.FindChild(sleeperName + " " + count.ToString("00")).GetComponent<TrackPoint>();
        }
    }
    
    void Start()
    {
    }

    List<Transform> allChildren()
    {
        var children = new List<Transform>();
        for(int i=0; i<transform.childCount; ++i) children.Add(transform.GetChild(i));
        return children;
    }
}
