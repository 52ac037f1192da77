using UnityEngine;

/// <summary>
/// The first scene: the start of the program.
/// </summary>
public static class TitleScene
{
	public static void Build()
	{
		new GameObject("Title").AddComponent<Title>();
	}
}
