/*
 * Column x and row y of a puzzle cell, checked against the PuzzleSettings grid counts, mapped to a
 * local position and compared by value.
 */
using UnityEngine;

public class CubePosition
{
	public int x;

	public int y;

	public CubePosition()
	{
		// Lies one column left of the grid and one row past it, so IsValidPosition returns false.
		this.x = -1;
		this.y = PuzzleSettings.CountRow;
	}

	public CubePosition(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public CubePosition(CubePosition cubePosition)
	{
		this.x = cubePosition.x;
		this.y = cubePosition.y;
	}

	public bool IsValidPosition()
	{
		return this.x >= 0 && this.x < PuzzleSettings.CountColumn && this.y >= 0 && this.y < PuzzleSettings.CountRow;
	}

	public override string ToString()
	{
		return "x:" + this.x + " y:" + this.y;
	}

	public Vector3 ToLocalPosition()
	{
		Vector2 areaStartPosition = PuzzleSettings.AreaStartPosition;
		// Cell (2, 1) sits two cube widths right of and one cube height up from the area start.
		return new Vector3(areaStartPosition.x + this.x * PuzzleSettings.CubeWidth, PuzzleSettings.AreaStartPosition.y + this.y * PuzzleSettings.CubeHeight, 0f);
	}

	public override bool Equals(object obj)
	{
		if (obj == null || base.GetType() != obj.GetType())
		{
			return false;
		}
		CubePosition cubePosition = (CubePosition)obj;
		return this.x == cubePosition.x && this.y == cubePosition.y;
	}

	public override int GetHashCode()
	{
		// Equal positions give equal hashes, as Equals requires.
		return this.x + 100 + this.y;
	}
}
