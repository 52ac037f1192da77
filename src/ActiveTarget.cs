/*
 * Switches every GameObject in targetList on or off together. Stage.Clicked replaces the first
 * entry and then calls SetActiveTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveTarget : MonoBehaviour
{
	public List<GameObject> targetList;

	public void SetActiveTarget()
	{
		int targetNum = targetList.Count;
		
		if (targetNum == 0) 
		{
			return;
		}
		
		for (int i = 0; i < targetNum; i++) 
		{
			targetList[i].SetActive(true);
		}
	}
	
	public void SetDeactiveTarget()
	{
		int targetNum = targetList.Count;
		
		if (targetNum == 0) 
		{
			return;
		}
			
		for (int i = 0; i < targetNum; i++) 
		{
			targetList[i].SetActive(false);
		}
	}
}
