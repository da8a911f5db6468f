/*
 * Shows a one-time promotional banner popup driven by OnlineSettings. Whenever settings become
 * ready or change, CheckNetwork downloads the banner image, but only when the promoted package
 * isn't installed, a banner address is set, and the stored flag under networkKey is false. After a
 * successful download the popup opens only in the Menu scene. Show sets that flag so the popup
 * won't be offered again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyreRa;

public class NetworkManager : MonoBehaviour {

	public RawImage banner;

	[HideInInspector]
	public bool popupState = false;

	private bool showed = false;
	private Animator anim;

	private static NetworkManager _ins;
	
	public static NetworkManager ins
	{
		get
		{
			if (!_ins)
				_ins = FindObjectOfType<NetworkManager>();
			return _ins;
		}
	}

	void Start () {
		anim = GetComponent<Animator>();
	}

	void OnEnable () {
		// Subscribed in OnEnable, so this catches the settingsReady that OnlineSettings raises in
		// Start, as long as this object is enabled by then.
		OnlineSettings.settingsReady += CheckNetwork;
		OnlineSettings.settingsChanged += CheckNetwork;
	}

	void OnDisable () {
		OnlineSettings.settingsReady -= CheckNetwork;
		OnlineSettings.settingsChanged -= CheckNetwork;
	}

	public void CheckNetwork () {
		if(Sharing.IsAppInstalled(OnlineSettings.ins.settings.networkPackage) == false && !showed && OnlineSettings.ins.settings.networkBanner != string.Empty && UserPrefs.GetBool(OnlineSettings.ins.settings.networkKey, false) == false){
			// Any running download is stopped before restarting, so back-to-back settings events
			// don't run two downloads at once.
			StopCoroutine("DownloadBanner");
			StartCoroutine("DownloadBanner");
		}
	}

	public void Show () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		UserPrefs.SetBool(OnlineSettings.ins.settings.networkKey, true);
		popupState = true;
		showed = true;
		anim.Play("PopupOpen");
	}

	public void Close () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		popupState = false;
		anim.Play("PopupClose");
	}

	public void BtnBanner(){
		Close();
		Application.OpenURL(OnlineSettings.ins.settings.networkUrl);
	}

	IEnumerator DownloadBanner () {
		WWW photo = new WWW(OnlineSettings.ins.settings.networkBanner);
		yield return photo;
		
		if(photo.error == null){
			banner.texture = photo.texture;
			if(Application.loadedLevelName == "Menu"){
				Show();
			}
		}
	}
}
