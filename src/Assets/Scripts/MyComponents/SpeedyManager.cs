using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns one speedy car at a time on a random lane, then waits a random time and repeats until the
/// game ends.
/// </summary>
public class SpeedyManager : MonoBehaviour {
	public GameObject signals;							// Speedy cars will drive down the lane when signal for safety purposes - Becomes visible
	public float minSecPerLane;
	public float maxSecCreate;
	public GameObject[] speedyCars;						// Car types
	public RoadLane[] lanes;							// Road lanes

	void Start() {
		Invoke("CallSpeedy",0.1f);
	}

	public void CallSpeedy() {
		if(!MainManager.gameEnded){
			StartCoroutine(CallSpeedyCoroutine());
		}
	}

	IEnumerator CallSpeedyCoroutine() {
		if(signals){
			signals.SetActive(true);
			yield return new WaitForSeconds(0.5f);
		}

		int currentLane = Random.Range(0,lanes.Length);		// Road lane number
		// Re-rolls the lane once per frame until one has had no car for minSecPerLane seconds; if
		// every lane is recent, it keeps waiting.
		while(Time.time - lanes[currentLane].lastAddedTime < minSecPerLane){		// Bi sonraki lane gitmek icin minSecPerLane suresi bekle
			currentLane = Random.Range(0,lanes.Length);
			yield return new WaitForEndOfFrame();
		}

		int randomCar = Random.Range(0,speedyCars.Length);	// Car type index
		GameObject newSpeedyObj = Instantiate(speedyCars[randomCar]);
		SpeedyCar newSpeedy = newSpeedyObj.GetComponent<SpeedyCar>();
		newSpeedyObj.SetActive(true);
		newSpeedy.lane = lanes[currentLane];
		newSpeedy.Drive();

		newSpeedy.lane.lastAddedTime = Time.time;
		if(signals){
			yield return new WaitForSeconds(1.0f);
			signals.SetActive(false);
		}

		// Float range, so the pause is anywhere from 0 to maxSecCreate seconds.
		yield return new WaitForSeconds(Random.Range(0, maxSecCreate));	// Random time to create new speedy grid
		CallSpeedy();
	}
}
