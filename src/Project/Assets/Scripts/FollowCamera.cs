/*
 * Eases the camera along world z to follow the player car's lookPos, keeping its starting x and y
 * and clamping z between limits.x and limits.y.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {

	public Vector2 limits;
	public float speed = 5;
	
	Transform camTransform;
	Transform followTransform;
	Vector3 defaultPos;
	Vector3 currentPos;
	
	void Start () {
		camTransform = transform;
		defaultPos = camTransform.position;
		currentPos = defaultPos;
		followTransform = CarController.ins.lookPos;
	}
	
	void Update () {
		if (followTransform != false) {
			// The starting z acts as an offset: lookPos z 10 with a starting z of -8 targets 2
			// before clamping.
			float z = followTransform.position.z + defaultPos.z;
			z = Mathf.Clamp(z, limits.x, limits.y);
			
			currentPos = new Vector3(defaultPos.x, defaultPos.y, z);
			camTransform.position = Vector3.Lerp(camTransform.position, currentPos, Time.deltaTime * speed);
		} else {
			followTransform = CarController.ins.lookPos;
		}
	}
}
