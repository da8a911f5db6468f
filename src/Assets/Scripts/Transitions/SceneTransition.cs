/*
 * Switches between the Menu and Game scenes behind a black fade. DarkenScreen raises the panel
 * alpha to 1, then starts an async load that Update polls. When the load is done, the Game scene
 * drops the black screen through TabContinue. Other scenes only reset state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneTransition : MonoBehaviour {

	private static SceneTransition _ins;

	public GameObject blackScreen;
	public UIPanel blackScreenPanel;
	public GameObject loadingGui;
	public GameObject loadedGui;
	public GameObject posterGui;

	public GameObject[] gameHints;

	[HideInInspector]
	public bool state = false;
	private string loadScene = "Menu";
	private AsyncOperation sceneOperation;
	private bool loading = false;

	public static SceneTransition ins
	{
		get
		{
			if (!_ins)
				_ins = FindObjectOfType<SceneTransition>();
			return _ins;
		}
	}

	void Awake () {

		DontDestroyOnLoad(gameObject);
	}

	void Update () {
		if(loading){
			if(sceneOperation.isDone){
				loading = false;
				loadingGui.SetActive(false);
				if(Application.loadedLevelName == "Game"){
						TabContinue();
				}else{
					state = false;
				}
			}
		}
	}

	public void GoToGame () {
		state = true;
		loadScene = "Game";
		StartCoroutine(DarkenScreen());
	}

	public void GoToMenu () {
		state = true;
		loadScene = "Menu";
		StartCoroutine(DarkenScreen());
	}

	void GoToScene () {
		loading = true;
		sceneOperation = Application.LoadLevelAsync(loadScene);
	}

	public void TabContinue(){
		state = false;
		blackScreen.SetActive(false);
		blackScreenPanel.alpha = 0;
	}

	IEnumerator DarkenScreen () {
		blackScreen.SetActive(true);
		while(blackScreenPanel.alpha < 1){
				yield return new WaitForEndOfFrame();
				// At 3 alpha per second the fade takes about a third of a second.
				blackScreenPanel.alpha += Time.deltaTime * 3;
		}
		blackScreenPanel.alpha = 1;
		yield return new WaitForEndOfFrame();
		GoToScene();
	}
}
