using UnityEngine;

/// <summary>
/// Destroys its GameObject once time seconds have passed since Start.
/// </summary>
public class DestroySelf : MonoBehaviour {

	public float		time;

	// Use this for initialization
	void Start () {
		Invoke( "Delete", time );
	}
	
	void Delete(){
		Destroy ( gameObject );
	}
}
