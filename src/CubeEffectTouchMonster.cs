using UnityEngine;

/// <summary>
/// Has no behaviour yet; it only serves as a marker component.
/// </summary>
public class CubeEffectTouchMonster : MonoBehaviour
{
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
	}
	
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	}

}
