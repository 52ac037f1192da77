using UnityEngine;

namespace Teltetor.WWW
{
	/// <summary>
	/// Puts friends' and the player's pictures on the world map and mail panels. Like ImageWWW,
	/// the texture is named after the picture's address.
	/// </summary>
	public class ImageWWW_UI
	{
		public void DownloadAndSetupNGUITexture(FacebookFriend friend, UITexture texture)
		{
			if (friend == null || texture == null || string.IsNullOrEmpty(friend.pictureUrl))
			{
				return;
			}
			texture.mainTexture = ImageWWW.CreateTexture(friend.pictureUrl);
		}

		public void DownloadAndSetupTexture(string url, GameObject target)
		{
			new ImageWWW().DownloadAndSetupTexture(url, target);
		}
	}
}
