using UnityEngine;

/// <summary>
/// Hides a new cube while it is still above the board (new cubes are made above the top row and
/// fall in), and removes itself once the cube has entered the board.
/// </summary>
public class ClippingCube : MonoBehaviour
{
	private Renderer cubeRenderer;

	void Start()
	{
		cubeRenderer = GetComponent<Renderer>();
		UpdateClipping();
	}

	void Update()
	{
		UpdateClipping();
	}

	private void UpdateClipping()
	{
		// The top edge of the board, half a cube above the centre of the top row.
		float top = PuzzleSettings.AreaStartPosition.y + (PuzzleSettings.CountRow - 0.5f) * PuzzleSettings.CubeHeight;
		bool outside = transform.localPosition.y - PuzzleSettings.CubeHeight / 2f >= top;
		if (cubeRenderer != null)
		{
			cubeRenderer.enabled = !outside;
		}
		if (!outside)
		{
			Destroy(this);
		}
	}
}
