using UnityEngine;

namespace Teltetor.WWW
{
	/// <summary>
	/// Puts a profile picture on a texture of the in-game field or the title. Art is a
	/// placeholder here: the texture is named after the picture's address, nothing is fetched.
	/// </summary>
	public class ImageWWW
	{
		public void DownloadAndSetupNGUITexture(string url, UITexture texture)
		{
			if (texture == null || string.IsNullOrEmpty(url))
			{
				return;
			}
			texture.mainTexture = CreateTexture(url);
		}

		/// <summary>
		/// Sets the picture on the object's UITexture, or else on its renderer's material.
		/// </summary>
		public void DownloadAndSetupTexture(string url, GameObject target)
		{
			if (target == null || string.IsNullOrEmpty(url))
			{
				return;
			}
			var uiTexture = target.GetComponent<UITexture>();
			if (uiTexture != null)
			{
				uiTexture.mainTexture = CreateTexture(url);
				return;
			}
			var renderer = target.GetComponent<Renderer>();
			if (renderer != null)
			{
				renderer.material.mainTexture = CreateTexture(url);
			}
		}

		public static Texture2D CreateTexture(string url)
		{
			var texture = new Texture2D(1, 1);
			texture.name = url;
			return texture;
		}
	}
}
