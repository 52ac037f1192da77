/*
 * Each LateUpdate shifts this object vertically by minus half the target's vertical move since the
 * last frame, so a target moving up 10 moves this down 5; x and z stay 0.
 */
using UnityEngine;

public class StagesMovement : MonoBehaviour
{
	public Transform target;
	private float posY;
	private float targetY;
	
	private Transform thisTransform;
	private float distance;
	
	void Start () 
	{
		thisTransform = transform;
		posY = thisTransform.localPosition.y;
		targetY = target.localPosition.y;
	}
	
	void LateUpdate ()
	{
		distance = target.localPosition.y - targetY;
		targetY = target.localPosition.y;
		
		posY -= distance * 0.5f;
		
		thisTransform.localPosition = new Vector3(0f, posY, 0f);
	}
}
