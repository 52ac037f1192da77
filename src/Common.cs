using UnityEngine;
using System;

/// <summary>
/// The shared dialogs of a scene: a general message dialog, the "not enough rubies" dialog that
/// leads to the shop, and the dialog of the rewarded-video button. Each is a SimpleDialog that the
/// scene holds; Common.instance is this scene's set.
/// </summary>
public class Common : MonoBehaviour
{
	public static Common instance;

	public SimpleDialog dialog;
	public SimpleDialog lackOfJewelDialog;
	public SimpleDialog directPlayDialog;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Without a dialog in the scene the message goes to the log and is answered at once.
	/// </summary>
	private static bool Exists(SimpleDialog d, string message)
	{
		if (d != null)
		{
			return true;
		}
		Debug.LogWarning("No dialog in this scene: " + message);
		return false;
	}

	public static class Dialog
	{
		/// <summary>
		/// A message with one button; onClosed hears true when it is pressed.
		/// </summary>
		public static void ShowSubmitOnly(string title, string message, Action<bool> onClosed)
		{
			SimpleDialog d = instance != null ? instance.dialog : null;
			if (!Exists(d, message))
			{
				if (onClosed != null)
				{
					onClosed(true);
				}
				return;
			}
			d.Show(title, message, true, onClosed);
		}
	}

	public static class DialogLackOfJewel
	{
		/// <summary>
		/// Says rubies are short; submit runs onSubmit (the shop), cancel runs onCancel. A null
		/// message keeps the dialog's own text.
		/// </summary>
		public static void Show(Action onSubmit, Action onCancel, string message)
		{
			SimpleDialog d = instance != null ? instance.lackOfJewelDialog : null;
			if (!Exists(d, "not enough rubies"))
			{
				if (onCancel != null)
				{
					onCancel();
				}
				return;
			}
			d.Show(null, message, false, (bool submitted) =>
			{
				if (submitted)
				{
					if (onSubmit != null)
					{
						onSubmit();
					}
				}
				else if (onCancel != null)
				{
					onCancel();
				}
			});
		}
	}

	public static class DialogDirectPlay
	{
		/// <summary>
		/// The rewarded-video button's dialog, with the text the scene gave it.
		/// </summary>
		public static void Show()
		{
			SimpleDialog d = instance != null ? instance.directPlayDialog : null;
			if (!Exists(d, "advertisement"))
			{
				return;
			}
			d.Show();
		}
	}
}
