/*
 * A selectable depot train that pairs TrainSelect and TrainAppear with its display info and a
 * horn. setSelected acts only on a change of state: it calls TrainSelect.perform with the inverted
 * flag and sounds the horn when the train becomes selected. driveAway replays TrainAppear with no
 * delay and four times its distance.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(TrainAppear))]
[RequireComponent(typeof(TrainSelect))]
public class DepotTrain: MonoBehaviour {
	bool _selected;
	
	public bool selected {
		get {
			return _selected;
		}
	}
	
	TrainSelect select;
	TrainAppear appear;
    public AudioSource horn;
    
	public String id;
	public Sprite countryFlag;
	public String title;
	public String country;
	public String year;
	
	void Start() {
		select = GetComponent<TrainSelect>();
		appear = GetComponent<TrainAppear>();
        // Overwrites any horn set in the Inspector with this object's own AudioSource.
        horn = GetComponent<AudioSource>();
	}
	
	public void setSelected(bool selected, bool playHornAlways) {
	    if(_selected == selected) {
            if(selected) {
                if(playHornAlways) {
                    horn.Play();
                }
            }
            return; // same state
        }
        
		_selected = selected;
		select.perform(!selected);

        if(selected) {
            horn.Play();
        }
	}
	
	public void driveAway() {
		appear.delay = 0;
		appear.distance *= 4;
        appear.perform(true);
	}
}
