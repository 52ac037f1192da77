using UnityEngine;

/// <summary>
/// Added to an enemy that comes when the wave is full: the enemy is taken off the field at once.
/// </summary>
public class FieldEnemyForceDestroy : MonoBehaviour
{
	void Start()
	{
		FieldCharacter character = GetComponent<FieldCharacter>();
		// Removed first, so the pooled enemy comes back without it.
		Destroy(this);
		if (character != null)
		{
			character.Despawn();
		}
	}
}
