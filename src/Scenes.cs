using UnityEngine;

/// <summary>
/// The game's scenes, built in code in their plainest working form, as the editor's scene files held them.
/// Application.LoadLevel reaches here through the player.
/// </summary>
public static class Scenes
{
	public static void Build(string name)
	{
		switch (name)
		{
		case "title":
			TitleScene.Build();
			break;
		case "ingame":
			InGameScene.Build();
			break;
		case "ui":
			UiScene.Build();
			break;
		default:
			Debug.LogError("No scene named " + name);
			break;
		}
	}
}
