using UnityEngine;

/// <summary>
/// Sound playing and the player's volume settings. Sound is a placeholder: nothing is heard, a
/// sound effect is only logged. The volumes (0 to 1) are saved in PlayerPrefs.
/// </summary>
public static class Audio
{
	public enum Type
	{
		BGM,
		SE,
	}

	private const float DefaultVolume = 1f;

	private static string GetKey(Type type)
	{
		return "Audio_Volume_" + type.ToString();
	}

	public static float GetVolume(Type type)
	{
		return PlayerPrefs.GetFloat(GetKey(type), DefaultVolume);
	}

	public static void SetVolume(Type type, float volume)
	{
		PlayerPrefs.SetFloat(GetKey(type), Mathf.Clamp01(volume));
		PlayerPrefs.Save();
	}

	public static void PlaySE(AudioClip clip)
	{
		// A muted sound effect is not played at all.
		if (clip == null || GetVolume(Type.SE) <= 0f)
		{
			return;
		}
		Debug.Log("SE: " + clip.name);
	}

	public static void StopBGM()
	{
		// No background music is ever playing, so there is nothing to stop.
	}
}
