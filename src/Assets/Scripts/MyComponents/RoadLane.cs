/*
 * Runs one lane's traffic light and stop markers. Only the light on the side cars enter from is
 * shown: the right one when rightToLeft is set, otherwise the left one. StopLane turns the light
 * red and enables the stop object on that entry side. Update then counts 5 seconds to yellow and 2
 * more to OpenLane, which turns the light green, hides both stop objects and tells each car in
 * cars to continue. Cars read leftPos and rightPos as the lane's two ends, and spawners read and
 * write lastAddedTime.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RoadLane : MonoBehaviour {
	public int groupId;

	public GameObject leftLight;
	public GameObject rightLight;
	public bool rightToLeft;

	/// <summary>
	/// Created in Start. OpenLane resumes each car in it, and TrafficCar removes itself when it
	/// reaches the far end or leaves the road.
	/// </summary>
	[HideInInspector] public List<TrafficCar> cars;
	/// <summary>
	/// Time.time of the last spawn on this lane. SpeedyManager skips this lane until minSecPerLane
	/// has passed since this value.
	/// </summary>
	[HideInInspector] public float lastAddedTime;
	[HideInInspector] public LaneState state;
	[HideInInspector] public Transform leftPos;
	[HideInInspector] public Transform rightPos;

	Transform leftStop;
	Transform rightStop;
	GameObject leftRed;
	GameObject leftYellow;
	GameObject leftGreen;
	GameObject rightRed;
	GameObject rightYellow;
	GameObject rightGreen;

	/// <summary>
	/// redTimer and yellowTimer are a two-stage countdown. Update checks red first, so yellow only
	/// counts down once red has run out.
	/// </summary>
	float redTimer;									// Kirmizi -> Yesile gecis suresi
	float yellowTimer;

	void Start() {
		cars = new List<TrafficCar>();

		// These children are found by name. Cars start at one end and drive to the other.
		leftPos = transform.Find("leftPos");
		rightPos = transform.Find("rightPos");
		leftStop = transform.Find("leftStop");
		rightStop = transform.Find("rightStop");

		// ISIKLAR
		if(rightLight){
			rightRed = rightLight.transform.Find("light_red").gameObject;
			rightYellow = rightLight.transform.Find("light_yellow").gameObject;
			rightGreen = rightLight.transform.Find("light_green").gameObject;
		}
		if(leftLight){
			leftRed = leftLight.transform.Find("light_red").gameObject;
			leftYellow = leftLight.transform.Find("light_yellow").gameObject;
			leftGreen = leftLight.transform.Find("light_green").gameObject;
		}

		// YONE GORE ISIGI KAPAT, ISIK SINYALLERINI KALDIR
		if(rightToLeft){
			if(rightLight){
				rightLight.gameObject.SetActive(true);
			}
			if(leftLight){
				leftLight.gameObject.SetActive(false);
			}
		}else{
			if(rightLight){
				rightLight.gameObject.SetActive(false);
			}
			if(leftLight){
				leftLight.gameObject.SetActive(true);
			}
		}
	}

	void Update() {
		// Once the game has ended, both timers freeze and the lane keeps its current light.
		if(!MainManager.gameEnded){
			// Example: StopLane sets redTimer to 5. About 5 s later LightYellow sets yellowTimer
			// to 2, and 2 s after that OpenLane runs, about 7 s in all.
			if(redTimer > 0){
				redTimer -= Time.deltaTime;
				if(redTimer <= 0){
					LightYellow();
				}
			}else if(yellowTimer > 0){
				yellowTimer -= Time.deltaTime;
				if(yellowTimer <= 0){
					OpenLane();
				}
			}
		}
	}

	public void StopLane() {					// Durdur
		if(MainManager.gameEnded){
			return;
		}

		LightRed();

		// Only the stop object on the side cars enter from is enabled.
		if(rightToLeft){
			rightStop.gameObject.SetActive(true);
			leftStop.gameObject.SetActive(false);
		}else{
			rightStop.gameObject.SetActive(false);
			leftStop.gameObject.SetActive(true);
		}

		redTimer = 5;						// Kirmizidan sonra yesile gecis
		// Clearing yellowTimer means a StopLane call during yellow restarts the full
		// red-then-yellow cycle.
		yellowTimer = 0;
	}

	public void OpenLane() {					// Ac
		if(MainManager.gameEnded){
			return;
		}

		LightGreen();
		rightStop.gameObject.SetActive(false);
		leftStop.gameObject.SetActive(false);

		// Each waiting car restarts through its own delayed coroutine, not all at once.
		for(int i = 0; i < cars.Count; i++){
			cars[i].Continue();
		}
	}

	void LightRed() {
		// The light objects are switched only when both lights are assigned. Otherwise only state
		// changes.
		if(rightLight && leftLight){
			if(rightToLeft){
				rightRed.SetActive(true);
				rightYellow.SetActive(false);
				rightGreen.SetActive(false);
				leftRed.SetActive(false);
				leftYellow.SetActive(false);
				leftGreen.SetActive(false);
			}else{
				leftRed.SetActive(true);
				leftYellow.SetActive(false);
				leftGreen.SetActive(false);
				rightRed.SetActive(false);
				rightYellow.SetActive(false);
				rightGreen.SetActive(false);
			}
		}

		state = LaneState.RedLight;
	}

	public void LightYellow() {
		if(rightLight && leftLight){
			if(rightToLeft){
				rightRed.SetActive(false);
				rightYellow.SetActive(true);
				rightGreen.SetActive(false);
				leftRed.SetActive(false);
				leftYellow.SetActive(false);
				leftGreen.SetActive(false);
			}else{
				leftRed.SetActive(false);
				leftYellow.SetActive(true);
				leftGreen.SetActive(false);
				rightRed.SetActive(false);
				rightYellow.SetActive(false);
				rightGreen.SetActive(false);
			}
		}

		// Setting yellowTimer here starts the countdown in Update that ends in OpenLane, even when
		// LightYellow is called from outside.
		yellowTimer = 2;
		state = LaneState.YellowLight;
	}

	public void LightGreen() {
		if(rightLight && leftLight){
			if(rightToLeft){
				rightRed.SetActive(false);
				rightYellow.SetActive(false);
				rightGreen.SetActive(true);
				leftRed.SetActive(false);
				leftYellow.SetActive(false);
				leftGreen.SetActive(false);
			}else{
				leftRed.SetActive(false);
				leftYellow.SetActive(false);
				leftGreen.SetActive(true);
				rightRed.SetActive(false);
				rightYellow.SetActive(false);
				rightGreen.SetActive(false);
			}
		}

		state = LaneState.Open;
	}
}
