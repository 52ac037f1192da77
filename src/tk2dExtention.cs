using UnityEngine;

/// <summary>
/// Scale and alpha helpers for the tk2dSprite on this object; the LeanTween versions run as
/// tweens on this GameObject, so LeanTween.cancel/pause on it stops them too. Without a sprite
/// the transform's scale is used and alpha does nothing.
/// </summary>
public class tk2dExtention : MonoBehaviour
{
	private tk2dSprite sprite;

	private tk2dSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dSprite>();
			}
			return sprite;
		}
	}

	public void SetScale(float scale)
	{
		if (Sprite != null)
		{
			Sprite.scale = new Vector3(scale, scale, Sprite.scale.z);
		}
		else
		{
			transform.localScale = new Vector3(scale, scale, transform.localScale.z);
		}
	}

	public void SetScaleY(float scale)
	{
		if (Sprite != null)
		{
			Vector3 current = Sprite.scale;
			Sprite.scale = new Vector3(current.x, scale, current.z);
		}
		else
		{
			Vector3 current = transform.localScale;
			transform.localScale = new Vector3(current.x, scale, current.z);
		}
	}

	public void SetAlpha(float alpha)
	{
		if (Sprite == null)
		{
			return;
		}
		Color color = Sprite.color;
		color.a = alpha;
		Sprite.color = color;
	}

	public LTDescr LeanTweenScale(float from, float to, float time)
	{
		SetScale(from);
		return LeanTween.value(gameObject, SetScale, from, to, time);
	}

	public LTDescr LeanTweenScaleY(float from, float to, float time)
	{
		SetScaleY(from);
		return LeanTween.value(gameObject, SetScaleY, from, to, time);
	}

	public LTDescr LeanTweenAlpha(float from, float to, float time)
	{
		SetAlpha(from);
		return LeanTween.value(gameObject, SetAlpha, from, to, time);
	}
}
