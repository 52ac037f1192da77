/*
 * Fills a monster detail view: SetImage picks the sprite by name and SetDesc writes the name, HP,
 * power and bio labels.
 */
using UnityEngine;

public class Panel_Monster : MonoBehaviour {
	public string title;
	public UISprite myMonsterImage;
	public UILabel labelName;
	public UILabel labelHp;
	public UILabel labelPower;
	public UILabel labelBio;

	// Use this for initialization
	void Start () {
	
	}

	void SetImage (string name) {
		myMonsterImage.spriteName = name;
	}

	void SetDesc(string name, int hp, int power, string bio){
		labelName.text = name;
		labelHp.text = hp.ToString();
		labelPower.text = power.ToString();
		labelBio.text = bio;
	}
	
	void OnEnable(){

	}
}
