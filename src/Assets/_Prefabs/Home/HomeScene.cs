/*
 * Keeps home-scene traffic moving. A coroutine picks a random lane that has had no car for half a
 * second and spawns a random car prefab there at speed 30, or 60 for emergency vehicles. It
 * records the car on the lane, waits up to a second and starts itself again.
 */
using UnityEngine;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;

public class HomeScene : MonoBehaviour {
	public GameObject[] cars;
	public RoadLane[] lanes;

	void Start () {
		CreateTraffic ();
	}

	private void CreateTraffic () {
		StartCoroutine (CreateTrafficCoroutine ());
	}

	private IEnumerator CreateTrafficCoroutine () {
		int currentLane = Random.Range(0, lanes.Length);
		float newSpeed = 30;
		// Tries a new random lane each frame until one has gone at least 0.5 s since its last
		// spawn.
		while (Time.time - lanes [currentLane].lastAddedTime < 0.5f) {
			currentLane = Random.Range(0, lanes.Length);
			yield return new WaitForEndOfFrame();
		}
		if (lanes [currentLane].state == LaneState.Open || lanes [currentLane].cars.Count < 4) {
			GameObject newCar = Instantiate (cars [Random.Range (0, cars.Length)]);
			TrafficCar car = newCar.GetComponent<TrafficCar> ();
			car.transform.parent = transform;
			newCar.SetActive (true);
			car.lane = lanes [currentLane];
			
			if(car.vehicleType == VehicleTypes.Emergency){
				newSpeed *= 2f;
			}
			
			car.Drive (newSpeed);

			car.lane.cars.Add (car);
			car.lane.lastAddedTime = Time.time;
		}
		yield return new WaitForSeconds (Random.Range (0f, 1f));
		CreateTraffic ();
	}

}
