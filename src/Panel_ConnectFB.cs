/*
 * A prompt that asks the player to connect to Facebook. FBConnectClicked turns on the invisible
 * collider, swaps the connect button for a loading icon, shows connecting on the map button if it
 * is visible, and then starts the login. On success it loads the "ui" level; on failure it
 * restores every one of those objects.
 */
using UnityEngine;

public class Panel_ConnectFB : MonoBehaviour
{
	public GameObject fbLoadingIcon;
	public GameObject fbConnectButton;
	public UILabel titleLabel;

	public void Set(string title)
	{
		//これからFBにつないでみないか？って聞く文面を表示するのが目的
		titleLabel.text = title;
	}

	public void FBConnectClicked()
	{
		SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(true);

		if(Map_FB.instance.connectButton.gameObject.activeSelf) Map_FB.instance.ShowConnecting();
		fbConnectButton.SetActive(false);
		fbLoadingIcon  .SetActive(true);
		// The failure branch undoes each step taken before the login, so the panel returns to its
		// prompt state.
		System.Action<bool> OnResponse = ( bool isConnected ) =>{
			if(isConnected)
			{
				//1回ブラックアウトしてからubuntu戻るの遷移がかっこわるいので邪法を使って対応する
				Transition.LoadLevel( "ui" );
			}		 
			else
			{
				SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(false);
				if(Map_FB.instance.connectButton.gameObject.activeSelf) Map_FB.instance.HideConnecting();
				fbConnectButton.SetActive(true);
				fbLoadingIcon  .SetActive(false);
			}
		};
		FacebookManager.Login( OnResponse, true );
	}
}
