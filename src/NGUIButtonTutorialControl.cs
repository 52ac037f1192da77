using UnityEngine;

/// <summary>
/// Keeps a button's collider off while a tutorial runs, so only what the tutorial points at can
/// be pressed; removing the component leaves the button as it is.
/// </summary>
public class NGUIButtonTutorialControl : MonoBehaviour
{
	private BoxCollider buttonCollider;
	private bool locked;

	void Start()
	{
		buttonCollider = GetComponent<BoxCollider>();
	}

	void Update()
	{
		if (buttonCollider == null || locked == Tutorial.IsActive)
		{
			return;
		}
		locked = Tutorial.IsActive;
		buttonCollider.enabled = !locked;
	}

	void OnDestroy()
	{
		if (locked && buttonCollider != null)
		{
			buttonCollider.enabled = true;
		}
	}
}
