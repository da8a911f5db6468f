/*
 * Moves one pedestrian through a small state machine: walking to a station queue slot, riding
 * inside the car, walking home after a drop-off, or crossing along a path of waypoints.
 * GameManager drives the transitions through GoStation, GoPathWay, Embus and Descend, and Update
 * moves the person toward goingPos each frame while speed is above zero. Waypoints named
 * Stop0–Stop3 stop the matching lane group and pause the walker for 1.5 s before GoOn resumes it.
 */
using UnityEngine;

[ RequireComponent( typeof(Animator) ) ]
public class People : MonoBehaviour {

    [HideInInspector]
    public float speed;
    [HideInInspector]
	public Transform goingPos;
	[HideInInspector]
	public GameObject pathWay;

	private Animator avatar;
    private float timer;
    private PeopleStates state;
    private Transform myTransform;
    private Transform shadow;
    private Vector3 prevPos;
    private int currentPathPos;

	/// <summary>
	/// Coins this person is worth when delivered; GameManager.Goal sums it.
	/// </summary>
	public int prize = 1;

	void Start ()
	{
		myTransform = transform;
		shadow = myTransform.Find ("shadow");
		avatar = transform.GetComponent<Animator> ();
		timer = Time.time + Random.Range (1f, 10f);
		prevPos = myTransform.position;
		state = PeopleStates.OnStation;
	}

	void Update ()
	{
		// A nonzero IdleType is set only on the frame the 1–10 s timer expires while standing
		// still; every other frame resets it to 0.
		if (speed == 0 && (Time.time - timer) > 0) {
			avatar.SetInteger ("IdleType", Random.Range (1, 6));
			timer = Time.time + Random.Range (1f, 10f);
		} else {
			avatar.SetInteger ("IdleType", 0);
		}

		// Station and home walks move at speed*8 units per second. Arriving within 0.1 of the
		// target idles a station walker, returning before the shadow reset, and destroys a walker
		// heading home.
		if ((state == PeopleStates.OnStation || state == PeopleStates.OneHome) && speed > 0) {
			prevPos = myTransform.position;
			if (Vector3.Distance (myTransform.position, goingPos.position) < 0.1f) {
				if (state == PeopleStates.OnStation) {
					Idle ();
					return;
				}
				Destroy (gameObject);
			}

			myTransform.position = Vector3.MoveTowards (myTransform.position, goingPos.position, Time.deltaTime * speed * 8);
			// Within 1 unit the person turns smoothly to the target's rotation; farther away it
			// faces the target.
			if (Vector3.Distance (myTransform.position, goingPos.position) < 1) {
				myTransform.rotation = Quaternion.Slerp (myTransform.rotation, goingPos.rotation, Time.deltaTime * speed * 10);

			} else {
				myTransform.LookAt (goingPos);
			}
		} else if (state == PeopleStates.OnPathWay && pathWay != null && speed > 0) {
			prevPos = myTransform.position;
			goingPos = pathWay.transform.GetChild (currentPathPos);
			myTransform.position = Vector3.MoveTowards (myTransform.position, goingPos.position, Time.deltaTime * speed * 5);

			if (Vector3.Distance (myTransform.position, goingPos.position) < 1) {
				myTransform.rotation = Quaternion.Slerp (myTransform.rotation, goingPos.rotation, Time.deltaTime * speed * 7);
			} else {
				myTransform.LookAt (goingPos);
			}

			// At a Stop waypoint the person halts its lane group and waits. At any other waypoint
			// it moves on to the next child, and the last waypoint destroys the person.
			if (Vector3.Distance (myTransform.position, goingPos.position) < 0.1f) {
				if (pathWay.transform.GetChild (currentPathPos).name == "Stop0") {
					GameManager.ins.StopLanes (0);
					WaitLight ();
					return;
				} else if (pathWay.transform.GetChild (currentPathPos).name == "Stop1") {
					GameManager.ins.StopLanes (1);
					WaitLight ();
					return;
				} else if (pathWay.transform.GetChild (currentPathPos).name == "Stop2") {
					GameManager.ins.StopLanes (2);
					WaitLight ();
					return;
				} else if (pathWay.transform.GetChild (currentPathPos).name == "Stop3") {
					GameManager.ins.StopLanes (3);
					WaitLight ();
					return;
				} else {
					speed = 0.5f;
					avatar.SetFloat ("Speed", speed);
					if (currentPathPos < pathWay.transform.childCount - 1) {
						currentPathPos++;
					} else {
						Destroy (gameObject);
					}
				}
			}
		}

		// Keeps the shadow unrotated in world space whichever way the body faces.
		shadow.rotation = Quaternion.identity;
	}

	void Idle ()
	{
		speed = 0;
		avatar.SetFloat ("Speed", speed);
	}

	void WaitLight ()
	{
		Idle ();
		state = PeopleStates.LightWaiting;
		// GoOn runs 1.5 s later and acts only if the state is still LightWaiting.
		Invoke ("GoOn", 1.5f);
	}

	public void GoStation ()
	{
		// myTransform is set in Start, so before Start has run the else branch is taken; the
		// Animator is fetched here for the same reason.
		if (myTransform && goingPos && Vector3.Distance (myTransform.position, goingPos.position) < 0.1f) {
			Idle ();
		} else {
			state = PeopleStates.OnStation;
			speed = 0.5f;

			if (avatar == null) {
				avatar = transform.GetComponent<Animator> ();
			}

			avatar.SetFloat ("Speed", speed);
		}
	}

	public void GoPathWay (GameObject path)
	{
		pathWay = path;
		state = PeopleStates.OnPathWay;
		currentPathPos = 0;
		speed = 0.5f;

		if (avatar == null) {
			avatar = transform.GetComponent<Animator> ();
		}

		avatar.SetFloat ("Speed", speed);
	}

	void GoOn ()
	{
		if (state == PeopleStates.LightWaiting) {
			state = PeopleStates.OnPathWay;
			// Skips past the Stop waypoint and walks on at twice the usual 0.5 speed.
			currentPathPos = currentPathPos + 1;
			speed = 1;
			avatar.SetFloat ("Speed", speed);
		}
	}

	/// <summary>
	/// Parents the person to the car at its origin and shrinks it to a tenth of its size; Goal
	/// later finds passengers as People children of the car.
	/// </summary>
	public void Embus ()
	{
		speed = 0;
		state = PeopleStates.OnCar;
		myTransform.parent = CarController.ins.carTransform;
		myTransform.localPosition = Vector3.zero;
		myTransform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		avatar.SetFloat ("Speed", speed);
	}

	public void Descend ()
	{
		speed = 0.5f;
		state = PeopleStates.OneHome;
		myTransform.parent = null;
		// Places the person within 2 units of the car, slightly raised and at full size, walking
		// to the goingPos set before this call.
		myTransform.position = CarController.ins.carTransform.position + new Vector3 (Random.Range (-2f, 2f), 0.25f, Random.Range (-2f, 2f));
		myTransform.localScale = Vector3.one;
		avatar.SetFloat ("Speed", speed);
	}
}
