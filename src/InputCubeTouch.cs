using UnityEngine;

/// <summary>
/// Subscribes to touch-down only; there is no matching unsubscribe in OnDestroy.
/// </summary>
public class InputCubeTouch : MonoBehaviour
{
	private InputReceiver inputReceiver;

	// Use this for initialization
	void Start()
	{
		inputReceiver = GetComponent<InputReceiver>();
		inputReceiver.onTouchDown += OnTouchDown;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnTouchDown(Vector2 worldPosition)
	{
	}
}
