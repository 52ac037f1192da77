using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A pooled particle effect: StartEffectOneShot plays it once and returns it to its pool after
/// duration seconds (or when StopEffect is called first), then calls the callback.
/// </summary>
public class ParticleObject : PoolBehaviour
{
	public float duration = 1.5f;

	private Action onCompleted;
	private bool playing;

	public void StartEffectOneShot(Action onCompleted = null)
	{
		this.onCompleted = onCompleted;
		playing = true;
		StopAllCoroutines();
		StartCoroutine(WaitAndStop());
	}

	public void StopEffect()
	{
		if (!playing)
		{
			return;
		}
		playing = false;
		StopAllCoroutines();
		Action completed = onCompleted;
		onCompleted = null;
		Despawn();
		if (completed != null)
		{
			completed();
		}
	}

	private IEnumerator WaitAndStop()
	{
		yield return new WaitForSeconds(duration);
		StopEffect();
	}
}
