/*
 * Holds one coin-shop entry's description, price and id, and shows the description and price on
 * two labels; Set overwrites all three.
 */
using UnityEngine;

public class CoinContainer : MonoBehaviour {

	public UILabel descLabel;
	public UILabel priceLabel;

	[HideInInspector]
	public string itemID;
	public string desc;
	public string price;

	// Use this for initialization
	void Start () {
	
	}

	public void Set(string _desc, string _price, string _id){
		itemID = _id;
		desc = _desc;
		price = _price;
		descLabel.text = desc;
		priceLabel.text = price;
	}

}
