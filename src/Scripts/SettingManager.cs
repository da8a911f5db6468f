/*
 * Drives the settings popup. In Awake it fills the language dropdown and sets the sound, music and
 * notification toggles from UserPrefs, and the toggle and dropdown callbacks write changes back
 * through SoundManager, UserPrefs and the localization manager. It also packs coins, tickets, map
 * and car unlocks and free-pack flags into a JSON GameData snapshot for PGS cloud saves. A
 * snapshot is restored by wiping UserPrefs and writing its values back. Loading is event driven:
 * the list opened by LoadGame reports choices through PGS events that OnEnable subscribes to, a
 * loaded snapshot is applied only after the player confirms, and the app then asks to quit.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using CyreRa;
using I2.Loc;

public class SettingManager : MonoBehaviour {

	public Text langLabel;
	public GameObject langList;

	public GameObject langListContent;
	public GameObject langItem;

	public Toggle sounds;
	public Toggle music;
	public Toggle notifications;
	public Transform carList;

	/// <summary>
	/// Set to true by Show and to false by Close; nothing in this class reads it.
	/// </summary>
	[HideInInspector]public bool popupState;
	private Animator anim;
	/// <summary>
	/// Read from the "CurrentRecordName" key, which LoadSnapshotSucceeded writes after applying a
	/// snapshot.
	/// </summary>
	private string currentDataName;
	/// <summary>
	/// Written into every saved GameData; SetAllGameData refuses any snapshot whose version is
	/// lower than this value.
	/// </summary>
	private int dataVersion = 1; //ayni cihaz -icindeki veriyi yukleme ama google'dan yeniyse uygula

	private static SettingManager _ins;
	/// <summary>
	/// Looked up lazily with FindObjectOfType on first access and cached; it stays null if no
	/// SettingManager exists in the scene.
	/// </summary>
	public static SettingManager ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<SettingManager> ();
			}
			return _ins;
		}
	}

	/// <summary>
	/// Stored values are applied in Awake, so the toggles and label already hold them when Start
	/// hides the popup.
	/// </summary>
	void Awake () {
		InitSettings();
	}

	void Start () {
		anim = GetComponent<Animator> ();
		// The popup and canvas stay invisible until Show plays the open animation.
		GetChild.Object (gameObject, "Popup").SetActive(false);
		GetComponent<CanvasGroup> ().alpha = 0;
	}

	//Init Original Data
	private void InitSettings () {
		PopulateLanguages ();
		//systemlanguage
		string lang = "English";
		// Compares each available language name with the SystemLanguage enum name, so a device set
		// to SystemLanguage.German matches only a language listed exactly as "German".
		foreach (string name in I2.Loc.LocalizationManager.GetAllLanguages (true)) {
			if (name == UnityEngine.Application.systemLanguage.ToString ())
				lang = name;
		}
		// "-" marks that no language is stored, so the device-based choice is applied only on the
		// first run and later runs keep the player's pick.
		if (UserPrefs.GetString ("Language", "-") == "-") {
			UserPrefs.SetString ("Language", lang);
			I2.Loc.LocalizationManager.CurrentLanguage = lang;
		}
		langLabel.text = UserPrefs.GetString ("Language", "English");
		sounds.isOn = UserPrefs.GetBool ("Sounds", true);
		music.isOn = UserPrefs.GetBool ("Music", true);
		notifications.isOn = UserPrefs.GetBool ("Notifications", true);

		currentDataName = UserPrefs.GetString ("CurrentRecordName", string.Empty);
	} 

	/// <summary>
	/// Uses the same GetAllLanguages(true) list that OnLanguageChanged indexes, so dropdown option
	/// i stands for language i of that list.
	/// </summary>
	private void PopulateLanguages () {
		List<string> options = new List<string>();
		foreach (string name in I2.Loc.LocalizationManager.GetAllLanguages (true)) {
			options.Add (name);
		}
		Dropdown langList_dd = langList.GetComponent<Dropdown>();
		langList_dd.ClearOptions ();            
		langList_dd.AddOptions (options);
		int index = options.IndexOf (UserPrefs.GetString ("Language", "English"));
		langList_dd.value = index;
	}

	public void Show () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		popupState = true;
		anim.Play("PopupOpen");
	}

	public void Close () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		popupState = false;
		anim.Play("PopupClose");
	}

	/// <summary>
	/// The passed value is replaced by the toggle's state. Turning music on also forces Sounds on,
	/// and SoundsChanged must run before MusicChanged: with music previously off,
	/// SoundsChanged(true) sees music false and stops music, then MusicChanged(true) starts it
	/// because sounds is now true.
	/// </summary>
	public void MusiceOnChange(bool val) {
		val = music.isOn;
		if (val) {
			sounds.isOn = val;
			SoundManager.ins.SoundsChanged (val);
		}
		SoundManager.ins.MusicChanged (val);
		if (!val) {  // sadece kapatinca cal
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		}
	}

	/// <summary>
	/// Turning sounds off also forces music off. The click is played only after sounds are enabled,
	/// because PlayFromPool returns early while the sounds flag is false.
	/// </summary>
	public void SoundsOnChange(bool val) {
		val = sounds.isOn;
		if (!val)	{
			music.isOn = val;
			SoundManager.ins.MusicChanged (val);
		}
		SoundManager.ins.SoundsChanged (val);
		if (val)	{
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);  //sadece acinca cal
		}
	}

	/// <summary>
	/// Saves the flag, then either schedules or cancels every notification through MainManager.
	/// </summary>
	public void NotificationsOnChange(bool val) {
		val = notifications.isOn;
		UserPrefs.SetBool ("Notifications", val);
		if (val)	{
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.SetupAllNotifications();
		}
		else {
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
			MainManager.CancelAllNotifications();
		}
	}

	private void ShowLangList() {
	}
	
	public void HideLangList() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
	}

	public void BtnLanguageSelect() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		ShowLangList ();
	}

	/// <summary>
	/// index is the dropdown position, which maps into the same language list PopulateLanguages
	/// filled.
	/// </summary>
	public void OnLanguageChanged(int index) {
		List<string> options = I2.Loc.LocalizationManager.GetAllLanguages (true);
		string newLang = options [index];
		UserPrefs.SetString ("Language", newLang);
		I2.Loc.LocalizationManager.CurrentLanguage = UserPrefs.GetString ("Language", "English");
		langLabel.text = newLang;
		HideLangList ();

		//YENILE
		MenuManager.ins.LanguageChanged();

		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
	}

	/// <summary>
	/// When the player is not signed in, this only starts authentication, so the save must be
	/// requested again afterwards.
	/// </summary>
	public void SaveGame () {
		if (PlayCenter.IsSignedIn()) {
			GameData data = new GameData ();
			data.dataVersion = dataVersion;
			data.playerName = UserPrefs.GetString ("PlayerName", string.Empty);
			data.playerCoin = UserPrefs.GetInt ("PlayerCoin", 0);
			data.playerTicket = UserPrefs.GetInt ("PlayerTicket", 2);
			data.adsHide = UserPrefs.GetBool ("AdsHide", false);

			//Maps
			data.mapAvaiable = new bool[4];
			// Four slots, matching the four maps walked by the loop below.
			data.mapBestScore = new int[4];
			//Cars
			data.carAvaiable = new bool[carList.childCount];

			// Maps each free pack id to its collected flag.
			data.settings = new Dictionary<string, bool>();

			for (int i=0; i<OnlineSettings.ins.settings.freePacks.Count; i++) {
				data.settings.Add(OnlineSettings.ins.settings.freePacks[i].id, OnlineSettings.ins.settings.freePacks[i].collected);
			}

			//Maps
			int mapUnlockedCount = 0;
			for (int i=0; i<4; i++) {
				// Index 0 to 3 stands for City, Upstate, Military and Airport; only City counts as
				// available when no value is stored.
				string mapName = Maps.City.ToString();
				if (i==1) mapName = Maps.Upstate.ToString();
				else if (i==2) mapName = Maps.Military.ToString();
				else if (i==3) mapName = Maps.Airport.ToString();
				data.mapAvaiable[i] = UserPrefs.GetBool (mapName, (i==0 ? true : false));
				data.mapBestScore[i] = UserPrefs.GetInt (mapName + "BestScore", 0);
				if (data.mapAvaiable[i]) {
					mapUnlockedCount++;
				}
			}
			//Cars
			int carUnlockedCount = 0;
			for (int i=0; i<carList.childCount; i++) {
				string carName = carList.GetChild (i).name;
				// When no "_Avaiable" key exists, the default comes from the locked flag on the
				// CarController of the car entry's first child.
				bool carLocked = carList.GetChild (i).GetChild (0).GetComponent<CarController> ().locked;
				data.carAvaiable[i] = UserPrefs.GetBool(carName + "_Avaiable", !carLocked);
				if (data.carAvaiable[i]) {
					carUnlockedCount++;
				}
			}

			// fetch the data
			string dataToSave = Newtonsoft.Json.JsonConvert.SerializeObject(data);
			// Builds the summary shown in the snapshot list, e.g. "150 Coin, 2 Ticket, 3 Vehicle,
			// 1 Map" with each word translated.
			string desc = data.playerCoin + " " + I2.Loc.LocalizationManager.GetTranslation ("Coin") + ", " + data.playerTicket + " " + I2.Loc.LocalizationManager.GetTranslation ("Ticket") + ", " + carUnlockedCount + " " + I2.Loc.LocalizationManager.GetTranslation ("Vehicle") + ", " + mapUnlockedCount + " " + I2.Loc.LocalizationManager.GetTranslation ("Map");
			// convert to charArray from a string
			byte[] saveData = new byte[dataToSave.Length * 2];
			// Copies the string's UTF-16 chars raw at two bytes each, so a 100-char JSON gives 200
			// bytes; LoadSnapshotSucceeded reverses this by halving the byte count.
			Buffer.BlockCopy(dataToSave.ToCharArray(), 0, saveData, 0, saveData.Length);

			// and save it as a Saved Snapshot in your PlayServices account
			PGS.SaveSnapshot("File-" + Singleton<UnbiasedTimeManager.UnbiasedTime>.Instance.Now().Ticks + "-" + UnityEngine.Random.Range(1000,9999), true, saveData, desc);
			// Pressing OK on this message reopens the snapshot list through LoadGame.
			MessageBox.Show (LocalizationManager.GetTranslation ("GameSaved"), MessageBoxTypes.YesNo, AlertTypes.Info);
			MessageBox.messageOk += delegate {
				LoadGame ();
			};
		}
		else {
			PlayCenter.Authenticate();
		}
	}
	
	public void LoadGame () {
		if (PlayCenter.IsSignedIn()) {
			// The player's choice comes back through the PGS events bound in OnEnable, not as a
			// return value.
			PGS.ShowSnapshotList(10, MainManager.gameName + " " + I2.Loc.LocalizationManager.GetTranslation ("GameRecords"), true, true);
		}
		else {
			PlayCenter.Authenticate();
		}
	}

	private void SetAllGameData(string data) {
		try {
			GameData gameData = Newtonsoft.Json.JsonConvert.DeserializeObject<GameData>(data);
			if (gameData != null)  {
				// Only snapshots at or above the local dataVersion are applied; older ones get a
				// warning and change nothing.
				if (gameData.dataVersion >= dataVersion) {
					// Everything is wiped before the rewrite, so keys the snapshot does not carry,
					// such as Language, Sounds, Music, Notifications and score stats, end up
					// unset.
					UserPrefs.DeleteAll();
					UserPrefs.SetString ("PlayerName", gameData.playerName);
					UserPrefs.SetInt ("PlayerCoin", gameData.playerCoin);
					UserPrefs.SetInt ("PlayerTicket", gameData.playerTicket);
					UserPrefs.SetBool ("AdsHide", gameData.adsHide);

					bool collected;
					for (int i=0; i<OnlineSettings.ins.settings.freePacks.Count; i++) {
						// A pack flag is restored only when its id is both in the current online
						// settings and in the snapshot.
						if (gameData.settings != null && gameData.settings.TryGetValue(OnlineSettings.ins.settings.freePacks[i].id, out collected)) {
							UserPrefs.SetBool(OnlineSettings.ins.settings.freePacks[i].id, collected);
						}
					}
					//Maps
					for (int i=0; i<4; i++) {
						string mapName = Maps.City.ToString();
						if (i==1) mapName = Maps.Upstate.ToString();
						else if (i==2) mapName = Maps.Military.ToString();
						else if (i==3) mapName = Maps.Airport.ToString();
						// Length guards let a shorter array restore just its leading entries and
						// leave the rest unset.
						if (i < gameData.mapAvaiable.Length) {
							UserPrefs.SetBool(mapName, gameData.mapAvaiable[i]);
						}
						if (i < gameData.mapBestScore.Length) {
							UserPrefs.SetInt(mapName + "BestScore", gameData.mapBestScore[i]);
						}
					}
					//Cars
					for (int i=0; i<carList.childCount; i++) {
						string carName = carList.GetChild (i).name;
						if (i < gameData.carAvaiable.Length) {
							UserPrefs.SetBool(carName + "_Avaiable", gameData.carAvaiable[i]);
						}
					}
					// After half a second, ResetApplication tells the player and quits on OK, so
					// the next launch starts from the restored values.
					Invoke("ResetApplication", 0.5f);
				}
				else {
					MessageBox.Show (LocalizationManager.GetTranslation ("GameDataOldVersion") , MessageBoxTypes.OnlyOk, AlertTypes.Warning);
				}
			}
			else {
				MessageBox.Show (LocalizationManager.GetTranslation ("GameLoadFailed") , MessageBoxTypes.OnlyOk, AlertTypes.Warning);
			}
		}
		catch (Exception) {
			// Any exception raised while parsing or applying the data ends with the same failure
			// message.
			MessageBox.Show (LocalizationManager.GetTranslation ("GameLoadFailed") , MessageBoxTypes.OnlyOk, AlertTypes.Warning);
		}
	}

	private void ResetApplication () {
		MessageBox.Show (I2.Loc.LocalizationManager.GetTranslation ("GameLoaded") + "\n" + I2.Loc.LocalizationManager.GetTranslation ("ResetMessage") , MessageBoxTypes.OnlyOk, AlertTypes.Info);
		MessageBox.messageOk += delegate {
			UnityEngine.Application.Quit();
		};
	}

	private void LoadSnapshotSucceeded(PGS.Snapshot snapshot) {
		MessageBox.Show (LocalizationManager.GetTranslation ("Warning") + "\n" + LocalizationManager.GetTranslation ("LoadGameConfirm") , MessageBoxTypes.YesNo, AlertTypes.Warning);
		MessageBox.messageOk += delegate {
			// Each char takes two bytes, so a 200-byte payload yields 100 chars.
			char[] dataReceived = new char[snapshot.Data.Length / 2];
			Buffer.BlockCopy(snapshot.Data, 0, dataReceived, 0, snapshot.Data.Length);
			string json = new string(dataReceived);
			SetAllGameData(json);
			// This runs after SetAllGameData's DeleteAll, so the record name survives the wipe.
			UserPrefs.SetString ("CurrentRecordName", snapshot.Metadata.Name);
		};
	}

	private void LoadSnapshotFailed(string errorCode) {
		MessageBox.Show (LocalizationManager.GetTranslation ("GameLoadFailed") , MessageBoxTypes.OnlyOk, AlertTypes.Warning);
	}

	private void SnapshotListUserRequestedNewSnapshot() {
		SaveGame ();
	}

	private void SnapshotListUserSelectedSnapshot(PGS.SnapshotMetadata data) {
		// The result arrives later through LoadSnapshotSucceeded or LoadSnapshotFailed.
		PGS.LoadSnapshot(data.Name);
	}

	/// <summary>
	/// Handlers are attached only while the component is enabled, and OnDisable detaches the same
	/// four.
	/// </summary>
	private void OnEnable() {
		PGS.OnSnapshotListUserSelectedSnapshotEvent += SnapshotListUserSelectedSnapshot;
		PGS.OnSnapshotListUserRequestedNewSnapshotEvent += SnapshotListUserRequestedNewSnapshot;
		PGS.OnLoadSnapshotSucceededEvent += LoadSnapshotSucceeded;
		PGS.OnLoadSnapshotFailedEvent += LoadSnapshotFailed;
	}
	
	private void OnDisable() {
		PGS.OnSnapshotListUserSelectedSnapshotEvent -= SnapshotListUserSelectedSnapshot;
		PGS.OnSnapshotListUserRequestedNewSnapshotEvent -= SnapshotListUserRequestedNewSnapshot;
		PGS.OnLoadSnapshotSucceededEvent -= LoadSnapshotSucceeded;
		PGS.OnLoadSnapshotFailedEvent -= LoadSnapshotFailed;
	}
}
