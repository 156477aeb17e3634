/*
 * Keeps a list of the cars inside this trigger. A car that is stopped when it enters is not added;
 * a car is removed when it leaves, stopped or not.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lookout : MonoBehaviour {

    public List<Car> objectsInside = new List<Car> ();
    
    void OnTriggerEnter(Collider other) {
        Car car = other.gameObject.GetComponent<Car> ();
        // The Contains check keeps each car in the list only once, even when it has several
        // colliders.
        if (car != null && !car.stopped && !objectsInside.Contains(car)) {
            objectsInside.Add(car);
        }
    }
    
    void OnTriggerExit(Collider other) {
        Car car = other.gameObject.GetComponent<Car> ();
        if (car != null && objectsInside.Contains(car)) {
            objectsInside.Remove(car);
        }
    }
}
