using UnityEngine;

/// <summary>
/// The start: sets up what lives for the whole run, then goes on to the world map.
/// </summary>
public class Title : MonoBehaviour
{
	void Start()
	{
		Application.LoadLevel("ui");
	}
}
