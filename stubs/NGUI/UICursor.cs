// Stand-in for NGUI's UICursor: the sprite shown under the finger while dragging; state only.
using UnityEngine;

public class UICursor : MonoBehaviour
{
	public static UICursor instance;

	// The atlas and sprite last set, kept even with no cursor object in the scene.
	public static UIAtlas currentAtlas;
	public static string currentSprite;

	public UISprite uiSprite;

	void Awake()
	{
		instance = this;
		if (uiSprite == null)
			uiSprite = GetComponent<UISprite>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public static void Set(UIAtlas atlas, string sprite)
	{
		currentAtlas = atlas;
		currentSprite = sprite;
		if (instance != null && instance.uiSprite != null)
		{
			instance.uiSprite.atlas = atlas;
			instance.uiSprite.spriteName = sprite;
		}
	}
}
