using UnityEngine;

/// <summary>
/// The world map scene, "ui".
/// </summary>
public static class UiScene
{
	public static void Build()
	{
		new GameObject("UI Root");
	}
}
