/*
 * Holds the list of trains set in the Inspector and answers lookups on it. Unlock state is read
 * and written through Data, keyed by train id.
 */
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class TrainInfo
{
    public string title;
    public int index;
    public string id;
    public string country;
    public string year;

    public bool available;
    public bool isUnlocked()
    {
        // The train with id "model1" is always unlocked, whatever Data holds.
        if (id == "model1") {
            return true;
        }

        return Data.data().isTrainUnlocked(this.id);
    }

    public void setUnlocked(bool unlocked)
    {
        Data.data().setTrainUnlocked(this.id, unlocked);
    }
}


public class TrainsController : MonoBehaviour
{
    public TrainInfo[] trains;

    public TrainInfo randomLockedTrain() {
        var lockedTrains = trains.Where(train => !train.isUnlocked() && train.available).ToArray();
        if (lockedTrains.Length == 0) {
            return null;
        }

        // Picks uniformly among available trains that are still locked; the integer form of Range
        // excludes the upper bound.
        var index = UnityEngine.Random.Range(0, lockedTrains.Length);
        return lockedTrains[index];
    }

    /// <summary>
    /// Returns the first train whose id matches, or null if none does.
    /// </summary>
    public TrainInfo trainById(string id) {
        foreach(var t in trains) {
            if(t.id == id) return t;
        }
        return null;
    }

}
