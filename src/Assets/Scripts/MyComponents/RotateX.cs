/*
 * Spins its object about its local X axis at speed degrees per second.
 */
using UnityEngine;

public class RotateX : MonoBehaviour {
	Transform myTransform;
	public float speed = 50;

	void Start() {
		myTransform = transform;
	}
	
	void Update() {
		myTransform.Rotate(Time.deltaTime * speed, 0, 0);
	}
}
