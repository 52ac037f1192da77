using UnityEngine;
using System;

/// <summary>
/// The reach of a character's attack: a 2D trigger on a child object (layer AttackColliderAlly or
/// AttackColliderEnemy). It reports the characters of the target layer that come into, stay in
/// and leave its reach, by their GameObject.
/// </summary>
public class AttackCollider : MonoBehaviour
{
	public Action<GameObject> onAttackTargetEnter;
	public Action<GameObject> onAttackTargetStay;
	public Action<GameObject> onAttackTargetExit;

	/// <summary>Width of the attack range.</summary>
	public float colliderWidth = 40f;

	private int targetLayerId = -1;
	private BoxCollider2D box;

	void Awake()
	{
		box = GetComponent<BoxCollider2D>();
	}

	public void SetTargetLayerId(int layerId)
	{
		targetLayerId = layerId;
	}

	/// <summary>
	/// Sets the reach; the trigger spans the width ahead of the character.
	/// </summary>
	public void SetColliderSize(float width)
	{
		colliderWidth = width;
		if (box != null)
		{
			box.size = new Vector2(width, box.size.y);
		}
	}

	/// <summary>
	/// Forgets what is in reach: the trigger is turned off and on, so the characters still in
	/// reach are reported again.
	/// </summary>
	public void Reset()
	{
		if (box != null)
		{
			box.enabled = false;
			box.enabled = true;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (IsTarget(other) && onAttackTargetEnter != null)
		{
			onAttackTargetEnter(other.gameObject);
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (IsTarget(other) && onAttackTargetStay != null)
		{
			onAttackTargetStay(other.gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (IsTarget(other) && onAttackTargetExit != null)
		{
			onAttackTargetExit(other.gameObject);
		}
	}

	private bool IsTarget(Collider2D other)
	{
		return other.gameObject.layer == targetLayerId && other.GetComponent<FieldCharacter>() != null;
	}
}
