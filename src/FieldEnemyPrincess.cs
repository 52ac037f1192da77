using UnityEngine;

/// <summary>
/// A princess held by the enemy: only the princess's own side (princess-coloured allies) can
/// hit it.
/// </summary>
public class FieldEnemyPrincess : FieldEnemy
{
	public override bool CanHitEnemy(FieldCharacterColor attackCharacterColor)
	{
		return attackCharacterColor == FieldCharacterColor.Princess;
	}
}
