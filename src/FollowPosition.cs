/*
 * Each frame, sets this object's local position to the target's local position plus the adjust
 * offset.
 */
using UnityEngine;

public class FollowPosition : MonoBehaviour 
{
	public Transform target;
	public Vector3 adjust;
	private Transform thisTransform;

	void Awake()
	{
		thisTransform = this.transform;
	}

	// Update is called once per frame
	void Update () 
	{
		// Local positions only line up in world space when both objects share the same parent
		// space.
		thisTransform.localPosition = new Vector3 (target.localPosition.x+adjust.x, target.localPosition.y+adjust.y, target.localPosition.z+adjust.z);
	}
}
