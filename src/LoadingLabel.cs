/*
 * Cycles a UILabel through four loading texts every 0.1 seconds while the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingLabel : MonoBehaviour {

	private UILabel label;
	
	private List<string> loadingStrings = new List<string>()
		{
			"Loading", "Loading.", "Loading..", "Loading...",
		};

	void Start() {
	}
	
	void Update() {
	}
	
	void OnEnable()
	{
		// Started by name so that the string-based StopCoroutine in OnDisable can stop it.
		StartCoroutine("ChangeString");
	}

	void OnDisable()
	{
		StopCoroutine("ChangeString");
	}

	IEnumerator ChangeString()
	{
		label = GetComponent<UILabel>();
		int index = 0;
		while(true)
		{
			label.text = loadingStrings[index];
			
			index++;
			// Wraps after the last text, so the dots go 0, 1, 2, 3, 0 and repeat.
			if(index >= loadingStrings.Count)
			{
				index = 0;	
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
