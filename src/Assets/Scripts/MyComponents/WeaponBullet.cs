/*
 * Moves a projectile straight toward goingPos at speed. The bullet explodes on arrival or when it
 * hits a "Car"-tagged rigidbody. WeaponManager positions it, sets goingPos, then calls Fire, which
 * starts the movement and the sound.
 */
using UnityEngine;

public class WeaponBullet : MonoBehaviour {
	public float speed;
	public GameObject explosion;
	
	[HideInInspector] public Vector3 goingPos;
	[HideInInspector] public bool moving;
	[HideInInspector] public Transform myTransform;

	Transform myRigidbody;

	void Start() {
		myTransform = transform;
		myRigidbody = myTransform;

		if(SoundManager.ins.sounds){
			GetComponent<AudioSource>().Play();
		}
	}

	public void Fire() {
		if(!myRigidbody){
			Start();
		}

		moving = true;
		if(SoundManager.ins.sounds){
			GetComponent<AudioSource>().Play();
		}
	}

	void Explode() {
		// The moving check makes Explode run at most once, even if arrival and a collision both
		// happen.
		if(!moving){
			return;
		}

		moving = false;

		explosion.SetActive(true);
		// Detaching keeps the explosion in the scene after the bullet is destroyed.
		explosion.transform.parent = null;

		Destroy(gameObject);
	}

	void Update() {
		if(moving){
			myRigidbody.position = Vector3.MoveTowards(myRigidbody.position, goingPos, Time.deltaTime * speed);

			if(Vector3.Distance(myRigidbody.position, goingPos) < 0.3f){
				Explode();
			}
		}
	}

	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.GetComponent<Rigidbody>()){
			if(collision.gameObject.tag == "Car"){
				Explode();
			}
		}
	}
}
