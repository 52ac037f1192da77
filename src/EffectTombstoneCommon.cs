using UnityEngine;

/// <summary>
/// The idle effect of a tomb gimmick (its child effect object); StopEffect ends it when the tomb
/// is released.
/// </summary>
public class EffectTombstoneCommon : MonoBehaviour
{
	public GameObject effect;

	public void StopEffect()
	{
		if (effect != null)
		{
			effect.SetActive(false);
		}
	}
}
