/*
 * Builds and runs the missions popup. PopulateMissions rebuilds the scroll list with one row per
 * mission from MissionsManager, and sets each row's buttons, check icon and title width from the
 * player's level and the mission's finished and collected flags. Each row's buttons call back with
 * that row and its mission id. A normal collect pays the prize at once. Watch-and-earn stores the
 * id and row, starts a rewarded video, and pays double later in CollectSelectedMissionX2. Show
 * repopulates before opening, and Update keeps grid cells as wide as the scroll viewport.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CyreRa;

public class MissionsUIController : MonoBehaviour {

	private Animator	anim;
	public GameObject	scrollContent;
	public Sprite		spriteGrayButtonDisabled;
	public Sprite		spriteGrayButton;
	public Sprite		spriteYellowButton;
	public Texture		scrollTexture;
	/// <summary>
	/// Time.time of the last grid resize; Update compares against it so resizing runs at most about
	/// every 0.2 seconds.
	/// </summary>
	private float		last_time;
	public GameObject	missionsPanelItem;

	[HideInInspector]
	public bool popupState = false;

	/// <summary>
	/// Mission id stored while a rewarded video plays; 0 means no double reward is pending, and
	/// CollectSelectedMissionX2 resets it to 0 after paying.
	/// </summary>
	public int		currentX2MissionId = 0;
	public GameObject currentX2MissionItem;

	private static MissionsUIController _ins;

	/// <summary>
	/// Caches the first MissionsUIController found in the scene; once that object is destroyed,
	/// Unity's null check fails and the next access searches again.
	/// </summary>
	public static MissionsUIController ins {
		get {
			if (!_ins)
				_ins = FindObjectOfType<MissionsUIController> ();
			return _ins;
		}
	}

	void Update () {

		if(Time.time - last_time > .2f){
			ResizeScrollWidth();
			last_time = Time.time;
		}


	}

	void ResizeScrollWidth(){
		RectTransform t = scrollContent.transform.parent.GetComponent<RectTransform> ();
		// Cell width is the parent rect width minus 20, height fixed at 75.1, so a 720-wide
		// viewport gives 700 x 75.1 cells.
		scrollContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2((t.rect.width) - 20, 75.1f);
	}

	void Start () {
		anim = GetComponent<Animator>();
		ResizeScrollWidth ();
	}

	//----------------------------------------------------------------------------------------------------
	public void PopulateMissions(){
		Debug.Log ("PopulateMissions1");
		// Old rows are removed so each call rebuilds the list from the current mission data.
		ClearScrollViewContent ();
		Debug.Log ("PopulateMissions2");
		MissionsManager.Mission[] missions = MissionsManager.instance.missions;
		Debug.Log ("PopulateMissions3");
		for(int i=0; i<missions.Length; i++){

			GameObject missionItem = Instantiate (missionsPanelItem);

			//Title
			missionItem.transform.Find ("title").GetComponent<Text> ().text = missions [i].title;

			//Coin Text
			missionItem.transform.Find("AreaRight/awardPanel/amount").GetComponent<Text>().text = missions[i].prizeValue.ToString();

			//Button Event
			int missionId = missions [i].id;

			// missionItem and missionId are declared inside the loop, so each listener captures
			// its own row and id rather than values from a later iteration.
			Button watchAndEarnButton = GetChild.FindButton (missionItem, "AreaRight", "buttonWatchAndEarn");
			watchAndEarnButton.onClick.AddListener(() => { buttonMissionsWatchAndEarnClicked(missionItem, missionId); });

			Button collectButton = GetChild.FindButton (missionItem, "AreaRight", "buttonCollect");
			collectButton.onClick.AddListener(() => { buttonMissionsCollectClicked(missionItem, missionId); });

			//Buton and Prize Visibility
			GameObject pnlCheck = GetChild.Object (missionItem, "AreaRight", "iconCheck");
			GameObject pnlAward = GetChild.Object (missionItem, "AreaRight", "awardPanel");
			Text txtTitle = GetChild.FindLabel (missionItem, "title");



			// Unlocked missions have three states: collected shows only the check with a 460-wide
			// title, finished but uncollected shows both buttons with a 300-wide title, and
			// unfinished hides everything with a 570-wide title.
			if (missions [i].level <= MainManager.playerLevel) {
				if (missions [i].isFinished) {
					if (missions [i].isCollected) {
						pnlCheck.SetActive (true);
						collectButton.gameObject.SetActive (false);
						watchAndEarnButton.gameObject.SetActive (false);
						txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 460);
					} else {
						pnlCheck.SetActive (false);
						collectButton.gameObject.SetActive (true);
						watchAndEarnButton.gameObject.SetActive (true);
						txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300);
					}
				} else {
					pnlCheck.SetActive (false);
					collectButton.gameObject.SetActive (false);
					watchAndEarnButton.gameObject.SetActive (false);
					txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 570);
				}
			}

			if (missions [i].level > MainManager.playerLevel) {
				// Locked missions replace the title with the localized "UnlockAtLevel" text,
				// swapping %1 for the required level (level 5 gives "5"), and hide the whole right
				// area so no button is reachable.
				txtTitle.text = I2.Loc.LocalizationManager.GetTranslation ("UnlockAtLevel").Replace ("%1", missions [i].level.ToString());
				txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 660);
				txtTitle.alignment = TextAnchor.MiddleCenter;
				GetChild.Object (missionItem, "AreaRight").SetActive(false);
			}


			//States
			ScrollRawImage selectedBg = missionItem.transform.Find("selectedItemBg").GetComponent<ScrollRawImage>();
			// Only missions at exactly the player's current level that are not yet finished get
			// the highlighted background.
			if(MainManager.playerLevel == missions[i].level && !missions[i].isFinished){
				selectedBg.gameObject.SetActive(true);
			}else{
				selectedBg.gameObject.SetActive(false);
			}


			Transform txtNumber = missionItem.transform.Find("iconAreaLeft/number");
			txtNumber.GetComponent<Text>().text = missions[i].id.ToString();

			// Setting transform.parent keeps world position and scale, so local position and scale
			// are reset afterwards to let the grid layout place the row.
			missionItem.transform.parent = scrollContent.transform;
			missionItem.transform.localPosition = Vector3.zero;
			missionItem.transform.localScale = new Vector3(1,1,1);
			
		}
	}



	//----------------------------------------------------------------------------------------------------
	public void ClearScrollViewContent(){

		// Destroys every row under the scroll content.
		foreach(Transform child in scrollContent.transform){
			Destroy(child.gameObject);
		}

	}

	//----------------------------------------------------------------------------------------------------
	public void buttonCloseClicked(){
		Close ();
	}

	//----------------------------------------------------------------------------------------------------
	public void buttonMissionsWatchAndEarnClicked(GameObject missionObj, int missionId){

		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);

		// Nothing is paid here; the row and id are kept and the watch-earn type is set before the
		// video starts, and the payout happens only in CollectSelectedMissionX2.
		currentX2MissionId = missionId;
		currentX2MissionItem = missionObj;
		MenuManager.ins.currentWatchEarnType = WatchAndEarnTypes.MissionsEarnX2;
		Mediation.Instance.ShowRewardBasedVideo ();
		Debug.Log ("WatchAndEarnMainMenuGameOever");
	}

	public void CollectSelectedMissionX2(){

		// A zero id means no pending watch-and-earn, so the call is ignored.
		if (currentX2MissionId == 0)
			return;


		MissionsManager.Mission mission = MissionsManager.instance.GetMissionById (currentX2MissionId);

		int prizeVal = mission.prizeValue;
		// Pays twice the prize, so a 150-coin mission adds 300 coins.
		MainManager.playerCoin += prizeVal*2;

		MenuManager.ins.RefreshCoin ();

		mission.isCollected = true;
		Text txtTitle = GetChild.FindLabel (currentX2MissionItem, "title");
		txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 460);
		currentX2MissionItem.transform.Find ("title").gameObject.SetActive (true);

		// The row is switched to the same collected look that PopulateMissions gives collected
		// missions: check shown, both buttons hidden, title 460 wide.
		currentX2MissionItem.transform.Find ("AreaRight/iconCheck").gameObject.SetActive (true);
		currentX2MissionItem.transform.Find ("AreaRight/buttonCollect").gameObject.SetActive (false);
		currentX2MissionItem.transform.Find ("AreaRight/buttonWatchAndEarn").gameObject.SetActive (false);


		MenuManager.ins.UpdateMissionsNotificationsCount ();	

		Analytics.Instance.LogEvent ("Missions", "CollectedX2", currentX2MissionId.ToString ());

		// The pending state is cleared before the message box, so a repeated call returns at the
		// zero-id check instead of paying again.
		currentX2MissionId = 0;
		currentX2MissionItem = null;

		// {0:n0} formats the doubled amount with group separators for the current culture,
		// followed by a colored coin symbol.
		MessageBox.Show (I2.Loc.LocalizationManager.GetTranslation ("collected").Replace ("%1", string.Format ("{0:n0}<color=#FED518>©</color>", prizeVal*2)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);

	}

	//----------------------------------------------------------------------------------------------------
	public void buttonMissionsCollectClicked(GameObject missionObj, int missionId){

		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);

		// Single-payout path: adds prizeValue once and applies the same collected look to the
		// clicked row, without touching the pending double-reward fields.
		MissionsManager.Mission mission = MissionsManager.instance.GetMissionById (missionId);

		int prizeVal = mission.prizeValue;
		MainManager.playerCoin += prizeVal;

		MenuManager.ins.RefreshCoin ();

		mission.isCollected = true;
		
		Text txtTitle = GetChild.FindLabel (missionObj, "title");
		txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 460);
		missionObj.transform.Find ("title").gameObject.SetActive (true);
		
		missionObj.transform.Find ("AreaRight/iconCheck").gameObject.SetActive (true);
		missionObj.transform.Find ("AreaRight/buttonCollect").gameObject.SetActive (false);
		missionObj.transform.Find ("AreaRight/buttonWatchAndEarn").gameObject.SetActive (false);


		MenuManager.ins.UpdateMissionsNotificationsCount ();	

		Analytics.Instance.LogEvent ("Missions", "Collected", missionId.ToString ());

		MessageBox.Show (I2.Loc.LocalizationManager.GetTranslation ("collected").Replace ("%1", string.Format ("{0:n0}<color=#FED518>©</color>", prizeVal)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
	}

	//----------------------------------------------------------------------------------------------------
	public void Show(){
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		// The list is rebuilt on every open, so rows reflect progress made since the last time the
		// popup was shown.
		PopulateMissions();
		anim.Play("PopupOpen");
		popupState = true;
		// Calls a method named Timer at once and then every second; Close stops it with
		// CancelInvoke.
		InvokeRepeating ("Timer", 0f, 1f);
	}

	//----------------------------------------------------------------------------------------------------
	public void Close(){
		SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
		anim.Play("PopupClose");
		// CancelInvoke with no arguments cancels every pending Invoke on this component.
		CancelInvoke();
		popupState = false;
	}
}
