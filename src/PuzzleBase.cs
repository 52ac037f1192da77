using UnityEngine;

public class PuzzleBase : MonoBehaviour
{
	void Awake()
	{
		// Set in Awake so the board is already in place before any Start runs.
		transform.localPosition = new Vector3(0, PuzzleSettings.PuzzleAreaBaseY, 0);
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
