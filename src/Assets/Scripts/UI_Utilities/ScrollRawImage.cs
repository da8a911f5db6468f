/*
 * Scrolls the RawImage texture horizontally by lowering uvRect x by 0.5 per second, every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRawImage : MonoBehaviour {
	void Start(){

	}

	void Update () {

		RawImage ri = GetComponent<RawImage> ();
		if (ri) {
			float x = ri.uvRect.xMin - .5f * Time.deltaTime;
			ri.uvRect = new Rect (x, ri.uvRect.yMin, ri.uvRect.width, ri.uvRect.height);
		}
	}
}
