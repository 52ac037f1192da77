/*
 * Animates a UILabel counting from one integer to another with iTween's ValueTo, which sends each
 * value to SetLabelText by name, and, when a clip is set, repeats a sound from tween start to
 * completion.
 */
using UnityEngine;
using System.Collections;

public class NumberAnimation : MonoBehaviour {

	UILabel label;

	public AudioClip countingSound;

	// 音が鳴る間隔（秒）
	public float soundDelay = 0.1f;

	void Start()
	{
		// The label is fetched here, so SetLabelText needs Start to have run first.
		label = GetComponent<UILabel>();
	}
	
	public void StartCount(int from, int to, float duration)
	{	
		Hashtable hashTable = new Hashtable();
		
		hashTable.Add("from", from);
		hashTable.Add("to", to);
		hashTable.Add("time",duration);
		hashTable.Add("onupdate",	"SetLabelText");
		
		if(countingSound != null)
		{
			hashTable.Add("onstart", "StartPlaySound");
			hashTable.Add("oncomplete", "StopSound");
		}
		
		iTween.ValueTo(gameObject, hashTable);	
	}
	
	public void SetLabelText(int val)
	{
		label.text = val.ToString();
	}
	
	void StartPlaySound()
	{
		// Plays at once, then every soundDelay seconds until StopSound cancels it when the tween
		// completes.
		InvokeRepeating("PlaySound", 0.0f, soundDelay);
	}
	
	void PlaySound()
	{
		Audio.PlaySE(countingSound);
	}
	
	void StopSound()
	{
		CancelInvoke("PlaySound");
	}
}
