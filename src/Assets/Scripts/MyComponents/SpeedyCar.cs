/*
 * Drives a fast car once across a lane and destroys it on arrival. A spawner sets lane and calls
 * Drive, which places the car at the entry end given by rightToLeft, points goingPos at the other
 * end and picks the shadow child. Update moves the car each frame. Contacts adjust it: a stopped
 * SpeedyCar halts it, a moving one passes on its speed, a "Car" trigger plays the horn, and each
 * "Car" leaving its trigger adds 5 coins while the game runs.
 */
using UnityEngine;

public class SpeedyCar : MonoBehaviour {
	public SpeedyTypes speedyType;
	public float speed;
	public AudioClip horn;

	[HideInInspector] public RoadLane lane;
	[HideInInspector] public bool driving;
	[HideInInspector] public Transform carTransform;

	/// <summary>
	/// This is only the transform: movement is set directly, not through physics forces.
	/// </summary>
	Transform carRigidbody;
	GameObject shadowLeft;
	GameObject shadowRight;

	bool rightToLeft;
	Vector3 goingPos;

	void Start() {
		carTransform = transform;
		carRigidbody = carTransform;

		if(transform.Find("shadow_right")){
			shadowRight = transform.Find ("shadow_right").gameObject;
		}
		if(transform.Find("shadow_left")){
			shadowLeft = transform.Find ("shadow_left").gameObject;
		}
	}

	public void Drive() {
		// Drive can be called right after Instantiate, before Start has run, so Start is called
		// here to fill in the references.
		if(!carRigidbody || lane == null){
			Start();
		}
		
		rightToLeft = lane.rightToLeft;
		driving = true;

		if(rightToLeft){
			if(shadowRight){
				shadowRight.SetActive(true);
				shadowLeft.SetActive(false);
			}
			goingPos = lane.leftPos.position;

			carRigidbody.position = lane.rightPos.position;
			carRigidbody.rotation = lane.rightPos.rotation;
		}else{
			if(shadowLeft){
				shadowLeft.SetActive(true);
				shadowRight.SetActive(false);
			}
			goingPos = lane.rightPos.position;

			carRigidbody.position = lane.leftPos.position;
			carRigidbody.rotation = lane.leftPos.rotation;
		}
	}

	void Update() {
		if(driving){
			carRigidbody.position = Vector3.MoveTowards(carRigidbody.position, goingPos, Time.deltaTime * speed);

			// Within 0.3 units of the far end counts as arrived.
			if(Vector3.Distance(carRigidbody.position, goingPos) < 0.3f){
				driving = false;
				Destroy(gameObject);
			}
		}
	}

	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.GetComponent<Rigidbody>() && collision.gameObject.GetComponent<SpeedyCar>() && !collision.gameObject.GetComponent<SpeedyCar>().driving){
			driving = false;
		}
	}

	void OnTriggerEnter(Collider other) {
		if(!carRigidbody){
			return;
		}

		// Reactions below apply only when the other object lies more than 30 degrees off this
		// car's forward direction.
		float angle = Vector3.Angle(carTransform.forward, other.transform.position - carRigidbody.position);

		if(Mathf.Abs(angle) > 30){
			if(other.tag == "SpeedyCar"){
				if(!other.gameObject.GetComponent<SpeedyCar>().driving){
					driving = false;
				}else{
					speed = other.gameObject.GetComponent<SpeedyCar>().speed;
				}
			}else if(other.tag == "Car"){
				if(SoundManager.ins.sounds){
					GetComponent<AudioSource>().PlayOneShot(horn);
				}
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if(other.tag == "Car" && !MainManager.gameEnded){
			MenuManager.ins.AddCoin(5);
		}
	}
}
