/*
 * Destroys its own GameObject one second after it starts.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	
	void Start () {
		Destroy(gameObject, 1);
	}
	
}
