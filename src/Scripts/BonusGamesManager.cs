/*
 * Shows a popup offering three bonus games. Show and Close play the popup animations and UI
 * sounds. Each Btn method closes the popup and, 0.1 s later, shows the wheel, find or word
 * manager. The ins property finds the instance on first use.
 */
using UnityEngine;

public class BonusGamesManager : MonoBehaviour {
	
	Animator anim;
	[HideInInspector] public bool popupState;
	
	static BonusGamesManager _ins;
	public static BonusGamesManager ins
	{
		get {
			if(_ins == null){
				_ins = FindObjectOfType<BonusGamesManager>();
			}
			return _ins;
		}
	}
	
	void Start() {
		anim = GetComponent<Animator>();
		// The popup child is hidden and the alpha set to 0 so nothing shows until Show plays its
		// animation.
		GetChild.Object(gameObject,"Popup").SetActive(false);
		GetComponent<CanvasGroup>().alpha = 0;
	}
	
	public void Show() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		
		popupState = true;
		anim.Play("PopupOpen");
	}
	
	public void Close() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		
		popupState = false;
		anim.Play("PopupClose");
	}

	public void BtnBonusWeel() {
		Close();
		// Invoke looks the method up by name, so renaming OpenBonusWheel breaks this call without
		// any compile error.
		Invoke("OpenBonusWheel",0.1f);
	}

	public void BtnBonusFind() {
		Close();
		Invoke("OpenBonusFind",0.1f);
	}

	public void BtnBonusWord() {
		Close();
		Invoke("OpenBonusWord",0.1f);
	}

	void OpenBonusWheel() {
		WheelManager.ins.Show();
	}

	void OpenBonusFind() {
		FindManager.ins.Show();
	}

	void OpenBonusWord() {
		WordManager.ins.Show();
	}
}
