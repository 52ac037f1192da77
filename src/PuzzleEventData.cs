using System.Collections.Generic;

/// <summary>
/// The data sent with each PuzzleEvent.
/// </summary>
public class PuzzleEventData
{
	/// <summary>
	/// PuzzleEvent.Matched: cubes to remove together.
	/// </summary>
	public class Matched
	{
		public List<CubeMatrix.Data> cubeList;
		// The cube whose move or touch caused the match; null for a chain match.
		public CubeNormal triggerCube;
		// Seconds before the cubes start to go.
		public float delay;
		public bool isUserOperation;
		// Matched by a special cube's effect rather than by lining up colours.
		public bool specialCube;
	}

	/// <summary>
	/// PuzzleEvent.Move: a cube is moved one cell toward direction.
	/// </summary>
	public class Move
	{
		public PuzzleDirection direction;
		public CubePosition from;
		public CubePosition to;
	}

	/// <summary>
	/// PuzzleEvent.Removed: board cells that were emptied.
	/// </summary>
	public class Removed
	{
		public List<CubePosition> removedPosition;
	}

	/// <summary>
	/// PuzzleEvent.TouchSpecialCube: a special cube was touched.
	/// </summary>
	public class TouchSpecialCube
	{
		public CubeNormal cubeNormal;
	}
}
