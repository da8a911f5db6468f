using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
	static GameObject btnOk;
	static GameObject btnCancel;
	static GameObject btnFull;
	static GameObject waiting;
	static Text messageText;
	static Text btnOkLabel;
	static Text btnCancelLabel;
	static Text btnFullLabel;
	static Animator anim;
	static List<string> logMessage;
	static List<MessageBoxTypes> logMessType;
	static List<AlertTypes> logAlertType;
	static MessageBox instance;
	static GameObject messageBox = null;
	public static MessageBoxTypes messageType;
	public static bool popupState;

	public static event Action messageOk;
	public static event Action messageCancel;

	void Awake()
	{
		instance = this;

		messageBox = transform.Find("Popup").gameObject;

		btnOk = messageBox.transform.Find("ButtonOk").gameObject;
		btnCancel = messageBox.transform.Find("ButtonCancel").gameObject;
		btnFull = messageBox.transform.Find("ButtonFull").gameObject;
		waiting = messageBox.transform.Find("Waiting").gameObject;
		messageText = messageBox.transform.Find("Text").GetComponent<Text>();
		btnOkLabel = btnOk.transform.Find("Label").GetComponent<Text>();
		btnCancelLabel = btnCancel.transform.Find("Label").GetComponent<Text>();
		btnFullLabel = btnFull.transform.Find("Label").GetComponent<Text>();

		anim = GetComponent<Animator>();

		logMessage = new List<string>();
		logMessType = new List<MessageBoxTypes>();
		logAlertType = new List<AlertTypes>();
	}

	public static void Show(string  message, MessageBoxTypes type, AlertTypes alert)
	{
		string newMessage = message.Replace("\\n", "\n");
		message = newMessage;

		if (messageType == MessageBoxTypes.None)
		{
			ClearEvents();
		}
		else 
			if (messageType != MessageBoxTypes.Wait)
			if (type == MessageBoxTypes.OnlyCancel || type == MessageBoxTypes.OnlyOk)
			{
				logMessage.Add(message);
				logMessType.Add(type);
				logAlertType.Add(alert);
				return;
			}

		messageType = type;

		if (type != MessageBoxTypes.None)
		{
			anim.Play("PopupOpen");
			messageText.text = message;
			waiting.SetActive(false);

			if (type == MessageBoxTypes.OkCancel)
			{
				btnOkLabel.text = I2.Loc.LocalizationManager.GetTranslation("BtnOk");
				btnCancelLabel.text = I2.Loc.LocalizationManager.GetTranslation("Cancel");
				btnOk.SetActive(true);
				btnCancel.SetActive(true);
				btnFull.SetActive(false);
			}
			else if (type == MessageBoxTypes.YesNo)
			{
				btnOkLabel.text = I2.Loc.LocalizationManager.GetTranslation("BtnYes");
				btnCancelLabel.text = I2.Loc.LocalizationManager.GetTranslation("BtnNo");
				btnOk.SetActive(true);
				btnCancel.SetActive(true);
				btnFull.SetActive(false);
			}
			else if (type == MessageBoxTypes.OnlyOk)
			{
				btnFullLabel.text = I2.Loc.LocalizationManager.GetTranslation("BtnOk");
				btnOk.SetActive(false);
				btnCancel.SetActive(false);
				btnFull.SetActive(true);
			}
			else if (type == MessageBoxTypes.OnlyCancel)
			{
				btnFullLabel.text = I2.Loc.LocalizationManager.GetTranslation("Cancel");
				btnOk.SetActive(false);
				btnCancel.SetActive(false);
				btnFull.SetActive(true);
			}
			else if (type == MessageBoxTypes.Wait)
			{
				waiting.SetActive(true);
				btnOk.SetActive(false);
				btnCancel.SetActive(false);
				btnFull.SetActive(false);
			}

			if (alert == AlertTypes.Info)
				SoundManager.ins.PlayFromPool(AudioType.UI_POPUP);
			else if (alert == AlertTypes.Warning)
				SoundManager.ins.PlayFromPool(AudioType.UI_WARNING);
			else if (alert == AlertTypes.Stop)
				SoundManager.ins.PlayFromPool(AudioType.UI_STOP);
			else if (alert == AlertTypes.Congrats)
				SoundManager.ins.PlayFromPool(AudioType.UI_SUPRISE);

			popupState = true;
		}
		else if (type == MessageBoxTypes.None)
		{
			anim.Play("PopupClose");
			popupState = false;
		}
	}

	public static void Show(string messageKey, MessageBoxTypes type)
	{
		MessageBox.Show(messageKey, type, AlertTypes.Info);
	}
	
	public static void Show(string messageKey)
	{
		MessageBox.Show(messageKey, MessageBoxTypes.OnlyOk, AlertTypes.Info);
	}

	public static void Close()
	{
		if (messageType == MessageBoxTypes.OnlyCancel || messageType == MessageBoxTypes.OkCancel)
			MessageBox.Cancel();
		else if (messageType == MessageBoxTypes.OkCancel || messageType == MessageBoxTypes.OnlyOk || 
			messageType == MessageBoxTypes.YesNo)
			MessageBox.Ok();
		else
			MessageBox.Dismiss();
	}

	public static void Dismiss()
	{
		if (popupState)
			MessageBox.Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);

		if (logMessage.Count > 0)
		{
			instance.SetNext();
		}
	}

	public void SetNext()
	{
		StartCoroutine(ShowNext());
	}
	
	static IEnumerator ShowNext()
	{
		yield return new WaitForSeconds(0.2f);

		MessageBox.Show(logMessage[0], logMessType[0], logAlertType[0]);

		logMessage.RemoveAt(0);
		logMessType.RemoveAt(0);
		logAlertType.RemoveAt(0);
	}

	static void ClearEvents()
	{
		if (messageCancel != null)
			messageCancel = null;
		if (messageOk != null)
			messageOk = null;
	}

	public static void Ok()
	{
		MessageBox.Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
		if (messageOk != null)
			messageOk();

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

		MessageBox.Dismiss();
	}
	public static void Cancel()
	{
		MessageBox.Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
		if (messageCancel != null)
			messageCancel();

		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

		MessageBox.Dismiss();
	}

	public void BtnOk()
	{
		MessageBox.Ok();
	}
	
	public void BtnCancel()
	{
		MessageBox.Cancel();
	}
}
