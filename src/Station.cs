using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Station : MonoBehaviour {
	[Header ("Prefab properties, do not edit")]

	public Transform[] platforms;
	public GameObject personPrefab;
	public GameObject stationMesh;
	public Material[] materials;
	public AudioClip loadClip;
	public AudioClip unloadClip;
	public GameObject coinPrefab;
	public int initialPassengers = 0;
	public int type = 0;
	public bool generateType0;
	public bool generateType1;
	public bool generateType2;
	public bool generateType3;
	List<Person> people = new List<Person>();
	float spawnCounter = 0;
	List<int> generatedPeopleTypes;
	int[] typeCounter = new int[4];
	GameObject personTarget;

	[Header ("Station properties")]
	public int spawnRate = 100;
	public int capacity = 20;

	void Awake() {
		generatedPeopleTypes = new List<int>();	

		if (generateType0) {
			generatedPeopleTypes.Add(0);
		}

		if (generateType1) {
			generatedPeopleTypes.Add(1);
		}

		if (generateType2) {
			generatedPeopleTypes.Add(2);
		}

		if (generateType3) {
			generatedPeopleTypes.Add(3);
		}

		personTarget = new GameObject();
	}

	// Use this for initialization
	void Start () {
		setType(type);
		for (int i = 0; i < initialPassengers; i++) {
			spawnPerson();
		}
	}
	
	void setType(int type) {
		this.type = type;
		Renderer r = stationMesh.GetComponent<Renderer>();
		Material[] mats = r.sharedMaterials;
		if (mats[0].name.Contains("Variable")) {
			mats[0] = materials[type];
		} else {
			mats[1] = materials[type];
		}
		r.sharedMaterials = mats;
	}

	// Update is called once per frame
	void Update () {
		if (LevelControl.levelControl() != null && LevelControl.levelControl().paused)
			return;

		spawnCounter += Time.deltaTime;
		float seconds = spawnRate * 0.020f;

		if (spawnCounter >= seconds) {
			spawnCounter -= seconds;
			spawnPerson();
		}
	}

	void spawnPerson() {
		if (people.Count < capacity) {
			GameObject o = Instantiate(personPrefab);
			Person p = o.GetComponent<Person>();
			p.transform.parent = transform;
			p.setType(generatedPeopleTypes[Random.Range(0, generatedPeopleTypes.Count())]);
			p.transform.position = transform.position;

			Transform here = platforms[(int) (Random.value * platforms.Count())];
			Vector3 there = here.localPosition + new Vector3(Random.Range(-0.5f, 0.5f) * here.transform.localScale.x,
				Random.Range(-0.5f, 0.5f) * here.transform.localScale.y,
				Random.Range(-0.5f, 0.5f) * here.transform.localScale.z);
			
			personTarget.transform.parent = transform;
			personTarget.transform.localPosition = there;
			p.MoveTo(personTarget.transform.position, false);
			
			people.Add(p);   
		}
	}

	public void UnloadPeople(List<Wagon> wagons) {
		int total = 0;
		GetComponent<AudioSource>().clip = unloadClip;

		int k = wagons.Count;
		for (int i = 0; i < k; i++) {
			Wagon w = wagons[i];
			if (w.type != type || w.type == null) {
				continue;
			}
			int totalPassengers = w.passengers;
			for (int j = 0; j < totalPassengers; j++) {
				GameObject o = Instantiate(personPrefab);
				Person p = o.GetComponent<Person>();
				p.setType(type);
				p.transform.parent = transform;
				p.transform.position = w.mesh.transform.position;
				p.MoveTo(transform.position, true);
				total++;

				Wagon thisWagon = w;
				int thisI = j;
				Dispatch.after(this, ((k-1 - i) * 5 + j)/(40f), () => {
					GetComponent<AudioSource>().Play();
					if (thisWagon == null)
						return;
					GameObject seat = Instantiate(coinPrefab);
					seat.transform.SetParent(thisWagon.transform, false);
					seat.transform.localPosition = thisWagon.seats[totalPassengers-1 - thisI].transform.localPosition;
				
					thisWagon.passengers--;
					thisWagon.updateCapacityMeter();
				});
			}

			w.updateType(null);
		}
		LevelControl.levelControl().didTransportPassengers(total, type);
	}

	public void stealPeople(Vector3 trainPosition, int count) {
		for (int j = 0; j < count; j++) {
			if (people.Count() <= 0) {
				break;
			}

			Person person = people[0];
			people.RemoveAt(0);

			person.MoveTo(trainPosition, true);

			float soundDelay = Random.Range(0, 100)/200f;
			Dispatch.after(this, soundDelay, () => {
				GetComponent<AudioSource>().Play();
			});
		}
	}

	public void MovePeople(Train train) {
		if (people.Count() == 0) {
			return;
		}

		GetComponent<AudioSource>().clip = loadClip;

		int mosttype = -1;

		if (train.type == null) {
			typeCounter[0] = 0;
			typeCounter[1] = 0;
			typeCounter[2] = 0;
			typeCounter[3] = 0;
			foreach (Person p in people) {
				typeCounter[p.type]++;
			}

			int max = 0;
			for (int i = 0; i < 4; i++) {
				int x = typeCounter[i];
				if (x > max) {
					mosttype = i;
					max = x;
				}
			}

			train.setTrainType(mosttype);
		} else {
			mosttype = (int) train.type;
		}

		List<Person> movedPeople = new List<Person>();

		foreach (Person person in people) {
			if (person.type != train.type || train.type == null) {
				continue;
			}

			for (Wagon w = train; w != null; w = w.wagon) {
				if (w.passengers < w.capacity) {
					person.MoveTo(w.mesh.transform.position, true);
					w.passengers++;
					w.updateCapacityMeter();
					movedPeople.Add(person);

					float soundDelay = Random.Range(0, 100)/200f;
					Dispatch.after(this, soundDelay, () => {
						GetComponent<AudioSource>().Play();
					});

					break;
				}
			}
		}

		people.RemoveAll(x => movedPeople.Contains(x));
	}
}
