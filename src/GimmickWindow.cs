using UnityEngine;

/// <summary>
/// An inert block with no colour and no release behaviour; it only takes part in fall events.
/// </summary>
public class GimmickWindow : CubeBase
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		type = CubeType.Gimmick;
		color = CubeColor.Invalid;

		// Paired with the removal in Despawn so pooled reuse does not stack handlers.
		EventChannel.puzzleEventReceiver += ReceivePuzzleFallEvent;
	}

	public override void Despawn()
	{
		base.Despawn();

		EventChannel.puzzleEventReceiver -= ReceivePuzzleFallEvent;
	}
}
