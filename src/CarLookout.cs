/*
 * A trigger under a Car that records other, unstopped Cars entering it and adds their names to the
 * parent car's stops. Each name is removed when the last car with that name leaves. A Wagon
 * entering plays the parent's AudioSource if it is idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarLookout: MonoBehaviour {
	public List<Car> objectsInside = new List<Car>();
	
	void OnTriggerEnter(Collider other) {
		var car = other.gameObject.GetComponent<Car>();
		// Cars that are already stopped are ignored on entry, and a car already listed is not
		// added twice.
		if(car != null && !car.stopped && !objectsInside.Contains(car)) {
			objectsInside.Add(car);
			var ourCar = transform.parent.GetComponent<Car>();
			ourCar.stops.Add(car.name);
			ourCar.stopsUpdated();
		}
	    var audio = transform.parent.GetComponent<AudioSource>();
	    if (car == null && other.gameObject.GetComponent<Wagon>() != null && !audio.isPlaying) {
            audio.Play();
	    }
	}
	
	void OnTriggerExit(Collider other) {
		Car car = other.gameObject.GetComponent<Car>();
		if(car != null && objectsInside.Contains(car)) {
			objectsInside.Remove(car);
			// Each car's stop is lifted once no car of its name is left inside.
			if(!objectsInside.Exists(c => c.name == car.name)) {
				var ourCar = transform.parent.GetComponent<Car>();
				ourCar.stops.Remove(car.name);
				ourCar.stopsUpdated();
			}
		}
	}
}
