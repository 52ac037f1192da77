/*
 * Draws one connector line as a UISprite whose width is its length. SetEndofAreaLine sets the
 * width at once and StretchLine tweens it; the colour methods only swap the sprite.
 */
using UnityEngine;
using System.Collections;

public class StageLine : MonoBehaviour 
{
	private UISprite image;
	
	public void ColorToOrange()
	{
		GetComponent<UISprite>().spriteName = "map_line";
	}
	
	public void ColorToGray()
	{
		GetComponent<UISprite>().spriteName = "map_line_OFF";
	}
	
	public void StretchLine(int from, int to, string oncomplete, GameObject oncompletetarget)
	{
		Debug.Log(from + " " + to);
		
		if (image == null) 
		{	
			image = GetComponent<UISprite>();
		}
		
		Hashtable h = new Hashtable();
		
		h.Add("from", (float)from);
		h.Add("to", (float)to);
		h.Add("time", 1);
		h.Add("onupdate", "SetLength");
		
		if (oncomplete != null)
		{
			h.Add("oncomplete", oncomplete);
			h.Add("oncompletetarget", oncompletetarget);
		}
		
		// iTween calls SetLength by name each update for one second and, if given, sends
		// oncomplete to oncompletetarget at the end.
		iTween.ValueTo(this.gameObject, h);
	}
	
	private void SetLength(float val)
	{
		// The width is truncated, so 149.7 becomes 149.
		image.width = (int)val;
	}
	
	public void SetEndofAreaLine(int len)
	{
		if (image == null) 
		{	
			image = GetComponent<UISprite>();
		}
		
		image.width = len;
	}
}
