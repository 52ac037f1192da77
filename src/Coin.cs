/*
 * Shows the coin total from HUserData.detail.coin on a label and plays a sound with a fading
 * flash; Awake publishes the component through the static instance.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	public static Coin instance;

	public GameObject effect;
	public UILabel coinLabel;
	int coinCount;

	void Awake () {
		instance = this;
	}

	public void RefreshCoin(){
		coinCount = GetCoin ();
		UpdateCoinLabel ();
	}

	public int GetCoin(){
		return DravaLin.HUserData.detail.coin;
	}

	void UpdateCoinLabel () {
		coinLabel.text = coinCount.ToString();
	}

	public void SetCoinLabel(int number){
		coinLabel.text = number.ToString();
	}

	//エフェクトと音
	public void MakeEffectAndSound(){
		Audio.PlaySE(AudioClips.Find("SE_UI_22"));
		effect.GetComponent<UISprite>().alpha = 1f;
		// Alpha is reset to 1 first so each call fades the effect from full to 0 over one second.
		TweenAlpha.Begin(effect, 1.0f, 0f);
	}
}
