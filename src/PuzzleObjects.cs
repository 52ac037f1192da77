using UnityEngine;

/// <summary>
/// Holds the puzzle-side objects that effects are parented to.
/// </summary>
public class PuzzleObjects : SingletonMonoBehaviour<PuzzleObjects>
{
	/// <summary>The board's anchor (PuzzleBase). Unset means this object itself.</summary>
	public GameObject puzzleAnchor;

	public static GameObject PuzzleAnchor
	{
		get
		{
			if (Instance.puzzleAnchor == null)
			{
				return Instance.gameObject;
			}
			return Instance.puzzleAnchor;
		}
	}
}
