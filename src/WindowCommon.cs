using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Pops its own window in and out by scale, like PanelController.ChangeScale, and runs a
/// handler when the tween ends.
/// </summary>
public class WindowCommon : MonoBehaviour
{
	private Action onShown;
	private Action onHidden;

	/// <summary>
	/// Grows the window to full size; playSE plays the opening sound.
	/// </summary>
	public void TweenShow(Action onComplete, bool playSE)
	{
		onShown = onComplete;
		if (playSE)
		{
			Audio.PlaySE(AudioClips.Find("SE_UI_14"));
		}
		Hashtable hash = new Hashtable();
		hash.Add("scale", new Vector3(1f, 1f, 1f));
		hash.Add("time", 0.5f);
		hash.Add("easetype", iTween.EaseType.easeOutElastic);
		hash.Add("oncomplete", "ShowDone");
		hash.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(gameObject, hash);
	}

	/// <summary>
	/// Shrinks the window to nothing.
	/// </summary>
	public void TweenHide(Action onComplete)
	{
		onHidden = onComplete;
		Hashtable hash = new Hashtable();
		hash.Add("scale", new Vector3(0f, 0f, 1f));
		hash.Add("time", 0.25f);
		hash.Add("easetype", iTween.EaseType.easeInExpo);
		hash.Add("oncomplete", "HideDone");
		hash.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(gameObject, hash);
	}

	private void ShowDone()
	{
		Action handler = onShown;
		onShown = null;
		if (handler != null)
		{
			handler();
		}
	}

	private void HideDone()
	{
		Action handler = onHidden;
		onHidden = null;
		if (handler != null)
		{
			handler();
		}
	}
}
