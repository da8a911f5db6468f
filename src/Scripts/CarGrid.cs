/*
 * Enlarges the centred car in a scrolling list. When a car is centred, every child scales back to
 * 1 over 0.1 s, the centred one scales to 1.25, and MenuManager is told of the choice.
 */
using UnityEngine;

public class CarGrid : MonoBehaviour {
	GameObject[] cars;
	
	void Start() {
		GetComponent<UICenterOnChild>().onCenter = Centered;

		// Children are captured once, so cars added later are not scaled back.
		cars = new GameObject[transform.childCount];
		for(int i = 0;i < cars.Length; i++){
			cars[i] = transform.GetChild(i).gameObject;
		}
	}
	
	public void Centered(GameObject go) {

		foreach(GameObject car in cars) {
			TweenScale.Begin(car,0.1f,Vector3.one);
		}
		TweenScale.Begin(go,0.1f,Vector3.one * 1.25f);
		MenuManager.ins.CarSelected(go);
	}
}
