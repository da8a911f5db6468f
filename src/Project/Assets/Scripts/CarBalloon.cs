/*
 * Displays a score value above the player's car on the GUI camera. The first time the running
 * score plus a new value beats the map's best, daily or average score, it adds the matching
 * milestone title. Show fills the labels and starts tracking, LateUpdate follows the car, and Hide
 * parks the balloon and stops tracking; Reset clears the milestone flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarBalloon : MonoBehaviour {
	public Camera worldCam;
	public Camera guiCam;
	public Text valueLabel;
	public Text titleLabel;
	[HideInInspector]
	public Transform targetPoint;
	[HideInInspector]
	public bool bestScore;
	[HideInInspector]
	public bool dailyScore;
	[HideInInspector]
	public bool averageScore;
	[HideInInspector]
	public bool state;
	Transform thisTransform;
	static CarBalloon _ins;
	
	public static CarBalloon ins
	{
		get {
			if (_ins == null)
				_ins = FindObjectOfType(typeof(CarBalloon)) as CarBalloon;
			return _ins;
		}
	}
	
	void Start () {
		thisTransform = transform;
		Reset();
		Hide();
	}
	
	public void Show(int value) {
		// Stops an earlier Show's pending Hide from hiding this newer value.
		CancelInvoke("Hide");
		worldCam = Camera.main;
		targetPoint = CarController.ins.carTransform;
		valueLabel.text = value.ToString();
		state = true;
		
		// Checked best, then daily, then average, each only once until Reset; a stored score of
		// zero skips its check. Example: best 100, Security.score 90, value 20 gives 110 > 100, so
		// BestScore shows.
		if (StatsManager.ins.GetHighScore(MainManager.currentMap) > 0 && Security.score + value > StatsManager.ins.GetHighScore(MainManager.currentMap) && !bestScore) {
			titleLabel.text = I2.Loc.LocalizationManager.GetTranslation("BestScore");
			titleLabel.color = new Color(0.996f, 0.835f, 0.094f);
			bestScore = true;
		} else  if (StatsManager.ins.GetDailyScore(MainManager.currentMap) > 0 && Security.score + value > StatsManager.ins.GetDailyScore(MainManager.currentMap) && !dailyScore) {
			titleLabel.text = I2.Loc.LocalizationManager.GetTranslation("TodayBestScore");
			titleLabel.color = new Color(0.094f, 0.957f, 0.996f);
			dailyScore = true;
		} else  if (StatsManager.ins.GetAverageScore(MainManager.currentMap) > 0 && Security.score + value > StatsManager.ins.GetAverageScore(MainManager.currentMap) && !averageScore) {
			titleLabel.text = I2.Loc.LocalizationManager.GetTranslation("AvarageScore");
			titleLabel.color = new Color(0.384f, 0.898f, 0.302f);
			averageScore = true;
		} else {
			titleLabel.text = string.Empty;
			Invoke("Hide", 1f);
		}
	}
	
	public void Hide() {
		thisTransform.localPosition = new Vector3(0f, 1500f, 0f);
		titleLabel.text = string.Empty;
		state = false;
	}
	
	public void Reset () {
		bestScore = false;
		dailyScore = false;
		averageScore = false;
	}
	
	void LateUpdate () {
		if (state){
			if (targetPoint == null) {
				Hide();
				return;
			}
			
			Vector3 pos = targetPoint.position;
			pos.y += 2;
			// Projects a point two units above the car through the world camera's viewport into
			// the GUI camera's space, keeping the balloon's own z.
			Vector3 screenPosition = worldCam.WorldToViewportPoint(pos);
			Vector3 position = guiCam.ViewportToWorldPoint(screenPosition);
			position.z = thisTransform.position.z;
			thisTransform.position = position;
		}
	}
}
