using UnityEngine;

/// <summary>
/// Sets the skinned mesh material's render queue, 4000 by default, so it draws after lower queues;
/// it needs a SkinnedMeshRenderer on the same object.
/// </summary>
public class RenderFront : MonoBehaviour {

	// Setter their RenderQueue if enables
	[SerializeField] private int _RenderQueue = 4000;

	// Use this for initialization
	void Start(){
		// Get SkinnedMeshRenderer
		var skinnedMeshRenderer = GetComponent< SkinnedMeshRenderer >();
		
		// Setter this RenderQueue
		skinnedMeshRenderer.material.renderQueue = _RenderQueue;
	}
}
