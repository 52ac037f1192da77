using UnityEngine;

/// <summary>
/// A character's body: the 2D collider on the character's own object (layer Ally or Enemy) that
/// the other side's attack colliders reach. Disabling the component takes the body off the
/// field (a dead or finished character can no longer be hit). targetLayer is the layer of the
/// attack colliders that reach it.
/// </summary>
public class HorizontalCollider : MonoBehaviour
{
	public int targetLayer;

	private BoxCollider2D box;

	void Awake()
	{
		box = GetComponent<BoxCollider2D>();
	}

	void OnEnable()
	{
		SetColliderEnabled(true);
	}

	void OnDisable()
	{
		SetColliderEnabled(false);
	}

	private void SetColliderEnabled(bool value)
	{
		if (box == null)
		{
			box = GetComponent<BoxCollider2D>();
		}
		if (box != null)
		{
			box.enabled = value;
		}
	}
}
