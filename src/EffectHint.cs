using UnityEngine;
using System.Collections;

/// <summary>
/// The hint mark on a cube (a child object of the cube): shown by Show, it blinks a few times
/// and hides again.
/// </summary>
public class EffectHint : MonoBehaviour
{
	public int blinkCount = 3;
	public float blinkTime = 0.4f;

	private tk2dExtention extention;

	void Awake()
	{
		extention = GetComponent<tk2dExtention>();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(Blink());
	}

	private IEnumerator Blink()
	{
		for (int i = 0; i < blinkCount; i++)
		{
			if (extention != null)
			{
				extention.LeanTweenAlpha(0f, 1f, blinkTime / 2f);
			}
			yield return new WaitForSeconds(blinkTime / 2f);
			if (extention != null)
			{
				extention.LeanTweenAlpha(1f, 0f, blinkTime / 2f);
			}
			yield return new WaitForSeconds(blinkTime / 2f);
		}
		gameObject.SetActive(false);
	}
}
