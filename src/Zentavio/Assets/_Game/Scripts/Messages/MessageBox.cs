/*
 * Shows one popup at a time through static calls, and queues OK-only or Cancel-only notices that
 * arrive while another box is open. Show sets the text, buttons, sound and open animation. Ok and
 * Cancel close the box, run its callbacks, then call Dismiss, which starts a delayed coroutine to
 * show the next queued notice. Callers subscribe to messageOk or messageCancel after calling Show,
 * and the next Show call attaches them to that message, whether displayed or queued.
 */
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
	/// <summary>
	/// The five lists are parallel: index i in each describes the same pending message, so they are
	/// added to and removed from together.
	/// </summary>
	static List<string> logMessage;
	static List<MessageBoxTypes> logMessType;
	static List<AlertTypes> logAlertType;
	static List<Action> logOk;
	static List<Action> logCancel;
	/// <summary>
	/// Callbacks of the message on screen, run by Ok or Cancel.
	/// </summary>
	static Action shownOk;
	static Action shownCancel;
	/// <summary>
	/// True when the latest Show was queued, so new subscribers go to the queue's last entry
	/// instead of the shown message.
	/// </summary>
	static bool lastQueued;
	static MessageBox instance;
	static GameObject messageBox = null;
	public static MessageBoxTypes messageType;
	public static bool popupState;

	public static event Action messageOk;
	public static event Action messageCancel;

	void Awake()
	{
		instance = this;

		// Requires a child named Popup holding ButtonOk, ButtonCancel, ButtonFull, Waiting and
		// Text, each button with a Label child.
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

		// Recreating the lists drops any messages queued before this Awake.
		logMessage = new List<string>();
		logMessType = new List<MessageBoxTypes>();
		logAlertType = new List<AlertTypes>();
		logOk = new List<Action>();
		logCancel = new List<Action>();
		lastQueued = false;
	}

	public static void Show(string  message, MessageBoxTypes type, AlertTypes alert)
	{
		// Turns the two-character sequence backslash-n into a real line break.
		message = message.Replace("\\n", "\n");
		TakeHandlers();

		// With nothing open, callbacks of the already closed message are dropped. With a non-Wait
		// box open, a new OnlyOk or OnlyCancel is queued with empty callbacks, and any other type
		// replaces the current box.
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
				logOk.Add(null);
				logCancel.Add(null);
				lastQueued = true;
				return;
			}

		messageType = type;
		lastQueued = false;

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

			// AlertTypes.None plays no sound.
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
		// OnlyCancel and OkCancel act as Cancel, OnlyOk and YesNo as Ok, and Wait or None close
		// without running callbacks.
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
		// Restarting keeps a single pending ShowNext, so several Dismiss calls within 0.2 seconds
		// show one queued message.
		StopAllCoroutines();
		StartCoroutine(ShowNext());
	}
	
	static IEnumerator ShowNext()
	{
		yield return new WaitForSeconds(0.2f);

		MessageBox.Show(logMessage[0], logMessType[0], logAlertType[0]);
		// True only if another box opened during the delay, so Show queued this entry again at the
		// back; its callbacks move to that copy before the original is removed.
		if (lastQueued)
		{
			logOk[logOk.Count - 1] = logOk[0];
			logCancel[logCancel.Count - 1] = logCancel[0];
		}
		else
		{
			shownOk = logOk[0];
			shownCancel = logCancel[0];
		}

		logMessage.RemoveAt(0);
		logMessType.RemoveAt(0);
		logAlertType.RemoveAt(0);
		logOk.RemoveAt(0);
		logCancel.RemoveAt(0);
	}

	// Handlers subscribed since the last Show belong to that message, shown or waiting.
	static void TakeHandlers()
	{
		if (lastQueued)
		{
			logOk[logOk.Count - 1] += messageOk;
			logCancel[logCancel.Count - 1] += messageCancel;
		}
		else
		{
			shownOk += messageOk;
			shownCancel += messageCancel;
		}
		messageOk = null;
		messageCancel = null;
	}

	static void ClearEvents()
	{
		if (shownCancel != null)
			shownCancel = null;
		if (shownOk != null)
			shownOk = null;
	}

	public static void Ok()
	{
		// Closing first sets messageType to None and gathers late subscribers into shownOk, so the
		// callback run next includes them.
		MessageBox.Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
		if (shownOk != null)
			shownOk();

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

		MessageBox.Dismiss();
	}
	public static void Cancel()
	{
		MessageBox.Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
		if (shownCancel != null)
			shownCancel();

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
