using UnityEngine;
using System;

/// <summary>
/// A dialog window with a title, a message and a submit button, and a cancel button unless it is
/// shown submit-only. Show() opens it with the texts it already holds; the Show overload sets them.
/// Its buttons call OnSubmitClicked and OnCancelClicked. onClosed hears the answer (true for
/// submit) each time it closes.
/// </summary>
public class SimpleDialog : MonoBehaviour
{
	public GameObject container;
	public GameObject blackBG;
	public UILabel titleLabel;
	public UILabel messageLabel;
	public GameObject submitButton;
	public GameObject cancelButton;

	/// <summary>
	/// The handler kept for every showing, set by whoever owns the dialog.
	/// </summary>
	public Action<bool> onClosed;

	// The handler of this showing only.
	private Action<bool> onAnswer;
	private bool answer;

	public void Show()
	{
		Open(null);
	}

	/// <summary>
	/// A null title or message keeps the text the dialog already holds.
	/// </summary>
	public void Show(string title, string message, bool submitOnly, Action<bool> onAnswer)
	{
		if (title != null)
		{
			titleLabel.text = title;
		}
		if (message != null)
		{
			messageLabel.text = message;
		}
		if (cancelButton != null)
		{
			cancelButton.SetActive(!submitOnly);
		}
		Open(onAnswer);
	}

	private void Open(Action<bool> onAnswer)
	{
		this.onAnswer = onAnswer;
		gameObject.SetActive(true);
		BackKeyManager.AddEmpty();
		if (blackBG != null)
		{
			TweenAlpha.Begin(blackBG, 0.25f, 0.5f);
		}
		container.transform.localScale = new Vector3(0f, 0f, 1f);
		PanelController.Instance.ChangeScale(container, POPUP_STATE.OPEN, 0f, "OpenDone", gameObject);
	}

	private void OpenDone()
	{
		BackKeyManager.AddEventListener(OnCancelClicked);
		BackKeyManager.RemoveEmpty();
	}

	public void OnSubmitClicked()
	{
		Close(true);
	}

	/// <summary>
	/// The back key also lands here; a submit-only dialog then answers false.
	/// </summary>
	public void OnCancelClicked()
	{
		Close(false);
	}

	private void Close(bool result)
	{
		BackKeyManager.RemoveEventListener(OnCancelClicked);
		answer = result;
		if (blackBG != null)
		{
			TweenAlpha.Begin(blackBG, 0.25f, 0f);
		}
		PanelController.Instance.ChangeScale(container, POPUP_STATE.CLOSE, 0f, "CloseDone", gameObject);
	}

	private void CloseDone()
	{
		gameObject.SetActive(false);
		// Cleared before the call, so a handler may show the dialog again.
		Action<bool> handler = onAnswer;
		onAnswer = null;
		if (handler != null)
		{
			handler(answer);
		}
		if (onClosed != null)
		{
			onClosed(answer);
		}
	}
}
