// Stand-in for NGUI's UIInput: a text field's value and focus (the field last tapped); changing the value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The input whose handlers are running.
	public static UIInput current;
	// The input that has the focus, which the keyboard types into.
	public static UIInput selection;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			string val = value ?? "";
			if (mValue == val)
				return;
			mValue = val;
			if (label != null)
				label.text = val;
			RunOnChange();
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	void RunOnChange()
	{
		if (current != null)
			return;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = null;
		}
	}

	// Tapping the field focuses it.
	void OnPress(bool isPressed)
	{
		if (!isPressed)
			return;
		if (selection != null)
			selection.mSelected = false;
		selection = this;
		mSelected = true;
	}
}
