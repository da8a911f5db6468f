/*
 * Loads the scene named in mainSceneName on start; Escape quits the app.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	public string mainSceneName;

	void Start () {
		Application.LoadLevel (mainSceneName);
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
