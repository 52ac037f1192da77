/*
 * Shows a popup with a star count label. Set fades the backdrop to 0.75 alpha, scales the
 * container up, sets the label text and starts an asynchronous texture load. The callback applies
 * the texture only if the target object is still active.
 */
using UnityEngine;
using DravaLin;
using System.Collections.Generic;

public class Panel_GatherStar : MonoBehaviour {
	public GameObject blackBG;
	public GameObject container;
	public UILabel starCountLabel;
	public UITexture texture;
	AssetLoader<Texture2D> loader;
	
	public void Set(string starCountLabelStr){
		TweenAlpha.Begin(blackBG, 0.25f, 0.75f);
		PanelController.Instance.ChangeScale(container, 1, 0f, "ScaleupDone", gameObject);
		
		starCountLabel.text = starCountLabelStr;

		List<string> bundleNameList = new List<string>();
		bundleNameList.Add("art_areagate_02");
		loader = new AssetLoader<Texture2D> ();
		loader.LoadStart (AssetType.UI, bundleNameList, OnCompletedLoadTexture);
	}
	
	void OnCompletedLoadTexture(AssetLoader<Texture2D> _loader){
		loader = _loader;
		if (texture != null && texture.gameObject.activeSelf) {
			texture.mainTexture = loader.assets ["art_areagate_02"];
		}
	}
}
