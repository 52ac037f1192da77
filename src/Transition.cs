using UnityEngine;

/// <summary>
/// Scene change with a fade: the curtain fades in, then the scene loads. Without a Transition in
/// the scene the level loads at once.
/// </summary>
public class Transition : MonoBehaviour
{
	private static Transition instance;

	public GameObject curtain;
	public float fadeTime = 0.5f;

	private string levelName;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void LoadLevel(string name)
	{
		if (instance == null || instance.curtain == null)
		{
			Application.LoadLevel(name);
			return;
		}
		instance.FadeOut(name);
	}

	private void FadeOut(string name)
	{
		// A second call during the fade only changes the level that loads.
		bool fading = levelName != null;
		levelName = name;
		if (fading)
		{
			return;
		}
		curtain.SetActive(true);
		TweenAlpha.Begin(curtain, fadeTime, 1f);
		Invoke("Load", fadeTime);
	}

	private void Load()
	{
		Application.LoadLevel(levelName);
	}
}
