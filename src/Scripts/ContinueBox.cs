/*
 * Runs the continue popup with a 3-second countdown. Each continue costs 2^(continueCount+1)
 * tickets. Yes pays and reloads the scene. Without enough tickets, a message box offers the store,
 * which checks again when it closes. If the countdown ends or No is pressed, the count resets and
 * MenuManager.GameOver runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueBox : MonoBehaviour {
	public Text ticketLabel;
	public Image timerSlider;

	[HideInInspector] public bool popupState;
	
	Animator anim;
	int continueCount;
	int ticketCount;
	
	bool timer;
	float timeLeft;
	
	void Start() {
		anim = GetComponent<Animator>();
		
		GetChild.Object(gameObject,"Popup").SetActive(false);
		GetComponent<CanvasGroup>().alpha = 0;
	}
	
	void CalculateTicket() {
		// Example: continueCount 0 costs 2 tickets, 1 costs 4, 2 costs 8.
		ticketCount = (int)Mathf.Pow(2, continueCount + 1);
	}
	
	void Update() {
		if(timer){
			timeLeft -= Time.deltaTime;
			// The fill is the fraction left of the 3-second countdown.
			timerSlider.fillAmount = timeLeft/3;
			
			if(timeLeft <= 0){
				timer = false;
				BtnNo();
			}
		}
	}
	
	public void BtnYes() {
		if(MainManager.playerTicket >= ticketCount){				// Ticket yetiyor ise devam eder
			MainManager.playerTicket -= ticketCount;
			timer = false;
			continueCount++;
			Close();
			MainManager.gameEnded = false;
			Application.LoadLevel(Application.loadedLevelName);
			
			Singleton<CyreRa.Analytics>.Instance.LogEvent("Oyun Devam","Ticket",ticketCount.ToString());
			return;
		}
		
		timer = false;
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("NotEnoughTickets"),MessageBoxTypes.YesNo,AlertTypes.Warning);
		// The countdown stays paused while the message box or the store is open. Declining or
		// failing to buy restarts it from where it stopped.
		MessageBox.messageOk += delegate {							// Ticket yetmiyor ancak alabilir
			AudioListener.pause = false;
			StoreManager.ins.Show(ListTypes.Ticket);
			StoreManager.closingStoreManagerEvent += delegate(int coins,int tickets) {
				if(MainManager.playerTicket >= ticketCount){
					MenuManager.ins.BtnResume();						// Ticket aldi devam eder
					MainManager.playerTicket -= ticketCount;
					
					timer = false;
					continueCount++;
					Close();
					MainManager.gameEnded = false;
					Application.LoadLevel(Application.loadedLevelName);
					
					Singleton<CyreRa.Analytics>.Instance.LogEvent("Oyun Devam","Ticket",ticketCount.ToString());
				}else{
					MenuManager.ins.BtnResume();						// Ticket almadi oyun sonlanir
					timer = true;
				}
			};
		};
		
		MessageBox.messageCancel += delegate {						// Devam butonu aktif
			timer = true;
			MenuManager.ins.BtnResume();
		};
	}
	
	public void BtnNo() {
		timer = false;
		continueCount = 0;
		// Recomputed after the reset, so the next offer costs 2 again.
		CalculateTicket();
		Close();
		MenuManager.ins.GameOver();
	}
	
	public void Show() {
		CalculateTicket();
		ticketLabel.text = ticketCount.ToString();
		timerSlider.fillAmount = 1;
		
		timeLeft = 3;
		timer = true;
		
		popupState = true;
		anim.Play("PopupOpen");
	}
	
	public void Close() {
		// The popupState check keeps the close animation from replaying on a popup that is already
		// closed.
		CancelInvoke();
		if(popupState){
			popupState = false;
			anim.Play("PopupClose");
		}
	}
}
