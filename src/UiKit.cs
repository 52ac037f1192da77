using UnityEngine;

/// <summary>
/// Small builders for the "ui" scene's objects: plain objects, sprites, labels, buttons and pop-up
/// panels, as the editor's NGUI menus made them.
/// </summary>
public static class UiKit
{
	public static GameObject Go(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.layer = parent.gameObject.layer;
		}
		return go;
	}

	public static GameObject Go(GameObject parent, string name)
	{
		return Go(parent != null ? parent.transform : null, name);
	}

	public static GameObject Go(GameObject parent, string name, Vector3 position)
	{
		GameObject go = Go(parent, name);
		go.transform.localPosition = position;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Go(parent, name).AddComponent<T>();
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Go(parent, name).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Go(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static UITexture Texture(GameObject parent, string name)
	{
		return Go(parent, name).AddComponent<UITexture>();
	}

	/// <summary>
	/// A sprite with a collider and a UIButton; onClick (if any) joins the button's handlers.
	/// </summary>
	public static UIButton Button(GameObject parent, string name, string spriteName, EventDelegate.Callback onClick = null)
	{
		GameObject go = Go(parent, name);
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		go.AddComponent<BoxCollider>();
		UIButton button = go.AddComponent<UIButton>();
		if (onClick != null)
		{
			EventDelegate.Add(button.onClick, onClick);
		}
		return button;
	}

	/// <summary>
	/// A button that calls a method of a script by name, as the inspector's On Click list does.
	/// </summary>
	public static UIButton Button(GameObject parent, string name, string spriteName, MonoBehaviour target, string method)
	{
		UIButton button = Button(parent, name, spriteName);
		EventDelegate.Add(button.onClick, new EventDelegate(target, method));
		return button;
	}

	/// <summary>
	/// A pop-up panel's frame: the panel object (inactive), a dimming "BlackBG" and a "Container"
	/// at scale 0 that the panel scales in.
	/// </summary>
	public static GameObject Panel(GameObject parent, string name, out GameObject blackBG, out GameObject container)
	{
		GameObject panel = Go(parent, name);
		panel.AddComponent<UIPanel>();
		UISprite black = Sprite(panel, "BlackBG", "black");
		black.alpha = 0f;
		black.gameObject.AddComponent<BoxCollider>();
		blackBG = black.gameObject;
		// The panels' scripts switch their container's collider while they open and close.
		container = Go(panel, "Container");
		container.AddComponent<BoxCollider>();
		container.transform.localScale = new Vector3(0f, 0f, 1f);
		panel.SetActive(false);
		return panel;
	}
}
