/*
 * Holds remote game settings in a persistent singleton. Awake loads the last cached JSON from
 * UserPrefs, refills the runtime-only pack values, and starts a web sync when the stored timestamp
 * plus 10 is below the current seconds. A sync posts player and device fields. When the MD5 of the
 * response differs from the current hash, it replaces the settings, caches them, raises
 * settingsChanged, reapplies runtime values and downloads icons. Static helpers look packs up by
 * id and return null when the singleton or list is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyreRa;

public class OnlineSettings : MonoBehaviour {

	public static OnlineSettings ins = null;

	public static bool isUpdating = false;
	public static bool onlineUpdate = false;

	public string[] skus;

	public List<CoinPackData> coinPacks;
	public List<TicketPackData> ticketPacks;

	public List<CarPackData> carPacks;

	public SettingsData settings;

	void Awake(){
		// The first instance becomes ins; any later copy destroys its GameObject and returns
		// before touching settings.
		if(!ins)
			ins = this;
		else
		{
			DestroyObject(gameObject);
			return;
		}
		
		
		DontDestroyOnLoad(gameObject);
		name = "OnlineSettings";

		string settingsString = UserPrefs.GetString("Settings");
		// An empty cached string skips parsing and keeps the component's own settings; a parse
		// exception is logged and those settings are kept.
		if(settingsString != string.Empty){
			try{
				settings = JsonUtility.FromJson<SettingsData>(settingsString);
				PresetSettings();
			}catch (Exception){
				Debug.Log("Settings deserilization error");
			}
		}

		
		// Whole seconds since the Unix epoch, taken from the local clock and cast to int.
		int unix = (int)(System.DateTime.Now.Subtract (new System.DateTime (1970, 1, 1))).TotalSeconds;
		// With localTimeStamp 1000 and now 1011, 1010 < 1011, so a sync starts.
		if (settings.localTimeStamp + 10 < unix) {
			UpdateSettings();
		}
		
		
	}

	void Start () {
		if(settingsReady != null){
			// Raised once, after every Awake has run, so listeners that subscribed in OnEnable
			// hear it.
			settingsReady();
		}
		StartCoroutine(DownloadTextures());
	}

	public void UpdateSettings () {
		StartCoroutine(UpdateSettingsFromWeb());
	}

	public static CoinPackData GetCoinPackWithID (string id) {
		// Exists and Find each scan the list; a missing id or list gives null.
		if(ins != null && ins.coinPacks != null && ins.coinPacks.Exists(i => i.id == id) == true){
			return ins.coinPacks.Find(i => i.id == id);
		}else{
			return null;
		}
	}

	public static TicketPackData GetTicketPackWithID (string id) {
		if(ins != null && ins.ticketPacks != null && ins.ticketPacks.Exists(i => i.id == id) == true){
			return ins.ticketPacks.Find(i => i.id == id);
		}else{
			return null;
		}
	}

	public static CarPackData GetCarPackWithID (string id) {
		if(ins != null && ins.carPacks != null && ins.carPacks.Exists(i => i.id == id) == true){
			return ins.carPacks.Find(i => i.id == id);
		}else{
			return null;
		}
	}

	public static FreePackData GetFreePackWithID (string id) {
		// The "watchVideo" id never maps to a free pack and returns null before any lookup.
		if(id == "watchVideo"){
			return null;
		}
		if(ins != null && ins.settings != null && ins.settings.freePacks != null && ins.settings.freePacks.Exists(i => i.id == id) == true){
			return ins.settings.freePacks.Find(i => i.id == id);
		}else{
			return null;
		}
	}

	public static GameOfferData GetGameOfferWithID (string id) {
		if(ins != null && ins.settings != null && ins.settings.gameOffers != null && ins.settings.gameOffers.Exists(i => i.id == id) == true){
			return ins.settings.gameOffers.Find(i => i.id == id);
		}else{
			return null;
		}
	}

	IEnumerator UpdateSettingsFromWeb () {
		// isUpdating is static, so a call made while a request is in flight does nothing; it is
		// reset as soon as the response arrives, before parsing.
		if(isUpdating == false){
			WWWForm form;
			WWW www;
			
			isUpdating = true;
			
			
			form = new WWWForm();
			form.AddField("os", "android");
			form.AddField("name", MainManager.playerName);
			form.AddField("game_version", MainManager.gameVersionCode.ToString());
			form.AddField("advertising_id", Analytics.Instance.AdvertisingID());
			form.AddField("token", MainManager.pushToken);
			form.AddField("referrer", MainManager.referrer);
			form.AddField("sync_type", "ALL");

			if(PlayCenter.IsSignedIn()){
				// The Play Games player id is sent only when signed in.
				form.AddField("gpgs_id", PGS.Instance.GetLocalPlayerInfo().playerId);
			}

			
			www = new WWW("https://api.example/game/sync.php", form);
			yield return www;
			
			isUpdating = false;
			if (www.error == null) {
				
					try {
						
						int unix = ((int)(System.DateTime.Now.Subtract (new System.DateTime (1970, 1, 1))).TotalSeconds);
						SettingsData jdata = JsonUtility.FromJson<SettingsData>(www.text);
						if(jdata != null){
							// The hash is the MD5 of the raw response text, so any change in the
							// text counts as new settings, while an identical response leaves
							// settings, cache and events untouched.
							jdata.hash = Security.Md5Sum(www.text);
							jdata.localTimeStamp = unix;
							// Set whenever the response parses, even if nothing changed.
							onlineUpdate = true;

							if(settings.hash != jdata.hash){
								settings = jdata;
								UserPrefs.SetString("Settings", JsonUtility.ToJson(settings));
								if(settingsChanged != null){
									// Listeners run before PresetSettings restores prices and
									// collected flags on the new objects, and DownloadTextures may
									// raise settingsChanged again once icons arrive.
									settingsChanged();
								}
								
								PresetSettings();
								StartCoroutine(DownloadTextures());
							}
						}else{
							Debug.Log("gecersiz onlinesettings datasi");
						}
					}catch (Exception er){
						
						Debug.Log("gecersiz onlinesettings datasi");
						Debug.Log(er.Message);
						Debug.Log(er.StackTrace);
						Debug.Log(www.text);
					}
			}else{
				Debug.Log("OnlineSettings : " + www.error);
			}
		}
	}

	/// <summary>
	/// Restores values the JSON doesn't carry: pack prices from "&lt;id&gt;_Price" (default is the
	/// localized "Buy"), collected flags from a bool stored under the id itself, and offer started
	/// flags from "&lt;id&gt;_Started".
	/// </summary>
	public void PresetSettings () {

		if(coinPacks != null){
			foreach(CoinPackData pack in coinPacks){
				pack.price = UserPrefs.GetString(pack.id + "_Price", I2.Loc.LocalizationManager.GetTranslation("Buy"));
			}
		}

		if(ticketPacks != null){
			foreach(TicketPackData pack in ticketPacks){
				pack.price = UserPrefs.GetString(pack.id + "_Price", I2.Loc.LocalizationManager.GetTranslation("Buy"));
			}
		}


		if(settings.freePacks != null){
			foreach(FreePackData pack in settings.freePacks){
				pack.collected = UserPrefs.GetBool(pack.id, false);
			}
		}



		if(settings.gameOffers != null){
			foreach(GameOfferData pack in settings.gameOffers){

				//Installing
				pack.started = UserPrefs.GetBool(pack.id+"_Started", false);
				pack.collected = UserPrefs.GetBool(pack.id, false);
			}
		}
	}

	/// <summary>
	/// Downloads icons one at a time, only for entries with no texture yet and a non-empty icon.
	/// Failed downloads are skipped. settingsChanged is raised once at the end if at least one
	/// texture loaded.
	/// </summary>
	IEnumerator DownloadTextures () {
		bool changed = false;
		if(settings.gameOffers != null){
			foreach (GameOfferData gameOffer in settings.gameOffers) {
				if(gameOffer.texture == null && gameOffer.icon != string.Empty){
					WWW photo = new WWW(gameOffer.icon);
					yield return photo;
					
					if(photo.error == null){
						gameOffer.texture = photo.texture;
						changed = true;
					}
				}
			}
		}

		if(settings.exitApps != null){
			foreach (ExitApp exitApp in settings.exitApps) {
				if(exitApp.iconTexture == null && exitApp.icon != string.Empty){
					WWW photo = new WWW(exitApp.icon);
					yield return photo;
					
					if(photo.error == null){
						exitApp.iconTexture = photo.texture;
						changed = true;
					}
				}
			}
		}

		if(changed == true && settingsChanged != null){
			settingsChanged();
		}
	}

	public delegate void settingsReadyHandler ();
	public static event settingsReadyHandler settingsReady;

	public delegate void settingsChangedHandler ();
	public static event settingsChangedHandler settingsChanged;

}

[System.Serializable]
public class SettingsData {
	[System.NonSerialized]
	public string hash;

	public List<FreePackData> freePacks;
	public List<GameOfferData> gameOffers;
	public List<ExitApp> exitApps;

	public int interstitialsDailyLimit;
	public int interstitialsMinInterval;

	public int giftBoxTimeMin;
	public int giftBoxTimeMax;
	public int giftBoxTimeFactor;

	[System.NonSerialized]
	public int localTimeStamp;

	public string networkNo = string.Empty;
	public string networkBanner = string.Empty;
	public string networkKey = string.Empty;
	public string networkPackage = string.Empty;
	public string networkUrl = string.Empty;
}

[System.Serializable]
public class CoinPackData {
	public string id;
	public int coins;
	[System.NonSerialized]
	public string price = "BUY";
}

[System.Serializable]
public class TicketPackData {
	public string id;
	public int tickets;
	[System.NonSerialized]
	public string price = "BUY";
}

[System.Serializable]
public class CarPackData {
	public string id;
	public string name;
	[System.NonSerialized]
	public string price = "BUY";
}

[System.Serializable]
public class FreePackData {
	public string id;
	public int coins;
	public bool show;
	[System.NonSerialized]
	public bool collected;
}

[System.Serializable]
public class GameOfferData {
	public string id;
	public string name;
	public string package;
	public string url;
	public string icon;
	public int coins;
	public int percent;

	[System.NonSerialized]
	public Texture2D texture;
	[System.NonSerialized]
	public bool started = false;
	[System.NonSerialized]
	public bool collected = false;
}

[System.Serializable]
public class ExitApp {
	public string name;
	public string icon;
	public string image;
	public float rating;
	public string url;

	[System.NonSerialized]
	public Texture2D iconTexture;
}
