using UnityEngine;

/// <summary>
/// The game's sound clips by name, loaded from the Sounds folder of Resources. Sound is a
/// placeholder, so a clip is a silent AudioClip with that name.
/// </summary>
public static class AudioClips
{
	public static AudioClip Find(string name)
	{
		return Resources.Load<AudioClip>("Sounds/" + name);
	}
}
