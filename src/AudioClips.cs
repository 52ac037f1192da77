using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound clips by name. Sound is a placeholder, so each clip is an empty AudioClip
/// with that name; the same name always gives the same clip.
/// </summary>
public static class AudioClips
{
	private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static AudioClip Find(string name)
	{
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip))
		{
			clip = AudioClip.Create(name, 1, 1, 44100, false);
			clips.Add(name, clip);
		}
		return clip;
	}
}
