/*
 * Describes a puzzle layout as rows of space-separated integer codes in three string lists and
 * turns a chosen list into a grid of CubeMatrix.Type values. GetGimmickString scans only the main
 * list for gimmick codes and returns a tag string.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzlePattern : ScriptableObject
{
	public string id;
	public int countRow;
	public int countColumn;
	public List<string> viewString1;
	public List<string> viewString2;
	public List<string> viewString3;

	public PuzzlePattern()
	{
	}

	/// <summary>
	/// The switch picks the list for the given Type; any value outside the three falls back to the
	/// main list.
	/// </summary>
	public CubeMatrix.Type[,] GetMatrix(Type type=Type.Main)
	{
		CubeMatrix.Type[,] matrix = new CubeMatrix.Type[countRow, countColumn];
		List<string> strings;
		switch (type)
		{
			case Type.Main:
			  strings = viewString1;
			    break;
			case Type.Sub1:
			   strings = viewString2;
			    break;
			case Type.Sub2:
			   strings = viewString3;
			    break;
			default:  
			  strings = viewString1;
				break;
		}
		
		for(int row = 0; row < countRow; row++)
		{
			// The list needs at least countRow strings, each with at least countColumn tokens
			// split on single spaces; e.g. "0 1 2" gives three cells, while a double space yields
			// an empty token that Convert.ToInt32 rejects with an exception.
			string[] rowString = strings[row].Split(' ');
	
			for(int column = 0; column < countColumn; column++)
			{
				matrix[row, column] = (CubeMatrix.Type)System.Convert.ToInt32(rowString[column]);
			}
		}
		return matrix;
	}

	public string GetGimmickString()
	{
		string returnVal = string.Empty;
		foreach(string text in viewString1)
		{
			// Each check searches the row text for the code's digits; the Contains test on
			// returnVal adds each tag at most once, with a trailing space, in the order first
			// found.
			if(text.Contains(((int)CubeMatrix.Type.GimmickStone1).ToString()) && !returnVal.Contains("G1"))
			{
				returnVal += "G1 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickStone2).ToString()) && !returnVal.Contains("G2"))
			{
				returnVal += "G2 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickStone3).ToString()) && !returnVal.Contains("G3"))
			{
				returnVal += "G3 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickJailCell1).ToString()) && !returnVal.Contains("G4"))
			{
				returnVal += "G4 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickTomb1).ToString()) && !returnVal.Contains("G5"))
			{
				returnVal += "G5 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickTomb2).ToString()) && !returnVal.Contains("G6"))
			{
				returnVal += "G6 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickTomb3).ToString()) && !returnVal.Contains("G7"))
			{
				returnVal += "G7 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickCurse).ToString()) && !returnVal.Contains("G8"))
			{
				returnVal += "G8 ";
			}
			
			if(text.Contains(((int)CubeMatrix.Type.GimmickDeath).ToString()) && !returnVal.Contains("G9"))
			{
				returnVal += "G9 ";
			}
		}
		return returnVal;
	}

	public enum Type
	{
		Main,
		Sub1,
		Sub2,
	}
}
