/*
 * Keeps per-map score statistics in UserPrefs and shows them in a popup. SetScore records each
 * finished game into a rolling history, best, daily score, play count and running average, and
 * reports it to the platform's leaderboards and achievements. Show and the arrow buttons pick a
 * map and call Init, which reads those keys back and scales each history bar against the highest
 * stored score. Keys are built from the Maps value's name, so the map + "..." writes and the
 * currentMap.ToString() reads address the same entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;

public class StatsManager : MonoBehaviour {
	public Slider[] bars;
	public Text[] scores;
	public Text mapName;
	public Text bestScore;
	public Text dailyScore;
	public Text totalPlay;

	[HideInInspector]public bool popupState;
	private Animator anim;
	/// <summary>
	/// The map whose stats are shown; Show sets it from MainManager.currentMap and the arrow
	/// buttons cycle it.
	/// </summary>
	private Maps currentMap;

	private static StatsManager _ins;
	public static StatsManager ins {
		get {
			if(_ins == null) {
				_ins = FindObjectOfType<StatsManager>();
			}
			return _ins;
		}
	}

	void Start () {
		anim = GetComponent<Animator>();
		Init();
	}

	private void Init () {
		//for maximize graph
		int maxValue = 0;
		for (int i=0; i<bars.Length; i++) {
			// Unset slots read as -1 so they never raise the maximum.
			int score = UserPrefs.GetInt(currentMap.ToString() + "ScoreStats_" + i, -1);
			if (score > maxValue)
				maxValue = score;
		}
		for (int i=0; i<bars.Length; i++) {
			int score = UserPrefs.GetInt(currentMap.ToString() + "ScoreStats_" + i, 0);
			// Each bar is its score divided by the maximum, e.g. scores 3, 6 and 12 give 0.25, 0.5
			// and 1. When no score is above 0, every bar is 0, so the division by a zero maximum
			// is never reached.
			float val = score > 0 ? (float)score/maxValue : 0;
			bars[i].value = val;
			scores[i].text = score.ToString ();
		} 
		totalPlay.text = UserPrefs.GetInt(currentMap.ToString() + "TotalPlay", 0).ToString ();
		bestScore.text = UserPrefs.GetInt(currentMap.ToString() + "BestScore", 0).ToString();
		dailyScore.text = GetDailyScore(currentMap).ToString();
		mapName.text = LocalizationManager.GetTranslation(currentMap.ToString());
	}

	public void SetScore (Maps map, int score) {
		//old scores
		for (int i=1; i<bars.Length; i++) {
			// Shifts the history one slot down, dropping slot 0, so the last slot always holds the
			// newest game.
			UserPrefs.SetInt(map + "ScoreStats_" + (i-1), UserPrefs.GetInt(map + "ScoreStats_" + i, 0));
		}
		//new score
		UserPrefs.SetInt(map + "ScoreStats_" + (bars.Length-1), score);
		//best score
		if (score > UserPrefs.GetInt(map + "BestScore", 0)) {
			UserPrefs.SetInt(map + "BestScore", score);
		}
		//daily score
		if (UserPrefs.GetString("Today", string.Empty) == System.DateTime.Today.ToString()) {
			// On the same calendar day, the daily score only rises.
			if (score > UserPrefs.GetInt(map + "DailyScore", 0)) {
				UserPrefs.SetInt(map + "DailyScore", score);
			}
		}
		else {
			// A new day starts from this game's score and stamps today's date in the shared
			// "Today" key.
			UserPrefs.SetInt(map + "DailyScore", score);
			UserPrefs.SetString("Today", DateTime.Today.ToString());
		}
		//play count
		int playcount = UserPrefs.GetInt(map + "TotalPlay", 0) + 1;
		// The count includes this game and is the divisor for the average below.
		UserPrefs.SetInt(map + "TotalPlay", playcount);
		//average score
		int averageScore = UserPrefs.GetInt(map + "AverageScore", 0);
		int newAverageScore = 0;
		if (score >= 0) {
			// Integer running mean: an average of 10 over 3 games plus a score of 15 gives (30 +
			// 15) / 4 = 11, with the fraction dropped. A negative score stores 0.
			newAverageScore = (averageScore * (playcount - 1) + score) / playcount;
		}
		UserPrefs.SetInt(map + "AverageScore", newAverageScore);

		// Farm matches no branch and submits no leaderboard score.
		if (map == Maps.City) {
			PlayCenter.SubmitScore("LEADERBOARD_CITY_ID", score);
		}
		else if (map == Maps.Upstate) {
			PlayCenter.SubmitScore("LEADERBOARD_UPSTATE_ID", score);
		}
		else if (map == Maps.Military) {
			PlayCenter.SubmitScore("LEADERBOARD_MILITARY_ID", score);
		}
		else if (map == Maps.Airport) {
			PlayCenter.SubmitScore("LEADERBOARD_AIRPORT_ID", score);
		}

		// Thresholds are checked one by one, so a score of 42 unlocks all three achievements.
		if (score >= 7) {
			PlayCenter.UnlockAchievement("ACHIEVEMENT_SCORE_7_ID");
		}
		if (score >= 21) {
			PlayCenter.UnlockAchievement("ACHIEVEMENT_SCORE_21_ID");
		}
		if (score >= 42) {
			PlayCenter.UnlockAchievement("ACHIEVEMENT_SCORE_42_ID");
		}
	}

	public int GetHighScore (Maps map) {
		return UserPrefs.GetInt(map + "BestScore", 0);
	}

	/// <summary>
	/// Returns the stored daily score only while "Today" still matches the current date, otherwise
	/// 0.
	/// </summary>
	public int GetDailyScore (Maps map) {
		//daily score
		if (UserPrefs.GetString("Today", string.Empty) == System.DateTime.Today.ToString()) {
			return UserPrefs.GetInt(map + "DailyScore", 0);
		}
		return 0;
	}

	public int GetAverageScore (Maps map) {
		return UserPrefs.GetInt(map + "AverageScore", 0);
	}

	public void Show () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		// The popup opens on the map currently chosen in MainManager.
		currentMap = MainManager.currentMap;
		Init ();
		popupState = true;
		anim.Play ("PopupOpen");
	}
	
	public void Close () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		popupState = false;
		anim.Play("PopupClose");
	}

	/// <summary>
	/// Cycles backwards through Farm, Airport, Military, Upstate and City; any other value moves to
	/// Farm.
	/// </summary>
	public void BtnLeft () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		if (currentMap == Maps.Farm) {
			currentMap = Maps.Airport;
		}
		else if (currentMap == Maps.Airport) {
			currentMap = Maps.Military;
		}
		else if (currentMap == Maps.Military) {
			currentMap = Maps.Upstate;
		}
		else if (currentMap == Maps.Upstate) {
			currentMap = Maps.City;
		}
		else {
			currentMap = Maps.Farm;
		}
		Init ();
	}

	/// <summary>
	/// Cycles forwards through City, Upstate, Military, Airport and Farm; any other value moves to
	/// City.
	/// </summary>
	public void BtnRight () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		if (currentMap == Maps.City) {
			currentMap = Maps.Upstate;
		}
		else if (currentMap == Maps.Upstate) {
			currentMap = Maps.Military;
		}
		else if (currentMap == Maps.Military) {
			currentMap = Maps.Airport;
		}
		else if (currentMap == Maps.Airport) {
			currentMap = Maps.Farm;
		}
		else {
			currentMap = Maps.City;
		}
		Init ();
	}
}
