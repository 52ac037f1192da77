using UnityEngine;

/// <summary>
/// Added by the coin boost: the enemy drops count coins where it falls, and they count toward
/// the stage's coins.
/// </summary>
public class FieldEnemyCoinGenerator : MonoBehaviour
{
	private int count;
	private FieldCharacter character;

	public void Initialize(int count)
	{
		this.count = count;
		if (character == null)
		{
			character = GetComponent<FieldCharacter>();
			character.onDead += OnDead;
		}
	}

	void OnDestroy()
	{
		if (character != null)
		{
			character.onDead -= OnDead;
		}
	}

	private void OnDead(FieldCharacter dead)
	{
		EffectCoinGenerator.Create(count, dead.transform.localPosition);
		InGame.AddCoin(count);
		// Once only: the pooled enemy comes back without it.
		Destroy(this);
	}
}
