/*
 * Exposes the most recently awakened instance statically; Set disables every social button when
 * HUtil.Onlined is false and otherwise leaves the buttons as they are.
 */
using UnityEngine;
using System.Collections.Generic;

using DravaLin;

public class BottomMenuManager : MonoBehaviour 
{
	public static BottomMenuManager instance;
	public List<UIButton> socialButtonList;
	
	void Awake()
	{
		instance = this;
	}
	
	public void Set()
	{
		if (!HUtil.Onlined)
		{
			int buttonNum = socialButtonList.Count;
			
			if (buttonNum == 0) return;
			
			for(int i = 0; i < buttonNum; i++)
			{
				socialButtonList[i].isEnabled = false;
			}
		}
	}
}
