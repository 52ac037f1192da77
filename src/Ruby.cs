using UnityEngine;

/// <summary>
/// The ruby counter of the map's top menu, read from the shared user data.
/// </summary>
public class Ruby : MonoBehaviour {

	public static Ruby instance;

	public GameObject effect;
	public UILabel rubyLabel;

	void Awake () {
		instance = this;
	}

	public void RefreshRuby(){
		rubyLabel.text = DravaLin.HUserData.detail.ruby.ToString();
	}

	// The flash alone, with no sound.
	public void MakeEffect(){
		// Flashes fully opaque, then fades out over one second.
		effect.GetComponent<UISprite>().alpha = 1f;
		TweenAlpha.Begin(effect, 1.0f, 0f);
	}

	// The flash with the gain sound.
	public void MakeEffectAndSound(){
		Audio.PlaySE(AudioClips.Find("SE_UI_22"));
		MakeEffect();
	}
}
