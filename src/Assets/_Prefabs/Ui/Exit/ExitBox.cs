/*
 * Exit confirmation popup that also lists other apps taken from OnlineSettings. The list is
 * rebuilt from the appItem template on start and whenever the settings events fire, which are
 * subscribed only while the component is enabled. Each row keeps its link in its url label, which
 * GotoApp reads back to open it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitBox : MonoBehaviour {
	public GameObject exitBoxGui;
	public GameObject freeGames;
	public GameObject appItem;

	[HideInInspector]
	public bool popupState;

	Animator anim;

	static ExitBox _ins;
	public static ExitBox ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<ExitBox>();
			}
			return _ins;
		}
	}

	void Start () {
		anim = exitBoxGui.GetComponent<Animator> ();
		SettingsChanged ();
	}

	void OnEnable () {
		OnlineSettings.settingsReady += SettingsChanged;
		OnlineSettings.settingsChanged += SettingsChanged;
	}

	void OnDisable () {
		OnlineSettings.settingsReady -= SettingsChanged;
		OnlineSettings.settingsChanged -= SettingsChanged;
	}

	void SettingsChanged () {
		// Earlier rows are found by the name given to each copy below, which leaves the template
		// in place.
		foreach (Transform row in appItem.transform.parent) {
			if (row.name == "newItem")
				Destroy (row.gameObject);
		}
		if (OnlineSettings.ins.settings.exitApps != null) {
			foreach (ExitApp exitApp in OnlineSettings.ins.settings.exitApps) {
				GameObject newItem = Instantiate (appItem);

				newItem.name = "newItem";

				newItem.transform.parent = appItem.transform.parent;
				newItem.transform.localScale = Vector3.one;
				newItem.transform.localPosition = Vector3.zero;
				newItem.SetActive (true);

				if (exitApp.iconTexture != null) {
					Image image = GetChild.FindImage (newItem, "icon");
					// The sprite takes a fixed 100 by 100 rect from the texture's corner, so icon
					// textures need to be at least that size.
					image.sprite = Sprite.Create (exitApp.iconTexture, new Rect (0, 0, 100, 100), new Vector2 (0, 0));
				}

				GetChild.FindLabel (newItem, "name").text = exitApp.name;
				GetChild.FindLabel (newItem, "url").text = exitApp.url;
			}
		}
	}

	public void GotoApp (GameObject obj) {
		string url = GetChild.FindLabel (obj, "url").text;
		Application.OpenURL (url);
	}

	public void BtnYes () {
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		Application.Quit ();
	}

	public void Show () {
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		exitBoxGui.SetActive (true);
		anim.Play ("PopupOpen");
		popupState = true;
	}

	public void Close () {
		SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
		anim.Play ("PopupClose");
		popupState = false;
	}
}
