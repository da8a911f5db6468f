/*
 * Shows a reward popup for a prize item. Coin and ticket prizes are added to the player's totals
 * at once, pick a win sound by size, and close after 3 seconds. A car prize is loaded from
 * Resources into the car-show pivot, unlocked, and stays open for the player. Close restores the
 * car-show object's earlier active state; BtnOk also closes the wheel, find and word popups and
 * opens the won car.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CyreRa;

public class PrizeBox : MonoBehaviour {

	public Text msgLabel;
	public GameObject btnPlay;

	public GameObject carShow;
	public Camera carShowCamera;

	[HideInInspector]
	public bool popupState = false;

	private Animator anim;
	private string currentCar;
	private bool carShowLastState;

	private static PrizeBox _ins;
	
	public static PrizeBox ins
	{
		get
		{
			if (!_ins)
				_ins = FindObjectOfType<PrizeBox>();
			return _ins;
		}
	}

	void Start () {
		anim = GetComponent<Animator>();
		DontDestroyOnLoad(carShow);
	}

	public void Show (PrizeItem item) {
		// Saved so Close can return the car-show object to its state from before this popup.
		carShowLastState = carShow.activeSelf;
		currentCar = string.Empty;
		if(item.prizeType == PrizeTypes.Coin){
			msgLabel.gameObject.SetActive(true);
			msgLabel.text = "+" + item.prize + "<color=#FED518>©</color>";
			carShowCamera.depth = 2;
			carShow.SetActive(false);
			btnPlay.SetActive(false);
			MainManager.playerCoin += item.prize;
			// 701 or more plays the mega sound, 401 to 700 the big one, anything lower the normal
			// one; 500 coins plays the big sound.
			if(item.prize > 700)
				SoundManager.ins.PlayFromPool(AudioType.WIN_MEGA);
			else if(item.prize > 400)
				SoundManager.ins.PlayFromPool(AudioType.WIN_BIG);
			else
				SoundManager.ins.PlayFromPool(AudioType.WIN_NORMAL);

			// Auto-close after 3 seconds; Close cancels it if the player closes first.
			Invoke("Close", 3);

			Analytics.Instance.LogEvent("Ödül", "Coin", item.prize.ToString());
		}else if(item.prizeType == PrizeTypes.Ticket){
			msgLabel.gameObject.SetActive(true);
			msgLabel.text = item.prize + "<color=#5bac2f>®</color>";
			carShowCamera.depth = 2;
			carShow.SetActive(false);
			btnPlay.SetActive(false);
			MainManager.playerTicket += item.prize;
			// Three or more tickets play the mega sound, exactly 2 the big one, otherwise the
			// normal one.
			if(item.prize > 2)
				SoundManager.ins.PlayFromPool(AudioType.WIN_MEGA);
			else if(item.prize > 1)
				SoundManager.ins.PlayFromPool(AudioType.WIN_BIG);
			else
				SoundManager.ins.PlayFromPool(AudioType.WIN_NORMAL);

			Invoke("Close", 3);

			Analytics.Instance.LogEvent("Ödül", "Bilet", item.prize.ToString());
		}else{
			btnPlay.SetActive(true);
			carShow.SetActive(true);
			carShowCamera.depth = 4;


			Transform pivot = GetChild.Object(carShow, "CarPivot").transform;
			
			// Clears models left from an earlier car prize before the new one is placed.
			for (int i = 0; i < pivot.childCount; i++) {
				Destroy(pivot.GetChild(i).gameObject);
			}
			
			GameObject car = Instantiate(Resources.Load("Cars/" + item.car)) as GameObject;
			
			car.transform.parent = GetChild.Object(carShow, "CarPivot").transform;
			car.transform.localPosition = Vector3.zero;
			car.transform.localRotation = Quaternion.identity;
			car.transform.localScale = Vector3.one;

			car.GetComponent<CarController>().UnlockCar();

			msgLabel.gameObject.SetActive(false);
			currentCar = item.car;
			SoundManager.ins.PlayFromPool(AudioType.WIN_CAR);

			Analytics.Instance.LogEvent("Ödül", "Araba", item.car);
		}

		popupState = true;
		anim.Play("PopupOpen");
	}

	public void Close () {
		CancelInvoke();
		// The popupState check makes a second Close, such as the timed one after a manual close,
		// do nothing.
		if(popupState){
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
			carShow.SetActive(carShowLastState);
			carShowCamera.depth = 2;
			popupState = false;
			anim.Play("PopupClose");
			MenuManager.ins.RefreshCoin();
		}
	}

	public void BtnOk(){
		Close();
		// currentCar stays empty for coin and ticket prizes, so only car prizes lead to the car
		// screen.
		if(currentCar != string.Empty){
			if(WheelManager.ins.popupState)
				WheelManager.ins.Close();
			if(FindManager.ins.popupState)
				FindManager.ins.Close();
			if(WordManager.ins.popupState)
				WordManager.ins.Close();
			MenuManager.ins.GotoCar(currentCar);
		}
	}

}
