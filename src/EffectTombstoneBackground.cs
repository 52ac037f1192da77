using UnityEngine;

/// <summary>
/// The gloom over the field while a tomb stops the allies' attacks.
/// </summary>
public class EffectTombstoneBackground : MonoBehaviour
{
	public GameObject effect;

	public void Show()
	{
		if (effect != null)
		{
			effect.SetActive(true);
		}
	}

	public void Hide()
	{
		if (effect != null)
		{
			effect.SetActive(false);
		}
	}
}
