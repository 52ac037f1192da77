using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a waiting enemy out, then puts it at its waiting place and hides it until its wave comes.
/// </summary>
public class FieldEnemyTweenAlpha : MonoBehaviour
{
	public float fadeTime = 0.5f;

	public void StartFadeOut(Vector3 backPosition)
	{
		StartCoroutine(FadeOut(backPosition));
	}

	private IEnumerator FadeOut(Vector3 backPosition)
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		float elapsed = 0f;
		while (elapsed < fadeTime)
		{
			elapsed += Time.deltaTime;
			SetAlpha(sprite, 1f - Mathf.Clamp01(elapsed / fadeTime));
			yield return null;
		}
		transform.localPosition = backPosition;
		Destroy(this);
		gameObject.SetActive(false);
	}

	public static void SetAlpha(tk2dSprite sprite, float alpha)
	{
		if (sprite == null)
		{
			return;
		}
		Color color = sprite.color;
		color.a = alpha;
		sprite.color = color;
	}
}
