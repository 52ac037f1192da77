/*
 * Downloads the player's Facebook profile picture from its URL and sets it on this object's
 * UITexture when SetupFaceTexture is called.
 */
using UnityEngine;
using Teltetor.WWW;
using DravaLin;

public class TitleFaceIcon : MonoBehaviour {

	private UITexture texture;
	void Start () {

	}
	
	void Update () {
	}

	public void SetupFaceTexture()
	{
		ImageWWW imageWww = new ImageWWW();
		texture = GetComponent<UITexture>();
		imageWww.DownloadAndSetupNGUITexture(FacebookManager.MyProfile.pictureUrl, texture);
	}
}
