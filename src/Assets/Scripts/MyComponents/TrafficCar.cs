/*
 * Drives an ordinary traffic car along its lane, one that can be stopped and resumed. Drive places
 * the car at the lane's entry end, sets speed and the shadow, and Update moves it toward goingPos.
 * At the far end, Update removes the car from lane.cars and destroys it. The car stops for
 * collisions, for stopped TrafficCars, and for "LightStop" triggers unless it is an Emergency or
 * Tow vehicle. RoadLane.OpenLane calls Continue, and trigger exits also restart driving after a
 * delay. A Tow vehicle arriving while CarController.ins.caught is set ends the game.
 */
using UnityEngine;
using System.Collections;

public class TrafficCar : MonoBehaviour {
	public VehicleTypes vehicleType;
	public AudioClip horn;

	[HideInInspector] public float speed;								// Hiz
	[HideInInspector] public bool driving;								// Gidiyor mu
	[HideInInspector] public Transform carTransform;					// Nesne transform
	[HideInInspector] public RoadLane lane;								// Araci ait oldugu lane

	Transform carRigidbody;
	
	bool rightToLeft;
	Vector3 goingPos;													// Varacagi pozisyon
	bool nearMiss;

	void Start() {
		carTransform = transform;
		carRigidbody = carTransform;

		if(SoundManager.ins.sounds){
			GetComponent<AudioSource>().Play();
		}
	}

	public void Drive(float dspeed) {
		if(!carRigidbody || lane == null){
			Start();
		}

		rightToLeft = lane.rightToLeft;
		speed = dspeed;									// Hiz
		driving = true;

		// Shadow children are matched by name. The right shadow shows for right-to-left travel,
		// the left one otherwise.
		for(int i = 0; i < transform.childCount; i++){
			if(transform.GetChild(i).name == "shadow_right"){
				transform.GetChild(i).gameObject.SetActive(rightToLeft);
			}else if(transform.GetChild(i).name == "shadow_left"){
				transform.GetChild(i).gameObject.SetActive(!rightToLeft);
			}
		}

		if(rightToLeft){
			goingPos = lane.leftPos.position;

			carRigidbody.position = lane.rightPos.position;
			carTransform.rotation = lane.rightPos.rotation;
		}else{
			goingPos = lane.rightPos.position;

			carRigidbody.position = lane.leftPos.position;
			carTransform.rotation = lane.leftPos.rotation;
		}
	}

	public void Continue() {
		// The delay grows with distance past x = ±13. Example: x = 43 gives (43 - 13) / 30 = 1 s,
		// so cars farther from the centre restart later.
		StartCoroutine(ContinueCoroutine((Mathf.Abs(carRigidbody.position.x) - 13) / 30));
	}

	IEnumerator ContinueCoroutine(float delay) {
		yield return new WaitForSeconds(delay);

		driving = true;
	}

	public void StopSound() {
		if(GetComponent<AudioSource>()){
			GetComponent<AudioSource>().Stop();
		}
	}

	void Update() {
		if(driving){
			carRigidbody.position = Vector3.MoveTowards(carRigidbody.position, goingPos, Time.deltaTime * speed);

			if(rightToLeft){								// Arac sola mi yoksa saga mi gitmesi gerektigi
				// Rotation is reapplied each frame from the lane end the car started at,
				// overriding any other change to it.
				carTransform.rotation = lane.rightPos.rotation;
			}else{
				carTransform.rotation = lane.leftPos.rotation;
			}

			if(Vector3.Distance(carRigidbody.position, goingPos) < 0.3f){			// Varacagi nokta
				driving = false;
				// A Tow vehicle finishing its run while caught is set ends the game.
				if(vehicleType == VehicleTypes.Tow && CarController.ins.caught){
					MenuManager.ins.GameEnd();
				}

				// The car is removed from the lane list before Destroy so OpenLane no longer calls
				// Continue on it.
				lane.cars.Remove(this);
				Destroy(gameObject);
			}
		}
	}

	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.GetComponent<Rigidbody>()){
			if(collision.gameObject.tag == "Car"){
				if(vehicleType == VehicleTypes.Tow){		// Tow aracinda caught false durumunda sadece ona carpan arabalar durur
					if(!CarController.ins.caught){
						driving = false;
					}
				}else{
					driving = false;
				}
			}else if(collision.gameObject.GetComponent<TrafficCar>() && !collision.gameObject.GetComponent<TrafficCar>().driving){
				driving = false;
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		if(!carRigidbody){
			return;
		}

		// Beyond x = ±55, touching another TrafficCar removes and destroys this car. The checks
		// below still run for this call.
		if(carRigidbody.position.x > 55 || carRigidbody.position.x < -55){		// Yoldan cikar
			if(other.tag == "TrafficCar"){
				lane.cars.Remove(this);
				Destroy(gameObject);
			}
		}

		float angle = Vector3.Angle(carTransform.forward, other.transform.position - carRigidbody.position);

		if(Mathf.Abs(angle) > 30){
			if(other.tag == "TrafficCar"){
				if(!other.gameObject.GetComponent<TrafficCar>().driving){		// Gitmiyorsa
					driving = false;
				}else{
					speed = other.gameObject.GetComponent<TrafficCar>().speed;
				}
			}else if(other.tag == "LightStop"){		// Kirmizi isik
				// Emergency and Tow vehicles drive through stop triggers.
				if(vehicleType != VehicleTypes.Emergency && vehicleType != VehicleTypes.Tow){
					driving = false;
				}
			}else if(other.tag == "Car"){
				if(SoundManager.ins.sounds){
					GetComponent<AudioSource>().PlayOneShot(horn);
				}
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if(!MainManager.gameEnded){
			// The nearMiss flag lets each car report at most one near miss to GameManager.
			if(!nearMiss && other.tag == "Car"){	// NearMiss - Yakindan gecisi sayar
				nearMiss = true;
				GameManager.ins.Nearmiss();
			}
			// Leaving any trigger, including one that stopped the car, restarts driving after 0.2
			// s unless the game has ended.
			StartCoroutine(ContinueCoroutine(0.2f));
		}
	}
}
