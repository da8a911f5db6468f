/*
 * Manages a seven-day login reward popup. Dates are stored as short-date strings in UserPrefs and
 * compared with UnbiasedTime's current date. CalculateBonus decides whether a claim is open today,
 * restarts the streak when the stored claim date has passed, and derives the day within the week.
 * SetDays fills the seven day panels from that state, and Timer refreshes their countdowns every
 * second while the popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class DailyBonus : MonoBehaviour {
	public GameObject[] dayObjects;
	public Transform rewardBtn;
	public GameObject footerIcon;
	public Sprite[] ticketSprites;

	/// <summary>
	/// Rewards per streak day, indexed by day minus one. Days past the seventh use the last entry
	/// through the clamp, so day 9 gets 700 coins and 3 tickets.
	/// </summary>
	int[] coins = { 0, 150, 200, 250, 300, 350, 700 };
	int[] tickets = { 1, 1, 1, 2, 2, 2, 3 };

	[HideInInspector]
	public bool popupState;

	int nextBonusDay;
	int lastBonusDay;

	int weekDay;
	float timer;
	bool canClaim;

	Animator anim;

	static DailyBonus _ins;
	public static DailyBonus ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<DailyBonus>();
			}
			return _ins;
		}
	}

	public System.DateTime lastBonusDate {
		get {
			// The first read stores today's date, so later reads always find a value.
			string bonus = UserPrefs.GetString("LastBonusDate", "-");
			if (bonus.Equals ("-")) {
				bonus = UnbiasedTimeManager.UnbiasedTime.Instance.Now().ToShortDateString();
				UserPrefs.SetString ("LastBonusDate", bonus);
			}
			return System.DateTime.Parse (bonus);
		}
		set {
			UserPrefs.SetString ("LastBonusDate", value.ToShortDateString ());
		}
	}

	public System.DateTime nextBonusDate {
		get {
			string bonus = UserPrefs.GetString("NextBonusDate", "-");
			if (bonus.Equals ("-")) {
				// The first read defaults to tomorrow, so on first launch CalculateBonus finds no
				// claim open.
				bonus = UnbiasedTimeManager.UnbiasedTime.Instance.Now().AddDays(1).ToShortDateString ();
				UserPrefs.SetString ("NextBonusDate", bonus);
			}
			return System.DateTime.Parse(bonus);
		}
		set {
			UserPrefs.SetString ("NextBonusDate", value.ToShortDateString ());
		}
	}

	void Start () {
		anim = GetComponent<Animator> ();
		CalculateBonus ();
		if (canClaim) {
			Invoke ("Show", 1f);
		}
		MainManager.SetupAllNotifications ();
	}

	public void RefreshMoneys () {
		MenuManager.ins.RefreshCoin ();
	}

	public void BtnReward () {
		CalculateBonus ();
		if (canClaim) {
			lastBonusDay = nextBonusDay;
			UserPrefs.SetInt("LastBonusDay", lastBonusDay);
			// Uses Date so the next claim opens at midnight tomorrow rather than 24 hours from
			// now.
			this.nextBonusDate = UnbiasedTimeManager.UnbiasedTime.Instance.Now().Date.AddDays (1);
			MainManager.playerTicket += tickets [Mathf.Clamp (nextBonusDay - 1, 0, tickets.Length - 1)];
			MainManager.playerCoin += coins [Mathf.Clamp (nextBonusDay - 1, 0, coins.Length - 1)];

			SoundManager.ins.PlayFromPool (AudioType.UI_SUPRISE);

			RefreshMoneys ();
			SetDays ();
			MainManager.SetupAllNotifications ();
			Invoke ("Close", 3f);
		}
	}

	void CalculateBonus () {
		lastBonusDay = UserPrefs.GetInt("LastBonusDay", 0);
		// There are three cases: today is the claim date (claim open); today is earlier (wait); or
		// today is later, meaning a day was missed, so the streak restarts at day 1 with the claim
		// open today.
		if (UnbiasedTimeManager.UnbiasedTime.Instance.Now().Date == nextBonusDate.Date) {
			canClaim = true;
		} else if (UnbiasedTimeManager.UnbiasedTime.Instance.Now().Date < nextBonusDate.Date) {
			canClaim = false;
		} else if (UnbiasedTimeManager.UnbiasedTime.Instance.Now().Date > nextBonusDate.Date) {
			nextBonusDate = UnbiasedTimeManager.UnbiasedTime.Instance.Now().Date;
			lastBonusDay = 0;
			canClaim = true;

			UserPrefs.SetInt("LastBonusDay", lastBonusDay);
		}

		// weekDay maps the streak day onto 1 to 7; for example, day 7 gives 7 and day 8 gives 1.
		nextBonusDay = lastBonusDay + 1;
		weekDay = nextBonusDay % 7;
		if (weekDay == 0) {
			weekDay = 7;
		}

		ColorBlock cb = footerIcon.GetComponent<Button> ().colors;
		if (canClaim) {
			cb.normalColor = Colors.gameOrange;
		} else {
			cb.normalColor = Colors.white;
		}
		footerIcon.GetComponent<Button> ().colors = cb;
	}

	void Timer () {
		if (popupState) {
			for (int i = 0; i < 7; i++) {
				if (i >= weekDay - 1) {
					// Panel i is i - weekDay + 1 days after the claim date. Hours include whole
					// days, so a 30-hour wait shows 30:00:00.
					System.DateTime nextDay = nextBonusDate.Date.AddDays (i - weekDay + 1);
					System.TimeSpan ts = nextDay - UnbiasedTimeManager.UnbiasedTime.Instance.Now();

					dayObjects [i].transform.Find ("PanelBottom/Timer").GetComponent <Text> ().text = string.Format ("{0:00}:{1:00}:{2:00}", ts.Hours + (ts.Days * 24), ts.Minutes, ts.Seconds);
				}
			}
		}
	}

	void SetDays () {
		CalculateBonus ();
		string yazi;

		// First streak day of the current week. For example, nextBonusDay 10 gives (9 - 2) + 1 =
		// 8, so the panels show days 8 to 14.
		int dayCount = ((nextBonusDay - 1) - ((nextBonusDay - 1) % 7)) + 1;

		int ticketCount = 0;
		int coinCount = 0;

		for (int day = 0; day < 7; day++) {
			dayObjects [day].transform.Find ("PanelTop/Title").GetComponent<Text> ().text = LocalizationManager.GetTranslation ("Day").Replace ("%1", (dayCount + day).ToString ());
			dayObjects [day].transform.Find ("PanelTop/Selected").gameObject.SetActive (false);
			dayObjects [day].transform.Find ("PanelBottom/Collected").gameObject.SetActive (false);

			rewardBtn.gameObject.SetActive (canClaim);

			if (day == weekDay - 1) { // bugünkü gün ise
				dayObjects [day].transform.Find ("PanelTop/Selected").gameObject.SetActive (true);
				rewardBtn.localPosition = dayObjects [day].transform.localPosition;
			} else { // bugünkü gün değilse
				dayObjects [day].transform.Find ("PanelBottom/Timer").gameObject.SetActive (true);
			}

			if (day < weekDay - 1) {
				dayObjects [day].transform.Find ("PanelBottom/Timer").GetComponent <Text> ().text = LocalizationManager.GetTranslation ("Done");
				dayObjects [day].transform.Find ("PanelBottom/Collected").gameObject.SetActive (true);
				dayObjects [day].transform.Find ("PanelBottom/Timer").gameObject.SetActive (false);
			} else {
				dayObjects [day].transform.Find ("PanelBottom/Timer").GetComponent <Text> ().text = "00:00:00";
			}

			// Uses each panel's own streak day, so all panels from day 7 on show the last reward
			// through the clamp.
			ticketCount = tickets [Mathf.Clamp (dayCount + day - 1, 0, tickets.Length - 1)];
			coinCount = coins [Mathf.Clamp (dayCount + day - 1, 0, coins.Length - 1)];

			if (ticketCount > 0) {
				yazi = string.Format ("{0:n0}", ticketCount);
				dayObjects [day].transform.Find ("PanelTop/TicketCount").GetComponent <Text> ().text = yazi;
			} else {
				dayObjects [day].transform.Find ("PanelTop/TicketCount").GetComponent <Text> ().text = string.Empty;
			}

			if (coinCount > 0) {
				yazi = string.Format ("{0:n0}", coinCount);
				dayObjects [day].transform.Find ("PanelTop/CoinCount").GetComponent <Text> ().text = yazi;
			} else {
				dayObjects [day].transform.Find ("PanelTop/CoinCount").GetComponent <Text> ().text = string.Empty;
			}
		}
		Timer ();
	}

	public void Show () {
		SetDays ();
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		anim.Play ("PopupOpen");
		popupState = true;
		// Repeats every second until Close calls CancelInvoke, which also cancels any other
		// pending invokes on this component.
		InvokeRepeating ("Timer", 0f, 1.0f);
	}

	public void Close () {
		SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
		anim.Play ("PopupClose");
		CancelInvoke ();
		popupState = false;
	}
}
