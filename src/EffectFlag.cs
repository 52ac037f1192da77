using UnityEngine;
using System.Collections;

/// <summary>
/// The leader's flag effects: a flash for each ally sent out, and the larger flash when a monster
/// is summoned.
/// </summary>
public class EffectFlag : SingletonMonoBehaviour<EffectFlag>
{
	public GameObject flash;
	public GameObject monsterFlash;
	public float flashTime = 0.2f;

	public static void DeployFlash()
	{
		if (Instance == null || Instance.flash == null)
		{
			return;
		}
		Instance.StartCoroutine(Instance.Flash(Instance.flash, 0f, Instance.flashTime, 0f));
	}

	/// <summary>
	/// After delay the flash shows for showTime, then fades over fadeTime.
	/// </summary>
	public static void DeployMonster(float delay, float showTime, float fadeTime)
	{
		if (Instance == null || Instance.monsterFlash == null)
		{
			return;
		}
		Instance.StartCoroutine(Instance.Flash(Instance.monsterFlash, delay, showTime, fadeTime));
	}

	private IEnumerator Flash(GameObject target, float delay, float showTime, float fadeTime)
	{
		yield return new WaitForSeconds(delay);
		target.SetActive(true);
		tk2dExtention extention = target.GetComponent<tk2dExtention>();
		if (extention != null)
		{
			extention.SetAlpha(1f);
		}
		yield return new WaitForSeconds(showTime);
		if (extention != null && fadeTime > 0f)
		{
			extention.LeanTweenAlpha(1f, 0f, fadeTime);
			yield return new WaitForSeconds(fadeTime);
		}
		target.SetActive(false);
	}
}
