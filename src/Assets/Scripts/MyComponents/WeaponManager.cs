/*
 * Repeats volleys down random lanes until the game ends. Each volley shows signals, waits 1 s,
 * then fires a bullet every 0.2 s for fireTime seconds. Each bullet starts at a lane's entry end,
 * chosen by rightToLeft, and heads for the other end. Signals hide 0.5 s after the last shot.
 * After a random wait within fireRandomRange, Firing starts the next volley, but only if the game
 * has not ended.
 */
using UnityEngine;
using System.Collections;

public class WeaponManager : MonoBehaviour {
	public GameObject signals;							// Acilirken sinyal gorunecek
	public GameObject bullet;
	public float fireTime;								// Kac sn ates edecek
	public Vector2 fireRandomRange;
	public RoadLane[] lanes;							// Yol lane'i

	float fireStartTime;

	void Start() {
		Invoke("Firing",0.1f);
	}

	public void Firing() {
		if(!MainManager.gameEnded){
			StartCoroutine(FiringCoroutine());
		}
	}

	IEnumerator FiringCoroutine() {
		signals.SetActive(true);
		yield return new WaitForSeconds(1.0f);

		// Example: fireTime 2 gives about 10 bullets (2 / 0.2). Each lane is picked independently,
		// so the same lane can repeat.
		fireStartTime = Time.time;
		int currentLane = Random.Range(0,lanes.Length);

		while(Time.time - fireStartTime < fireTime){
			GameObject newBulletObj = Instantiate(bullet);
			WeaponBullet newBullet = newBulletObj.GetComponent<WeaponBullet>();
			newBulletObj.SetActive(true);

			if(lanes[currentLane].rightToLeft){

				newBulletObj.transform.position = lanes[currentLane].rightPos.position;
				newBulletObj.transform.rotation = lanes[currentLane].rightPos.rotation;

				newBullet.goingPos = lanes[currentLane].leftPos.position;

			}else{
				newBulletObj.transform.position = lanes[currentLane].leftPos.position;
				newBulletObj.transform.rotation = lanes[currentLane].leftPos.rotation;

				newBullet.goingPos = lanes[currentLane].rightPos.position;
			}

			newBullet.Fire();
			
			currentLane = Random.Range(0,lanes.Length);

			yield return new WaitForSeconds(0.2f);											// Mermi arasi sure
		}

		yield return new WaitForSeconds(0.5f);
		signals.SetActive(false);															// Ates bitince

		// The next volley is scheduled here. Firing checks gameEnded, so the loop stops once the
		// game is over.
		yield return new WaitForSeconds(Random.Range(fireRandomRange.x,fireRandomRange.y));	// Random sure sonra ateslenmesi
		Firing();
	}
}
