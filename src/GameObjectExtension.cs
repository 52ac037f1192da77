using UnityEngine;

/// <summary>
/// Extensions for GameObject.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// Puts the object and everything under it on the named layer.
	/// </summary>
	public static void SetLayerRecursively(this GameObject gameObject, string layerName)
	{
		SetLayerRecursively(gameObject, LayerMask.NameToLayer(layerName));
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}
}
